/// <summary>
/// アイテムドロップ率上昇アクセサリ効果
/// </summary>
public class ItemDropRateUpAccessoryEffect : AbstractAccessoryEffect<ItemDropRateUpAccessoryEffect>
{
    private uint _ratio;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="ratio">上昇率(%)</param>
    public ItemDropRateUpAccessoryEffect(ItemDropRateUpAccessoryItem item, uint ratio) : base(item)
    {
        _ratio = ratio;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.ItemDropRateUp; }
    }

    /// <summary>
    /// 上昇率(%)
    /// </summary>
    public uint ratio
    {
        get { return _ratio; }
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性</returns>
    protected override bool isSuperiorTo(ItemDropRateUpAccessoryEffect other)
    {
        return this.ratio > other.ratio;
    }
}
