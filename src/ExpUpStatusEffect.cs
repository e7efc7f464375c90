using UnityEngine;

/// <summary>
/// 経験値アップステータス効果
/// </summary>
public class ExpUpStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public ExpUpStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="ratio">上昇率</param>
    public ExpUpStatusEffect(uint waitCount, uint ratio) : base(StatusEffectType.ExpUp, waitCount, ratio)
    {
    }

    /// <param name="data">マスタデータ</param>
    public ExpUpStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public override ResourcePath.Effect? effect
    {
        get { return ResourcePath.Effect.Buff_ExpUp; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public override Sprite sprite
    {
        get { return this.reference.buff_seal; }
    }

    /// <summary>
    /// 上昇率
    /// </summary>
    public uint ratio
    {
        // The rate is stored in value1. This class changes no stats itself; callers look for the
        // effect and read the rate.
        get { return this.value1; }
    }
}
