/*
 * Splits selected slice-curve parts of the SLC, SVG or CLI kinds into one new part per separated
 * curve group. Changing the command starts an ActionRunner that runs SplitCurves and forwards
 * progress to the workspace through the dispatcher. On completion it finishes and clears the
 * active runner and switches the tool host mode. SplitCurves collects the new documents and a
 * registration of each source part into one batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[ImageAttribute(SettingsPage.SliceCurves, @"
        This command allows you to split slice curves to parts. If you have sliced files, SLC, SVG or CLI and would like to convert those back to single parts this will algoritm will do just that.

", 0)]
internal sealed class SplitSliceCurvesCommand : CommandBase
{
    public SplitSliceCurvesCommand() : base(ResourceStrings.GetString(1582520366))
    {
        ShortDescription = ResourceStrings.GetString(1582447627);

        FullDescription = ResourceStrings.GetString(1582447657);

        Priority = 1186;

        Functionality = ResourceStrings2.SplitCurvesFunctionality();

        Type = typeof(Convex);

        IsExactParamsCheck = false;
    }

    public override string Code()
    {
        return ResourceStrings2.SplitCurvesNamePrefix() + this.ShortDescription;
    }

    public override string Description()
    {
        return ResourceStrings2.SplitCurvesDescriptionPrefix() + this.FullDescription;
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);

        // The runner is made active before Run because SplitCurves and CutPartsFinished read it
        // back from AppSettings.
        AppSettings.SetActiveRunner(new ActionRunner(new CommandCallback(CutPartsFinished), new LogCallback(ReportProgress), new Action(SplitCurves)));

        AppHost.GetToolHost()?.QueueDefaultMode();

        AppSettings.GetActiveRunner().Run(false);
    }

    private void ReportProgress(string partname, int layer, int number, string inputstl)
    {
        // Progress is marshalled through Profiler.Dispatch and skipped when no tool host exists.
        Profiler.Dispatch(() =>
        {
            ToolHostController host = AppHost.GetToolHost();

            if (host != null)
            {
                Container fc = host.workspace;

                fc.UpdateProgress(layer, number, partname);
            }
        });
    }

    private void CutPartsFinished(bool cancelled, object sender, string error)
    {
        // Finish receives the error text, null on success, before the active runner is cleared.
        AppSettings.GetActiveRunner().Finish(error);
        AppSettings.SetActiveRunner(null);
        AppHost.GetToolHost()?.QueueAlternateMode();
    }

    public void SplitCurves()
    {
        SupportBatch files = new SupportBatch();
        ActionRunner runner = (ActionRunner)AppSettings.GetActiveRunner();

        List<RenderContext> parts = AppSettings.Parts
            .Where(stl => stl.IsSelected())
            .Where(stl => stl.GetKind() == ItemKind3.Slc || stl.GetKind() == ItemKind3.Svg || stl.GetKind() == ItemKind3.Cli)
            .ToList();

        // With no qualifying selected part, the runner completes as cancelled with a message and
        // nothing is built.
        if (parts.Count == 0)
        {
            runner.Completed?.Invoke(true, null, ResourceStrings2.NoSliceCurvesSelected());
            return;
        }

        foreach (RenderContext stl in parts)
        {
            // Only parts holding exactly one mesh that is a CurveGroup are split; others are
            // skipped.
            if (stl.GetMeshes().Count == 1 && stl.GetMeshes().First() is CurveGroup contours)
            {
                // Splitting can stop early through the active runner's cancel check.
                List<CurveGroup> list2 = CurveGroup.SplitIntoParts(contours, new Func<bool>(AppSettings.GetActiveRunner().IsCancelled));

                int i = 0;
                foreach (CurveGroup item in list2)
                {
                    if (stl is SlcDocument slices)
                    {
                        // The new name removes one fixed string from the source name, then appends
                        // a separator, the index i and that string again. SLC pieces also copy
                        // object names and scale.
                        SlcDocument slice = new SlcDocument(stl.PartName.Replace(ResourceStrings.GetString(1582508414), string.Empty) + ResourceStrings.GetString(1582508459) + i.ToString() + ResourceStrings.GetString(1582508414));
                        slice.GetMeshes().Add(item);
                        slice.SetObjectNames(slices.GetObjectNames().ToList());
                        slice.SetScaleValue(slices.GetScaleValue());
                        files.Add(new StlItemHolder(slice));
                    }
                    else if (stl is SvgFileObject)
                    {
                        SvgFileObject svg = new SvgFileObject(stl.PartName.Replace(ResourceStrings.GetString(1582508403), string.Empty) + ResourceStrings.GetString(1582508459) + i.ToString() + ResourceStrings.GetString(1582508403));
                        svg.GetMeshes().Add(item);
                        files.Add(new StlItemHolder(svg));
                    }
                    else if (stl is LayerModel2)
                    {
                        LayerModel2 layerModel = new LayerModel2(stl.PartName.Replace(ResourceStrings.GetString(1582375815), string.Empty) + ResourceStrings.GetString(1582508459) + i.ToString() + ResourceStrings.GetString(1582375815));
                        layerModel.GetMeshes().Add(item);
                        files.Add(new StlItemHolder(layerModel));
                    }

                    i++;
                }
                // Each split source part is also registered in the batch after its pieces.
                files.Add(new FStlRegistration(stl));
            }
        }

        // The batch runs only when it has items and the runner was not cancelled; completion is
        // reported with cancelled set to false either way.
        if (files.HasItems() && !AppSettings.GetActiveRunner().IsCancelled())
        {
            AppSettings.CommandRunner.Execute(files, false);
        }

        runner.Completed?.Invoke(false, null, null);
    }
}
