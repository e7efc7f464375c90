/// <summary>
/// ダメージ結果
/// </summary>
public class DamageResult
{
    /// <summary>
    /// ダメージ
    /// </summary>
    private uint _damage;

    /// <summary>
    /// 耐性(弱点)ダメージ判定
    /// </summary>
    private bool _weakness;

    /// <summary>
    /// クリティカルダメージ判定
    /// </summary>
    private bool _critical;

    /// <param name="damage">ダメージ</param>
    public DamageResult(uint damage = 0)
    {
        // This form leaves weakness and critical false, giving a plain hit.
        _damage = damage;
    }

    /// <param name="damage">ダメージ</param>
    /// <param name="weakness">耐性(弱点)ダメージ判定</param>
    /// <param name="critical">クリティカルヒット判定</param>
    public DamageResult(uint damage, bool weakness, bool critical)
    {
        _damage = damage;
        _weakness = weakness;
        _critical = critical;
    }

    /// <summary>
    /// ダメージ
    /// </summary>
    public uint damage
    {
        get { return this._damage; }
        set { this._damage = value; }
    }

    /// <summary>
    /// 耐性(弱点)ダメージの有無
    /// </summary>
    public bool weakness
    {
        get { return this._weakness; }
        set { this._weakness = value; }
    }

    /// <summary>
    /// クリティカルダメージの有無
    /// </summary>
    public bool critical
    {
        get { return this._critical; }
        set { this._critical = value; }
    }

    /// <summary>
    /// ノーマルじゃないダメージの有無
    /// </summary>
    public bool effective
    {
        // True when the hit was a weakness or a critical hit. Plain hits are false.
        get
        {
            return this.weakness || this.critical;
        }
    }
}
