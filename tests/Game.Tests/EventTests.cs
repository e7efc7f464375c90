using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Dungeon story events, quest tutorials and the ending with its staff roll (jobs D14–D16).
/// </summary>
[Collection("Engine")]
public class EventTests
{
	private static DataManager data { get { return SingletonGameObject<DataManager>.instance; } }

	// A named player at the title; a run of the quest is under way, as a saved run the title resumes.
	private static DungeonScene enter(string questKey, uint progress = 0, bool opening = false, uint hp = 0)
	{
		GameHarness.reset();
		GameHarness.start("Title");
		data.playData.name = "ユウ";
		if (!opening) {
			data.playData.completeTutorial(TutorialFlag.Opening);
			data.playData.completeTutorial(TutorialFlag.Town);
		}
		data.dungeonPlayData = new DungeonPlayData();
		data.dungeonPlayData.questKey = questKey;
		data.dungeonPlayData.progress = progress;
		if (hp > 0) {
			data.dungeonPlayData.status = new PlayerBattleCharacterStatusLocalData();
			data.dungeonPlayData.status.hp = hp;
		}
		SingletonGameObject<GameSceneManager>.instance.addNextScene("scenes:Dungeon", null, false);
		GameHarness.runUntilScene("Dungeon");
		return GameHarness.find<DungeonScene>();
	}

	// Plays as the player reads: taps each new story line and answers the top dialog until done; returns what was read.
	private static List<string> readUntil(Func<bool> done)
	{
		var read = new List<string>();
		GameHarness.runUntil(() => {
			if (done()) return true;
			var story = GameHarness.find<StoryScrollView>();
			if (story != null && story.hasData && !story.lastData.read) {
				read.Add(story.lastData.text);
				GameHarness.tap(story, "onClick");
			}
			// A dialog opened over another (the level up over the battle result) is answered first.
			var dialog = DungeonTests.all<AbstractDialog>().LastOrDefault(d => d.opened);
			if (dialog != null) {
				read.Add("[" + dialog.GetType().Name + "]");
				GameHarness.tap(dialog, dialog is AbstractCommonYesNoDialog ? "onClickYes" : "onClickOk");
			}
			GameHarness.run(1);
			return false;
		}, "the story");
		return read;
	}

	// Wins the battle at hand: the enemy is worn down to 1 HP, then hit by an item.
	private static void win(DungeonScene scene)
	{
		DungeonTests.runUntilPlayersTurn(scene);
		scene.enemyBattleCharacter.onDamage(scene.enemyBattleCharacter.hp - 1);
		GameHarness.tap(scene, "onClickItem");
		var cell = scene.GetComponentsInChildren<BattleItemCell>().First(c => c.item.key == "fire_orb");
		GameHarness.tap(cell, "onDecide");
	}

	[Fact]
	public void aStoryEventPlaysBeforeTheRoundThenTheBattleStarts()
	{
		var scene = enter("q_field1");
		Assert.Equal(DungeonScene.State.Event, DungeonTests.state(scene));

		var read = readUntil(() => DungeonTests.state(scene) != DungeonScene.State.Event);

		Assert.Equal(new[] { "ここが平原よ。", "敵はどこ？", "[CommonSimpleDialog]" }, read);
		GameHarness.runUntil(() => DungeonTests.state(scene) == DungeonScene.State.Start, "the battle");
	}

	[Fact]
	public void theOpeningTutorialLimitsTheUIAndRunsItsSteps()
	{
		var scene = enter("q_opening", 0, true);

		var read = readUntil(() => DungeonTests.state(scene) == DungeonScene.State.PlayerAction);

		Assert.Equal(new[] { "起きて！敵が来るよ。", "よし、行こう。", "道具を使って戦おう。", "[HelpDialog]" }, read);
		var buttons = (DungeonScene.Buttons)typeof(DungeonScene).GetField("_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
		Assert.True(buttons.fight.interactable && buttons.item.interactable);
		Assert.False(buttons.magic.interactable || buttons.escape.interactable);
	}

	[Fact]
	public void losingTheOpeningPlaysItsTutorialAndEventThenSetsTheFlag()
	{
		var scene = enter("q_opening", 0, true, 1);
		var player = scene.playerBattleCharacter;
		while (player.alive) {
			DungeonTests.fight(scene);
			DungeonTests.runUntil(() => DungeonTests.isPlayersTurn(scene) || !player.alive, "the enemy's turn");
		}

		var read = readUntil(() => SceneManager.GetActiveScene().name == "WorldMap");

		Assert.Equal(new[] { "負けちゃった…でも大丈夫。", "今日はここまで。街へ帰ろう。" }, read);
		Assert.True(data.playData.isCompletedTutorial(TutorialFlag.Opening));
	}

	[Fact]
	public void theEndingRollsTheStaffPageByPageThenReturnsToTheTitle()
	{
		var scene = enter("q_final");
		var staff = scene.GetComponentInChildren<StaffView>(true);
		win(scene);

		var pages = new List<string>();
		readUntil(() => {
			if (SceneManager.GetActiveScene().name == "Title") return true;
			var text = string.Join("|", staff.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => t != ""));
			if (text != "" && !pages.Contains(text)) pages.Add(text);
			return false;
		});

		Assert.Equal(new[] { "スタッフ|プログラム\nプログラマーA\n\nグラフィック\nデザイナーB", "協力|テスト会社\n品質チーム\nテスターC\nテスターD" }, pages);
		Assert.Null(data.dungeonPlayData);
	}

	[Fact]
	public void skippingAnEventKeepsWhatLastsAfterIt()
	{
		var scene = enter("q_field1", 2);
		var story = scene.GetComponentInChildren<StoryScrollView>(true);
		GameHarness.runUntil(() => story.hasData, "the first line");

		GameHarness.tap(scene, "onClickSkipEvent");

		// The event's last row holds the next enemy back, so it is placed while still switching to battle.
		GameHarness.runUntil(() => DungeonTests.state(scene) == DungeonScene.State.SwitchToBattle, "the battle");
		Assert.NotNull(scene.enemyBattleCharacter);
	}

	[Fact]
	public void aStaffPageBreaksAtNewPageOrANewType()
	{
		GameHarness.reset();
		GameHarness.start("Title");

		var pages = data.staffs.ToList();
		Assert.Equal(new[] { StaffType.TitleLogo, StaffType.Person, StaffType.Person, StaffType.JalraTia }, pages.Select(p => p.type));
		Assert.Equal(new[] { 1, 2, 1, 1 }, pages.Select(p => p.staffs.Count));
		Assert.Equal("協力", pages[2].title);
	}
}
