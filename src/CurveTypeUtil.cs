/// <summary>
/// CurveType系統の定数を定義する．
/// </summary>
public static class CurveTypeUtil
{
    /// <summary>
    /// 文字=> CurveTypeEnum 解析用
    /// </summary>
    static private EnumParser<CurveType> _parser = new EnumParser<CurveType>();

    /// <summary>
    /// 文字列 => CurveType系統の定数 に変換する．
    /// </summary>
    /// <param name="type">判別子文字列</param>
    /// <returns>カーブ区分定数</returns>
    static public CurveType parse(string type)
    {
        // Null or empty text maps to Linear instead of going to the parser.
        if (string.IsNullOrEmpty(type))
        {
            return CurveType.Linear;
        }

        // An unknown name asserts in the parser and returns the enum's default value.
        return _parser.parse(type);
    }
}
