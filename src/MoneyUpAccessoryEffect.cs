/// <summary>
/// ゴールド上昇アクセサリ効果
/// </summary>
public class MoneyUpAccessoryEffect : AbstractAccessoryEffect<MoneyUpAccessoryEffect>
{
    private uint _ratio;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="ratio">上昇率(%)</param>
    public MoneyUpAccessoryEffect(MoneyUpAccessoryItem item, uint ratio) : base(item)
    {
        _ratio = ratio;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.MoneyUp; }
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
    protected override bool isSuperiorTo(MoneyUpAccessoryEffect other)
    {
        return this.ratio > other.ratio;
    }
}
