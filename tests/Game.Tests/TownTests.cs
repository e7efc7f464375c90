/*
 * Plays each Town job from a save built by the game's own classes. startSavedGame writes the save,
 * resets the loop and starts from Title again so the tap on start works from the save just
 * written, and startTown returns the Town scene. The jobs open a facility and one of its views
 * with open and openFront, pick cells and category tabs by object name, answer dialogs through
 * dialog<T>, which waits until one has opened, and then check PlayData or the save read back. The
 * worked numbers below start from 1000 money, a bag holding 8 items (3 of them potions) and a box
 * holding 7 (2 of them potions).
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Town jobs (jobs.md N1–N16), each driven through the Town scene from a saved game, with the
/// player's kind of taps.
/// </summary>
public class TownTests
{
	//----- The saved game.

	/// <summary>
	/// Makes a saved game through the game's own classes (a new game, its name, the tutorials done,
	/// today's pay received, then edit), and starts it as the player does: Init, Title, a tap on
	/// start. With the town tutorial undone the start goes to the world map.
	/// </summary>
	public static void startSavedGame(Action<PlayData> edit = null, bool townTutorialDone = true)
	{
		GameHarness.reset();
		// The save folder is read once per run (FileSystem.internalRoot), so the last test's save is removed.
		SaveDataUtil.delete();
		startTitle();
		var dataManager = DataManager.instance;
		var playData = dataManager.playData;
		playData.name = "テスト";
		foreach (TutorialFlag flag in Enum.GetValues(typeof(TutorialFlag)))
		{
			// Every flag is completed except Town when townTutorialDone is false, which sends the
			// start to the world map.
			if (flag != TutorialFlag.Town || townTutorialDone) playData.completeTutorial(flag);
		}
		// Today's pay counts as received, so no pay statement opens on entry unless edit changes
		// this.
		playData.payStatementTimestamp = TimeUtil.getNowTimestamp();
		if (edit != null) edit(playData);
		// Saved after edit, so the edits are in the save the second start reads.
		dataManager.save();

		// The frame loop is reset before Title starts again, so the tap below works from the save
		// just written.
		PlayerLoop.reset();
		startTitle();
		GameHarness.tap(GameHarness.find<TitleScene>(), "onTapStart");
		GameHarness.runUntilScene(townTutorialDone ? "Town" : "WorldMap");
	}

	/// <summary>
	/// The Town scene of a saved game, settled: its opening dialogs (if any) left open.
	/// </summary>
	public static TownScene startTown(Action<PlayData> edit = null)
	{
		startSavedGame(edit);
		return GameHarness.find<TownScene>();
	}

	private static void startTitle()
	{
		// Starts at Title directly, without Init, and waits until the scene takes input.
		GameHarness.start("Title");
		var title = GameHarness.find<TitleScene>();
		GameHarness.runUntil(() => title.checkInteractable(), "the title taking input");
	}

	//----- Helpers.

	private static PlayData playData { get { return DataManager.instance.playData; } }

	private static ItemMasterData item(string key) { return DataManager.instance.items[key]; }

	// The open dialog of a type, once it has opened.
	public static T dialog<T>() where T : AbstractDialog
	{
		// Waits for the dialog to exist and to report opened, so a tap doesn't land while it is
		// still opening.
		GameHarness.runUntil(() => GameHarness.find<T>() != null && GameHarness.find<T>().opened, typeof(T).Name);
		return GameHarness.find<T>();
	}

	public static void ok<T>() where T : AbstractCommonSimpleDialog
	{
		GameHarness.tap(dialog<T>(), "onClickOk");
	}

	public static void ok() { ok<CommonSimpleDialog>(); }

	// Opens a facility and waits for its opening to end.
	public static void open(TownScene town, string method)
	{
		GameHarness.tap(town, method);
		// The transition is waited out too, so the next tap doesn't land while the facility is
		// still changing.
		GameHarness.runUntil(() => town.uiController.opened && !town.uiController.isInTransition, method);
	}

	public static void close(TownScene town)
	{
		GameHarness.tap(town, "onClickBack");
		GameHarness.runUntil(() => !town.uiController.opened && !town.uiController.isInTransition, "closing");
	}

	// Opens a facility, then one of its menu's views.
	public static T openFront<T>(TownScene town, string facility, string menu) where T : AbstractFacilityView
	{
		open(town, facility);
		// facilityUI is cast to AbstractFacilityUI for the tap, and the view returned is the first
		// T anywhere under the town.
		GameHarness.tap((AbstractFacilityUI)town.uiController.facilityUI, menu);
		return town.GetComponentInChildren<T>();
	}

	// A shown cell that matches.
	public static T cell<T>(Func<T, bool> match) where T : Component
	{
		// Searches the whole Town scene; First throws when no cell matches.
		return GameHarness.find<TownScene>().GetComponentsInChildren<T>().First(match);
	}

	// Taps a category tab of a list.
	public static void tab(Component view, ItemCategory category)
	{
		// Tabs are named after the category, so ItemCategory.Support is the object named
		// "Support".
		GameHarness.tap(child(view, category.ToString()).GetComponent<IconButton>(), "onClick");
	}

	public static GameObject child(Component root, string name)
	{
		// Inactive objects are included, and the first with that name is taken.
		return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	public static string text(Component root, string name)
	{
		return child(root, name).GetComponent<UnityEngine.UI.Text>().text;
	}

	//----- Jobs.

	[Fact]
	public void N1_enteringAfterTheFieldQuestShowsItsFogAndItsTownEvent()
	{
		var town = startTown(p => { p.completedQuests.Add("q_field1"); p.productGroups.Add("g_after_field"); });

		// With the quest done and its group already added, no new-products notice opens, unlike
		// N13, where only the quest is added.
		Assert.True(child(town, "_foreground").GetComponent<UnityEngine.UI.Image>().enabled);
		Assert.Equal("tg_after_field", town.townEvent.group.key);
		Assert.False(town.uiRoot.hasDialogs);
	}

	[Fact]
	public void N2_departingGoesToTheWorldMapSaved()
	{
		var town = startTown();
		// Changed in memory only; the save read back shows that departing saved it.
		playData.addMoney(5);

		GameHarness.tap(town, "onClickDeparture");
		GameHarness.runUntilScene("WorldMap");

		Assert.Equal(1005ul, SaveDataUtil.load().playData.money);
	}

	[Fact]
	public void N3_eachFacilityOpensWithItsKeeperAndClosesSaved()
	{
		var town = startTown();
		var top = town.uiController.topController;
		foreach (var facility in new[] { "onClickOffice", "onClickShop", "onClickIdentification", "onClickInn" })
		{
			open(town, facility);
			Assert.NotEqual("", text(top, "_nameText"));
			// One more coin per facility, so each close must have saved the running total; four
			// facilities give 1004.
			playData.addMoney(1);

			close(town);
			Assert.Equal(playData.money, SaveDataUtil.load().playData.money);
		}
		Assert.Equal(1004ul, playData.money);
	}

	[Fact]
	public void N4_itemsMoveBetweenBagAndBoxAndTooManyForTheBagAreRefused()
	{
		var town = startTown();
		var view = openFront<MyItemView>(town, "onClickOffice", "onClickMyItem");
		tab(view, ItemCategory.Support);
		var potion = cell<MyItemCell>(c => c.data.item.key == "potion" && c.data.repository == ItemRepository.Bag);
		// Two of the bag's three potions move: bag 1, box 2 + 2 = 4.
		GameHarness.tap(potion, "onClickCountUp");
		GameHarness.tap(potion, "onClickCountUp");

		GameHarness.tap(view, "onClickMove");
		GameHarness.tap(dialog<ItemManagementDialog>(), "onClickYes");

		Assert.Equal(1u, playData.itemsInBag.getIdentifiedItemCount("potion"));
		Assert.Equal(4u, playData.itemsInBox.getIdentifiedItemCount("potion"));

		GameHarness.tap(view, "onClickSwitchBox");
		tab(view, ItemCategory.Support);
		var inBox = cell<MyItemCell>(c => c.data.item.key == "potion" && c.data.repository == ItemRepository.ItemBox);
		// Four potions and an antidote are more than the bag, now at 6 items, has room for, so the
		// move fails and the bag keeps 1 potion.
		for (int i = 0; i < 4; i++) GameHarness.tap(inBox, "onClickCountUp");
		GameHarness.tap(cell<MyItemCell>(c => c.data.item.key == "antidote"), "onClickCountUp");
		GameHarness.tap(view, "onClickMove");
		GameHarness.tap(dialog<ItemManagementDialog>(), "onClickYes");

		var error = dialog<ItemManagementErrorDialog>();
		Assert.Equal(DataManager.instance.locale.error.getTextOrEmpty("item_management_capacity_over"), text(error, "_errorText"));
		Assert.Equal(1u, playData.itemsInBag.getIdentifiedItemCount("potion"));
	}

	[Fact]
	public void N5_theStatusShowsTheNameAndTheBag()
	{
		var town = startTown();
		var status = openFront<StatusView>(town, "onClickOffice", "onClickStatus");

		Assert.Equal("テスト", text(status, "_nameText"));
		// The starting bag holds 8 items.
		Assert.Equal("8", text(status, "_posessionCountInBagText"));
		Assert.Equal(playData.bagCapacity.ToString(), text(status, "_posessionCapacityInBagText"));
	}

	[Fact]
	public void N6_aHelpTopicOpensItsDialog()
	{
		var town = startTown();
		openFront<HelpView>(town, "onClickOffice", "onClickHelp");

		GameHarness.tap(cell<HelpCell>(c => c.data.key == "help_shop"), "onDecide");

		Assert.Equal(DataManager.instance.helpTable["help_shop"].title, dialog<HelpDialog>().frame.title.text);
	}

	[Fact]
	public void N7_buyingPaysAndFillsTheBagOrTheBoxOrRaisesTheBag()
	{
		var town = startTown();
		var view = openFront<PurchaseView>(town, "onClickShop", "onClickBuy");

		// Buying with nothing picked shows a notice first, which ok closes.
		GameHarness.tap(view, "onClickBuy");
		ok();
		tab(view, ItemCategory.Support);
		var potion = cell<PurchaseCell>(c => c.data.product.item.key == "potion");
		GameHarness.tap(potion, "onClickCountUp");
		// Two potions go to the bag: 3 + 2 = 5. A purchase sets the count back to 0, so one more
		// tap buys 1 into the box: 2 + 1 = 3.
		GameHarness.tap(potion, "onClickCountUp");
		GameHarness.tap(view, "onClickBuy");
		GameHarness.tap(dialog<PurchaseDialog>(), "onClickYes");
		Assert.Equal(5u, playData.itemsInBag.getIdentifiedItemCount("potion"));

		GameHarness.tap(potion, "onClickCountUp");
		GameHarness.tap(view, "onClickBuy");
		var purchase = dialog<PurchaseDialog>();
		GameHarness.tap(purchase, "onClickSwitchBox");
		GameHarness.tap(purchase, "onClickYes");
		Assert.Equal(3u, playData.itemsInBox.getIdentifiedItemCount("potion"));

		tab(view, ItemCategory.Special);
		GameHarness.tap(cell<PurchaseCell>(c => c.data.product.item.key == "bag_2"), "onClickCountUp");
		GameHarness.tap(view, "onClickBuy");
		GameHarness.tap(dialog<PurchaseDialog>(), "onClickYes");
		Assert.Equal(2u, playData.bagCapacityLevel);
		// Three potions for 60 and the bag for 500: 1000 − 60 − 500 = 440.
		Assert.Equal(1000ul - 60 - 500, playData.money);
	}

	[Fact]
	public void N8_sellingAtTheShopAndAtIdentificationPays()
	{
		var town = startTown();
		foreach (var facility in new[] { "onClickShop", "onClickIdentification" })
		{
			// The shop and identification both open the same sale view.
			var view = openFront<SaleView>(town, facility, "onClickSell");
			tab(view, ItemCategory.Support);
			GameHarness.tap(cell<SaleCell>(c => c.data.item.key == "potion"), "onClickCountUp");
			GameHarness.tap(view, "onClickSell");
			GameHarness.tap(dialog<SaleDialog>(), "onClickYes");
			close(town);
		}

		// One potion sold at each place: the bag has 3 − 2 = 1, and the two sales bring in 20.
		Assert.Equal(1u, playData.itemsInBag.getIdentifiedItemCount("potion"));
		Assert.Equal(1020ul, playData.money);
	}

	[Fact]
	public void N9_identifyingChargesAndSellsWhatPasses99()
	{
		var town = startTown(p =>
		{
			// Four unidentified blazes: one in the bag, and three in the box next to 98
			// identified.
			p.itemsInBag.addNewUnidentifiedItem(item("blaze"));
			p.itemsInBox.addIdentifiedItem(item("blaze"), 98);
			p.itemsInBox.addNewUnidentifiedItem(item("blaze"));
			p.itemsInBox.addNewUnidentifiedItem(item("blaze"));
			p.itemsInBox.addNewUnidentifiedItem(item("blaze"));
		});
		var view = openFront<IdentificationView>(town, "onClickIdentification", "onClickIdentify");

		// All four are identified at 40 each. The box reaches 98 + 3 = 101, the 2 past 99 are sold
		// at 50 and reported by the count-over dialog, and the money ends at 1000 − 160 + 100 =
		// 940.
		GameHarness.tap(view, "onClickAll");
		GameHarness.tap(view, "onClickIdentify");
		GameHarness.tap(dialog<IdentificationResultDialog>(), "onClickOk");
		dialog<IdentificationCountOverDialog>();

		Assert.Equal(1u, playData.itemsInBag.getIdentifiedItemCount("blaze"));
		Assert.Equal(99u, playData.itemsInBox.getIdentifiedItemCount("blaze"));
		Assert.Equal(0u, playData.itemsInBag.unidentifiedCount + playData.itemsInBox.unidentifiedCount);
		Assert.Equal(1000ul - 4 * 40 + 2 * 50, playData.money);
	}

	[Fact]
	public void N10_aVideoAdGivesAnItemIntoTheBoxSaved()
	{
		var town = startTown();
		GameHarness.tap(openFront<VideoAdsView>(town, "onClickShop", "onClickVideoAds"), "onClickWatch");
		// Once the result shows, the box holds 7 + 1 items, and the save read back agrees.
		dialog<VideoAdsResultDialog>();

		Assert.Equal(8u, playData.itemsInBox.totalCount);
		Assert.Equal(8u, SaveDataUtil.load().playData.itemsInBox.totalCount);
	}

	[Fact]
	public void N11_thePayIsDueOnceADayAndTheInnPaysAgainForAnAd()
	{
		// A timestamp of 0 makes the pay due on entry; the first ok closes the notice shown before
		// the statement.
		var town = startTown(p => { p.payStatementTimestamp = 0; p.completedQuestCounts[1] = 2; });
		ok();
		var statement = dialog<PayStatementDialog>();
		uint income = statement.payStatement.totalIncome;
		GameHarness.tap(statement, "onClickClose");

		Assert.Equal(1000ul + income, playData.money);
		// The saved timestamp is compared by date only.
		Assert.Equal(TimeUtil.getTodayTimestamp(), TimeUtil.toDateTimestamp(SaveDataUtil.load().playData.payStatementTimestamp));
		GameHarness.run(60);
		Assert.False(town.uiRoot.hasDialogs);

		open(town, "onClickInn");
		// Staying at the inn brings a notice and then a second statement, whose income is paid on
		// top of the first.
		GameHarness.tap(town.GetComponentInChildren<InnUI>(), "onClickStay");
		ok();
		statement = dialog<PayStatementDialog>();
		uint extra = statement.payStatement.totalIncome;
		GameHarness.tap(statement, "onClickClose");
		Assert.Equal(1000ul + income + extra, playData.money);
	}

	[Fact]
	public void N12_sharingThePayStatementWritesItsPicture()
	{
		startTown(p => p.payStatementTimestamp = 0);
		ok();

		GameHarness.tap(dialog<PayStatementDialog>(), "onClickTwitter");
		// A few frames for the picture file to be written.
		GameHarness.run(30);

		Assert.True(FileSystem.existsFile("PayStatements/PayStatement.png", PathType.External));
	}

	[Fact]
	public void N13_aNewProductGroupIsAnnouncedAndMarkedNewUntilTheShopIsLeft()
	{
		// Only the quest is added, so the group it unlocks is new: a notice opens on entry and the
		// group is marked new.
		var town = startTown(p => p.completedQuests.Add("q_field1"));
		Assert.Equal(DataManager.instance.locale.information.getTextOrEmpty("new_product_title"), dialog<CommonSimpleDialog>().frame.title.text);
		ok();
		Assert.Contains("g_after_field", playData.newProductGroups.set);

		var view = openFront<PurchaseView>(town, "onClickShop", "onClickBuy");
		tab(view, ItemCategory.Attack);
		Assert.NotNull(cell<PurchaseCell>(c => c.data.product.item.key == "blaze"));
		// Going back from the purchase view and then leaving the shop clears the new marks.
		GameHarness.tap(town, "onClickFrontUIBack");
		close(town);
		Assert.Empty(playData.newProductGroups.set);
	}

	[Fact]
	public void N14_theTutorialLeadsThroughOfficeAndShopThenFreesTheButtons()
	{
		// With the town tutorial undone the start reaches the world map, and the town symbol leads
		// into Town.
		startSavedGame(null, false);
		GameHarness.tap(GameHarness.find<WorldMapScene>().GetComponentInChildren<WorldMapTownSymbol>(), "onClick");
		GameHarness.runUntilScene("Town");
		var town = GameHarness.find<TownScene>();
		var gate = child(town, "gate").GetComponent<UnityEngine.UI.Button>();

		// The gate is locked after the first stories and open after the last, with the Town flag
		// in the save.
		readStories(town);
		Assert.False(gate.interactable);
		foreach (var facility in new[] { "onClickOffice", "onClickShop" })
		{
			open(town, facility);
			readStories(town);
			close(town);
		}
		readStories(town);

		Assert.True(gate.interactable);
		Assert.True(SaveDataUtil.load().playData.isCompletedTutorial(TutorialFlag.Town));
	}

	[Fact]
	public void N16_anItemsDetailOpensFromTheItemList()
	{
		var town = startTown();
		openFront<MyItemView>(town, "onClickOffice", "onClickMyItem");

		GameHarness.tap(cell<MyItemCell>(c => c.data.item.key == "fire_orb").GetComponentInChildren<CommonItemCell>(), "onClickDetail");

		Assert.Equal(item("fire_orb").description, text(dialog<ItemDetailDialog>(), "_descriptionText"));
	}

	// Taps the tutorial's story lines and closes its help until the tutorial stops playing.
	private static void readStories(TownScene town)
	{
		// A fixed 20 rounds of 20 frames with no early exit. Each round closes an open help
		// dialog, taps the story cell when it is shown, or just waits.
		for (int i = 0; i < 20; i++)
		{
			GameHarness.run(20);
			var help = GameHarness.find<HelpDialog>();
			if (help != null) { GameHarness.tap(help, "onClickOk"); continue; }
			var story = child(town, "_storyCell");
			if (!story.activeInHierarchy) continue;
			GameHarness.tap(town, "onClickTutorialStory");
		}
	}
}
