using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 汎用計算処理の集合
/// </summary>
public static class CurveUtil
{
    /// <summary>
    /// 補間関数
    /// </summary>
    private delegate float CurveFunc(float ratio);
    static private Dictionary<CurveType, CurveFunc> _funcs;

    static CurveUtil()
    {
        // Types not in this table fall back to linear in curve(ratio, type).
        _funcs = new Dictionary<CurveType, CurveFunc>()
        {
            { CurveType.Linear, curveByLinear },
            { CurveType.QuadraticIn, curveByQuadraticIn },
            { CurveType.QuadraticOut, curveByQuadraticOut},
        };
    }
    
    /// <summary>
    /// （float）区分毎の補間処理
    /// </summary>
    /// <param name="x">開始値</param>
    /// <param name="y">終了値</param>
    /// <param name="ratio">割合（0.0f～1.0f）</param>
    /// <param name="type">区分</param>
    /// <returns>補間結果</returns>
    static public float curve(float x, float y, float ratio, CurveType type)
    {
        ratio = curve(ratio, type);
        // LerpUnclamped lets a ratio outside 0 to 1 overshoot the ends.
        return Mathf.LerpUnclamped(x, y, ratio);
    }

    /// <summary>
    /// （int）区分毎の補間処理
    /// </summary>
    /// <param name="x">開始値</param>
    /// <param name="y">終了値</param>
    /// <param name="ratio">割合（0.0f～1.0f）</param>
    /// <param name="type">区分</param>
    /// <returns>補間結果</returns>
    static public int curve(int x, int y, float ratio, CurveType type)
    {
        // Rounded to the nearest int; for example curve(0, 10, 0.5, QuadraticIn) gives 2.5, which
        // rounds to 2.
        return Mathf.RoundToInt(curve((float)x, (float)y, ratio, type));
    }

    static public uint curve(uint x, uint y, float ratio, CurveType type)
    {
        // Computed in int and clamped at zero, so a value above int.MaxValue wraps before the
        // maths is done.
        return MathUtil.roundToUint(curve((int)x, (int)y, ratio, type));
    }

    /// <summary>
    /// 割合の反転
    /// </summary>
    /// <param name="ratio">割合</param>
    /// <returns>補間結果</returns>
    static public float invert(float ratio)
    {
        return 1.0f - ratio;
    }

    /// <summary>
    /// 割合による補間処理
    /// </summary>
    /// <param name="ratio">割合（0.0f～1.0f）</param>
    /// <param name="type">区分</param>
    /// <returns>補間結果</returns>
    static public float curve(float ratio, CurveType type)
    {
        CurveFunc func = null;
        if (_funcs.TryGetValue(type, out func))
        {
            return func(ratio);
        }

        // デフォルトは線形補間
        return curveByLinear(ratio);
    }

    /// <summary>
    /// 線形補間
    /// </summary>
    /// <param name="ratio">割合（0.0f～1.0f）</param>
    /// <returns>補間結果</returns>
    static public float curveByLinear(float ratio)
    {
        return ratio;
    }

    /// <summary>
    /// 二次関数に近似した補間（開始が鈍い）
    /// </summary>
    /// <param name="ratio">割合（0.0f～1.0f）</param>
    /// <returns>補間結果</returns>
    static public float curveByQuadraticIn(float ratio)
    {
        // Starts slowly: a ratio of 0.5 gives 0.25.
        return ratio * ratio;
    }

    /// <summary>
    /// 二次関数に近似した補間（終了が鈍い）
    /// </summary>
    /// <param name="ratio">割合（0.0f～1.0f）</param>
    /// <returns>補間結果</returns>
    static public float curveByQuadraticOut(float ratio)
    {
        // Mirror of QuadraticIn: a ratio of 0.5 becomes 0.5, which gives 1 - 0.25 = 0.75.
        ratio = invert(ratio);
        return 1.0f - ratio * ratio;
    }
}
