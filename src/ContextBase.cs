/// <summary>
/// A BackgroundJob that reports its end through a MessageCallback (Context: failed/cancelled flag,
/// result object, message) instead of the job's ExportContext2. Subclasses run their work in
/// Execute and poll the failed flag (under the names they use: StopRequested, isCancelled, cancelled,
/// failed, cancelRequested) to stop early after Cancel.
/// </summary>
public abstract class ContextBase : BackgroundJob
{
    /// <summary>Called when the job ends: failed or cancelled, result, message.</summary>
    internal MessageCallback Context;

    internal ContextBase(MessageCallback callback, LogCallback log)
        : base(null, log)
    {
        Context = callback;
    }

    protected bool isCancelled { get => hasFailed; set => hasFailed = value; }

    protected bool cancelled { get => hasFailed; set => hasFailed = value; }

    protected bool failed { get => hasFailed; set => hasFailed = value; }

    protected bool cancelRequested { get => hasFailed; set => hasFailed = value; }

    /// <summary>The error message of the job.</summary>
    protected string ErrorMessage { get => errorMessage; set => errorMessage = value; }

    /// <summary>The progress callback (message, current, total, detail).</summary>
    public LogCallback GetLogCallback() => GetContext();

    public LogCallback GetProgressHandler() => GetContext();

    public LogCallback GetProgressCallback() => GetContext();

    public LogCallback GetProgressReporter() => GetContext();
}
