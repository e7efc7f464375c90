using UnityEngine;

/// <summary>
/// 汎用計算処理の集合
/// </summary>
public static class MathUtil
{
    /// <summary>
    /// 抽選（確率）
    /// </summary>
    /// <param name="probability">確率（0.0～1.0）</param>
    /// <returns>当選時はtrue、落選時はfalse</returns>
    static public bool nextTrial(float probability)
    {
        // Zero or less never wins; 1 or more always wins, because Random.Range with floats can
        // return 1.0.
        if (probability <= 0.0f)
        {
            return false;
        }
        var ret = UnityEngine.Random.Range(0.0f, 1.0f);
        // Uses <=, so both end points can win.
        return (ret <= probability);
    }

    /// <summary>
    /// 抽選（％値指定）
    /// </summary>
    /// <param name="percentage">％値（0～100）</param>
    /// <returns>当選時はtrue、落選時はfalse</returns>
    static public bool nextTrialByPercentage(uint percentage)
    {
        if (percentage == 0)
        {
            return false;
        }

        var ret = UnityEngine.Random.Range(0.0f, 1.0f);
        // 100 or more always wins; 50 wins when the roll is 0.5 or less.
        return ((100.0f * ret) <= percentage);
    }

    /// <summary>
    /// 抽選（weights）
    /// </summary>
    /// <param name="weights">重みの配列</param>
    /// <returns>当選index 未当選なら-1</returns>
    static public int nextTrialByWeight(float[] weights)
    {
        if (weights == null || weights.Length == 0)
        {
            return -1;
        }

        // Negative weights lower the sum and can make the cumulative scan skip indexes.
        float sum = 0;
        foreach (var val in weights)
        {
            sum += val;
        }

        // All-zero or negative totals count as no win.
        if (sum <= 0)
        {
            return -1;
        }

        float ret = UnityEngine.Random.Range(0.0f, sum);
        float temp = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            temp += weights[i];
            // With weights {1, 3} the sum is 4; a roll of 0 to 1 picks 0, and above 1 up to 4
            // picks 1.
            if (ret <= temp)
            {
                return i;
            }
        }
        // Reached only through float rounding at the top end; the last index is taken then.
        return weights.Length - 1;
    }

    /// <summary>
    /// 値をmin以上max以下に制限する．
    /// </summary>
    /// <param name="value">値</param>
    /// <param name="min">最小値</param>
    /// <param name="max">最大値</param>
    /// <returns>制限後の値</returns>
    public static uint clamp(uint value, uint min, uint max)
    {
        // Max is checked first, so when min > max the result is max for large values and min for
        // small ones.
        if (value > max)
        {
            return max;
        }
        else if (value < min)
        {
            return min;
        }

        return value;
    }

    /// <summary>
    /// 値をmin以上max以下に制限する．
    /// </summary>
    /// <param name="value">値</param>
    /// <param name="min">最小値</param>
    /// <param name="max">最大値</param>
    /// <returns>制限後の値</returns>
    public static ulong clamp(ulong value, ulong min, ulong max)
    {
        if (value > max)
        {
            return max;
        }
        else if (value < min)
        {
            return min;
        }

        return value;
    }

    /// <summary>
    /// double → long 四捨五入 丸める
    /// </summary>
    /// <param name="value"></param>
    public static long roundToLong(double value)
    {
        // Halves round away from zero: 2.5 gives 3 and -2.5 gives -3.
        return (long)System.Math.Round(value, System.MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// float → uint 四捨五入 丸める
    /// </summary>
    /// <param name="value"></param>
    public static uint roundToUint(float value)
    {
        // Negative values become 0 instead of wrapping to a large uint.
        int roundValue = Mathf.RoundToInt(value);
        return roundToUint(roundValue);
    }

    /// <summary>
    /// double → ulong 四捨五入 丸める
    /// </summary>
    /// <param name="value"></param>
    public static ulong roundToUlong(double value)
    {
        return roundToUlong(roundToLong(value));
    }

    /// <summary>
    /// int → uint 丸める
    /// </summary>
    /// <param name="value"></param>
    public static uint roundToUint(int value)
    {
        // Negative values clamp to 0, so a cast to uint cannot wrap to a huge number.
        return (uint)((value >= 0) ? value : 0);
    }

    /// <summary>
    /// 疑似uintからulongへ
    /// （uint指定でもnegativeを引数に指定してしまうと戻り値がuint.MaxValue-1になってしまうためそれを防ぐ）
    /// </summary>
    /// <param name="value"></param>
    public static ulong roundToUlong(long value)
    {
        return (ulong)((value >= 0) ? value : 0L);
    }

    /// <summary>
    /// uint型のパーセント値からfloat型のパーセント値に変換
    /// </summary>
    /// <param name="percentage">uint型のパーセント値（%）</param>
    /// <returns>float型のパーセント値（%）（0.0f～1.0f）</returns>
    public static float fromPercentage(uint percentage)
    {
        // 0.01f cannot be held exactly, so 50 gives about 0.5 and the int overloads round the
        // result.
        return 0.01f * percentage;
    }

    /// <summary>
    /// uint型のパーセント値からdouble型のパーセント値に変換
    /// </summary>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>double型のパーセント値</returns>
    public static double doubleFromPercentage(uint percentage)
    {
        return 0.01d * percentage;
    }

    /// <summary>
    /// int値をuint型のパーセント値分の割合に計算して返す
    /// </summary>
    /// <param name="value">int型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>
    /// percentageのパーセント分の値（浮動小数点ずれ防止に四捨五入して返す）
    /// 
    /// e.g.
    /// MathUtil.multiplyByPercentage(100, 50);　⇒　50
    /// MathUtil.multiplyByPercentage(1000, 50);　⇒　500
    /// MathUtil.multiplyByPercentage(10000, 50);　⇒　5000
    /// MathUtil.multiplyByPercentage(100, 200);　⇒　200
    /// MathUtil.multiplyByPercentage(1000, 200);　⇒　2000
    /// MathUtil.multiplyByPercentage(100, 0);　⇒　0
    /// </returns>
    public static int multiplyByPercentage(int value, uint percentage)
    {
        // Worked through float, so values above about 16 million lose precision before rounding.
        return Mathf.RoundToInt(value * fromPercentage(percentage));
    }

    /// <summary>
    /// long値をuint型のパーセント値分の割合に計算して返す
    /// </summary>
    /// <param name="value">long型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>percentageのパーセント分の値（浮動小数点ずれ防止に四捨五入して返す）</returns>
    public static long multiplyByPercentage(long value, uint percentage)
    {
        return roundToLong(value * doubleFromPercentage(percentage));
    }

    /// <summary>
    /// uint型の値をuint型のパーセント値分の割合に計算して返す
    /// </summary>
    /// <param name="value">uint型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>percentageのパーセント分の値（浮動小数点ずれ防止に四捨五入して返す）</returns>
    public static uint multiplyByPercentage(uint value, uint percentage)
    {
        // The uint is cast to int first, so values above int.MaxValue turn negative and end as 0.
        return roundToUint(multiplyByPercentage((int)value, percentage));
    }

    /// <summary>
    /// ulong型の値をuint型のパーセント値分の割合に計算して返す
    /// </summary>
    /// <param name="value">ulong型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>percentageのパーセント分の値（浮動小数点ずれ防止に四捨五入して返す）</returns>
    public static ulong multiplyByPercentage(ulong value, uint percentage)
    {
        // Values above long.MaxValue turn negative through the cast and end as 0.
        return roundToUlong(multiplyByPercentage((long)value, percentage));
    }

    /// <summary>
    /// float型の値をuint型のパーセント値分の割合に計算して返す
    /// </summary>
    /// <param name="value">float型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>percentageのパーセント分の値</returns>
    public static float multiplyByPercentage(float value, uint percentage)
    {
        return value * fromPercentage(percentage);
    }

    /// <summary>
    /// int値をuint型のパーセント値分の割合に加算して返す
    /// </summary>
    /// <param name="value">int型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>
    /// percentageのパーセント分の値を加えた値（浮動小数点ずれ防止に四捨五入して返す）
    /// 
    /// e.g.
    /// MathUtil.addPercentage(100, 50);　⇒　150
    /// MathUtil.addPercentage(1000, 50);　⇒　1500
    /// MathUtil.addPercentage(10000, 50);　⇒　15000
    /// MathUtil.addPercentage(100, 200);　⇒　300
    /// MathUtil.addPercentage(1000, 200);　⇒　3000
    /// MathUtil.addPercentage(100, 0);　⇒　100
    /// </returns>
    public static int addPercentage(int value, uint percentage)
    {
        // 100 with 50 gives a factor of 1.5 and a result of 150.
        float ratioWithBase = 1.0f + fromPercentage(percentage);
        return Mathf.RoundToInt(value * ratioWithBase);
    }

    /// <summary>
    /// uint型の値をuint型のパーセント値分の割合に加算して返す
    /// </summary>
    /// <param name="value">uint型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>percentageのパーセント分の値を加えた値（浮動小数点ずれ防止に四捨五入して返す）</returns>
    public static uint addPercentage(uint value, uint percentage)
    {
        // The cast to int can overflow for values above int.MaxValue, and then the result is 0.
        return roundToUint(addPercentage((int)value, percentage));
    }

    /// <summary>
    /// float型の値をuint型のパーセント値分の割合に加算して返す
    /// </summary>
    /// <param name="value">float型数値</param>
    /// <param name="percentage">uint型のパーセント値</param>
    /// <returns>percentageのパーセント分の値を加えた値</returns>
    public static float addPercentage(float value, uint percentage)
    {
        float ratioWithBase = 1.0f + fromPercentage(percentage);
        return value * ratioWithBase;
    }

    /// <summary>
    /// 下限、上限と値から比率を求める
    /// </summary>
    /// <param name="min">下限値</param>
    /// <param name="max">上限値</param>
    /// <param name="value">比率計算先の値</param>
    /// <returns>下限から上限に収まる値の比率（0～1）</returns>
    public static float calcRatio(uint min, uint max, uint value)
    {
        // パラメータ異常ならば0で返却
        if (min >= max)
        {
            // An empty or reversed range gives 0 rather than dividing by zero.
            return 0.0f;
        }

        // min以上max以下の値にする．
        value = MathUtil.clamp(value, min, max);

        // 計算（最大値～最小値を0.0～1.0で割合計算）
        float calcValue = (float)value - (float)min;
        float calcMax = (float)max - (float)min;
        // min 10, max 20, value 15 gives 5 / 10 = 0.5.
        return Mathf.Clamp01(calcValue / calcMax);
    }

    /// <summary>
    /// 等価判定（Epsilon使用）
    /// </summary>
    public static bool equals(float x, float y)
    {
        // Mathf.Epsilon is the smallest positive float, so this is close to an exact match.
        return equals(x, y, Mathf.Epsilon);
    }

    /// <summary>
    /// 等価判定（指定epsilon使用）
    /// </summary>
    public static bool equals(float x, float y, float epsilon)
    {
        float diff = Mathf.Abs(x - y);
        return (diff <= epsilon);
    }

}
