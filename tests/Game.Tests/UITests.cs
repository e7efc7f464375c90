/*
 * Tests the dialog and list parts of the UI without a game scene. Each test instantiates a test
 * prefab (a UI root or a scroll view), calls its handlers directly, and advances frames with
 * GameHarness.run so that opening, closing and layout can finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The UI framework on the engine stand-in: dialogs made by UIRoot, a saving scroll view, a UI
/// controller.
/// </summary>
[Collection("Engine")]
public class UITests
{
	/// <summary>
	/// Runs before every test, since xUnit makes a new instance for each one.
	/// </summary>
	public UITests()
	{
		GameHarness.reset();
	}

	// A UI root as a scene holds it (a blank prefab: its roots are filled in).
	private static UIRoot createUIRoot()
	{
		// Each call makes a new root, so tests don't share dialogs.
		return UnityEngine.Object.Instantiate(Resources.Load<UIRoot>("Tests/UIRoot"));
	}

	[Fact]
	public void aDialogClosesByItsButtonAndRaisesActionOnClosedOnce()
	{
		var root = createUIRoot();
		var dialog = root.showInformation("title", "message");
		int closed = 0;
		dialog.actionOnClosed += () => ++closed;
		GameHarness.run(10);
		Assert.True(dialog.opened);
		Assert.True(root.hasDialogs);
		Assert.Equal("title", dialog.frame.title.text);

		// Two OKs and a close still raise actionOnClosed once.
		dialog.onClickOk();
		dialog.onClickOk();
		dialog.close();
		GameHarness.run(10);

		Assert.Equal(1, closed);
		// Unity's == reports the destroyed dialog as null.
		Assert.True(dialog == null);
		Assert.False(root.hasDialogs);
	}

	[Fact]
	public void anOkActionReturningFalseKeepsTheDialogOpen()
	{
		var root = createUIRoot();
		var dialog = root.showInformation("title", "message");
		int oks = 0;
		// Returning false from actionOnOk keeps the dialog up.
		dialog.actionOnOk += () => { ++oks; return false; };
		GameHarness.run(10);

		dialog.onClickOk();
		GameHarness.run(10);

		Assert.Equal(1, oks);
		Assert.True(dialog.opened);
		Assert.True(root.hasDialogs);
	}

	[Fact]
	public void aYesNoDialogRunsYesOrNoAndCloses()
	{
		var root = createUIRoot();
		var yesDialog = root.showYesNoDialog("title", "message");
		var noDialog = root.showYesNoDialog("title", "message");
		string answers = "";
		yesDialog.actionOnYes += () => { answers += "yes;"; return true; };
		yesDialog.actionOnNo += () => { answers += "no;"; return true; };
		noDialog.actionOnYes += () => { answers += "yes2;"; return true; };
		noDialog.actionOnNo += () => { answers += "no2;"; return true; };
		GameHarness.run(10);

		// Each dialog runs only its own actions, so the record holds yes from the first dialog and
		// then no from the second.
		yesDialog.onClickYes();
		noDialog.onClickNo();
		GameHarness.run(10);

		Assert.Equal("yes;no2;", answers);
		Assert.True(yesDialog == null && noDialog == null);
		Assert.False(root.hasDialogs);
	}

	[Fact]
	public void aScrollViewShowsTheMatchingDataSorted()
	{
		// The item icons' sprite table, as the asset is (a blank asset would be a plain ScriptableObject).
		var table = ResourcePath.getPath(ResourcePath.Reference.ItemSpriteReference);
		ResourceManager.instance.cache(table, ScriptableObject.CreateInstance<SpriteReferenceTable>());
		var items = DataManager.instance.items.Values;
		// The two attack items of lowest id, so the sorted order is known in advance.
		var attacks = items.Where(m => m.category == ItemCategory.Attack).OrderBy(m => m.id).Take(2).ToArray();
		var support = items.First(m => m.category == ItemCategory.Support);
		var view = UnityEngine.Object.Instantiate(Resources.Load<MyItemScrollView>("Tests/MyItemScrollView"));
		view.repository = ItemRepository.Bag;
		view.onChangeCategory(ItemCategory.Attack);

		// Added out of order, along with a support item and an attack item in the box, which the
		// Attack and Bag filter hides.
		view.addData(new MyItemData(new ItemLocalData(attacks[1].key), ItemRepository.Bag), true);
		view.addData(new MyItemData(new ItemLocalData(support.key), ItemRepository.Bag), true);
		view.addData(new MyItemData(new ItemLocalData(attacks[0].key), ItemRepository.ItemBox), true);
		view.addData(new MyItemData(new ItemLocalData(attacks[0].key), ItemRepository.Bag), true);
		view.sort();
		view.updateContents();
		GameHarness.run(1);

		var shown = view.contentRectTransform.GetComponentsInChildren<MyItemCell>()
			.Select(cell => cell.data.item.key + "@" + cell.data.repository).ToArray();
		// Only attack items in the bag are shown, sorted by id, while count still covers all 4
		// data added.
		Assert.Equal(new[] { attacks[0].key + "@Bag", attacks[1].key + "@Bag" }, shown);
		Assert.Equal(4u, view.count);
	}
}
