/// <summary>
/// A background job (BackgroundTask and its subclasses): run on a thread or inline, abort (sets the
/// failed flag the job polls), running/failed state, its progress callback, and the report of its
/// messages when it ends. AppSettings holds the active one.
/// </summary>
internal interface IComputeJob : IDisposable
{
    void Run(bool thread = false);

    void Abort();

    bool IsRunning();

    bool IsFailed();

    LogCallback GetContext();

    /// <summary>Shows the final message and the job's collected fallback, pre and post messages.</summary>
    void PublishCommands(string message);
}

/// <summary>
/// The names callers use on a job held as IComputeJob, for the interface's own steps (net48 has
/// no default interface methods, so they sit beside it as extensions).
/// </summary>
internal static class ComputeJobExtensions
{
    /// <summary>Runs the job; true runs it on the caller's thread, false on a background thread.</summary>
    public static void Start(this IComputeJob job, bool thread = false) => job.Run(thread);

    public static void SetSuspended(this IComputeJob job, bool thread) => job.Run(thread);

    public static void Launch(this IComputeJob job, bool thread) => job.Run(thread);

    public static bool IsBusy(this IComputeJob job) => job.IsRunning();

    /// <summary>Sets the job's failed flag, which the running work polls to stop early.</summary>
    public static void Cancel(this IComputeJob job) => job.Abort();

    public static bool IsCancelled(this IComputeJob job) => job.IsFailed();
}
