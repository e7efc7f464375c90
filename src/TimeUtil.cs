using System;

using UnityEngine;

/// <summary>
/// 時間操作関連
/// </summary>
public static class TimeUtil
{
    /// <summary>
    /// 現在時刻を取得する
    /// <returns>取得した現在時刻</returns>
    /// </summary>
    public static DateTime getNow()
    {
        // Local time, so timestamps follow the device clock and time zone.
        return DateTime.Now;
    }

    /// <summary>
    /// 現在タイムスタンプを取得する
    /// <returns>取得した現在のタイムスタンプ</returns>
    /// </summary>
    public static long getNowTimestamp()
    {
        // Ticks are 100 ns units from 0001-01-01 in local time, not Unix seconds.
        return TimeUtil.getNow().Ticks;
    }

    /// <summary>
    /// 本日のタイムスタンプを取得する
    /// </summary>
    public static long getTodayTimestamp()
    {
        DateTime dt = TimeUtil.getNow();
        // Midnight at the start of today, local time.
        return dt.Date.Ticks;
    }

    /// <summary>
    /// タイムスタンプをDateTimeに戻す
    /// </summary>
    /// <param name="timestamp"></param>
    public static DateTime toDateTime(long timestamp)
    {
        // The DateTimeKind is Unspecified, since ticks do not carry it.
        return new DateTime(timestamp);
    }

    /// <summary>
    /// 0時時点の日付のtimestampへ変換する
    /// </summary>
    /// <param name="timestamp"></param>
    public static long toDateTimestamp(long timestamp)
    {
        // Cuts the time of day off, giving midnight of the same day.
        DateTime dt = TimeUtil.toDateTime(timestamp);
        return dt.Date.Ticks;
    }

}
