/*
 * Registers a mesh command that, in OnChanged, fills planar holes in the display models and
 * records the results as one undoable step. The constructor takes its label, tooltip, item type
 * and category from resource strings. OnChanged checks Profiler.CanStart and Profiler.ClearBases,
 * then runs each model's first mesh, when it is a FaceMesh, through MeshSplitter.Split, logs and
 * skips failures, and collects successful results as DocumentJob entries in a SupportBatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[ImageAttribute(
    SettingsPage.Mesh,
    "\nThe planar hole fill command fills any planar holes inside your mesh. A planar hole is a hole of which the edges are within 1 plane. \n" +
"This allows you to repair any holes inside your mesh that are the result of plane cuts or other mesh operations. \n" 
)]
internal sealed class PlanarHoleFillCommand : CommandBase
{
    public PlanarHoleFillCommand() : base(ResourceStrings.GetString(1582522266))
    {
        SetLabel(ResourceStrings.GetString(1582551638));
        SetTooltip(ResourceStrings.GetString(1582551676));

        SetItemType(typeof(DemoShapes2));
        SetCategory(ResourceStrings2.mmg());
    }

    public override string Code()
    {
        return ResourceStrings2.lho();
    }
    public override string GetDescriptionText()
    {
        return ResourceStrings2.lhp();
    }


    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // Both guards return before Profiler.Begin, so no matching End is needed on these paths.
        if (!Profiler.CanStart(true))
        { return; }
        List<RenderContext> modelComponents = AppSettings.GetDisplayModels();
        if (!Profiler.ClearBases(modelComponents)) { return; }

        // Past this point there are no early returns, so End follows Begin unless an exception is
        // thrown.
        Profiler.Begin();

        SupportBatch planarHoleFiller = new SupportBatch();

        foreach (RenderContext component in modelComponents)
        {
            // Only the first mesh of each model is used; Enumerable.First throws
            // InvalidOperationException if the list is empty.
            Mesh mesh = Enumerable.First<Mesh>(component.GetMeshList());
            // Meshes of any other type are skipped without a log entry.
            if (mesh is FaceMesh)
            {
                FillResult fillResult = MeshSplitter.Split((FaceMesh)mesh);

                if (fillResult.Failed)
                {
                    AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(fillResult.ErrorMessage + ResourceStrings.GetString(1582503029) + component.ModelName + ResourceStrings.GetString(1582499342));
                    // A failed model is logged and skipped while the remaining models still run.
                    continue;
                }

                planarHoleFiller.Add(new DocumentJob(component, (Mesh)fillResult.Result));
            }
        }

        // All jobs reach AddStep together in one call, and only when HasAny() is true.
        if (planarHoleFiller.HasAny())
        { AppSettings.UndoStack.AddStep(planarHoleFiller, false); }

        Profiler.End();
    }

}
