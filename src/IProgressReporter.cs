/// <summary>
/// A background job with a completion callback (BackgroundJob and its subclasses, ContextBase):
/// start on a thread or inline, cancel, running/failed state, and the report of its messages.
/// SceneState holds the active one.
/// </summary>
public interface IProgressReporter : IDisposable
{
    void Start2(bool synchronous = false);

    void Cancel();

    bool IsRunning();

    bool HasFailed();

    LogCallback GetContext();

    /// <summary>Shows the message and the job's collected errors, infos and warnings.</summary>
    void WriteLog(string message);
}
