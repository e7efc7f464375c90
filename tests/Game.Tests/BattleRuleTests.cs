/*
 * Checks the battle rules on an enemy built the way the dungeon spawns one: the Tests/Enemy prefab
 * is instantiated and set up from the master data in DataManager. xUnit makes a new instance for
 * each test, so the constructor resets the harness and starts the Title scene before every case.
 * The cases cover damage modifiers, stat floors, HP with barriers and status effects, a status
 * effect's countdown, the enemy's choice of action, and money penalties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle rules the dungeon jobs rest on, on characters made from the master data.
/// </summary>
public class BattleRuleTests
{
	public BattleRuleTests()
	{
		GameHarness.reset();
		GameHarness.start("Title");
	}

	// An enemy as the scene spawns it from its prefab, at the level given.
	private static EnemyBattleCharacter enemy(string key, uint level)
	{
		// Setup runs on the copy, so a test's edits to tolerances or HP stay on this enemy alone.
		var character = UnityEngine.Object.Instantiate(Resources.Load<EnemyBattleCharacter>("Tests/Enemy"));
		character.setup(new EnemyBattleCharacterData(SingletonGameObject<DataManager>.instance.enemies[key], level));
		return character;
	}

	//----- Damage with element, resistance and weakness; critical and luck.

	[Theory]
	[InlineData(ElementType.None, 0, 0u, 10u, false, false)]
	[InlineData(ElementType.Wind, 0, 0u, 15u, true, false)]		// the slime's weakness: +50 %
	[InlineData(ElementType.Fire, 0, 0u, 5u, false, false)]		// water is fire's weakness: -50 %
	[InlineData(ElementType.Water, 30, 0u, 7u, false, false)]		// resistance 30 %
	[InlineData(ElementType.Water, 150, 0u, 0u, false, false)]		// resistance past 100 % leaves nothing
	[InlineData(ElementType.None, 0, 100u, 15u, false, true)]		// a critical hit: x1.5
	public void damageFollowsElementWeaknessResistanceAndCritical(ElementType element, int resistance, uint critical, uint damage, bool effective, bool isCritical)
	{
		var slime = enemy("slime", 1);
		// Tolerances are indexed by the element's int value, so the None row sets the None slot.
		slime.tolerances[(int)element] = resistance;

		var result = slime.modifyDamage(10, element, critical);

		// From a base of 10: Wind weakness gives 15, Fire gives 5, 30 % Water resistance gives 7,
		// and critical 100 gives 15.
		Assert.Equal(damage, result.damage);
		// Only a weakness or a critical counts as effective; the halved Fire hit does not.
		Assert.Equal(effective || isCritical, result.effective);
	}

	[Fact]
	public void powerCriticalAndLuckTakeTheirExtrasAndNeverGoBelowZero()
	{
		var slime = enemy("slime", 1);
		slime.extraPowers[(int)ElementType.Water] = 30;
		slime.criticalExtra = -20;
		slime.luckBase = 5;

		// A 30 % extra turns 10 into 13; a -20 critical extra floors 10 at 0 instead of going
		// negative.
		Assert.Equal(13u, slime.modifyPower(10));
		Assert.Equal(0u, slime.modifyCritical(10));
		slime.luckExtra = 20;
		// Luck is base plus extra: 5 + 20 = 25, and 5 - 10 floors at 0.
		Assert.Equal(25u, slime.luck);
		slime.luckExtra = -10;
		Assert.Equal(0u, slime.luck);
	}

	//----- Healing and barriers.

	[Fact]
	public void healingStopsAtMaxHpAndABarrierTakesTheWholeBlowFirst()
	{
		var slime = enemy("slime", 1);
		slime.hp = 5;
		slime.hp += 1000;
		Assert.Equal(slime.maxHp, slime.hp);

		slime.maxShield = 20;
		slime.shield = 10;
		// The 10-point shield absorbs the entire 15-point blow and breaks, so HP stays at max.
		Assert.Equal(15u, slime.onDamage(15));
		Assert.Equal(0u, slime.shield);
		Assert.Equal(slime.maxHp, slime.hp);

		slime.statusEffects.Add(new InvincibleStatusEffect(1));
		Assert.Equal(0u, slime.onDamage(15));
		slime.statusEffects.Remove(StatusEffectType.Invincible);

		slime.statusEffects.Add(new PatienceStatusEffect(1));
		slime.hp = 5;
		// Patience leaves 1 HP out of 5, so only 4 is reported as taken.
		Assert.Equal(4u, slime.onDamage(15));
		Assert.Equal(1u, slime.hp);
		Assert.True(slime.alive);

		slime.statusEffects.Remove(StatusEffectType.Patience);
		slime.onDamage(15);
		Assert.False(slime.alive);
	}

	//----- A status effect's count and its end.

	[Fact]
	public void aStatusEffectCountsDownOnEachUpdateAndEndsAtZero()
	{
		var slime = enemy("slime", 1);
		var effect = StatusEffectFactory.createStatusEffect(new StatusEffectLocalData(StatusEffectType.Poison, 2, 10));
		Assert.Equal(StatusEffectType.Poison, effect.type);

		// A count of 2 drops to 1 and the effect stays enabled; the second update ends it and
		// returns a non-null result; later updates return null.
		effect.updateCount(slime);
		Assert.Equal(1u, effect.waitCount);
		Assert.True(effect.enabled);

		var end = effect.updateCount(slime);
		Assert.Equal(0u, effect.waitCount);
		Assert.False(effect.enabled);
		Assert.NotNull(end);
		Assert.Null(effect.updateCount(slime));
	}

	//----- The enemy's action by level and HP.

	private static HashSet<string> choices(EnemyBattleCharacter character)
	{
		var next = typeof(EnemyBattleCharacter).GetMethod("getNextAction", BindingFlags.NonPublic | BindingFlags.Instance);
		var keys = new HashSet<string>();
		for (int i = 0; i < 200; i++) {
			// getNextAction is private, so it is called through reflection; 200 random draws make
			// it very likely that every allowed action turns up.
			var action = (AbstractEnemyAction)next.Invoke(character, null);
			keys.Add(action.master.key);
		}
		return keys;
	}

	[Theory]
	// Golem: punch always; guard from level 2; crush and repair at half HP or less.
	[InlineData(1u, 100u, "act_punch")]
	[InlineData(3u, 100u, "act_punch,act_guard")]
	[InlineData(1u, 50u, "act_punch,act_crush,act_repair")]
	[InlineData(3u, 40u, "act_punch,act_crush,act_repair,act_guard")]
	public void theEnemyChoosesAmongTheActionsItsLevelAndHpAllow(uint level, uint hpPercent, string actions)
	{
		var golem = enemy("golem", level);
		// Integer arithmetic, so 50 % of a maxHp of 37 gives 18.
		golem.hp = golem.maxHp * hpPercent / 100;

		Assert.Equal(actions.Split(',').OrderBy(a => a), choices(golem).OrderBy(a => a));
	}

	//----- Escape and defeat penalties.

	[Theory]
	[InlineData(1000ul, 100ul, 200ul)]
	[InlineData(0ul, 0ul, 0ul)]
	public void escapingCostsTenAndLosingTwentyPercentOfTheMoney(ulong money, ulong escape, ulong defeat)
	{
		var play = SingletonGameObject<DataManager>.instance.playData;
		// Clears the wallet to zero first, so the amount is exact.
		play.subtractMoney(play.money);
		play.addMoney(money);

		// For 1000: escaping costs 100 and defeat costs 200; with 0 money, both are 0.
		Assert.Equal(escape, play.escapePenalty);
		Assert.Equal(defeat, play.defeatPenalty);
		play.subtractMoney(play.defeatPenalty);
		Assert.Equal(money - defeat, play.money);
	}
}
