using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The pick mode of the join-slice-curves command (JoinSliceCurvesCommand2 in ZalvaRaCore.cs): each
/// click on a slice curve of a model adds that curve (its points, layer height and pick id) to the
/// collected list through the undo history, and the collected curves are outlined in the selection
/// colour. Finishing the mode runs the command's join step; leaving it runs the reset step.
/// </summary>
internal sealed class CommandCallbacks : ModeBase
{
    /// <summary>The curves picked so far, in pick order.</summary>
    public List<SupportMesh> PickedCurves = new List<SupportMesh>();

    public CommandCallbacks(Action stopAction, Action startAction)
        : base(ResourceStrings.GetString(1582438645), true, true, true)
    {
        SetStopAction(stopAction);
        SetStartAction(startAction);
    }

    /// <summary>
    /// A click on a slice document's curves comes as its binding (SelectionController). The picks
    /// go on the mode's own undo stack, which ending the mode drops.
    /// </summary>
    public override void Subscribe()
    {
        base.Subscribe();
        EventBus.Instance().Subscribe<ObjectBinding>(OnCurvePicked, GetId());
        AppSettings.PushUndoStack();
    }

    /// <summary>
    /// Adds the clicked curve of the model's slice curves. Clicks beside the curves and curves
    /// already picked change nothing.
    /// </summary>
    private void OnCurvePicked(ObjectBinding args)
    {
        if (args == null || args.Geometry == null)
        {
            return;
        }
        uint id = args.Id;
        CurveGroup curves = args.Geometry.GetMeshList().OfType<CurveGroup>().FirstOrDefault(c => c.ContainsIndex(id));
        if (curves == null)
        {
            return;
        }
        Vector2[] facets = curves.FindSegment(id, out float height);
        if (facets == null || facets.Length == 0 || PickedCurves.Any(m => m.Facets == facets))
        {
            return;
        }

        SupportMesh picked = new SupportMesh
        {
            Model = args.Geometry,
            Scale = height,
            Facets = facets,
            Flags = id,
            Parameters = new WireMesh(ResourceStrings.GetString(1582438645)),
        };
        picked.Parameters.BuildFromPolygon(picked, curves.GetActiveTransform(false), DrawingHelpers.ToNormalizedRgb(AppSettings.GetSettings().SelectionColor));
        AppSettings.UndoHistory.AddStep(new ItemEntry(picked, PickedCurves), false);
        AppSettings.RefreshSceneViews(true);
    }

    /// <summary>Outlines the picked curves.</summary>
    public override void Draw()
    {
        foreach (SupportMesh picked in PickedCurves)
        {
            picked.Parameters?.Draw();
        }
    }
}
