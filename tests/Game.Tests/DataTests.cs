using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Master data, save data and play data, through DataManager with the shipped tables.
/// </summary>
[Collection("Engine")]
public class DataTests
{
	const string playDataFile = SaveDataUtil.root + SaveDataUtil.playDataPath + SaveDataUtil.extension;

	// A fresh engine and data folder, no save (the save folder is fixed at its first use): a new game.
	static DataManager newGame()
	{
		GameHarness.reset();
		SaveDataUtil.delete();
		return DataManager.instance;
	}

	// A fresh engine over the same data folder: DataManager loads the save.
	static DataManager restart()
	{
		PlayerLoop.reset();
		return DataManager.instance;
	}

	// Every localized text of the master tables, in load order, with its table's name.
	static List<(string table, string text)> localizedTexts(DataManager data)
	{
		var texts = new List<(string, string)>();
		void add(string table, params string[] values) { texts.AddRange(values.Select(value => (table, value))); }
		add("PlayerSpec", data.playerSpec.defaultName);
		add("PlayerGrade", data.playerGrade.getName(1));
		foreach (var item in data.items.Values) add("Item", item.name, item.summary, item.description);
		foreach (var enemy in data.enemies.Values) add("Enemy", enemy.name);
		foreach (var action in data.enemyActions.Values) add("EnemyAction", action.name);
		foreach (var dungeon in data.dungeons.Values) add("Dungeon", dungeon.name);
		foreach (var extra in data.extraDungeonInfos.Values) add("ExtraDungeon", extra.title, extra.description, extra.difficulty);
		foreach (var quest in data.quests.Values) add("Quest", quest.name);
		foreach (var e in data.events.Values.SelectMany(group => group.events)) add("QuestEvent", e.title, e.text);
		foreach (var e in data.townEvents.SelectMany(group => group.master.Values)) add("TownEvent", e.text);
		foreach (var character in data.eventCharacters.Values) add("EventCharacter", character.name, character.alias);
		foreach (var e in data.tutorialQuestEvents.Values.SelectMany(group => group.events)) add("TutorialQuestEvent", e.title, e.text);
		foreach (var e in data.tutorialTownEvents.Values.SelectMany(group => group.events)) add("TutorialTownEvent", e.title, e.text);
		foreach (var help in data.helps) add("Help", help.title, help.text);
		foreach (var s in data.staffs.SelectMany(page => page.staffs)) add("Staff", s.title, s.parts, s.company, s.post, s.group, s.names);
		return texts;
	}

	[Fact]
	public void everyTextShownInJapaneseIsThereInTraditionalChinese()
	{
		// The placeholder for a missing text: "-", or "" in the staff roll.
		static bool missing(string text) => text == "-" || text == "";
		var japanese = localizedTexts(newGame());
		try
		{
			// What the language choice does: set the language, then load the data again.
			I18N.applicationLanguage = SystemLanguage.ChineseTraditional;
			var chinese = localizedTexts(newGame());

			Assert.Equal(japanese.Count, chinese.Count);
			Assert.NotEqual(japanese, chinese);
			Assert.Empty(japanese.Where((ja, i) => !missing(ja.text) && missing(chinese[i].text)));
		}
		finally
		{
			I18N.applicationLanguage = SystemLanguage.Japanese;
		}
	}

	[Fact]
	public void blankCellsContinueThePreviousRow()
	{
		var data = newGame();
		// A blank Key adds the row to the last named quest, a blank Timing to the last timing.
		Assert.Equal(2, data.quests["q_field1"].encounters.Count);
		Assert.Equal(3, data.tutorialQuestEvents[TutorialQuestEventTiming.Opening].events.Count);
		// A blank TriggerKey chains the quest to the previous non-opening one.
		Assert.Equal("q_tut1", data.quests["q_tut2"].master.triggerKey);
		Assert.Equal(string.Empty, data.quests["q_opening"].master.triggerKey);
		// A backslash before a comma keeps the comma inside the cell.
		Assert.Equal("給料日, 今日の給料をもらいました！", data.locale.sns.getTextOrEmpty("twitter_message"));
	}

	[Fact]
	public void aSavedGameLoadsBackTheSame()
	{
		var data = newGame();
		data.playData.addMoney(234);
		data.playData.itemsInBag.addNewUnidentifiedItem(ItemFactory.getMasterData("potion"));
		data.playData.completedQuests.Add("q_tut1");
		data.dungeonPlayData = new DungeonPlayData();
		data.dungeonPlayData.questKey = "q_field1";
		data.dungeonPlayData.progress = 2;
		data.dungeonPlayData.status = new PlayerBattleCharacterStatusLocalData();
		data.dungeonPlayData.status.hp = 40;
		data.dungeonPlayData.status.orbs.add(ElementType.Fire);
		string before = JsonUtility.ToJson(data.playData) + JsonUtility.ToJson(data.dungeonPlayData);
		data.save();

		var bytes = FileSystem.readBytes(playDataFile, PathType.Internal);
		Assert.Equal("SAV", Encoding.ASCII.GetString(bytes, 0, 3));
		Assert.DoesNotContain("q_tut1", Encoding.UTF8.GetString(bytes));

		data = restart();
		Assert.False(data.playData.isNewData);
		Assert.Equal(before, JsonUtility.ToJson(data.playData) + JsonUtility.ToJson(data.dungeonPlayData));
	}

	[Fact]
	public void aBrokenSaveIsRestoredFromTheBackup()
	{
		var data = newGame();
		data.playData.addMoney(100);
		data.save();
		ulong money = data.playData.money;
		data.playData.addMoney(1);
		data.save();
		FileSystem.writeText(playDataFile, "broken", PathType.Internal);

		Assert.Equal(money, restart().playData.money);
	}

	[Fact]
	public void aPlainTextSaveIsRead()
	{
		var data = newGame();
		data.playData.addMoney(777);
		ulong money = data.playData.money;
		FileSystem.writeText(playDataFile, JsonUtility.ToJson(data.playData), PathType.Internal);

		Assert.Equal(money, restart().playData.money);
	}

	[Fact]
	public void moneyStaysBetweenZeroAndTheCap()
	{
		var play = newGame().playData;
		play.setMoney(9999999999999990);
		play.addMoney(100);
		Assert.Equal(9999999999999999UL, play.money);
		play.subtractMoney(ulong.MaxValue);
		Assert.Equal(0UL, play.money);
	}
}
