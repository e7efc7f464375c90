/// <summary>
/// 同じ種類の効果同士で優劣を比べるアクセサリ効果
/// </summary>
/// <typeparam name="T">効果の種類（継承先自身）</typeparam>
public abstract class AbstractAccessoryEffect<T> : AbstractAccessoryEffect where T : AbstractAccessoryEffect<T>
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="item">アクセサリアイテム</param>
    public AbstractAccessoryEffect(AbstractAccessoryItem item) : base(item)
    {
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性（種類が違えば優位でない）</returns>
    public override bool isSuperiorTo(AbstractAccessoryEffect other)
    {
        var same = other as T;
        return (same != null) && isSuperiorTo(same);
    }

    /// <param name="other">もう一方</param>
    /// <returns>優位性</returns>
    protected virtual bool isSuperiorTo(T other)
    {
        return false;
    }
}
