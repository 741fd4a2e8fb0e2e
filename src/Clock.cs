/// <summary>Time stamps: local ticks (auto-save file names) and Unix times (printer messages).</summary>
internal static class Clock
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long GetTicks() => DateTime.Now.Ticks;

    public static DateTime FromTicks(long ticks) => new DateTime(ticks);

    /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
    public static long GetUnixTimeMs() => (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;

    /// <summary>Seconds since 1970-01-01 UTC.</summary>
    public static int ToUnixTimestamp(DateTime time) => (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
}
