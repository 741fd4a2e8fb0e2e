/*
 * Converts objects made up only of slice curves into meshes on a background worker. OnChanged
 * opens a FilterPanel. The panel, like Run, reaches Execute, which stores the settings in a field
 * and starts a WorkerJob that runs ConvertSlicesToMesh. That method reads the stored settings, so
 * Execute must set them first. Each eligible part gains a new mesh object, is optionally
 * simplified and removed, and every change is committed as one undo step unless the worker has
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[ToolbarHint
(
    CommandCategory.SliceCurves,
    "\r\n        With this command you can convert an object consisting of slice curves to a mesh. You will loose some accuracy compared to the original mesh. \r\n\r\n",
    0
)]
internal sealed partial class SliceCurvesToMeshCommand : ElementBase2
{
    /// <summary>
    /// Set by each call to Execute and read later by ConvertSlicesToMesh on the worker.
    /// </summary>
    private ReduceSettings flayerJobSettings;

    public SliceCurvesToMeshCommand
    (
    ) :
    base(EncodedStringTable.LookupString(-2032517228))
    {
        SetCategory(EncodedStringTable.LookupString(-2032460622));
        SetDescription(EncodedStringTable.LookupString(-2032460646));
        this.Priority = 1186;
        SetHelpText(LocalizedStrings.LocalizedText0973());
        SetElementType(typeof(ArrowSymbolsDrawing));
        SetPreview(false);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0983() + BuildBrandTag();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0993() + BuildBrandTagFormatted();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The dialog and panel open only when the main window allows a FilterPanel.
        if (AppStartup.GetMainWindow().CanOpenPanel<FilterPanel>())
        {
            IToolItem f = AppStartup.dialogFactory.OpenDialog(EncodedStringTable.LookupString(-2032650118), false);
            var filterPanel = new FilterPanel(f);
            PlaceElement(filterPanel, f);
        }
    }

    /// <summary>The name its panel (FilterPanel) calls (AppHost.lrw).</summary>
    public CommandResult lbr(LogCallback log, MessageCallback finishCommand, ReduceSettings parameter) => Execute(log, finishCommand, parameter);

    public CommandResult Execute(LogCallback log, MessageCallback finishCommand,
        ReduceSettings parameter)
    {
        flayerJobSettings = parameter;

        // The worker receives the finish and log callbacks along with the conversion routine.
        SceneState.SetActiveWorkspace(new WorkerJob(finishCommand, log, new Action(ConvertSlicesToMesh)));
        SceneState.GetActiveWorkspace().Start2(false);
        // Returns as soon as the worker starts, before any conversion has been done.
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult Run(params string[] parameter)
    {
        // Command-line path: arguments that fail to parse are rejected before any work starts. On
        // success both callbacks are null, which the conversion tolerates through its ?. calls.
        ReduceSettings para = new ReduceSettings();
        if (!para.Parse(parameter))
        {
            return CommandResult.InvalidArguments;
        }

        return Execute(null, null, para);
    }

    public override void Save()
    {
        // A newly constructed ReduceSettings is described, so the log shows its default properties
        // rather than the last settings used.
        ReduceSettings settings = new ReduceSettings();
        AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty)
            + EncodedStringTable.LookupString(-2032513257) + settings.DescribeProperties());
    }

    public void ConvertSlicesToMesh()
    {
        ObjectGroup fStl;
        CompositeGroup commandManager = new CompositeGroup();

        // Assumes the active workspace is the WorkerJob that Execute installed.
        WorkerJob wf = (WorkerJob)SceneState.GetActiveWorkspace();
        // With no parts selected, the finish callback gets true and a localized message, and no
        // work is done.
        if (flayerJobSettings.selectedParts.Count == 0)
        {
            wf.FinishCallback?.Invoke(true, null, LocalizedStrings.LocalizedText214());
            return;
        }

        foreach (ObjectGroup fListElement in flayerJobSettings.selectedParts)
        {
            fStl = fListElement;
            if (SceneState.GetActiveWorkspace().HasFailed())
            {
                break;
            }

            // Only objects holding exactly one mesh, and that mesh a CurvesDisplay, are converted.
            // All others are skipped without a message.
            if (fStl.GetMeshes().Count == 1 && fStl.GetMeshes().First() is CurvesDisplay)
            {
                float tolerance = flayerJobSettings.XyResolution;
                CurvesDisplay lbSliceCurves = (CurvesDisplay)fStl.GetMeshes().First();

                var createSliceCurvesMesh =
                    new MeshConverter(fStl.ModelName, lbSliceCurves, true, tolerance, true);
                createSliceCurvesMesh.OptimizeNormals();
                MeshModel fNewLayer = createSliceCurvesMesh.CreateMesh();
                // The curves' render transform is applied to the new mesh.
                fNewLayer.MultiplyTransform(lbSliceCurves.GetRenderTransform(false));

                if (flayerJobSettings.ReduceMesh)
                {
                    MeshSimplifier meshSimplifier =
                        new MeshSimplifier(null, null, new List<ObjectGroup>(),
                            flayerJobSettings.ReducePct, true);

                    // HasFailed is passed as a delegate so the simplifier can check it while it
                    // runs.
                    fNewLayer = meshSimplifier.Simplify(fNewLayer,
                        flayerJobSettings.ReducePct,
                        true,
                        SceneState.GetActiveWorkspace().HasFailed);
                }

                ObjectGroup fNewSTL = new ObjectGroup(fStl.ModelName + EncodedStringTable.LookupString(-2032650175));
                fNewSTL.GetMeshes().Add(fNewLayer);
                commandManager.AddChild(new ModelRegistrar(fNewSTL));
                // Unless KeepSliceCurves is set, the original object is removed within the same
                // undo step as the addition.
                if (!flayerJobSettings.KeepSliceCurves)
                {
                    commandManager.AddChild(new StlListCommand(fStl));
                }
            }
        }

        // If the worker fails at any point, the results from every part are discarded, not just
        // those from the failing part.
        if (commandManager.HasChildren() &&
            !SceneState.GetActiveWorkspace().HasFailed())
        {
            SceneState.undoHistory.Execute(commandManager, false);
        }

        // Called on every run that gets past the empty-selection check, whether or not anything
        // was committed.
        wf.FinishCallback?.Invoke(false, null, null);
    }
}
