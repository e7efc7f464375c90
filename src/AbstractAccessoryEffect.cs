/// <summary>
/// アクセサリ効果
/// </summary>
public abstract class AbstractAccessoryEffect
{
    private AbstractAccessoryItem _item;
    private bool _enabled = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム（アイテムを使った一時的な効果ならnull）</param>
    protected AbstractAccessoryEffect(AbstractAccessoryItem item)
    {
        _item = item;
    }

    /// <summary>
    /// アクセサリエフェクト種別
    /// </summary>
    public abstract AccessoryEffectType type { get; }

    /// <summary>
    /// 効果を持つアクセサリアイテム
    /// </summary>
    protected AbstractAccessoryItem item
    {
        get { return _item; }
    }

    /// <summary>
    /// 戦闘キャラクタに効果を及ぼしているか
    /// </summary>
    public bool enabled
    {
        get { return _enabled; }
    }

    /// <param name="other">もう一方</param>
    /// <returns>同じ種別のもう一方より優れているか</returns>
    public abstract bool isSuperiorTo(AbstractAccessoryEffect other);

    /// <summary>
    /// 効果を及ぼす
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public void affect(PlayerBattleCharacter battleCharacter)
    {
        _enabled = true;
        onAffect(battleCharacter);
    }

    /// <summary>
    /// 効果を取り消す
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public void cancel(PlayerBattleCharacter battleCharacter)
    {
        _enabled = false;
        onCancel(battleCharacter);
    }

    /// <summary>
    /// 効果が壊れた時の通知（アクセサリアイテムに伝える）
    /// </summary>
    /// <param name="battleCharacter">戦闘キャラクタ</param>
    public virtual void onBroken(PlayerBattleCharacter battleCharacter)
    {
        if (_item != null)
        {
            _item.onBroken();
        }
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected virtual void onAffect(PlayerBattleCharacter battleCharacter)
    {
    }

    /// <param name="battleCharacter">戦闘キャラクタ</param>
    protected virtual void onCancel(PlayerBattleCharacter battleCharacter)
    {
    }
}
