/*
 * Parses an action type name. A null or empty string becomes None, which EnemyActionFactory turns
 * into a NoneEnemyAction.
 */
using System;

/// <summary>
/// 敵行動種別のユーティリティ
/// </summary>
public static class EnemyActionTypeUtil
{
    /// <summary>
    /// パーサ
    /// </summary>
    static EnumParser<EnemyActionType> _parser = new EnumParser<EnemyActionType>();

    /// <param name="type">文字列表現</param>
    /// <returns>敵行動種別</returns>
    public static EnemyActionType parse(string type)
    {
        if (String.IsNullOrEmpty(type))
        {
            return EnemyActionType.None;
        }
        return _parser.parse(type);
    }
}
