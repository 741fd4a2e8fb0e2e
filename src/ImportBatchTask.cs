/*
 * Imports a batch of inspected objects into the scene as a background job, then adds extra copies
 * of each. Execute runs two passes. The first pass scales, labels, places and queues each source
 * object, gathers the hosts' queued actions plus any mesh repair actions, and runs them as one
 * undo step. The second pass places linked or cloned copies and runs them as a second undo step.
 * Both passes share a list of XY footprints that grows with each placement, so later objects are
 * placed against earlier ones. StopRequested is checked before each item and between the passes,
 * and Cancel forwards to the repair task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FCore.fobject;
using FCore.objects;

internal sealed class ImportBatchTask : BackgroundJob, IProgressReporter, IDisposable
{
    private List<ObjectInspector> items;

    private bool useLinkedCopies;

    private ImportPartPlacement placement;

    private bool repairMeshes;

    private MeshRepairTask repairTask;

    public ImportBatchTask(List<ObjectInspector> items, ExportContext2 context, LogCallback log, bool useLinkedCopies, ImportPartPlacement placement, bool repairMeshes)
        : base(context, log)
    {
        this.items = items;
        this.placement = placement;
        this.useLinkedCopies = useLinkedCopies;
        this.repairMeshes = repairMeshes;
    }

    protected override void Execute()
    {
        CompositeGroup changes = new CompositeGroup();
        int done = 0;
        List<ObjectGroup> toRepair = new List<ObjectGroup>();
        List<BoundingBox3> list = new List<BoundingBox3>();
        // Footprints of the shown objects on the default layer, taken from the X and Y of their
        // secondary bounds; height is dropped.
        foreach (ObjectGroup item in Enumerable.Where(SceneState.stlObjects, (ObjectGroup x) => x.IsShown && x.GetAlignment() == DisplayLayer.Default))
        {
            var lower = item.GetSecondaryBounds().GetMin().Xy();
            var upper = item.GetSecondaryBounds().GetMax().Xy();
            list.Add(new BoundingBox3(lower, upper));
        }
        foreach (ObjectInspector entry in items)
        {
            // When StopRequested is set, the job stops and reports true. Items already queued stay queued.
            if (StopRequested)
            {
                completionCallback(true, null);
                return;
            }
            // GetOpacity serves as a uniform scale factor about the mesh's bounds center: 0.5
            // halves each axis, and exactly 1 skips the step. Only the first mesh and the two
            // bounds are scaled.
            if (entry.GetOpacity() != 1f)
            {
                Vector33 origin = entry.Mesh.GetBounds().GetCenter();
                float scale = entry.GetOpacity();
                Enumerable.First(entry.Source.GetAllMeshes()).ApplyScaleAroundOrigin(scale, scale, scale, origin);
                entry.Source.GetPrimaryBounds().ScaleAbout(scale, scale, scale, origin);
                entry.Source.GetSecondaryBounds().ScaleAbout(scale, scale, scale, origin);
            }
            if (!string.IsNullOrEmpty(entry.GetName()))
            {
                entry.Source.Label = entry.GetName();
            }
            // A null or true value leaves the object out of repair; only an explicit false queues
            // it.
            if (entry.GetIsLocked().HasValue && !entry.GetIsLocked().Value)
            {
                toRepair.Add(entry.Source);
            }
            // The footprint returned by PlaceObject is appended, so the next item is placed
            // against it too.
            BoundingBox3 placed = ImportOperation.PlaceObject(entry.Source, placement, list);
            list.Add(placed);
            entry.Host.QueueAddObject(entry.Source);
            // Host actions are collected rather than run here, so every item lands in one undo
            // step.
            if (entry.Host.ActionQueue.HasChildren())
            {
                changes.AddChildren(entry.Host.ActionQueue.Children);
            }
            done++;
            GetStatusCallback()?.Invoke(LocalizedStrings.LocalizedText024() + EncodedStringTable.LookupString(-2032513257) + entry.GetName(), done, items.Count, string.Empty);
        }
        if (repairMeshes && toRepair.Count > 0)
        {
            repairTask = new MeshRepairTask(GetStatusCallback(), null, toRepair, false);
            repairTask.Start2(true);
            // Repair actions join the same undo step as the additions.
            if (repairTask.Report.GetWorker().HasChildren())
            {
                changes.AddChildren(repairTask.Report.GetWorker().Children);
            }
        }
        // A stop during repair returns before the collected changes are run.
        if (StopRequested)
        {
            completionCallback(true, null);
            return;
        }
        if (changes.HasChildren())
        {
            SceneState.undoHistory.RunStep(changes, false);
        }
        CompositeGroup copies = new CompositeGroup();
        // Rebuilt from the scene after the first undo step, so copies are placed against the scene
        // as it now stands.
        list.Clear();
        foreach (ObjectGroup item in Enumerable.Where(SceneState.stlObjects, (ObjectGroup x) => x.IsShown && x.GetAlignment() == DisplayLayer.Default))
        {
            var lower = item.GetSecondaryBounds().GetMin().Xy();
            var upper = item.GetSecondaryBounds().GetMax().Xy();
            list.Add(new BoundingBox3(lower, upper));
        }
        foreach (ObjectInspector entry in items)
        {
            if (StopRequested)
            {
                completionCallback(true, null);
                return;
            }
            if (entry.GetCopies() <= 1)
            {
                continue;
            }
            // The source counts as one copy: GetCopies() of 3 adds two more, and 1 or less adds
            // none.
            for (int i = 0; i < entry.GetCopies() - 1; i++)
            {
                // Linked copies start at the origin and are wrapped in LinkedCopyEntry; otherwise
                // a full clone is wrapped in ModelRegistrar.
                if (useLinkedCopies)
                {
                    FLinkedCopy linkedCopy = new FLinkedCopy(entry.Source, Vector33.Zero);
                    BoundingBox3 placed = ImportOperation.PlaceObject(linkedCopy, placement, list);
                    list.Add(placed);
                    copies.AddChild(new LinkedCopyEntry(linkedCopy));
                }
                else
                {
                    ObjectGroup clone = entry.Source.CloneGroup();
                    BoundingBox3 placed = ImportOperation.PlaceObject(clone, placement, list);
                    list.Add(placed);
                    copies.AddChild(new ModelRegistrar(clone));
                }
            }
        }
        if (copies.HasChildren())
        {
            SceneState.undoHistory.RunStep(copies, false);
        }
        // False signals normal completion; the stopped exits pass true.
        completionCallback?.Invoke(false, null);
    }

    /// <summary>
    /// Forwards cancellation to the repair task when one was started, then to the base job.
    /// </summary>
    public override void Cancel()
    {
        if (repairTask != null)
        {
            repairTask.Cancel();
        }
        base.Cancel();
    }
}
