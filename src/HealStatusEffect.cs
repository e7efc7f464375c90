/*
 * A buff that heals a character by value1 on each turn it counts down. There is no start task, and
 * the end task reuses the continue task, so the last turn heals too.
 */
using UnityEngine;

/// <summary>
/// 回復ステータス効果
/// </summary>
public class HealStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public HealStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="healValue">回復量</param>
    public HealStatusEffect(uint waitCount, uint healValue) : base(StatusEffectType.Heal, waitCount, healValue)
    {
    }

    /// <param name="data">マスタデータ</param>
    public HealStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public override ResourcePath.Effect? effect
    {
        get { return ResourcePath.Effect.Buff; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public override Sprite sprite
    {
        get { return this.reference.buff_herb_green; }
    }

    /// <summary>
    /// 回復量
    /// </summary>
    public uint healValue
    {
        get { return this.value1; }
    }

    /// <summary>
    /// 継続タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>継続タスク</returns>
    public override ITask createTaskOnContinue(AbstractBattleCharacter battleCharacter)
    {
        var tasks = new TaskQueue();
        tasks.add(() =>
        {
            battleCharacter.hp += this.healValue;
            this.scene.addHealEffect(battleCharacter, this.healValue);
            this.scene.addEffect(ResourcePath.Effect.Heal, battleCharacter);
        });
        return tasks;
    }

    /// <summary>
    /// 終了タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>終了タスク</returns>
    public override ITask createTaskOnEnd(AbstractBattleCharacter battleCharacter)
    {
        // Because this replaces the base end task, onCancel is not run. Example: with waitCount 3,
        // the character is healed on each of the three updateCount calls.
        return this.createTaskOnContinue(battleCharacter);
    }
}
