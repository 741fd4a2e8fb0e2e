using System.Collections.Generic;

/// <summary>
/// The undo history of the scene (SceneState.undoHistory): each step is an ICommandTarget that
/// is done (Initialize), undone (UpdateReverse) and redone (Shutdown). Execute does a step and
/// records it; the Add names record a step that was already done. A merged step joins the last
/// one, so both are undone together. LastChangeTicks tells autosave when the scene last changed.
/// </summary>
internal sealed class ProfileRegistry
{
    private readonly List<ICommandTarget> undo = new List<ICommandTarget>();
    private readonly List<ICommandTarget> redo = new List<ICommandTarget>();

    /// <summary>Time (DateTime ticks) of the last change.</summary>
    public long LastChangeTicks { get; private set; } = System.DateTime.Now.Ticks;

    /// <summary>Number of steps that can be undone.</summary>
    public int GetCount() => undo.Count;

    /// <summary>Does the step and records it.</summary>
    public void Execute(ICommandTarget step, bool merge)
    {
        if (step == null)
        {
            return;
        }
        step.Initialize();
        Record(step, merge);
    }

    public void InvokeActionToExecute(ICommandTarget step, bool merge) => Execute(step, merge);

    /// <summary>Records a step that was already done.</summary>
    public void Add(ICommandTarget step, bool merge) => Record(step, merge);

    public void AddItem(ICommandTarget step, bool merge) => Record(step, merge);

    public void AddNewMesh(ICommandTarget step, bool merge) => Record(step, merge);

    public void AddToHistory(ICommandTarget step, bool merge) => Record(step, merge);

    /// <summary>Undoes the last step.</summary>
    public void Undo()
    {
        if (undo.Count == 0)
        {
            return;
        }
        ICommandTarget step = undo[undo.Count - 1];
        undo.RemoveAt(undo.Count - 1);
        step.UpdateReverse();
        redo.Add(step);
        MarkChanged(null);
    }

    /// <summary>Redoes the last undone step.</summary>
    public void Redo()
    {
        if (redo.Count == 0)
        {
            return;
        }
        ICommandTarget step = redo[redo.Count - 1];
        redo.RemoveAt(redo.Count - 1);
        step.Shutdown();
        undo.Add(step);
        MarkChanged(null);
    }

    public void Clear()
    {
        undo.Clear();
        redo.Clear();
        MarkChanged(null);
    }

    /// <summary>Notes that the scene (these objects) changed now.</summary>
    public void MarkChanged(object changed) => LastChangeTicks = System.DateTime.Now.Ticks;

    private void Record(ICommandTarget step, bool merge)
    {
        if (step == null)
        {
            return;
        }
        if (merge && undo.Count > 0)
        {
            CompositeGroup group = undo[undo.Count - 1] as CompositeGroup;
            if (group == null)
            {
                group = new CompositeGroup();
                group.AddChild(undo[undo.Count - 1]);
                undo[undo.Count - 1] = group;
            }
            group.AddChild(step);
        }
        else
        {
            undo.Add(step);
        }
        redo.Clear();
        MarkChanged(null);
    }
}
