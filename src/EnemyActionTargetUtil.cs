/*
 * Parses an action target name. A null or empty string becomes None, for which the base action
 * neither checks for an existing effect nor creates a status effect task.
 */
using System;

/// <summary>
/// 敵行動の対象種別のユーティリティ
/// </summary>
public static class EnemyActionTargetUtil
{
    /// <summary>
    /// パーサ
    /// </summary>
    static EnumParser<EnemyActionTarget> _parser = new EnumParser<EnemyActionTarget>();

    /// <param name="type">文字列表現</param>
    /// <returns>敵行動の対象種別</returns>
    public static EnemyActionTarget parse(string type)
    {
        if (String.IsNullOrEmpty(type))
        {
            return EnemyActionTarget.None;
        }
        return _parser.parse(type);
    }
}
