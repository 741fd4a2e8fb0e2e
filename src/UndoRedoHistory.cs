/*
 * Keeps a command history as an undo stack and a redo stack of IControlHandle entries, plus
 * per-transaction lists of render items and Bendables whose callbacks are deferred. Push, Undo,
 * UndoAll and Redo each open a transaction with fresh lists, call Start, Stop or Pause on the
 * command, and move entries between the stacks. EndTransaction then drains the lists in a fixed
 * order: pending updates, committed, deleted, finished. Afterwards it refreshes views and status,
 * resets the window's Undo and Redo enablement and publishes a DimensionsEvent. Push with merge
 * folds the command into the top entry through a SupportBatch, and many one-line members at the
 * end forward to these methods.
 */
using System.Linq;

internal sealed class UndoRedoHistory {

    /// <summary>
    /// Top is the newest entry. Undo pops from here and calls Stop, and an entry may be a
    /// SupportBatch holding several merged commands.
    /// </summary>
    private System.Collections.Generic.Stack<IControlHandle> undoStack;

    /// <summary>
    /// Filled only by Undo and drained by Redo. Every Push clears it, so a new command discards
    /// what could be redone.
    /// </summary>
    private System.Collections.Generic.Stack<IControlHandle> redoStack;

    /// <summary>
    /// Like deleted, finished and pendingUpdates, this is a fresh list after BeginTransaction and
    /// null after EndTransaction. Only items added in between get their callbacks.
    /// </summary>
    private System.Collections.Generic.List<RenderContext> committed;

    private System.Collections.Generic.List<RenderContext> deleted;

    private System.Collections.Generic.List<RenderContext> finished;

    private System.Collections.Generic.List<Bendable> pendingUpdates;

    /// <summary>
    /// Each BeginTransaction adds one and EndTransaction leaves it unchanged, so only
    /// ResetTransactionDepth brings it back to 0.
    /// </summary>
    private int transactionDepth;

    public UndoRedoHistory() {
        transactionDepth = 0;
        // The stacks must exist before the first Push, Undo or Redo, which use them without null
        // checks.
        InitStacks();
    }

    public void AddCommitted(RenderContext item) {
        // Outside a transaction the list is null and is created here, but the next
        // BeginTransaction replaces it.
        if (null == committed) {
            committed = new System.Collections.Generic.List<RenderContext>();
        }

        GeometryExtensions.AddIfAbsent(committed, item);
    }

    public void AddDeleted(RenderContext item) {
        if (null == deleted) {
            deleted = new System.Collections.Generic.List<RenderContext>();
        }

        GeometryExtensions.AddIfAbsent(deleted, item);
    }

    public void AddFinished(RenderContext item) {
        if (null == finished) {
            finished = new System.Collections.Generic.List<RenderContext>();
        }

        GeometryExtensions.AddIfAbsent(finished, item);
    }

    public void AddPendingUpdate(Bendable item) {
        if (null == pendingUpdates) {
            pendingUpdates = new System.Collections.Generic.List<Bendable>();
        }
        // Skipping duplicates by Equals means ApplyUpdate runs at most once per distinct item in a
        // transaction.
        if (!pendingUpdates.Contains(item)) {
            pendingUpdates.Add(item);
        }
    }

    public int GetTransactionDepth() {
        int depth = transactionDepth;
        return depth;
    }
    public void ResetTransactionDepth() {
        transactionDepth = 0;
    }
    public void InitStacks() {
        // Replaces both stacks; the dropped entries get no Stop call.
        undoStack = new System.Collections.Generic.Stack<IControlHandle>();
        redoStack = new System.Collections.Generic.Stack<IControlHandle>();
    }

