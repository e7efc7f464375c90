/*
 * Parses an animation name from master data. A null or empty string becomes Default, which
 * createAnimationTask replaces with the action's own default animation.
 */
using System;

/// <summary>
/// 敵行動アニメーション種別のユーティリティ
/// </summary>
public static class EnemyActionAnimationUtil
{
    /// <summary>
    /// パーサ
    /// </summary>
    static EnumParser<EnemyActionAnimation> _parser = new EnumParser<EnemyActionAnimation>();

    /// <param name="type">文字列表現</param>
    /// <returns>敵行動アニメーション種別</returns>
    public static EnemyActionAnimation parse(string type)
    {
        if (String.IsNullOrEmpty(type))
        {
            return EnemyActionAnimation.Default;
        }
        return _parser.parse(type);
    }
}
