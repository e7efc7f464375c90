using System;

/// <summary>
/// 属性種別のユーティリティ
/// </summary>
public static class ElementTypeUtil
{
    /// <summary>
    /// パーサ
    /// </summary>
    static EnumParser<ElementType> _parser = new EnumParser<ElementType>();

    /// <param name="type">文字列表現</param>
    /// <returns>属性種別</returns>
    public static ElementType parse(string type)
    {
        // Null or empty maps to None.
        if (String.IsNullOrEmpty(type))
        {
            return ElementType.None;
        }
        return _parser.parse(type);
    }
}