    public void Push(IControlHandle command, bool merge) {
        // An empty SupportBatch is ignored completely: no transaction, no Start, and the redo
        // stack is kept.
        if (command is SupportBatch batchCommand && !batchCommand.HasCommands()) {
            return;
        }
        // The transaction opens before Start, so anything Start queues lands in the fresh lists
        // that EndTransaction drains.
        BeginTransaction();
        command.Start();
        if (merge == false) {
            undoStack.Push(command);
        } else if (0 == undoStack.Count) {
            undoStack.Push(command);
        } else {
            // Example: with A on top, pushing B with merge pops A and pushes a new batch [A, B].
            // Pushing C with merge then adds it to that batch, and one Undo stops all three.
            IControlHandle previous = undoStack.Pop();
            SupportBatch previousBatch = previous as SupportBatch;
            if (previousBatch != null) {
                previousBatch.Add(command);
                undoStack.Push(previousBatch);
            } else {
                SupportBatch batch = new SupportBatch();
                batch.Add(previous);
                batch.Add(command);
                undoStack.Push(batch);
            }
        }
        // A command that became its own undo entry is also a step of the window's undo history (done
        // already); a merged one is taken back with the entry it was folded into, and as a new step it
        // clears the window's redo branch too. A mode's own stack (PushUndoStack) stays the mode's:
        // ending the mode drops it.
        if (AppSettings.SavedUndoStack == null) {
            if (undoStack.Peek() == command) {
                SceneState.undoHistory.Record(new UndoStackStep(this, command), false);
            } else {
                SceneState.undoHistory.ClearRedo();
            }
        }
        // This clears redo for merged pushes as well as new entries.
        redoStack.Clear();
        EndTransaction();
    }

    public void Undo() {
        UndoRedoHistory history = this;
        // On an empty stack nothing happens at all, including no refresh.
        if (history.undoStack.Count > 0) {
            history.BeginTransaction();
            IControlHandle command = history.undoStack.Pop();
            command.Stop();
            history.redoStack.Push(command);
            history.EndTransaction();
        }
    }

    public void UndoAll() {
        UndoRedoHistory history = this;
        if (history.undoStack.Count > 0) {
            history.BeginTransaction();
            // Entries are stopped newest first inside one transaction, so the refresh runs once.
            // They are not moved to the redo stack, so Redo cannot bring them back.
            while (history.GetUndoCount() > 0) {
                history.undoStack.Pop().Stop();
            }
            history.EndTransaction();
        }
    }

    public void Redo() {
        UndoRedoHistory history = this;
        if (history.redoStack.Count > 0) {
            history.BeginTransaction();
            IControlHandle command = history.redoStack.Pop();
            // Redo calls Pause on the command, not Start, before returning it to the undo stack.
            command.Pause();
            history.undoStack.Push(command);
            history.EndTransaction();
        }
    }

    private void BeginTransaction() {
        transactionDepth++;
        // The lists are replaced rather than cleared, so anything queued before this call never
        // reaches EndTransaction.
        committed = new System.Collections.Generic.List<RenderContext>();
        deleted = new System.Collections.Generic.List<RenderContext>();
        finished = new System.Collections.Generic.List<RenderContext>();
        pendingUpdates = new System.Collections.Generic.List<Bendable>();
    }

    private void EndTransaction() {
        if (null != pendingUpdates) {
            // Bendable updates run before any RenderContext callback.
            foreach (Bendable bendable in pendingUpdates) {
                bendable.ApplyUpdate();
            }
            pendingUpdates = null;
        }
        if (null != committed) {
            foreach (RenderContext committedItem in committed) {
                committedItem.OnCommitted();
            }
            // The project is marked modified only when at least one item was committed and it is
            // not modified already.
            if (0 < committed.Count && !AppSettings.GetProject().IsModified()) {
                AppSettings.GetProject().SetModified(true);
            }
            committed = null;
        }
        if (null != deleted) {
            foreach (RenderContext deletedItem in deleted) {
                deletedItem.OnDeleted();
            }
            deleted = null;
        }
        if (null != finished) {
            foreach (RenderContext finishedItem in finished) {
                finishedItem.OnFinished();
            }
            finished = null;
        }
        // These refreshes and the event run on every EndTransaction, even when every list was
        // empty.
        AppSettings.RefreshViews();
        AppSettings.RefreshStatus();
        UpdateStateFlags();
        DimensionsEvent dimensionsEvent = new DimensionsEvent();
        EventBus.GetInstance().Publish(dimensionsEvent);
    }

    /// <summary>
    /// The window's Undo and Redo follow the one user history, the window's (its steps include this
    /// stack's entries); that history calls this again when its step is done.
    /// </summary>
    public void UpdateStateFlags() {
        // Both flags come from the window's history, not from this object's stacks.
        CommandRegistry.RedoCommand.SetEnabled(0 < SceneState.undoHistory.GetRedoCount());
        CommandRegistry.UndoCommand.SetEnabled(0 < SceneState.undoHistory.GetUndoCount());
    }

    public int GetUndoCount() {
        UndoRedoHistory history = this;
        int count = history.undoStack.Count;
        return count;
    }

