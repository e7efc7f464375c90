/*
 * A buff that raises a character's maximum HP by a flat amount for its duration: value1 is added
 * to maxHpExtra. It also heals value2 once on start. onCancel, run by the base end task, removes
 * the flat amount.
 */
using UnityEngine;

/// <summary>
/// HP上昇のステータス効果
/// </summary>
public class HpUpStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public HpUpStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="extraHp">累積HP</param>
    /// <param name="healValue">回復量</param>
    public HpUpStatusEffect(uint waitCount, uint extraHp, uint healValue) : base(StatusEffectType.HpUp, waitCount, extraHp, healValue)
    {
    }

    /// <param name="data">マスタデータ</param>
    public HpUpStatusEffect(StatusEffectMasterData data) : base(data)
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
        get { return this.reference.buff_drink_yellow; }
    }

    /// <summary>
    /// 追加HP
    /// </summary>
    public uint extraHp
    {
        get { return this.value1; }
    }

    /// <summary>
    /// 回復量
    /// </summary>
    public uint healValue
    {
        get { return this.value2; }
    }

    /// <summary>
    /// 開始タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>開始タスク</returns>
    public override ITask createTaskOnStart(AbstractBattleCharacter battleCharacter)
    {
        var tasks = new TaskQueue();
        tasks.add(() =>
        {
            // The raise and its buff number come first; the heal follows after a 0.5 s wait.
            battleCharacter.maxHpExtra += this.extraHp;
            this.scene.addBuffEffect(battleCharacter, this.extraHp);
        });
        tasks.addWait(0.5f);
        tasks.add(() =>
        {
            battleCharacter.hp += this.healValue;
            this.scene.addHealEffect(battleCharacter, this.healValue);
            this.scene.addEffect(ResourcePath.Effect.Heal, battleCharacter);
        });
        return tasks;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public override void onCancel(AbstractBattleCharacter battleCharacter)
    {
        // maxHpExtra is unsigned, so the subtraction is clamped. Example: with 30 remaining and
        // extraHp 50, the result is 0 instead of wrapping, and equal values also give 0.
        if (battleCharacter.maxHpExtra > this.extraHp)
        {
            battleCharacter.maxHpExtra -= this.extraHp;
        }
        else
        {
            battleCharacter.maxHpExtra = 0;
        }
    }
}
