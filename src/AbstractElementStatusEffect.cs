/// <summary>
/// 属性別ステータス効果基底
/// </summary>
public abstract class AbstractElementStatusEffect : AbstractStatusEffect
{
    /// <param name="data">ローカルデータ</param>
    protected AbstractElementStatusEffect(StatusEffectLocalData data) : base(data)
    {
    }

    /// <param name="data">マスタデータ</param>
    protected AbstractElementStatusEffect(StatusEffectMasterData data) : base(data)
    {
    }

    /// <param name="type">種別</param>
    /// <param name="waitCount">ターン数</param>
    /// <param name="value1">値１</param>
    /// <param name="value2">値２</param>
    /// <param name="value3">値３</param>
    protected AbstractElementStatusEffect(StatusEffectType type, uint waitCount, uint value1 = 0, uint value2 = 0, uint value3 = 0) : base(type, waitCount, value1, value2, value3)
    {
    }

    /// <summary>
    /// 属性
    /// </summary>
    public abstract ElementType element { get; }
}
