/*
 * A debuff that lowers a character's critical rate by value1 for its duration. The start task
 * subtracts that amount from criticalExtra and shows the debuff number and sound. onCancel, run by
 * the base end task, adds the same amount back.
 */
using UnityEngine;

/// <summary>
/// クリティカルダウンステータス効果
/// </summary>
public class CriticalDownStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public CriticalDownStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="extraCritical">特攻率</param>
    public CriticalDownStatusEffect(uint waitCount, uint extraCritical) : base(StatusEffectType.CriticalDown, waitCount, extraCritical)
    {
    }

    /// <param name="data">マスタデータ</param>
    public CriticalDownStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public override ResourcePath.Effect? effect
    {
        get { return ResourcePath.Effect.Debuff; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public override Sprite sprite
    {
        get { return this.reference.debuff_flower; }
    }

    /// <summary>
    /// 追加クリティカル率
    /// </summary>
    public uint extraCritical
    {
        get { return this.value1; }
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
            // criticalExtra is signed, so this reduction can take it below zero; the uint amount
            // is cast to int for the subtraction.
            battleCharacter.criticalExtra -= (int)this.extraCritical;
            this.scene.addDebuffEffect(battleCharacter, this.extraCritical);
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Debuff, 1f);
        });
        return tasks;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public override void onCancel(AbstractBattleCharacter battleCharacter)
    {
        // Restores exactly what the start task removed, so the two stay balanced only if the start
        // task ran.
        battleCharacter.criticalExtra += (int)this.extraCritical;
    }
}
