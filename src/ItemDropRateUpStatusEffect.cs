using UnityEngine;

/// <summary>
/// アイテムドロップ確率アップステータス効果
/// </summary>
public class ItemDropRateUpStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    public ItemDropRateUpStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="waitCount">ターン数</param>
    /// <param name="ratio">上昇率</param>
    public ItemDropRateUpStatusEffect(uint waitCount, uint ratio) : base(StatusEffectType.ItemDropRateUp, waitCount, ratio)
    {
    }

    /// <param name="data">マスタデータ</param>
    public ItemDropRateUpStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    public override ResourcePath.Effect? effect
    {
        get { return ResourcePath.Effect.Buff_ItemDropRateUp; }
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public override Sprite sprite
    {
        get { return this.reference.buff_treasure; }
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
