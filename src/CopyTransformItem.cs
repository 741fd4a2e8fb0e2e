/// <summary>
/// Undo step (the AppSettings undo stack's IControlHandle) for a move of a linked copy; the move
/// itself is LinkedCopyCommand's, the undo-stack step of the other layer.
/// </summary>
internal sealed class CopyTransformItem : BindingBase, IControlHandle
{
    private readonly ICommandTarget move;

    public CopyTransformItem(Matrix4 transform, FCore.fobject.FLinkedCopy linkedCopy)
    {
        move = new LinkedCopyCommand(transform, linkedCopy);
    }

    /// <summary>Applies the move (run when the step is pushed).</summary>
    public void Start() => move.Initialize();

    /// <summary>Undo: moves the copy back.</summary>
    public void Stop() => move.UpdateReverse();

    /// <summary>Redo: applies the move again.</summary>
    public void Pause() => move.Shutdown();

    public string? Title() => move.DescribeAll();
}
