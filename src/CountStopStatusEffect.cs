/*
 * A debuff that changes no stat of its own. Starting it only plays the debuff sound, and it relies
 * on the base turn countdown and an empty onCancel.
 */
using UnityEngine;

/// <summary>
/// カウントストップステータス効果
/// </summary>
public class CountStopStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public CountStopStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    public CountStopStatusEffect(uint waitCount) : base(StatusEffectType.CountStop, waitCount)
    {
    }

    /// <param name="data">マスタデータ</param>
    public CountStopStatusEffect(StatusEffectMasterData data) : base(data)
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
        get { return this.reference.debuff_sandglass; }
    }

    /// <summary>
    /// 開始タスクの作成
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    /// <returns>開始タスク</returns>
    public override ITask createTaskOnStart(AbstractBattleCharacter battleCharacter)
    {
        // Only a sound plays here. No stat is altered, so onCancel has nothing to restore.
        return new Task(() =>
        {
            SingletonGameObject<SoundManager>.instance.playSE(ResourcePath.SE.Battle_Debuff, 1f);
        });
    }
}
