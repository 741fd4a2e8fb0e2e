/// <summary>
/// A step of the AppHost layer's undo stack (UndoRedoHistory) as a step of the window's undo
/// history (SceneState.undoHistory), so the window's Undo and Redo take back the steps of both
/// layers in the order they were done. Undo and redo go through the stack the step was pushed on,
/// which keeps that stack's counts and runs its refreshes; the step itself was already done there.
/// </summary>
internal sealed class UndoStackStep : CreationTimestamp, ICommandTarget
{
    private readonly UndoRedoHistory history;

    private readonly IControlHandle step;

    public UndoStackStep(UndoRedoHistory history, IControlHandle step)
    {
        this.history = history;
        this.step = step;
    }

    void ICommandTarget.Initialize() => step.Start();

    void ICommandTarget.UpdateReverse() => history.Undo();

    void ICommandTarget.Shutdown() => history.Redo();

    string ICommandTarget.DescribeAll() => step.Title();
}
