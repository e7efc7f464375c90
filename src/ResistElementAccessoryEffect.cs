/// <summary>
/// 耐性効果(属性別)アクセサリ効果
/// </summary>
public class ResistElementAccessoryEffect : AbstractAccessoryEffect<ResistElementAccessoryEffect>
{
    /// <summary>
    /// The one element whose tolerance slot this effect changes.
    /// </summary>
    private ElementType _element;
    private uint _tolerance;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="element">属性</param>
    /// <param name="tolerance">耐性値</param>
    public ResistElementAccessoryEffect(ResistElementAccessoryItem item, ElementType element, uint tolerance) : base(item)
    {
        _element = element;
        _tolerance = tolerance;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        // The accessory effect type depends on the element, so effects for different elements
        // report different types.
        get { return ResistElementAccessoryEffect.getType(this.element); }
    }

    /// <summary>
    /// 属性
    /// </summary>
    public ElementType element
    {
        get { return _element; }
    }

    /// <summary>
    /// 耐性値
    /// </summary>
    public uint tolerance
    {
        get { return _tolerance; }
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性</returns>
    protected override bool isSuperiorTo(ResistElementAccessoryEffect other)
    {
        // Between two effects of this class, the one with the larger tolerance is superior; equal
        // tolerances are not.
        return this.tolerance > other.tolerance;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onAffect(PlayerBattleCharacter battleCharacter)
    {
        // Adds to the single slot indexed by the element's integer value; onCancel subtracts the
        // same amount.
        battleCharacter.tolerances[(int)this.element] += (int)this.tolerance;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onCancel(PlayerBattleCharacter battleCharacter)
    {
        battleCharacter.tolerances[(int)this.element] -= (int)this.tolerance;
    }

    /// <param name="element">属性</param>
    /// <returns>アクセサリエフェクト種別</returns>
    private static AccessoryEffectType getType(ElementType element)
    {
        // Each real element has its own resist type; None and unlisted values map to Invalid.
        switch (element)
        {
            case ElementType.Fire: return AccessoryEffectType.ResistFire;
            case ElementType.Water: return AccessoryEffectType.ResistWater;
            case ElementType.Wind: return AccessoryEffectType.ResistWind;
            case ElementType.Light: return AccessoryEffectType.ResistLight;
            case ElementType.Dark: return AccessoryEffectType.ResistDark;
            default: return AccessoryEffectType.Invalid;
        }
    }
}
