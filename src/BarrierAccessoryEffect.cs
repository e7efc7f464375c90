using System;

/// <summary>
/// バリアアクセサリ効果
/// </summary>
public class BarrierAccessoryEffect : AbstractAccessoryEffect<BarrierAccessoryEffect>
{
    private uint _durability;
    private uint _level;
    private Action _actionOnBroken = delegate {};

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    /// <param name="durability">耐久力</param>
    public BarrierAccessoryEffect(BarrierAccessoryItem item, uint durability) : base(item)
    {
        _durability = durability;
        _level = item.level;
    }

    /// <summary>
    /// コンストラクタ（アイテムを使った一時的なバリア）
    /// </summary>
    /// <param name="durability">耐久力</param>
    /// <param name="level">レベル</param>
    public BarrierAccessoryEffect(uint durability, uint level) : base(null)
    {
        _durability = durability;
        _level = level;
    }

    /// <summary>
    /// 壊れた時に呼ばれる
    /// </summary>
    public event Action actionOnBroken
    {
        add { _actionOnBroken += value; }
        remove { _actionOnBroken -= value; }
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public override AccessoryEffectType type
    {
        get { return AccessoryEffectType.Barrier; }
    }

    /// <summary>
    /// 残りの耐久力
    /// </summary>
    public uint durability
    {
        get { return _durability; }
    }

    /// <summary>
    /// レベル
    /// </summary>
    public uint level
    {
        get { return _level; }
    }

    /// <summary>
    /// アクセサリアイテムによる効果か
    /// </summary>
    public bool hasAssociatedItem
    {
        get { return this.item != null; }
    }

    /// <param name="value">増やす耐久力</param>
    public void addDurability(uint value)
    {
        _durability += value;
    }

    /// <param name="value">減らす耐久力</param>
    public void subtractDurability(uint value)
    {
        // Stops at zero instead of wrapping.
        _durability = (value < _durability) ? (_durability - value) : 0;
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性</returns>
    protected override bool isSuperiorTo(BarrierAccessoryEffect other)
    {
        return this.durability > other.durability;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onAffect(PlayerBattleCharacter battleCharacter)
    {
        // The shield is the barrier: it starts full at the remaining durability.
        battleCharacter.maxShield = this.durability;
        battleCharacter.shield = this.durability;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected override void onCancel(PlayerBattleCharacter battleCharacter)
    {
        battleCharacter.shield = 0;
        battleCharacter.maxShield = 0;
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public override void onBroken(PlayerBattleCharacter battleCharacter)
    {
        base.onBroken(battleCharacter);
        _actionOnBroken();
    }
}
