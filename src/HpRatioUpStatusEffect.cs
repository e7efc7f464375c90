/*
 * A buff that raises a character's maximum HP by a percentage for its duration and heals once on
 * start. value1 holds the percentage added to maxHpExtraRatio, and value2 holds the heal amount.
 * onCancel, run by the base end task, takes the percentage back.
 */
using UnityEngine;

/// <summary>
/// HP上昇割合のステータス効果
/// </summary>
public class HpRatioUpStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public HpRatioUpStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="ratio">累積HP割合</param>
    /// <param name="healValue">回復量</param>
    public HpRatioUpStatusEffect(uint waitCount, uint ratio, uint healValue) : base(StatusEffectType.HpRatioUp, waitCount, ratio, healValue)
    {
    }

    /// <param name="data">マスタデータ</param>
    public HpRatioUpStatusEffect(StatusEffectMasterData data) : base(data)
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
        get { return this.reference.buff_drink_green; }
    }

    /// <summary>
    /// 追加HP割合
    /// </summary>
    public uint ratio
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
            // The maximum is raised and its buff number shown first; after a 0.5 s wait the heal
            // is applied and shown.
            battleCharacter.maxHpExtraRatio += this.ratio;
            this.scene.addBuffEffect(battleCharacter, this.ratio);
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
        // maxHpExtraRatio is unsigned, so the removal clamps at zero instead of wrapping. Example:
        // with 10 remaining and a ratio of 20, it becomes 0.
        if (battleCharacter.maxHpExtraRatio > this.ratio)
        {
            battleCharacter.maxHpExtraRatio -= this.ratio;
        }
        else
        {
            battleCharacter.maxHpExtraRatio = 0;
        }
    }
}
