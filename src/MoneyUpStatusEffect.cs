using UnityEngine;

/// <summary>
/// マネーアップステータス効果
/// </summary>
public class MoneyUpStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public MoneyUpStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="ratio">上昇率</param>
    public MoneyUpStatusEffect(uint waitCount, uint ratio) : base(StatusEffectType.MoneyUp, waitCount, ratio)
    {
    }

    /// <param name="data">マスタデータ</param>
    public MoneyUpStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public override ResourcePath.Effect? effect
    {
        get { return ResourcePath.Effect.Buff_MoneyUp; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public override Sprite sprite
    {
        get { return this.reference.buff_gold; }
    }

    /// <summary>
    /// 上昇率
    /// </summary>
    public uint ratio
    {
        // The rate is stored in value1. This class changes no stats itself; callers read the rate.
        get { return this.value1; }
    }
}
