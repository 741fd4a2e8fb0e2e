public abstract partial class HandlerBase
{
    /// <summary>Time of all timed runs so far, in milliseconds (TotalElapsedMs).</summary>
    public long ElapsedMs => Interlocked.Read(ref TotalElapsedMs);

    /// <summary>The report line of the handler: its name and total time (Describe).</summary>
    public string BuildReport() => Describe();
}
