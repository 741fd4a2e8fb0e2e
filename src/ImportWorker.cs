using System;
using System.Collections.Generic;
using System.Linq;
using FCore.code;
using FCore.fobject;
using FCore.objects;

/// <summary>
/// Background work of the placement form (the RenderContext twin of ImportBatchTask): scales,
/// renames and places each chosen model beside the models already on the platform and adds them
/// as one undo step; then adds the extra instances (linked copies or clones) as a second step.
/// Models whose mesh check failed are repaired first when repair is asked for.
/// </summary>
internal sealed class ImportWorker : BackgroundTask
{
    private readonly List<PlacementEntry> entries;
    private readonly bool useLinkedCopies;
    private readonly ImportPartPlacement placement;
    private readonly bool repairMeshes;
    private MeshRepairJob repairJob;

    public ImportWorker(List<PlacementEntry> entries, NotifyHandler done, LogCallback log, bool useLinkedCopies, ImportPartPlacement placement, bool repairMeshes)
        : base(done, log)
    {
        this.entries = entries;
        this.useLinkedCopies = useLinkedCopies;
        this.placement = placement;
        this.repairMeshes = repairMeshes;
    }

    protected override void Execute()
    {
        List<RenderContext> toRepair = entries.Where(e => e.GetValid() == false).Select(e => e.Model).ToList();
        if (repairMeshes && toRepair.Count > 0)
        {
            repairJob = new MeshRepairJob(GetContext(), null, toRepair, false);
            repairJob.Run(true);
        }

        List<Placement> placed = CurrentPlacements();
        SupportBatch originals = new SupportBatch();
        int done = 0;
        foreach (PlacementEntry entry in entries)
        {
            if (failedFlag)
            {
                callback?.Invoke(true, null);
                return;
            }
            RenderContext item = entry.Model;
            float ratio = entry.GetRatio();
            if (ratio > 0f && ratio != 1f)
            {
                item.Scale(ratio, ratio, ratio, item.GetSecondaryBox().Center());
            }
            if (!string.IsNullOrEmpty(entry.GetName()))
            {
                item.Name = entry.GetName();
            }
            Placement spot = ModelImporter.PlaceImportedPart(item, placement, placed);
            if (spot != null)
            {
                placed.Add(spot);
            }
            originals.Add(new StlItemHolder(item));
            done++;
            GetContext()?.Invoke(item.Name, done, entries.Count, string.Empty);
        }
        if (failedFlag)
        {
            callback?.Invoke(true, null);
            return;
        }
        AppSettings.Scene.AddBatch(originals, false);

        // Extra instances avoid the originals just placed.
        placed = CurrentPlacements();
        SupportBatch copies = new SupportBatch();
        bool anyCopy = false;
        foreach (PlacementEntry entry in entries)
        {
            for (int i = 1; i < entry.GetLevel(); i++)
            {
                if (failedFlag)
                {
                    callback?.Invoke(true, null);
                    return;
                }
                EditableObject copy;
                IControlHandle step;
                if (useLinkedCopies)
                {
                    FLinkedCopy link = new FLinkedCopy(entry.Model, Vector3.Zero2);
                    copy = link;
                    step = new LinkedCopyWrapper(link);
                }
                else
                {
                    RenderContext clone = entry.Model.Clone();
                    copy = clone;
                    step = new StlItemHolder(clone);
                }
                Placement spot = ModelImporter.PlaceImportedPart(copy, placement, placed);
                if (spot != null)
                {
                    placed.Add(spot);
                }
                copies.Add(step);
                anyCopy = true;
            }
        }
        if (anyCopy)
        {
            AppSettings.Scene.AddBatch(copies, false);
        }
        runningFlag = false;
        // false reports a normal finish and lets the form close.
        callback?.Invoke(false, null);
    }

    /// <summary>The platform footprints of the models already placed.</summary>
    private static List<Placement> CurrentPlacements()
    {
        List<Placement> list = new List<Placement>();
        foreach (RenderContext model in AppSettings.GetRegularModels())
        {
            BoundingBox box = model.GetSecondaryBox();
            if (box != null)
            {
                list.Add(new Placement(box.GetMin().Xy(), box.GetMax().Xy()));
            }
        }
        return list;
    }

    /// <summary>A running repair is stopped with the job.</summary>
    public override void Abort()
    {
        repairJob?.Abort();
        base.Abort();
    }
}
