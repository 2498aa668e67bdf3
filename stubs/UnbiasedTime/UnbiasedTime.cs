// Stand-in for the Unbiased Time plug-in (global namespace): the device clock the game reads, DateTime.Now plus an
// offset that only the Host moves (UnbiasedTime.Advance), standing for the player changing the device time.
using System;

public class UnbiasedTime
{
    private static readonly UnbiasedTime instance = new UnbiasedTime();
    private static TimeSpan offset = TimeSpan.Zero;

    public static UnbiasedTime Instance => instance;

    /// <summary>Host: moves the clock forward (or back, with a negative span).</summary>
    public static void Advance(TimeSpan span) => offset += span;

    /// <summary>Host: puts the clock back to the system time.</summary>
    public static void ResetOffset() => offset = TimeSpan.Zero;

    public DateTime Now() => DateTime.Now + offset;
}