    public int GetRedoCount() {
        UndoRedoHistory history = this;
        int count = history.redoStack.Count;
        return count;
    }

    public void RemoveType(System.Type type) {
        System.Collections.Generic.Stack<IControlHandle> keptUndo = new System.Collections.Generic.Stack<IControlHandle>();
        // A Stack enumerates top first, so Reverse yields the oldest entry first, and pushing in
        // that order rebuilds the original order. For example, bottom-to-top [A, B, C] reads C, B,
        // A, reverses to A, B, C, and ends with C on top again.
        foreach (IControlHandle entry in undoStack.Reverse()) {
            IControlHandle command = entry as IControlHandle;
            // A batch is kept only when RemoveAllOfType returns false. A plain entry is dropped
            // only on an exact runtime type match, so subclasses of type stay.
            if (command is SupportBatch batch) {
                if (!batch.RemoveAllOfType(type)) {
                    keptUndo.Push(command);
                }
            } else if (!command.GetType().Equals(type)) {
                keptUndo.Push(command);
            }
        }
        undoStack = keptUndo;
        System.Collections.Generic.Stack<IControlHandle> keptRedo = new System.Collections.Generic.Stack<IControlHandle>();
        // The same filtering applies to the redo stack, with the same order-preserving rebuild.
        foreach (IControlHandle entry in redoStack.Reverse()) {
            if (entry is SupportBatch) {
                SupportBatch batch = entry as SupportBatch;
                if (!batch.RemoveAllOfType(type)) {
                    keptRedo.Push(batch);
                }
            } else if (!entry.GetType().Equals(type)) {
                keptRedo.Push(entry);
            }
        }
        redoStack = keptRedo;
    }

    public System.Collections.Generic.List<System.Tuple<string, string>> GetHistory() {
        System.Collections.Generic.List<System.Tuple<string, string>> result = new System.Collections.Generic.List<System.Tuple<string, string>>();
        // Entries come newest first, and each tuple holds Subtitle first and Title second.
        foreach (IControlHandle entry in undoStack) {
            IControlHandle command = entry as IControlHandle;
            result.Add(new System.Tuple<string, string>(command.Subtitle(), command.Title()));
        }
        return result;
    }

    // Other names callers use for the steps above.

    /// <summary>Runs the command and records it as an undo step (see Push).</summary>
    public void AddStep(IControlHandle command, bool merge = false) => Push(command, merge);

    /// <summary>
    /// Execute, AddBatch, AddItem, Apply and SetContext forward to Push unchanged, and unlike
    /// AddStep their merge argument has no default.
    /// </summary>
    public void Execute(IControlHandle command, bool merge) => Push(command, merge);

    public void AddBatch(IControlHandle command, bool merge) => Push(command, merge);

    public void AddItem(IControlHandle command, bool merge) => Push(command, merge);

    public void Apply(IControlHandle command, bool merge) => Push(command, merge);

    public void SetContext(IControlHandle command, bool merge) => Push(command, merge);

    /// <summary>
    /// The three per-item refresh queues, called in this order after an item changes (geometry,
    /// then bounds, then collisions); they are processed in the same order when the step ends.
    /// </summary>
    public void QueueGeometryUpdate(RenderContext item) => AddCommitted(item);

    /// <summary>
    /// The bounds queue feeds the deleted list, so its items receive OnDeleted; the collision queue
    /// feeds finished and OnFinished.
    /// </summary>
    public void QueueBoundsUpdate(RenderContext item) => AddDeleted(item);

    public void QueueCollisionUpdate(RenderContext item) => AddFinished(item);

    /// <summary>
    /// The Update methods fill the same three lists as the Queue methods above.
    /// </summary>
    public void UpdateGeometry(RenderContext item) => AddCommitted(item);

    public void UpdateBounds(RenderContext item) => AddDeleted(item);

    public void UpdateCollisions(RenderContext item) => AddFinished(item);

    /// <summary>Steps recorded since the last reset (a new or opened file); 0 means no changes.</summary>
    public int iso() => GetTransactionDepth();

    /// <summary>
    /// Counts only this object's undo stack, not redo and not the window's history.
    /// </summary>
    public int GetCount() => GetUndoCount();

    /// <summary>Undoes every step of this history (a mode's own history when it is left).</summary>
    public void RevertAll() => UndoAll();

    /// <summary>
    /// Reverts every step, not just the last one, exactly as RevertAll does.
    /// </summary>
    public void Revert() => UndoAll();
}
