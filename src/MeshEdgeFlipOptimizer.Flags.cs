/// <summary>
/// The task's cancelled and running flags under the names the optimizer reads and sets.
/// </summary>
sealed partial class MeshEdgeFlipOptimizer
{
    private bool Cancelled
    {
        get => failedFlag;
        set => failedFlag = value;
    }

    private bool Running
    {
        get => runningFlag;
        set => runningFlag = value;
    }
}
