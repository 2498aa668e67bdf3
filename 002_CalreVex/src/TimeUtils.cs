using System;

/// <summary>
/// Saved times are whole seconds since 1970-01-01 00:00 read on the DateTime's own clock (its Kind is
/// ignored), so a value converts back to the same wall-clock DateTime.
/// </summary>
public static class TimeUtils
{
    public const int secondsPerMinute = 60;
    public const int secondsPerHour = 60 * secondsPerMinute;
    public const int secondsPerDay = 24 * secondsPerHour;
    public const int secondPerWeek = 7 * secondsPerDay;

    private static readonly DateTime epoch = new DateTime(1970, 1, 1);

    public static uint ConvertToTimeInSecond(DateTime time)
    {
        return (uint)ConvertToTimeInSecondLong(time);
    }

    public static long ConvertToTimeInSecondLong(DateTime time)
    {
        return (time.Ticks - epoch.Ticks) / TimeSpan.TicksPerSecond;
    }

    public static DateTime ConvertToDateTimeLong(long seconds)
    {
        return epoch.AddSeconds(seconds);
    }

    public static long GetMidnightTimeOfDate(DateTime date)
    {
        return ConvertToTimeInSecondLong(date.Date);
    }

    /// <summary>
    /// Midnight of the given weekday counted from this week's Sunday; a day of 7 means the Sunday
    /// closing the week.
    /// </summary>
    public static DateTime GetThisWeekDay(DateTime date, DayOfWeek day)
    {
        return date.Date.AddDays((int)day - (int)date.DayOfWeek);
    }

    public static DateTime GetPreviousWeekDay(DateTime date, DayOfWeek day)
    {
        return GetThisWeekDay(date, day).AddDays(-7);
    }

    /// <summary>
    /// Midnight of the latest startOfWeek on or before date.
    /// </summary>
    public static DateTime StartOfWeek(DateTime date, DayOfWeek startOfWeek)
    {
        return date.Date.AddDays(-(((int)date.DayOfWeek - (int)startOfWeek + 7) % 7));
    }

    /// <summary>
    /// "mm:ss" under an hour, "hh:mm:ss" under a day, else "Nd hh:mm:ss". Negative counts read as 0.
    /// </summary>
    public static string FormatTime(this long seconds)
    {
        if (seconds < 0)
            seconds = 0;
        long days = seconds / secondsPerDay;
        long hours = seconds % secondsPerDay / secondsPerHour;
        long minutes = seconds % secondsPerHour / secondsPerMinute;
        long secs = seconds % secondsPerMinute;
        if (days > 0)
            return $"{days}d {hours:00}:{minutes:00}:{secs:00}";
        return hours > 0 ? $"{hours:00}:{minutes:00}:{secs:00}" : $"{minutes:00}:{secs:00}";
    }
}
