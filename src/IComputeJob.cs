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
