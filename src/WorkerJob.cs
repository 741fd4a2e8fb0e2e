/// <summary>
/// A background job that runs one action (split slice curves, slice curves to mesh). The action
/// reports its result itself through FinishCallback (FinishCallback), so the job keeps it for the action.
/// </summary>
internal sealed class WorkerJob : BackgroundJob
{
    private readonly System.Action work;

    public WorkerJob(MessageCallback finished, LogCallback log, System.Action work)
        : base(null, log)
    {
        FinishCallback = finished;
        this.work = work;
    }

    /// <summary>Called by the action with its result (failed, data, message).</summary>
    public MessageCallback FinishCallback { get; }

    protected override void Execute() => work?.Invoke();
}
