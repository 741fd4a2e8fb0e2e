/*
 * Toolbar command that, on a background WorkerJob, splits each selected slice-contour, SVG or
 * slice part into one new object per curve layer. OnChanged installs the job with OnJobFinished,
 * OnProgress and SplitSelectedParts, queues the main window's mode change, then starts the job.
 * SplitSelectedParts collects a registrar for each layer copy, plus a StlListCommand for each
 * source part, into one CompositeGroup. That group runs as a single undo step, so one undo
 * reverses the whole split. OnJobFinished logs the message, clears the active workspace and queues
 * edit mode.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

[ToolbarHint(CommandCategory.SliceCurves, "\r\n        This command allows you to split slice curves to parts. If you have sliced files, SLC, SVG or CLI and would like to convert those back to single parts this will algoritm will do just that.\r\n\r\n", 0)]
internal sealed class SliceCurvesCommand : ElementBase2
{
    public SliceCurvesCommand() : base(EncodedStringTable.LookupString(-2032517251))
    {
        SetCategory(EncodedStringTable.LookupString(-2032462216));
        SetDescription(EncodedStringTable.LookupString(-2032462242));
        Priority = 1186;
        SetHelpText(LocalizedStrings.LocalizedText0973());
        SetElementType(typeof(GridIcon));
        SetPreview(false);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1573() + BuildBrandTag();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1583() + BuildBrandTagFormatted();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The job must be the active workspace before Start2 runs, because SplitSelectedParts
        // reads it back and casts it to WorkerJob.
        SceneState.SetActiveWorkspace(new WorkerJob(new MessageCallback(OnJobFinished), new LogCallback(OnProgress), new Action(SplitSelectedParts)));
        AppStartup.GetMainWindow()?.QueueHmiMode();
        SceneState.GetActiveWorkspace().Start2(false);
    }

    private void OnProgress(string name, int start, int end, string message)
    {
        // Progress may come from the worker thread, so the view update is sent to the UI thread.
        // It is dropped if no main window exists.
        SelectionHelper.InvokeOnUiThread(() =>
        {
            DocumentManager document = AppStartup.GetMainWindow();
            if (document == null)
            {
                return;
            }
            ModelView view = document.SceneView;
            view.UpdateProgress(start, end, name);
        });
    }

    private void OnJobFinished(bool failed, object result, string message)
    {
        // The log is written before the workspace is cleared, since GetActiveWorkspace no longer
        // returns the job afterwards.
        SceneState.GetActiveWorkspace().WriteLog(message);
        SceneState.SetActiveWorkspace(null);
        AppStartup.GetMainWindow()?.QueueEditMode();
    }

    public void SplitSelectedParts()
    {
        CompositeGroup group = new CompositeGroup();
        WorkerJob job = (WorkerJob)SceneState.GetActiveWorkspace();
        List<ObjectGroup> parts = SceneState.stlObjects
            .Where(part => part.GetSelected())
            .Where(part => part.GetAlignment() == DisplayLayer.SliceContours || part.GetAlignment() == DisplayLayer.Svg || part.GetAlignment() == DisplayLayer.Slices)
            .ToList();
        // No matching selected parts: the job finishes with failed set to true and a localized
        // message, and no undo step is created.
        if (parts.Count == 0)
        {
            job.FinishCallback?.Invoke(true, null, LocalizedStrings.LocalizedText214());
            return;
        }
        foreach (ObjectGroup part in parts)
        {
            // Only a part whose sole mesh is a CurvesDisplay is split. A part with several meshes
            // or another mesh type is skipped without a message.
            if (part.GetAllMeshes().Count == 1 && part.GetAllMeshes().First() is CurvesDisplay)
            {
                // The workspace's HasFailed is passed as a callback, so the split can query the
                // job state while it runs.
                List<CurvesDisplay> layers = CurvesDisplay.SplitIntoLayers((CurvesDisplay)part.GetAllMeshes().First(), new Func<bool>(SceneState.GetActiveWorkspace().HasFailed));
                int index = 0;
                foreach (CurvesDisplay layer in layers)
                {
                    // The new label removes the type's suffix string from the old label, then
                    // appends a separator, the layer index and the suffix. For three layers the
                    // copies get indices 0, 1 and 2. Only slice copies also take the display names
                    // and offset of their source.
                    SliceObject slice = part as SliceObject;
                    if (slice != null)
                    {
                        SliceObject sliceCopy = new SliceObject(part.Label.Replace(EncodedStringTable.LookupString(-2032505003), string.Empty) + EncodedStringTable.LookupString(-2032505036) + index.ToString() + EncodedStringTable.LookupString(-2032505003));
                        sliceCopy.GetAllMeshes().Add(layer);
                        sliceCopy.SetDisplayNames(slice.GetDisplayNames().ToList());
                        sliceCopy.SetOffset(slice.GetOffset());
                        group.AddChild(new ModelRegistrar(sliceCopy));
                    }
                    else if (part is SvgFileDisplay)
                    {
                        SvgFileDisplay svgCopy = new SvgFileDisplay(part.Label.Replace(EncodedStringTable.LookupString(-2032504920), string.Empty) + EncodedStringTable.LookupString(-2032505036) + index.ToString() + EncodedStringTable.LookupString(-2032504920));
                        svgCopy.GetAllMeshes().Add(layer);
                        group.AddChild(new ModelRegistrar(svgCopy));
                    }
                    else if (part is GcodeFileDisplay)
                    {
                        GcodeFileDisplay copy = new GcodeFileDisplay(part.Label.Replace(EncodedStringTable.LookupString(-2032650155), string.Empty) + EncodedStringTable.LookupString(-2032505036) + index.ToString() + EncodedStringTable.LookupString(-2032650155));
                        copy.GetAllMeshes().Add(layer);
                        group.AddChild(new ModelRegistrar(copy));
                    }
                    // The index advances for every layer, even when none of the three type
                    // branches matched.
                    index++;
                }
                // Added once per split part, after its layer copies, inside the same composite
                // step.
                group.AddChild(new StlListCommand(part));
            }
        }
        // The scene is only changed when something was built and the job has not failed. The
        // finish callback below is still invoked in either case.
        if (group.HasChildren() && !SceneState.GetActiveWorkspace().HasFailed())
        {
            SceneState.undoHistory.RunStep(group, false);
        }
        job.FinishCallback?.Invoke(false, null, null);
    }
}
