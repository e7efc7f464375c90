/*
 * Drives the World Map from a game set up in memory. enterMap resets the harness and the recorded
 * receipts, starts at Title, marks tutorials and completed quests, and taps start to reach the
 * map. place adds dungeon symbols from a test prefab under the scene's symbols root and wires
 * their clicks to the scene, and links names each drawn link by where it starts. get, set and find
 * reach non-public fields by reflection through base classes, and Dispose clears receipts after
 * each test.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The World Map jobs (M1–M6) and the rules they rest on: which quests a dungeon lists, which
/// dungeons link, an extra dungeon's availability by its product key.
/// </summary>
public class WorldMapTests : IDisposable
{
	/// <summary>
	/// Instance fields of any visibility; find adds DeclaredOnly and walks the base types itself.
	/// </summary>
	private const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// A receipt a test recorded is not left for the next one.
	public void Dispose()
	{
		// xUnit calls Dispose after each test.
		IAPManager.clearReceiptsForTest();
	}

	//----- Jobs.

	[Fact]
	public void m1EnteringTheMapAppliesReceiptsProgressAndNewProducts()
	{
		// The receipt is recorded before the map is entered, so its product key is applied on
		// entry; with q_field1 done the background is the night sprite, and a single notice is up.
		var scene = enterMap(new[] { "q_tut1", "q_tut2", "q_tut3", "q_field1" }, "quest_ex_2");

		Assert.Contains("quest_ex_2", DataManager.instance.playData.productKeys);
		Assert.Equal("worldmap_night", get<SpriteRenderer>(scene, "_background").sprite.name);
		Assert.Equal(new[] { "新しい商品" }, dialogTitles<CommonSimpleDialog>());
		Assert.Contains(all<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == "WorldMap2");
	}

	[Fact]
	public void m2AQuestIsChosenAndDepartsIntoTheDungeon()
	{
		var scene = enterMap(new string[0]);
		var symbol = place(scene, "d_plain");

		GameHarness.tap(symbol, "onClick");
		// With only the opening done, d_plain lists a single quest.
		var cell = cells(GameHarness.find<QuestSelectionDialog>()).Single();
		GameHarness.tap(cell, "onDecide");
		var departure = GameHarness.find<QuestDepartureDialog>();
		Assert.Equal("訓練その1", get<UnityEngine.UI.Text>(departure, "_nameText").text);
		GameHarness.tap(departure, "onClickDeparture");
		GameHarness.runUntilScene("Dungeon");

		// The dungeon scene receives the chosen quest in its param.
		Assert.Equal("q_tut1", ((DungeonScene.Param)GameSceneManager.instance.currentScene.param).quest.key);
	}

	[Fact]
	public void m3TheDepartureShowsTheQuestAndItsBattleDetailListsTheEnemies()
	{
		var scene = enterMap(new[] { "q_tut1", "q_tut2", "q_tut3" });
		var departure = openDeparture(scene, "d_plain", "q_field1");
		// Departure texts for q_field1: rank 2, money 300, 3 rounds, boss level 3.
		Assert.Equal(new[] { "2", "300", "3", "3" }, new[] { "_rankText", "_moneyText", "_roundText", "_bossLevelText" }.Select(f => get<UnityEngine.UI.Text>(departure, f).text));
		Assert.Equal(new[] { ElementType.Fire, ElementType.Water }, get<Transform>(departure, "_enemyElementsRoot").GetComponentsInChildren<OrbIcon>().Select(o => o.type));

		GameHarness.tap(departure, "onClickBattleDetail");

		var detail = GameHarness.find<QuestBattleDetailDialog>();
		Assert.Equal("q_field1", detail.data.key);
		// The encounter table's enemies, then the boss round's (its core, a second form, is not listed).
		Assert.Equal(new[] { "スライム 2", "ゴブリン 2", "ゴーレム 3 boss" }, cells(detail).Select(c => get<UnityEngine.UI.Text>(c, "_nameText").text + " " + get<UnityEngine.UI.Text>(c, "_levelText").text
			+ (get<Transform>(c, "_bossIndicator").gameObject.activeInHierarchy ? " boss" : "")));
	}

	[Fact]
	public void m4AnUnpaidPurchaseFailsAndAnOwnedKeyOpensTheQuests()
	{
		var scene = enterMap(new[] { "q_tut1", "q_tut2", "q_tut3" });
		var symbol = place(scene, "d_ex1");
		GameHarness.tap(symbol, "onClick");
		var dialog = GameHarness.find<ExtraDungeonDialog>();

		GameHarness.tap(dialog, "onClickPurchase");
		// Without a receipt the purchase fails, and no product key is added.
		Assert.Equal(new[] { "購入エラー" }, dialogTitles<CommonSimpleDialog>());
		Assert.DoesNotContain("quest_ex_1", DataManager.instance.playData.productKeys);
		GameHarness.tap(GameHarness.find<CommonSimpleDialog>(), "onClickOk");

		// With a receipt the purchase goes through: a first notice, then a second one, then the
		// dungeon's quest list.
		IAPManager.recordReceiptForTest("quest_ex_1");
		GameHarness.tap(dialog, "onClickPurchase");
		GameHarness.tap(GameHarness.find<CommonSimpleDialog>(), "onClickOk");
		Assert.Equal(new[] { "追加ダンジョン" }, dialogTitles<CommonSimpleDialog>());
		GameHarness.tap(GameHarness.find<CommonSimpleDialog>(), "onClickOk");

		Assert.Equal("q_ex1", cells(GameHarness.find<QuestSelectionDialog>()).Single().data.key);
		Assert.True(symbol.avaiable);
	}

	[Fact]
	public void m5TheExtraDungeonShowsDetailsHelpAndTheLegalLink()
	{
		var scene = enterMap(new[] { "q_tut1", "q_tut2", "q_tut3" });
		GameHarness.tap(place(scene, "d_ex4"), "onClick");
		var dialog = GameHarness.find<ExtraDungeonDialog>();
		// The keys the dialog's prefab holds.
		set(dialog, "_helpKey", "help_battle");
		set(dialog, "_legalKey", "elrilin_url");

		GameHarness.tap(dialog, "onClickDetail");
		var detail = GameHarness.find<ExtraDungeonDetailDialog>();
		// The detail for d_ex4 shows an enemy level range and a quest count of 1.
		Assert.Equal("敵のレベル：23～27", get<UnityEngine.UI.Text>(detail, "_enemyLevelText").text);
		Assert.Equal("1", get<UnityEngine.UI.Text>(detail, "_questCountText").text);
		GameHarness.tap(detail, "onClickClose");

		GameHarness.tap(dialog, "onClickHelp");
		Assert.Equal("戦い方", GameHarness.find<HelpDialog>().data.title);
		GameHarness.tap(GameHarness.find<HelpDialog>(), "onClickOk");

		var output = new System.IO.StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		// The opened URL is read from the console line, and the writer is put back even if the tap
		// throws.
		try { GameHarness.tap(dialog, "onClickLegal"); } finally { Console.SetOut(console); }
		Assert.Contains("OpenURL: https://example.com/", output.ToString());
	}

	[Fact]
	public void m6TheTownOpensOnceItsTutorialQuestIsDone()
	{
		// With no quests done the town symbol can't be tapped.
		var locked = get<WorldMapTownSymbol>(enterMap(new string[0]), "_townSymbol");
		Assert.False(locked.interactable);

		// With the tutorial quests done and the Quest3 flag set, a tap on the town symbol leads
		// into Town.
		var scene = enterMap(new[] { "q_tut1", "q_tut2", "q_tut3" }, null, TutorialFlag.Quest3);
		GameHarness.tap(get<WorldMapTownSymbol>(scene, "_townSymbol"), "onClick");
		GameHarness.runUntilScene("Town");
	}

	//----- Rules.

	[Theory]
	[InlineData("", "q_tut1")]
	[InlineData("q_tut1 q_tut2 q_tut3", "q_orb q_field1")]
	[InlineData("q_tut1 q_tut2 q_tut3 q_orb q_field1", "q_field1 q_final")]
	public void aDungeonListsTheQuestsThatAppearedAndAreAvailable(string completed, string listed)
	{
		// For example, with q_tut1–3 done d_plain lists q_orb and q_field1; once those two are
		// done as well, q_field1 stays and q_final appears.
		var scene = enterMap(split(completed));
		// Notices opened on entry are closed first, so the symbol's tap reaches the map.
		foreach (var notice in all<CommonSimpleDialog>()) GameHarness.tap(notice, "onClickOk");
		GameHarness.tap(place(scene, "d_plain"), "onClick");

		Assert.Equal(split(listed), cells(GameHarness.find<QuestSelectionDialog>()).Select(c => c.data.key));
	}

	[Theory]
	[InlineData("", "town")]
	[InlineData("q_tut1 q_tut2 q_tut3", "town d_ex1 d_ex2 d_ex3 d_ex4")]
	public void linksJoinTheDungeonsThatAppeared(string completed, string linked)
	{
		var scene = enterMap(split(completed));
		// Every symbol is placed before applyProgress redraws the links. With nothing done there
		// is one link, starting at the town; after the tutorial quests there are five, one from
		// the town and one from each extra dungeon.
		foreach (var key in new[] { "d_plain", "d_ex1", "d_ex2", "d_ex3", "d_ex4" }) place(scene, key);
		scene.applyProgress();
		GameHarness.run(2);

		Assert.Equal(split(linked), links(scene));
	}

	[Fact]
	public void anExtraDungeonIsAvailableOnlyWhileItsProductKeyHasAReceipt()
	{
		var scene = enterMap(new[] { "q_tut1", "q_tut2", "q_tut3" });
		var free = place(scene, "d_plain");
		var extra = place(scene, "d_ex3");
		Assert.True(free.avaiable);
		Assert.False(extra.avaiable);

		// A receipt counts only after applyIAPReceipt applies it to the play data and
		// applyProgress refreshes the symbols; clearing it and doing both again takes the dungeon
		// away.
		IAPManager.recordReceiptForTest("quest_ex_3");
		DataManager.instance.applyIAPReceipt();
		scene.applyProgress();
		Assert.True(extra.avaiable);

		IAPManager.clearReceiptsForTest();
		DataManager.instance.applyIAPReceipt();
		scene.applyProgress();
		Assert.False(extra.avaiable);
	}

	//----- Helpers.

	// Starts a game whose opening is done, with these quests completed, and goes from the Title to the World Map.
	private static WorldMapScene enterMap(string[] completedQuests, string receipt = null, TutorialFlag flag = TutorialFlag.Opening)
	{
		GameHarness.reset();
		// Cleared before recording, so a receipt from an earlier test doesn't count.
		IAPManager.clearReceiptsForTest();
		if (receipt != null) IAPManager.recordReceiptForTest(receipt);
		GameHarness.start("Title");
		// The play data is edited in memory after Title has loaded it and before start, so the map
		// reads these values without a save.
		GameHarness.runUntil(() => GameHarness.find<TitleScene>().isInitialized, "the title's initialization");
		var play = DataManager.instance.playData;
		play.name = "J";
		// The opening is always completed; flag adds one more tutorial, which is the opening again
		// by default.
		play.completeTutorial(TutorialFlag.Opening);
		play.completeTutorial(flag);
		// q_opening counts as completed in every map test.
		play.completedQuests.Add("q_opening");
		foreach (var quest in completedQuests) play.completedQuests.Add(quest);
		GameHarness.tap(GameHarness.find<TitleScene>(), "onTapStart");
		GameHarness.runUntilScene("WorldMap");
		return GameHarness.find<WorldMapScene>();
	}

	// A dungeon symbol as the scene holds it under its symbols root, joined to the scene as its Start does.
	private static WorldMapDungeonSymbol place(WorldMapScene scene, string dungeonKey)
	{
		// _dungeonKey is set on the loaded prefab before Instantiate, so the copy holds the key
		// from its start.
		var prefab = Resources.Load<WorldMapDungeonSymbol>("Tests/WorldMapDungeonSymbol");
		set(prefab, "_dungeonKey", dungeonKey);
		var symbol = UnityEngine.Object.Instantiate(prefab);
		var root = get<Transform>(scene, "_sympolsRoot");
		symbol.name = dungeonKey;
		symbol.transform.SetParent(root, false);
		// x grows with the root's child count after parenting, so each symbol gets its own
		// position, which links matches on.
		symbol.transform.position = new Vector3(100f * root.childCount, 50f, 0f);
		// Binds the click by name to the scene's onClickDungeonSymbol.
		symbol.actionOnClick += (Action<WorldMapDungeonSymbol>)Delegate.CreateDelegate(typeof(Action<WorldMapDungeonSymbol>), scene, "onClickDungeonSymbol");
		// Two frames for the symbol's Start to run.
		GameHarness.run(2);
		return symbol;
	}

	private static QuestDepartureDialog openDeparture(WorldMapScene scene, string dungeonKey, string questKey)
	{
		GameHarness.tap(place(scene, dungeonKey), "onClick");
		GameHarness.tap(cells(GameHarness.find<QuestSelectionDialog>()).Single(c => c.data.key == questKey), "onDecide");
		return GameHarness.find<QuestDepartureDialog>();
	}

	// The cells a dialog's scroll view made.
	private static QuestSelectionCell[] cells(QuestSelectionDialog dialog)
	{
		return dialog.GetComponentsInChildren<QuestSelectionCell>();
	}

	private static QuestBattleDetailCell[] cells(QuestBattleDetailDialog dialog)
	{
		return dialog.GetComponentsInChildren<QuestBattleDetailCell>();
	}

	// Each drawn link by the symbol it starts from (a link starts at its dungeon, or at the town for a dungeon linked to it).
	private static string[] links(WorldMapScene scene)
	{
		var symbols = get<Transform>(scene, "_sympolsRoot").GetComponentsInChildren<WorldMapDungeonSymbol>(true);
		// A link is named after the symbol within 0.01 of its position, or "town" when no symbol
		// is that close.
		return get<Transform>(scene, "_linksRoot").GetComponentsInChildren<WorldMapLink>()
			.Select(l => symbols.Where(s => (s.transform.position - l.transform.position).magnitude < 0.01f).Select(s => s.name).DefaultIfEmpty("town").First())
			.ToArray();
	}

	private static string[] dialogTitles<T>() where T : AbstractCommonSimpleDialog
	{
		return all<T>().Select(d => d.frame.title.text).ToArray();
	}

	// The active components of this kind in the scene.
	private static T[] all<T>() where T : Component
	{
		// GetComponentsInChildren skips inactive objects here.
		return PlayerLoop.rootObjects.SelectMany(o => o.GetComponentsInChildren<T>()).ToArray();
	}

	private static string[] split(string words)
	{
		// Empty entries are dropped, so "" gives an empty array.
		return words.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	}

	private static T get<T>(object target, string field)
	{
		return (T)find(target.GetType(), field).GetValue(target);
	}

	private static void set(object target, string field, object value)
	{
		find(target.GetType(), field).SetValue(target, value);
	}

	private static FieldInfo find(Type type, string field)
	{
		for (; type != null; type = type.BaseType)
		{
			// DeclaredOnly on each type in turn finds private fields declared on base classes,
			// which GetField on the derived type doesn't return.
			var info = type.GetField(field, any | BindingFlags.DeclaredOnly);
			if (info != null) return info;
		}
		// No class in the chain declares a field by that name.
		throw new ArgumentException(field);
	}
}
