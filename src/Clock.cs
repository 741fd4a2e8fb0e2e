using System;

/// <summary>
/// Time stamps: local-time ticks (autosave file names and the recovery date read back from them)
/// and Unix epoch times for printer messages and log file names.
/// </summary>
internal static class Clock
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>The current local time in ticks.</summary>
    public static long GetTicks()
    {
        return DateTime.Now.Ticks;
    }

    /// <summary>The local time that GetTicks gave as ticks (DateTime.MinValue for a number out of range).</summary>
    public static DateTime FromTicks(long ticks)
    {
        if (ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks)
        {
            return DateTime.MinValue;
        }
        return new DateTime(ticks, DateTimeKind.Local);
    }

    /// <summary>Whole seconds since 1970-01-01 UTC (as the SDCP protocol's int time stamp).</summary>
    public static int ToUnixTimestamp(DateTime time)
    {
        return (int)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    /// <summary>Milliseconds since 1970-01-01 UTC, now.</summary>
    public static long afrx()
    {
        return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
    }
}
