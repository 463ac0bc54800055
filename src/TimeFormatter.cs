using System;

/// <summary>
/// Time text for times of an hour or more.
/// </summary>
public static class TimeFormatter
{
    /// <summary>
    /// Seconds as h:mm:ss.d, the decimal being milliseconds divided by 10 as in the mark list
    /// (3725.45 gives "1:02:05.45"); padHours gives two-digit hours ("01:02:05.45").
    /// </summary>
    public static string TimeAsDecimalString(float time, bool padHours)
    {
        TimeSpan ts = TimeSpan.FromMilliseconds((double)(time * 1000f));
        int hours = (int)ts.TotalHours;
        return (padHours ? hours.ToString("00") : hours.ToString()) + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") + "." + (ts.Milliseconds / 10).ToString("00");
    }
}
