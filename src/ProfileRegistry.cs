using System;
using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// The undo history of the SceneState/ElementBase2 layer (SceneState.undoHistory). Each step is an
/// <see cref="ICommandTarget"/>: running a step calls Initialize, undo calls UpdateReverse and redo
/// calls Shutdown. With merge set, a step is folded into the top undo entry (a CompositeGroup on top
/// gets it appended, a single step on top is wrapped with it in a new group), so one undo reverts
/// both. Execute (RunStep, Push) does a step and records it, as do AddNewMesh and AddToHistory (the
/// repair and hollowing panels hand them their background job's mesh swaps, not yet done) and AddItem (the
/// slice-curve pick tool hands it its picked curves' removal); the other
/// Add names and Record record a step that was already done (UndoRedoHistory.Push records each entry of
/// the AppHost layer's undo stack here as an UndoStackStep). Any new step clears the redo stack. The paired object notifications the steps send while
/// they run (AddChangedObject/UpdateChangedObject, MarkChanged/Refresh, Track, NotifyChanging/NotifyChanged, MarkModified) collect
/// the changed object groups and refresh their overlays; the history counts changes since the last
/// save (MarkClean) and tells listeners after each step.
/// </summary>
internal sealed class ProfileRegistry
{
    private Stack<ICommandTarget> undoStack = new Stack<ICommandTarget>();

    private Stack<ICommandTarget> redoStack = new Stack<ICommandTarget>();

    private readonly List<ObjectGroup> changedObjects = new List<ObjectGroup>();

    private int changesSinceClean;

    /// <summary>Clock ticks of the last change (a step run, undone or redone).</summary>
    public long LastChangeTicks { get; private set; }

    /// <summary>Raised after each step, undo, redo or clear.</summary>
    public event EventHandler Changed;

    // Running steps

    /// <summary>Does the step and records it.</summary>
    public void Execute(ICommandTarget step, bool merge)
    {
        if (step == null)
            return;
        if (step is CompositeGroup group && !group.HasChildren())
            return;
        step.Initialize();
        Record(step, merge);
    }

    /// <summary>
    /// Records a step that was already done (a background job or a panel applied it): with merge
    /// set it is folded into the top undo entry, so one undo reverts both. The redo stack is cleared.
    /// </summary>
    public void Record(ICommandTarget step, bool merge)
    {
        if (step == null)
            return;
        if (!merge || undoStack.Count == 0)
        {
            undoStack.Push(step);
        }
        else
        {
            ICommandTarget previous = undoStack.Pop();
            if (previous is CompositeGroup previousGroup)
            {
                previousGroup.AddChild(step);
                undoStack.Push(previousGroup);
            }
            else
            {
                var combined = new CompositeGroup();
                combined.AddChild(previous);
                combined.AddChild(step);
                undoStack.Push(combined);
            }
        }
        redoStack.Clear();
        OnStepDone();
    }

    public void RunStep(ICommandTarget step, bool merge = false) => Execute(step, merge);

    public void Push(ICommandTarget step, bool merge) => Execute(step, merge);

    public void InvokeActionToExecute(ICommandTarget step, bool merge) => Execute(step, merge);

    public void Add(ICommandTarget step, bool merge) => Record(step, merge);

    public void AddItem(ICommandTarget step, bool merge) => Execute(step, merge);

    public void AddToHistory(ICommandTarget step, bool merge) => Execute(step, merge);

    public void AddNewMesh(ICommandTarget step, bool merge) => Execute(step, merge);

    // Undo and redo

    /// <summary>Undoes the last step and moves it to the redo stack.</summary>
    public void Undo()
    {
        if (undoStack.Count == 0)
            return;
        ICommandTarget step = undoStack.Pop();
        step.UpdateReverse();
        redoStack.Push(step);
        OnStepDone();
    }

    /// <summary>Redoes the last undone step and moves it back to the undo stack.</summary>
    public void Redo()
    {
        if (redoStack.Count == 0)
            return;
        ICommandTarget step = redoStack.Pop();
        step.Shutdown();
        undoStack.Push(step);
        OnStepDone();
    }

    /// <summary>
    /// Undoes every step of this history, newest first. Undone steps are dropped, so nothing can be
    /// redone from them (a tool that pushed a fresh history on entry discards its changes this way).
    /// </summary>
    public void Restore()
    {
        if (undoStack.Count == 0)
            return;
        while (undoStack.Count > 0)
            undoStack.Pop().UpdateReverse();
        redoStack.Clear();
        OnStepDone();
    }

