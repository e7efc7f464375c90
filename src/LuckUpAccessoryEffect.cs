/// <summary>
/// 幸運上昇アクセサリ効果
/// </summary>
public class LuckUpAccessoryEffect : AbstractAccessoryEffect<LuckUpAccessoryEffect>
{
    private uint _luck;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="luck">幸運の増加量</param>
    public LuckUpAccessoryEffect(LuckUpAccessoryItem item, uint luck) : base(item)
    {
        _luck = luck;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.LuckUp; }
    }

    /// <summary>
    /// 幸運の増加量
    /// </summary>
    public uint luck
    {
        get { return _luck; }
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性</returns>
    protected override bool isSuperiorTo(LuckUpAccessoryEffect other)
    {
        // A strict comparison, so an effect with equal luck is not superior; for example, 5
        // against 5 gives false.
        return this.luck > other.luck;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onAffect(PlayerBattleCharacter battleCharacter)
    {
        // The unsigned amount is cast to int because luckExtra is added to as a signed value; for
        // example, luck 5 raises it by 5.
        battleCharacter.luckExtra += (int)this.luck;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onCancel(PlayerBattleCharacter battleCharacter)
    {
        // Subtracts exactly what onAffect added, so a value of 3 with luck 5 goes to 8 and back to
        // 3. Unlike the HP effect, it has no clamp at zero.
        battleCharacter.luckExtra -= (int)this.luck;
    }
}
