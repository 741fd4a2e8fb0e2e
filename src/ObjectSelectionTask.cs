/*
 * A modal selection mode. Picking a model face adds a snap item to the model's overlay as an
 * undoable step. Selection events gather the matching overlay items into one batch. Subscribe
 * pushes a fresh undo stack, and Deactivate can revert it before running the stop callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Object selection mode.
/// </summary>
sealed class ObjectSelectionTask : ModeBase
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public ObjectSelectionTask(string id, System.Action onStop, bool modal) : base(id, modal, false, true)
    {
        // Deactivate runs this callback last.
        SetStopAction(onStop);
        SetAutoSave(false);
        SetBusy(true);
    }

    public override void OnModelPicked(DocumentLoadedArgs args)
    {
        var model = args.Model;
        var point = args.PrimarySettings;

        if (model.overlay == null)
            return;

        // When the overlay has a filter, only face ids it contains are accepted.
        if (model.overlay.GetFilter() is { } filter && !filter.Contains(args.Id))
            return;

        var start = Enumerable.First(model.GetMeshes()).InverseTransformVertex(point);
        var end = Enumerable.First(model.GetMeshes()).GetTriangleNormal(args.Id);

        // The new item's index is the overlay's current item count, so it goes after all existing
        // items.
        var gMove = new IIdentifiedItem(model, start, end, StrandKind.Snap, Guid.Empty,
                                model.overlay.GetItems().Count, new() { args.Id });

        AppSettings.UndoStack.Execute(new PartListSync(model, gMove), false);
    }
    public override void RaiseSelectionChanged(StlPlacement placement)
    {
    }

    /// <summary>
    /// Handle selection change.
    /// </summary>
    void OnSelectionChanged(SelectionState state)
    {
        var ids = state.GetSelectedIds();
        var cm = new SupportBatch();
        var added = new List<IIdentifiedItem>();

        foreach (var id in ids)
        {
            // Each id is looked up in the first loaded model that has a connector with it.
            var model = AppSettings.LoadedModels.FirstOrDefault(m => m.HasConnectorWithId(id));

            if (model != null && model.overlay != null)
            {
                var part = model.overlay.GetItems().Where(p => p.MatchesId(id)).FirstOrDefault();
                // The added list keeps one item from being bound twice when several selected ids
                // match it.
                if (part != null && !added.Contains(part))
                {
                    cm.Add(new ItemBinding(model, part));
                    added.Add(part);
                }
            }
        }

        // An empty selection adds no undo entry.
        if (cm.HasItems())
            AppSettings.UndoStack.Execute(cm, false);
    }

    /// <summary>
    /// Register me.
    /// </summary>
    public override void Subscribe()
    {
        base.Subscribe();

        EventBus.Instance().Subscribe<SelectionState>(OnSelectionChanged, GetId());

        // Stays pushed until Deactivate, which reverts it when its flag is true.
        AppSettings.PushUndoStack();
    }

    /// <summary>
    /// Terminate me.
    /// </summary>
    public override void Deactivate(bool a)
    {
        // The revert runs before base deactivation, which runs before the stop callback.
        if (a)
            AppSettings.UndoStack.Revert();

        base.Deactivate(a);

        GetStopAction()?.Invoke();
    }
}
