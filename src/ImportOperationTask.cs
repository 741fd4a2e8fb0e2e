/// <summary>
/// Runs an importer of the ImportOperation family (StlImporter, ThreeMfImporter, GCodeImporter,
/// SvgFileFormat) where FileWorkflow expects a ModelImporter. The operation runs when this task
/// runs, its end is reported through this task's callback with this task as the result (so
/// CompleteImport can cast it back), and FinishImport puts the operation's parts into the scene.
/// </summary>
internal sealed class ImportOperationTask : ModelImporter
{
    public ImportOperation Operation { get; }

    public ImportOperationTask(CommandCallback callback, LogCallback log, ImportOperation operation)
        : base(callback, log, operation.GetFilePath())
    {
        Operation = operation;
        operation.Context = OnOperationEnded;
        operation.SetContext(log);
    }

    private void OnOperationEnded(bool failed, object result, string message)
    {
        runningFlag = false;
        failedFlag = failed;
        ResultCallback?.Invoke(failed, this, message);
    }

    /// <summary>The flags FileWorkflow set on this task go to the operation before it starts.</summary>
    public override void Run(bool thread = false)
    {
        Operation.ReplaceExisting = replaceExisting;
        Operation.SkipPlacement = skipPlacement;
        Operation.ResetViewOnFinish = refreshViewAfterImport;
        runSynchronously = thread;
        runningFlag = true;
        failedFlag = false;
        Operation.Start2(thread);
    }

    public override void Abort()
    {
        base.Abort();
        Operation.Cancel();
    }

    public override bool IsRunning() => Operation.IsRunning();

    public override bool IsFailed() => Operation.HasFailed();

    protected override void Execute()
    {
        Operation.Start2(true);
    }

    /// <summary>Places, replaces or queues the operation's parts as one undo step.</summary>
    public override void FinishImport()
    {
        Operation.ProcessImports();
    }
}
