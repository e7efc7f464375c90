/// <summary>
/// 経験値上昇アクセサリ効果
/// </summary>
public class ExpUpAccessoryEffect : AbstractAccessoryEffect<ExpUpAccessoryEffect>
{
    private uint _ratio;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="ratio">上昇率(%)</param>
    public ExpUpAccessoryEffect(ExpUpAccessoryItem item, uint ratio) : base(item)
    {
        _ratio = ratio;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.ExpUp; }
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
    protected override bool isSuperiorTo(ExpUpAccessoryEffect other)
    {
        return this.ratio > other.ratio;
    }
}
