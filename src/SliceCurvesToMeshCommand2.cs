/*
 * Converts models whose only child is a CurveGroup into meshes. Execute parses its arguments into
 * RemoveFacesSettings and hands them to StartConversion. StartConversion stores the settings in
 * _opt and installs an ActionRunner as the active view, which runs ConvertSelection.
 * ConvertSelection reads both _opt and that runner back from shared state, so it depends on
 * StartConversion having set them first. New mesh models, and registrations of the sources unless
 * they are kept, are collected in one SupportBatch. That batch goes on the undo stack only if the
 * run has not failed.
 */
using FCore;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Linq;

[ImageAttribute(
    SettingsPage.SliceCurves, "\r\n        With this command you can convert an object consisting of slice curves to a mesh. You will loose some accuracy compared to the original mesh. \r\n\r\n", 0)]
internal sealed class SliceCurvesToMeshCommand2 : CommandBase
{
    /// <summary>
    /// Set by StartConversion and read by ConvertSelection; it is null until StartConversion has
    /// run.
    /// </summary>
    private RemoveFacesSettings _opt;

    public SliceCurvesToMeshCommand2() : base(ResourceStrings.GetString(1582520455))
    {
        SetLabel(ResourceStrings.GetString(1582446353));
        SetTooltip(ResourceStrings.GetString(1582446393));
        DefaultSize = 1186;
        SetCategory(ResourceStrings2.SliceCurvesCategory());
        SetItemType(typeof(GuideOverlay));
        SetIsLoaded(false);
    }

    public override string Code()
    {
        return ResourceStrings2.SliceCurvesToMesh() + GetHeaderText();
    }

    public override string Description()
    {
        return ResourceStrings2.SliceCurvesToMeshHint() + GetFormattedHeaderText();
    }

    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);
        if (AppHost.GetMainForm().TryGetPanel<SliceSettingsPanel>())
        {
            ISceneNode node = AppHost.SceneRoot.CreateNode(ResourceStrings.GetString(1582375914), false);
            SliceSettingsPanel panel = new SliceSettingsPanel(node);
            AddEntry(panel, node);
        }
    }

    /// <summary>
    /// Returns BackgroundWorkStarted whatever the conversion outcome; ConvertSelection reports the
    /// result through the runner's ResultCallback.
    /// </summary>
    public CommandResult StartConversion(LogCallback log, CommandCallback callback, RemoveFacesSettings opt)
    {
        _opt = opt;
        AppSettings.SetActiveView(new ActionRunner(callback, log, new Action(ConvertSelection)));
        AppSettings.GetActiveView().Run(false);
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult Execute(params String[] arr)
    {
        RemoveFacesSettings opt = new RemoveFacesSettings();
        if (!opt.Parse(arr))
        {
            return CommandResult.InvalidArguments;
        }
        // Passes null for both the log and the callback.
        return StartConversion(null, null, opt);
    }

    public override void Commit()
    {
        // A default settings object is created only to print its usage text after the command
        // name, with one substring removed from that name.
        RemoveFacesSettings opt = new RemoveFacesSettings();
        AppHost.WriteConsoleLine(
            GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) +
            ResourceStrings.GetString(1582503020) + opt.GetUsage());
    }

    public void ConvertSelection()
    {
        SupportBatch fullActionCommand = new SupportBatch();
        ActionRunner runner = (ActionRunner)AppSettings.GetActiveView();
        // An empty selection calls the callback with true and a no-objects message, and nothing is
        // queued.
        if (_opt.StlObjects.Count == 0)
        {
            runner.ResultCallback?.Invoke(true, null, ResourceStrings2.NoObjectsSelected());
            return;
        }
        foreach (RenderContext fStl in _opt.StlObjects)
        {
            // Stops at the next model once the run has failed; the check before the undo step then
            // discards everything already collected.
            if (AppSettings.GetActiveView().IsFailed())
            {
                break;
            }
            EditableObject source = fStl;
            // Only models with exactly one child that is a CurveGroup are converted; a model with
            // two children, for example, is skipped without notice.
            if (source.GetChildren().Count == 1 && source.GetChildren().First() is CurveGroup)
            {
                // The XY resolution setting is what the builder receives as the slice layer
                // thickness.
                float sliceLayerThickness = _opt.XyResolution;
                CurveGroup vSliceCurveBuildObject = (CurveGroup)source.GetChildren().First();
                SurfaceBuilder builder = new SurfaceBuilder(fStl.Name, vSliceCurveBuildObject, true, sliceLayerThickness, true);
                builder.Build();
                Mesh mesh = builder.ToMesh();
                // The curve group's active transform is applied to the finished mesh before any
                // reduction.
                mesh.ApplyMatrix(vSliceCurveBuildObject.GetActiveTransform(false));
                if (_opt.ReduceMesh)
                {
                    MeshEdgeFlipOptimizer optimizer = new MeshEdgeFlipOptimizer(null, null, new List<RenderContext>(), _opt.ReducePct, true);
                    // The failure check is passed as a delegate, so the optimizer can poll it
                    // during reduction.
                    mesh = optimizer.OptimizeMesh(mesh, _opt.ReducePct, true, AppSettings.GetActiveView().IsFailed);
                }
                RenderContext item = new RenderContext(fStl.Name + ResourceStrings.GetString(1582375827));
                EditableObject target = item;
                target.GetChildren().Add(mesh);
                fullActionCommand.Add(new StlItemHolder(item));
                if (!_opt.KeepSliceCurves)
                {
                    // Registration of the source follows the new item in the same batch, so a
                    // single undo step covers both.
                    fullActionCommand.Add(new FStlRegistration(fStl));
                }
            }
        }
        if (fullActionCommand.CanExec() && !AppSettings.GetActiveView().IsFailed())
        {
            AppSettings.UndoStack.Execute(fullActionCommand, false);
        }
        // Always reports false with no message at the end, even when a failure stopped the loop.
        runner.ResultCallback?.Invoke(false, null, null);
    }
}
