/*
 * Drives the Dungeon scene frame by frame through GameHarness and checks the results against the
 * live DataManager state and the save on disk. Each test gets its run one of three ways. newGame
 * taps through the title dialogs. savedRun writes a SaveData first and then taps start. departure
 * edits the live PlayData at the title and then departs from a QuestDepartureDialog on the world
 * map. The waiting helpers poll one frame at a time, and the local runUntil calls read() on every
 * unmet frame so story lines and confirmation dialogs keep advancing. state() reads the scene's
 * private state machine by reflection, and most waits key on it.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Dungeon jobs D1–D13 through the Dungeon scene with the frame loop, reached as the game reaches
/// it: the new game's opening quest, or a saved run that start-up routes to the Dungeon scene.
/// </summary>
public class DungeonTests : IDisposable
{
	// The save folder is read once per run (FileSystem.internalRoot): no run is left for the next test.
	public void Dispose()
	{
		SaveDataUtil.delete();
	}

	//----- The way in.

	/// <summary>
	/// A new game: title, agreement, name, then the opening quest.
	/// </summary>
	internal static DungeonScene newGame()
	{
		// reset comes before delete, so the delete acts on the fresh, empty persistent folder that
		// reset has just pointed to.
		GameHarness.reset();
		SaveDataUtil.delete();
		GameHarness.start("Title");
		// Each tap waits until its screen takes input or its dialog is open, so these four taps
		// must stay in the order the game shows the screens.
		tapWhenOpen<TitleScene>("onTapStart");
		tapWhenOpen<AgreementDialog>("onClickYes");
		tapWhenOpen<NameInputDialog>("onClickOk");
		tapWhenOpen<NameConfirmDialog>("onClickYes");
		// The harness's own runUntilScene also runs 30 frames after the scene becomes active,
		// before the scene is looked up.
		GameHarness.runUntilScene("Dungeon");
		return GameHarness.find<DungeonScene>();
	}

	/// <summary>
	/// A save holding a run of the quest at the round given (made with the program's own classes),
	/// which start-up routes to the Dungeon scene. Every tutorial is done; 1000 money; full hp unless
	/// a status is given.
	/// </summary>
	internal static DungeonScene savedRun(string questKey, uint progress = 0, Action<PlayData> prepare = null, PlayerBattleCharacterStatusLocalData status = null)
	{
		GameHarness.reset();
		SaveDataUtil.delete();
		var play = new PlayData(false);
		play.name = "Yu";
		play.addMoney(1000);
		// Every TutorialFlag value is completed, so a flag added later is covered without changing
		// this loop.
		foreach (TutorialFlag flag in Enum.GetValues(typeof(TutorialFlag))) {
			play.completeTutorial(flag);
		}
		// prepare runs after the money and tutorials are set and before the save is written, so it
		// can change any of them and the change is persisted.
		if (prepare != null) prepare(play);
		var run = new DungeonPlayData();
		run.questKey = questKey;
		run.progress = progress;
		// The default is 100 hp. Several jobs compare the player's hp against 100, for example
		// act_crush expecting 70.
		run.status = status ?? DungeonTests.status(100);
		// The save is on disk before Init starts, so start-up reads this run rather than an empty
		// profile.
		SaveDataUtil.save(new SaveData { playData = play, dungeonPlayData = run });

		GameHarness.start("Title");
		tapWhenOpen<TitleScene>("onTapStart");
		GameHarness.runUntilScene("Dungeon");
		return GameHarness.find<DungeonScene>();
	}

	/// <summary>
	/// A new run of the quest, departed from the world map as its departure dialog does; every
	/// tutorial but the town's is done (so start-up opens the map), 1000 money.
	/// </summary>
	internal static DungeonScene departure(string questKey, Action<PlayData> prepare = null)
	{
		GameHarness.reset();
		SaveDataUtil.delete();
		GameHarness.start("Title");
		// The edits below go to DataManager's live PlayData, so they wait until the title reports
		// itself initialized.
		GameHarness.runUntil(() => GameHarness.find<TitleScene>().isInitialized, "the title's initialization");
		var play = playData;
		play.name = "Yu";
		// Subtracting the whole balance and then adding 1000 leaves exactly 1000, whatever balance
		// was loaded. For example, 250 becomes 0 and then 1000.
		play.subtractMoney(play.money);
		play.addMoney(1000);
		foreach (TutorialFlag flag in Enum.GetValues(typeof(TutorialFlag))) {
			if (flag != TutorialFlag.Town) play.completeTutorial(flag);
		}
		if (prepare != null) prepare(play);
		tapWhenOpen<TitleScene>("onTapStart");
		GameHarness.runUntilScene("WorldMap");

		// The quest is looked up by key; an unknown key throws here. The dialog is built on the
		// world map's UI root and given the quest's dungeon, and its departure button is then
		// tapped like a player's.
		var quest = SingletonGameObject<DataManager>.instance.quests[questKey];
		var dialog = GameHarness.find<WorldMapScene>().uiRoot.createDialog<QuestDepartureDialog>(ResourcePath.Dialog.QuestDepartureDialog);
		dialog.setup(quest.dungeon, quest);
		tapWhenOpen<QuestDepartureDialog>("onClickDeparture");
		GameHarness.runUntilScene("Dungeon");
		return GameHarness.find<DungeonScene>();
	}

	/// <summary>
	/// Only hp is set; every other field keeps its default, so callers add orbs, shield or effects
	/// themselves.
	/// </summary>
	internal static PlayerBattleCharacterStatusLocalData status(uint hp)
	{
		var status = new PlayerBattleCharacterStatusLocalData();
		status.hp = hp;
		return status;
	}

	//----- The player's hands and eyes.

	internal static PlayData playData { get { return SingletonGameObject<DataManager>.instance.playData; } }

	/// <summary>
	/// Reloads from disk on every access, unlike playData, which is in memory. Asserts on saved
	/// therefore check what was persisted.
	/// </summary>
	internal static SaveData saved { get { return SaveDataUtil.load(); } }

	/// <summary>
	/// Every active component of the type.
	/// </summary>
	internal static T[] all<T>()
	{
		// Only root objects active in the hierarchy are searched. The result can be empty, which
		// First() in useItem turns into an exception.
		return PlayerLoop.rootObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponentsInChildren<T>()).ToArray();
	}

	internal static DungeonScene.State state(DungeonScene scene)
	{
		// Reaches the private _fsm field and its currentKey property by name. If either is
		// renamed, reflection yields null and this throws at run time.
		var fsm = typeof(DungeonScene).GetField("_fsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
		return (DungeonScene.State)(int)fsm.GetType().GetProperty("currentKey").GetValue(fsm);
	}

	/// <summary>
	/// Waits for the component (a scene: until it takes input; a dialog: until it has opened), then taps it.
	/// </summary>
	internal static void tapWhenOpen<T>(string method) where T : Component
	{
		// A scene counts as ready when checkInteractable is true, a dialog when it is opened, and
		// any other component as soon as it exists.
		GameHarness.runUntil(() => {
			var found = GameHarness.find<T>();
			if (found is AbstractScene) return (found as AbstractScene).checkInteractable();
			return found != null && (!(found is AbstractDialog) || (found as AbstractDialog).opened);
		}, typeof(T).Name);
		// The tap runs GameHarness's default 60 frames after the call.
		GameHarness.tap(GameHarness.find<T>(), method);
	}

	/// <summary>
	/// What a reader does while the game talks: taps the newest story line and presses the first
	/// button (OK, yes) of an open dialog.
	/// </summary>
	internal static void read()
	{
		var story = GameHarness.find<StoryScrollView>();
		// Only an unread last line is tapped, so a line already read is not clicked again.
		if (story != null && story.hasData && !story.lastData.read) story.onClick();
		// Every open dialog is answered each call: yes/no dialogs get yes, simple dialogs get OK,
		// and any other dialog type is left alone.
		foreach (var dialog in all<AbstractDialog>().Where(d => d.opened)) {
			if (dialog is AbstractCommonYesNoDialog) ((AbstractCommonYesNoDialog)dialog).onClickYes();
			else if (dialog is AbstractCommonSimpleDialog) ((AbstractCommonSimpleDialog)dialog).onClickOk();
		}
	}

	/// <summary>
	/// Runs frames, reading on the way, until the condition holds.
	/// </summary>
	internal static void runUntil(Func<bool> condition, string what)
	{
		// The condition is checked before reading, so nothing more is tapped once it holds. read
		// runs at most once per frame.
		GameHarness.runUntil(() => {
			if (condition()) return true;
			read();
			return false;
		}, what);
	}

	internal static bool isPlayersTurn(DungeonScene scene)
	{
		// Both conditions are needed: the state can be PlayerAction while a dialog still covers
		// the commands.
		return state(scene) == DungeonScene.State.PlayerAction && !scene.uiRoot.hasDialogs;
	}

	internal static void runUntilPlayersTurn(DungeonScene scene)
	{
		runUntil(() => isPlayersTurn(scene), "the player's turn");
		// The story view slides away before the commands take input.
		GameHarness.run(30);
	}

	/// <summary>
	/// Opens the item view and decides the cell of the item with this key.
	/// </summary>
	internal static void useItem(DungeonScene scene, string key)
	{
		GameHarness.tap(scene, "onClickItem");
		// The cells exist only after onClickItem's 60 frames. First throws if no cell has the key,
		// for example when the item has run out.
		var cell = all<BattleItemCell>().First(c => c.item.key == key);
		// Only one frame follows the tap, so runUntilTurnEnds can catch the state leaving
		// PlayerAction.
		GameHarness.tap(cell, "onDecide", 1);
		runUntilTurnEnds(scene);
	}

	/// <summary>
	/// Uses the item on the enemy met until it is down.
	/// </summary>
	internal static void defeat(DungeonScene scene, string key)
	{
		// The enemy is captured once, so the loop follows this enemy even if the scene later holds
		// another.
		var enemy = scene.enemyBattleCharacter;
		runUntilPlayersTurn(scene);
		while (enemy.alive) {
			useItem(scene, key);
			// The wait also ends on the kill, because after a kill the player's turn may not come
			// back.
			runUntil(() => isPlayersTurn(scene) || !enemy.alive, "the player's turn or the kill");
			GameHarness.run(30);
		}
	}

	internal static void fight(DungeonScene scene)
	{
		runUntilPlayersTurn(scene);
		// One frame after the tap, for the same reason as in useItem.
		GameHarness.tap(scene, "onClickFight", 1);
		runUntilTurnEnds(scene);
	}

	/// <summary>
	/// Runs until the command tapped is taken (the turn can be over within the player's 60 frames).
	/// </summary>
	internal static void runUntilTurnEnds(DungeonScene scene)
	{
		runUntil(() => state(scene) != DungeonScene.State.PlayerAction, "the command to be taken");
	}

	internal static void runUntilScene(string name)
	{
		// Unlike GameHarness.runUntilScene, this one reads along the way, needs an AbstractScene
		// to exist and adds no trailing frames.
		runUntil(() => SceneManager.GetActiveScene().name == name && GameHarness.find<AbstractScene>() != null, "scene " + name);
	}

	//----- Jobs.

	[Fact]
	public void d1_aNewGameEntersTheOpeningAndASavedRunResumesAtItsRound()
	{
		// The new game's run is saved at once, so the save already names the opening quest.
		var scene = newGame();
		Assert.Equal("q_opening", saved.dungeonPlayData.questKey);
		runUntilPlayersTurn(scene);
		Assert.Equal("slime", ((EnemyBattleCharacterData)scene.enemyBattleCharacter.data).master.key);

		// The run resumes at round 2 with 40 hp and one Fire orb, and both must survive the load.
		var status = DungeonTests.status(40);
		status.orbs.add(ElementType.Fire);
		scene = savedRun("q_orb", 2, status: status);
		Assert.Equal(2u, runData().progress);
		Assert.Equal(40u, scene.playerBattleCharacter.hp);
		Assert.Equal(1u, scene.playerBattleCharacter.orbs.getCount(ElementType.Fire));
		runUntil(() => scene.enemyBattleCharacter != null, "the boss");
		Assert.Equal(2u, scene.enemyBattleCharacter.data.level);
	}

	[Fact]
	public void d2_roundsMeetAnEnemyOrATreasureTheBossLastAndSaveTheProgress()
	{
		var scene = savedRun("q_field1", 1, play => play.itemsInBag.addIdentifiedItem("fire_orb", 40));
		// Round 2 of 4 is a treasure (probability 0); the progress is saved when the next round starts.
		runUntil(() => runData() != null && runData().progress == 2 && state(scene) == DungeonScene.State.Move, "round 3");
		// The value is read back from disk, not from the live run.
		Assert.Equal(2u, saved.dungeonPlayData.progress);
		runUntilPlayersTurn(scene);
		Assert.Equal("golem", ((EnemyBattleCharacterData)scene.enemyBattleCharacter.data).master.key);
	}

	[Fact]
	public void d3_theSwordMissesButAHumanEnemyTakesOne()
	{
		// Tests that one fight command on q_tut2 costs the goblin exactly 1 hp.
		var scene = savedRun("q_tut2");
		var goblin = scene.enemyBattleCharacter;
		fight(scene);
		runUntil(() => state(scene) == DungeonScene.State.EnemyUpdate, "the enemy's turn");
		Assert.Equal(goblin.maxHp - 1, goblin.hp);
	}

	[Theory]
	[InlineData("potion")]
	[InlineData("potion_ratio")]
	[InlineData("regen_herb")]
	[InlineData("hp_up")]
	[InlineData("hp_ratio_up")]
	[InlineData("patience")]
	[InlineData("invincible")]
	[InlineData("resist_fire")]
	[InlineData("luck_up")]
	[InlineData("barrier")]
	[InlineData("barrier_heal")]
	[InlineData("exp_up")]
	[InlineData("money_up")]
	[InlineData("drop_up")]
	[InlineData("antidote")]
	[InlineData("fire_orb")]
	[InlineData("blaze")]
	[InlineData("slash_ratio")]
	[InlineData("poison_needle")]
	[InlineData("power_down_fire")]
	[InlineData("weakness_fire")]
	[InlineData("count_up")]
	[InlineData("count_down")]
	[InlineData("count_stop")]
	[InlineData("critical_down")]
	[InlineData("bag_2")]
	[InlineData("unidentified")]
	public void d4_anItemFromTheBagSpendsItsOrbsLeavesTheBagAndActs(string key)
	{
		// Every item starts from 50 of 100 hp, two Fire orbs, 5 of 20 shield and a poison, so
		// heals, orb costs, shield gains and the antidote each have something to show.
		var status = DungeonTests.status(50);
		status.orbs.add(new[] { ElementType.Fire, ElementType.Fire });
		status.maxShield = 20;
		status.shield = 5;
		status.statusEffects.Add(new PoisonStatusEffect(3, 1));
		// An unidentified item is given a master key of blaze, so its cell is found by that key.
		var scene = savedRun("q_ex2", 0, play => {
			if (key == "unidentified") play.itemsInBag.addNewUnidentifiedItem(new ItemMasterData { key = "blaze" });
			else play.itemsInBag.addIdentifiedItem(key, 2);
		}, status);
		var player = scene.playerBattleCharacter;
		var enemy = scene.enemyBattleCharacter;
		runUntilPlayersTurn(scene);
		// Captured before the item is used, for the count_up, count_down and barrier_heal
		// comparisons.
		uint enemyCount = enemy.actionWaitCount;
		uint shield = player.shield;

		useItem(scene, key == "unidentified" ? "blaze" : key);
		runUntil(() => state(scene) == DungeonScene.State.EnemyUpdate, "the enemy's turn");

		uint left = key == "unidentified" ? (uint)playData.itemsInBag.unidentifiedCount : playData.itemsInBag.getIdentifiedItemCount(key);
		// Two are given, so one is normally left; bag_2 keeps 2 and the single unidentified item
		// leaves 0.
		Assert.Equal(key == "bag_2" ? 2u : key == "unidentified" ? 0u : 1u, left);
		Func<StatusEffectType, bool> onPlayer = type => player.hasStatusEffect(type);
		Func<StatusEffectType, bool> onEnemy = type => enemy.hasStatusEffect(type);
		switch (key) {
		// The potion takes 50 hp to 80 (+30); potion_ratio reaches the full 100.
		case "potion": Assert.Equal(80u, player.hp); break;
		case "potion_ratio": Assert.Equal(100u, player.hp); break;
		case "regen_herb": Assert.True(onPlayer(StatusEffectType.Heal)); break;
		case "hp_up": Assert.True(player.maxHp > 100 && onPlayer(StatusEffectType.HpUp)); break;
		case "hp_ratio_up": Assert.True(player.maxHp > 100 && onPlayer(StatusEffectType.HpRatioUp)); break;
		case "patience": Assert.True(onPlayer(StatusEffectType.Patience)); break;
		// Invincible must leave hp at 50 through the enemy's reply.
		case "invincible": Assert.True(onPlayer(StatusEffectType.Invincible) && player.hp == 50); break;
		case "resist_fire": Assert.True(onPlayer(StatusEffectType.ResistFire)); break;
		case "luck_up": Assert.True(onPlayer(StatusEffectType.LuckUp)); break;
		case "barrier": Assert.True(player.hasAccessoryEffect(AccessoryEffectType.Barrier) && player.shield > 5); break;
		case "barrier_heal": Assert.Equal(shield + 10, player.shield); break;
		case "exp_up": Assert.True(onPlayer(StatusEffectType.ExpUp)); break;
		case "money_up": Assert.True(onPlayer(StatusEffectType.MoneyUp)); break;
		case "drop_up": Assert.True(onPlayer(StatusEffectType.ItemDropRateUp)); break;
		case "antidote": Assert.False(onPlayer(StatusEffectType.Poison)); break;
		case "fire_orb":
			Assert.True(enemy.hp < enemy.maxHp);
			// The two Fire orbs become 3: fire_orb adds one.
			Assert.Equal(3u, player.orbs.getCount(ElementType.Fire));
			break;
		case "blaze":
		case "unidentified":
			Assert.True(enemy.hp < enemy.maxHp);
			// blaze spends both orbs (2 to 0); the unidentified one leaves them at 2.
			Assert.Equal(key == "blaze" ? 0u : 2u, player.orbs.getCount(ElementType.Fire));
			break;
		case "slash_ratio": Assert.True(enemy.hp < enemy.maxHp); break;
		case "poison_needle": Assert.True(onEnemy(StatusEffectType.Poison)); break;
		case "power_down_fire": Assert.True(onEnemy(StatusEffectType.PowerDownFire)); break;
		case "weakness_fire": Assert.True(onEnemy(StatusEffectType.WeaknessFire)); break;
		// Each count item moves the enemy's wait count by exactly 1.
		case "count_up": Assert.Equal(enemyCount + 1, enemy.actionWaitCount); break;
		case "count_down": Assert.Equal(enemyCount - 1, enemy.actionWaitCount); break;
		case "count_stop": Assert.True(onEnemy(StatusEffectType.CountStop)); break;
		case "critical_down": Assert.True(onEnemy(StatusEffectType.CriticalDown)); break;
		case "bag_2": break;
		}
	}

	[Theory]
	[InlineData("act_wait")]
	[InlineData("act_bite")]
	[InlineData("act_crush")]
	[InlineData("act_repair")]
	[InlineData("act_regen")]
	[InlineData("act_guard")]
	public void d5_theEnemysActionOfEachTypeActs(string key)
	{
		var scene = savedRun("q_ex1");
		var player = scene.playerBattleCharacter;
		var enemy = scene.enemyBattleCharacter;
		runUntilPlayersTurn(scene);
		// Halving the enemy's hp leaves room for repair (+30) and regen to show an increase.
		enemy.hp = enemy.maxHp / 2;
		uint enemyHp = enemy.hp;

		// The action is built straight from its master data and run outside the enemy's turn. The
		// task queue is updated each frame until it is empty.
		var action = EnemyActionFactory.createEnemyAction(enemy, EnemyActionFactory.getMasterData(key));
		var tasks = new TaskQueue();
		tasks.add(action.createActionTask());
		tasks.add(action.createStatusEffectTask());
		GameHarness.runUntil(() => { tasks.update(); return !tasks.hasTasks; }, key);

		switch (key) {
		case "act_wait": Assert.Equal(100u, player.hp); Assert.Equal(enemyHp, enemy.hp); break;
		case "act_bite": Assert.True(player.hp < 100); break;
		// Crush takes 30 of the player's 100 hp.
		case "act_crush": Assert.Equal(70u, player.hp); break;
		case "act_repair": Assert.Equal(enemyHp + 30, enemy.hp); break;
		case "act_regen": Assert.True(enemy.hp > enemyHp); break;
		case "act_guard": Assert.True(enemy.hasStatusEffect(StatusEffectType.ResistFire)); break;
		}
	}

	[Fact]
	public void d5_onItsTurnTheEnemyActsWhenItsCountRunsOutAndCountsAgain()
	{
		var scene = savedRun("q_tut1");
		var enemy = scene.enemyBattleCharacter;
		var data = (EnemyBattleCharacterData)enemy.data;
		// hp below 100 shows the enemy has acted. Its count must then have been redrawn within its
		// data's min and max.
		while (scene.playerBattleCharacter.hp == 100) {
			fight(scene);
			runUntilPlayersTurn(scene);
		}
		Assert.InRange(enemy.actionWaitCount, data.minCount, data.maxCount);
	}

	[Fact]
	public void d6_aStatusEffectActsEachCountAndEnds()
	{
		// After the needle, each fight round must take one from the poison's wait count and 3 hp
		// from the enemy.
		var scene = savedRun("q_ex2", 0, play => play.itemsInBag.addIdentifiedItem("poison_needle", 1));
		var enemy = scene.enemyBattleCharacter;
		runUntilPlayersTurn(scene);
		useItem(scene, "poison_needle");
		runUntilPlayersTurn(scene);
		var poison = enemy.getStatusEffect(StatusEffectType.Poison);
		uint hp = enemy.hp;
		uint count = poison.waitCount;

		fight(scene);
		runUntilPlayersTurn(scene);
		Assert.Equal(count - 1, poison.waitCount);
		Assert.Equal(hp - 3, enemy.hp);
		// Fights continue until the effect ends. It must then be gone from the dictionary too, not
		// just inactive.
		while (enemy.hasStatusEffect(StatusEffectType.Poison)) {
			fight(scene);
			runUntilPlayersTurn(scene);
		}
		Assert.False(enemy.statusEffects.ContainsKey(StatusEffectType.Poison));
	}

	[Fact]
	public void d7_accessoriesInTheBagAreWornAndABrokenOneLeavesTheBag()
	{
		// The departure path is used so the rings in the bag are worn at the start.
		var scene = departure("q_ex2", play => {
			play.itemsInBag.addIdentifiedItem("ring_hp", 1);
			play.itemsInBag.addIdentifiedItem("ring_barrier", 1);
		});
		var player = scene.playerBattleCharacter;
		// ring_hp gives 120 max hp from 100, and ring_barrier a 20 shield.
		Assert.Equal(120u, player.maxHp);
		Assert.True(player.hasAccessoryEffect(AccessoryEffectType.Barrier));
		Assert.Equal(20u, player.shield);

		// Fights continue until the barrier ring breaks, which must also remove it from the bag
		// and from the item cells.
		while (player.hasAccessoryEffect(AccessoryEffectType.Barrier)) {
			fight(scene);
			runUntil(() => isPlayersTurn(scene) || !player.hasAccessoryEffect(AccessoryEffectType.Barrier), "the barrier to break");
		}
		runUntilPlayersTurn(scene);
		Assert.Equal(0u, playData.itemsInBag.getIdentifiedItemCount("ring_barrier"));
		Assert.DoesNotContain(all<BattleItemCell>(), c => c.item.key == "ring_barrier");

		// Thrown, the last ring takes its effect with it.
		useItem(scene, "ring_hp");
		runUntil(() => state(scene) == DungeonScene.State.EnemyUpdate, "the enemy's turn");
		// Max hp falls back from 120 to 100.
		Assert.Equal(100u, player.maxHp);
	}

	[Fact]
	public void d8_aKillGivesTheBattleResultWithExpMoneyAndDropsIntoTheBag()
	{
		var scene = savedRun("q_tut1", 0, play => {
			play.itemsInBag.addIdentifiedItem("water_orb", 2);
			play.itemsInBag.addIdentifiedItem("drop_up", 1);
		});
		// 12 of the slime's 20, then the drop rate up for the last blow.
		foreach (var key in new[] { "water_orb", "drop_up", "water_orb" }) {
			runUntilPlayersTurn(scene);
			useItem(scene, key);
		}
		// Only the live money is checked here, as it is added before the dialog is answered.
		GameHarness.runUntil(() => GameHarness.find<BattleResultDialog>() != null && GameHarness.find<BattleResultDialog>().opened, "the battle result");
		// Slime level 1: 10 exp, 5 money (added at once), a potion dropped at 50 + 50 %.
		Assert.Equal(10u, playData.exp);
		Assert.Equal(1005ul, playData.money);
		GameHarness.tap(GameHarness.find<BattleResultDialog>(), "onClickYes");
		// The dropped potion enters the bag only after the result dialog's yes.
		Assert.Equal(1u, playData.itemsInBag.getIdentifiedItemCount("potion"));
		Assert.Contains(all<BattleItemCell>(), c => c.item.key == "potion");
	}

	[Fact]
	public void d9_theResultsExpRaisesTheLevelWithTheLevelUpDialog()
	{
		var scene = savedRun("q_tut1", 0, play => play.itemsInBag.addIdentifiedItem("fire_orb", 9));
		// One exp short of the next level: required − 1 plus the slime's 10 gives level 2 with 9
		// left over.
		playData.exp = playData.requiredExpToNextLevel - 1;
		defeat(scene, "fire_orb");
		GameHarness.runUntil(() => GameHarness.find<LevelUpDialog>() != null, "the level up");
		Assert.Equal(2u, playData.level);
		Assert.Equal(9u, playData.exp);
	}

	[Fact]
	public void d10_aTreasureGivesAnItemOfTheQuest()
	{
		// Round 1 of q_orb is a treasure giving a potion; the progress then reaches 2.
		var scene = savedRun("q_orb", 1);
		runUntil(() => GameHarness.find<ItemDetailDialog>() != null, "the treasure");
		Assert.Equal(1u, playData.itemsInBag.getIdentifiedItemCount("potion"));
		runUntil(() => runData().progress == 2, "the next round");
	}

	[Fact]
	public void d11_escapingCostsTheEscapePenaltyAndGoesBackToTheWorldMap()
	{
		var scene = savedRun("q_ex2");
		runUntilPlayersTurn(scene);
		// The escape dialog must exist right after the tap's 60 frames; the reading runUntilScene
		// then confirms it.
		GameHarness.tap(scene, "onClickEscape");
		Assert.NotNull(GameHarness.find<EscapeDialog>());
		runUntilScene("WorldMap");
		// The escape takes 100 of the 1000. The run is cleared from the save, and the quest is not
		// completed.
		Assert.Equal(900ul, playData.money);
		Assert.Null(saved.dungeonPlayData);
		Assert.DoesNotContain("q_ex2", playData.completedQuests);
	}

	[Fact]
	public void d12_losingCostsTheDefeatPenaltyAndGoesBackToTheWorldMap()
	{
		// Starting with 1 hp makes the first enemy hit end the fight.
		var scene = savedRun("q_tut1", 0, null, status(1));
		while (GameHarness.find<LoseDialog>() == null) {
			fight(scene);
			runUntil(() => isPlayersTurn(scene) || GameHarness.find<LoseDialog>() != null, "the enemy's turn");
		}
		runUntilScene("WorldMap");
		// The defeat takes 200 of the 1000, and the run is cleared from the save.
		Assert.Equal(800ul, playData.money);
		Assert.Null(saved.dungeonPlayData);
	}

	[Fact]
	public void d13_winningCompletesTheQuestSavesItsRewardAndGoesBackToTheWorldMap()
	{
		var scene = savedRun("q_tut1", 0, play => play.itemsInBag.addIdentifiedItem("fire_orb", 9));
		defeat(scene, "fire_orb");
		runUntil(() => GameHarness.find<QuestResultDialog>() != null, "the quest result");
		runUntilScene("WorldMap");
		// 1000, the slime's 5 and the quest's 50.
		Assert.Equal(1055ul, saved.playData.money);
		Assert.Contains("q_tut1", saved.playData.completedQuests);
		// Index 0 of the completed quest counts must read 1 after this single win.
		Assert.Equal(1u, saved.playData.completedQuestCounts[0]);
		Assert.Null(saved.dungeonPlayData);
	}

	/// <summary>
	/// Returns the live run in DataManager, which can be null once a run is cleared; d2 checks for
	/// that.
	/// </summary>
	internal static DungeonPlayData runData()
	{
		return SingletonGameObject<DataManager>.instance.dungeonPlayData;
	}
}
