/*
 * An accessory effect that, while applied, adds one tolerance value to the player's resistance for
 * every element except None, and subtracts it again on cancel. When two such effects are compared,
 * the one with the larger tolerance is superior.
 */
using System;

/// <summary>
/// 耐性効果(全種)アクセサリ効果
/// </summary>
public class ResistAllElementAccessoryEffect : AbstractAccessoryEffect<ResistAllElementAccessoryEffect>
{
    private uint _tolerance;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="tolerance">耐性値</param>
    public ResistAllElementAccessoryEffect(ResistAllElementAccessoryItem item, uint tolerance) : base(item)
    {
        _tolerance = tolerance;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.ResistAll; }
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
    protected override bool isSuperiorTo(ResistAllElementAccessoryEffect other)
    {
        return this.tolerance > other.tolerance;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onAffect(PlayerBattleCharacter battleCharacter)
    {
        // Iterates every ElementType value and indexes tolerances by its integer value, so the
        // array needs a slot for each of them.
        foreach (ElementType element in Enum.GetValues(typeof(ElementType)))
        {
            if (element == ElementType.None)
            {
                continue;
            }
            battleCharacter.tolerances[(int)element] += (int)this.tolerance;
        }
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onCancel(PlayerBattleCharacter battleCharacter)
    {
        // Mirrors onAffect, so an affect followed by a cancel leaves every tolerance unchanged.
        foreach (ElementType element in Enum.GetValues(typeof(ElementType)))
        {
            if (element == ElementType.None)
            {
                continue;
            }
            battleCharacter.tolerances[(int)element] -= (int)this.tolerance;
        }
    }
}
