/*
 * A screen that lets the user pick curve segments from a selected CurvesDisplay and keeps them as
 * highlighted polylines in shapes. Enter subscribes to selection and codepoint-filter messages
 * under this screen's id and pushes an undo history. Each selection then runs an undoable step
 * that either adds a new polyline or acts on the one already holding that segment. DrawOverlay
 * paints every shape, and OnExited hands their renderers to the render queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ShapeToolBase : ScreenBase {
    public List<Polyline> pendingShapes;
    public List<Polyline> shapes;

    public ShapeToolBase(Action exitAction, Action enterAction) : base(LocalizedStrings.LocalizedText2982(), true, true, true) {
        SetExitAction(exitAction);
        SetEnterAction(enterAction);
        shapes = new List<Polyline>();
    }

    public override void ProcessSliceInfo(SliceInfo info) {
        base.ProcessSliceInfo(info);
    }

    private void OnSelection(SelectionEvent selection) {
        // Only a group made of exactly one mesh, where that mesh is a CurvesDisplay, is handled;
        // anything else is ignored.
        if (selection.Group.GetAllMeshes().Count != 1) {
            return;
        }

        if (!(selection.Group.GetAllMeshes().First() is CurvesDisplay)) {
            return;
        }

        CurvesDisplay curves = (CurvesDisplay)selection.Group.GetAllMeshes().First();
        float position = 0f;
        // Finds the segment under the selection target and the position along it; a null path
        // means nothing was hit.
        var path = curves.FindSegmentAt(selection.TargetId, out position);
        if (path == null) {
            return;
        }

        // A shape whose points equal this path under == already exists, so an UndoableListItem
        // step runs for it instead of adding a duplicate.
        if (shapes.Where(shape => shape.points == path).Count() > 0) {
            Polyline existing = shapes.First(shape => shape.points == path);
            SceneState.undoHistory.RunStep(new UndoableListItem(existing, shapes), false);
            return;
        }

        Polyline polyline = new Polyline();
        // The hit position becomes the elevation, and the renderer gets the curves' render
        // transform and the selection color.
        polyline.elevation = position;
        polyline.points = path;
        polyline.part = selection.Group;
        polyline.Renderer = new ShapeRenderer(EncodedStringTable.LookupString(-2032505119));
        polyline.Renderer.SetPolylineData(polyline, curves.GetRenderTransform(false), DrawingHelpers.ToNormalizedRgb(SceneState.GetSettings().SelectionColor));
        SceneState.undoHistory.RunStep(new ShapeCommand(polyline, shapes), false);
    }

    private void OnCodepointFilter(CodepointFilter filter) {
    }

    public override void Enter() {
        base.Enter();
        MessageBus.GetInstance().Subscribe<CodepointFilter>(OnCodepointFilter, GetId());
        MessageBus.GetInstance().Subscribe<SelectionEvent>(OnSelection, GetId());
        SceneState.PushUndoHistory();
    }

    public override void Exit(bool cancelled) {
        base.Exit(cancelled);
        GetExitAction()?.Invoke();
    }

    public override void DrawOverlay() {
        base.DrawOverlay();
        foreach (Polyline shape in shapes) {
            ShapeRenderer renderer = shape.Renderer;
            // While the busy flag is set, each renderer's pick state is cleared and that shape is
            // not drawn.
            if (SceneState.isBusyFlag) {
                renderer.ClearPick();
                continue;
            }

            // The style is set per shape and reset after each draw: identity transform, selection
            // color, width 4.
            ServiceRegistry.GetHistory().ApplyTexturedStyle(Matrix42.IdentityTransform, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SelectionColor), 4f);
            renderer.DrawMesh();
            ServiceRegistry.GetHistory().Reset();
        }
    }

    public override void OnExited() {
        base.OnExited();
        foreach (Polyline shape in shapes) {
            RenderQueue.Enqueue(shape.Renderer);
        }
    }
}