    public void Revert() => Restore();

    public void Clear()
    {
        undoStack.Clear();
        redoStack.Clear();
        changedObjects.Clear();
        RaiseChanged();
    }

    /// <summary>A new step folded into an entry of the AppHost layer's stack: nothing is left to redo.</summary>
    public void ClearRedo() => redoStack.Clear();

    public int GetCount() => undoStack.Count;

    public int GetUndoCount() => undoStack.Count;

    public int GetRedoCount() => redoStack.Count;

    /// <summary>Number of changes (steps run, undone or redone) since the last save.</summary>
    public int GetChangesSinceSave() => changesSinceClean;

    /// <summary>The project was saved: nothing is pending any more.</summary>
    public void MarkClean()
    {
        changesSinceClean = 0;
        RaiseChanged();
    }

    /// <summary>Tells listeners the undo/redo state again (enable states of the undo and redo commands).</summary>
    public void RefreshUndoState() => RaiseChanged();

    /// <summary>Descriptions of the undo steps, newest first.</summary>
    public List<string> GetDescriptions()
    {
        var result = new List<string>();
        foreach (ICommandTarget step in undoStack)
            result.Add(step.DescribeAll());
        return result;
    }

    // Dropping steps of one type

    /// <summary>
    /// Drops every step of exactly this type from both stacks (subclasses stay); groups lose such
    /// children and are dropped when nothing is left in them.
    /// </summary>
    public void RemoveEntriesOfType(Type type)
    {
        undoStack = Filter(undoStack, type);
        redoStack = Filter(redoStack, type);
        RaiseChanged();
    }

    /// <summary>
    /// Used when a view mode is entered again: steps of the given type belong to the previous mode
    /// and are dropped, as ModelView.RegisterPluginTypes does for its own step types.
    /// </summary>
    public void RegisterType(Type type) => RemoveEntriesOfType(type);

    private static Stack<ICommandTarget> Filter(Stack<ICommandTarget> stack, Type type)
    {
        var kept = new Stack<ICommandTarget>();
        // A stack enumerates from the top; reversing rebuilds the original order.
        var entries = new List<ICommandTarget>(stack);
        entries.Reverse();
        foreach (ICommandTarget entry in entries)
        {
            if (entry is CompositeGroup group)
            {
                group.Children.RemoveAll(child => child.GetType().Equals(type));
                if (group.HasChildren())
                    kept.Push(group);
            }
            else if (!entry.GetType().Equals(type))
            {
                kept.Push(entry);
            }
        }
        return kept;
    }

    // Notifications sent by the steps for the objects they change

    /// <summary>Records that a step changed this object group.</summary>
    public void AddChangedObject(ObjectGroup target)
    {
        if (target != null && !changedObjects.Contains(target))
            changedObjects.Add(target);
    }

    /// <summary>Refreshes the derived data (overlay) of a changed object group.</summary>
    public void UpdateChangedObject(ObjectGroup target)
    {
        if (target == null)
            return;
        AddChangedObject(target);
        target.UpdateOverlay();
    }

    public void MarkChanged(ObjectGroup target) => AddChangedObject(target);

    public void MarkModified(ObjectGroup target) => AddChangedObject(target);

    public void Track(ObjectGroup target) => AddChangedObject(target);

    public void NotifyChanging(ObjectGroup target) => AddChangedObject(target);

    public void Refresh(ObjectGroup target) => UpdateChangedObject(target);

    public void NotifyChanged(ObjectGroup target) => UpdateChangedObject(target);

    /// <summary>Object groups changed by the steps run so far.</summary>
    public List<ObjectGroup> GetChangedObjects() => new List<ObjectGroup>(changedObjects);

    private void OnStepDone()
    {
        changesSinceClean++;
        LastChangeTicks = Clock.GetTicks();
        MessageBus.GetInstance().Publish(new RefreshArgs());
        // The window's Undo and Redo take their enable states from this history after each step, once
        // the start has made them (CommandRegistry.RegisterCommands).
        if (CommandRegistry.RedoCommand != null)
            AppSettings.UndoStack.UpdateStateFlags();
        RaiseChanged();
    }

    private void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);
}
