/// <summary>
/// HP上昇アクセサリ効果
/// </summary>
public class HpUpAccessoryEffect : AbstractAccessoryEffect<HpUpAccessoryEffect>
{
    private uint _extraHp;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="extraHp">最大HPの増加量</param>
    public HpUpAccessoryEffect(HpUpAccessoryItem item, uint extraHp) : base(item)
    {
        _extraHp = extraHp;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.HpUp; }
    }

    /// <summary>
    /// 最大HPの増加量
    /// </summary>
    public uint extraHp
    {
        get { return _extraHp; }
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性</returns>
    protected override bool isSuperiorTo(HpUpAccessoryEffect other)
    {
        return this.extraHp > other.extraHp;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onAffect(PlayerBattleCharacter battleCharacter)
    {
        battleCharacter.maxHpExtra += this.extraHp;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onCancel(PlayerBattleCharacter battleCharacter)
    {
        // Clamps at zero, as HpUpStatusEffect does.
        if (battleCharacter.maxHpExtra > this.extraHp)
        {
            battleCharacter.maxHpExtra -= this.extraHp;
        }
        else
        {
            battleCharacter.maxHpExtra = 0;
        }
    }
}
