/*
 * Aligns solids to the machine's pixel grid by moving them in X and Y so that a chosen point lands
 * on a grid node. OnChanged installs an interactive tool. Its message action draws a line from the
 * picked face's nearest vertex to that vertex's snapped spot, and its click action, AlignSelected,
 * moves the mesh by that difference. OnChanged sets gridShownTemporarily when ShowPixelGrid is
 * off, and whichever of OnAlignmentEnd or AlignSelected runs first clears it; lpu.Refresh is
 * called on both sides. The static helpers snap a bounding box or linked copy by the smallest of
 * its four corner offsets, and SnapToGrid does the rounding for all of them.
 */
using System;
using System.Linq;
using FCore.fobject;
using FCore.objects;

[ToolbarHint(CommandCategory.Move, "This command allows you to align faces to the pixel grid, thereby making sure that when using anti aliasing the edge is sharp on the pixel grid and non anti aliased. \r\nWhen you pick a face the bottom vertex will be aligned in both x and y direction on the pixel grid.", 0)]
internal sealed class PixelGridTool : ElementBase2
{
    /// <summary>
    /// Static, so it is shared by all instances; set only when OnChanged called lpu.Refresh because
    /// ShowPixelGrid was off, so that the matching second refresh runs once.
    /// </summary>
    private static bool gridShownTemporarily;

    public PixelGridTool()
        : base(EncodedStringTable.LookupString(-2032648614))
    {
        SetCategory(EncodedStringTable.LookupString(-2032444857));
        SetDescription(EncodedStringTable.LookupString(-2032444764));
        Priority = 1118;
        SetElementType(typeof(GridSampleDrawing));
        SetHelpText(LocalizedStrings.LocalizedText297());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText054();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText055();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        if (!SceneState.GetSettings().ShowPixelGrid)
        {
            AppHost.lpu.Refresh();
            gridShownTemporarily = true;
        }
        ActionMenuItem action = new ActionMenuItem(LocalizedStrings.LocalizedText056(), AlignSelected, OnAlignmentEnd, true);
        action.SetMessageAction(delegate (ItemSlot slot)
        {
            Vector33 corner = NearestGridCorner(slot.Item, slot.Source, slot.page);
            Vector33 snapped = SnapToGrid(corner, null);
            // SnapToGrid kept the vertex's own Z, so both ends are overridden to 0.002 after
            // snapping.
            corner.Z = 0.002f;
            snapped.Z = 0.002f;
            AppStartup.GetMainWindow().SceneView.AddNodeLine(corner, snapped, SceneState.GetSettings().NodeLineColor, 2f);
        });
        // Only when SetTool accepts the action does this element hide itself and become read-only;
        // OnAlignmentEnd clears read-only but not hidden.
        if (SceneState.SetTool(action, false))
        {
            SetHidden(true);
            SetReadOnly(true);
        }
    }

    public void OnAlignmentEnd()
    {
        SetReadOnly(false);
        if (gridShownTemporarily)
        {
            gridShownTemporarily = false;
            AppHost.lpu.Refresh();
        }
    }

    public void AlignSelected(SliceInfo info)
    {
        ObjectGroup obj = info.Style;
        _ = info.End;
        Vector33 start = info.Start;
        // Only mesh groups are moved; other layers return without touching gridShownTemporarily.
        if (obj.GetAlignment() != DisplayLayer.FMesh)
        {
            return;
        }
        DebugDraw.FlushPointBatch();
        Vector33 corner = NearestGridCorner(obj, start, info.Id);
        AppStartup.GetMainWindow()?.SceneView?.ClearTransientLayers();
        Vector33 snapped = SnapToGrid(corner, null);
        SceneState.BatchUpdateActive = true;
        // Only X and Y move; BatchUpdateActive wraps the translate, and ApplyMoveGroup runs after
        // the flag is cleared.
        obj.Translate(snapped.X - corner.X, snapped.Y - corner.Y, 0f);
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
        if (gridShownTemporarily)
        {
            gridShownTemporarily = false;
            AppHost.lpu.Refresh();
        }
    }

    /// <summary>
    /// Snaps each of the four bounds corners and returns the offset with the smallest Length(). Ties
    /// keep the earlier corner.
    /// </summary>
    public static Vector33 ComputeSnapOffset(BoundingBox2 bounds)
    {
        Vector33 offset1 = SnapToGrid(bounds.GetBottomCorner1(), null) - bounds.GetBottomCorner1();
        Vector33 offset2 = SnapToGrid(bounds.GetBottomCorner2(), null) - bounds.GetBottomCorner2();
        Vector33 offset3 = SnapToGrid(bounds.GetBottomCorner3(), null) - bounds.GetBottomCorner3();
        Vector33 offset4 = SnapToGrid(bounds.GetBottomCorner4(), null) - bounds.GetBottomCorner4();
        Vector33 best = offset1;
        // Example: offsets of length 0.03, 0.01, 0.01 and 0.02 give the second, since the third is
        // not strictly shorter.
        if (offset2.Length() < best.Length())
        {
            best = offset2;
        }
        if (offset3.Length() < best.Length())
        {
            best = offset3;
        }
        if (offset4.Length() < best.Length())
        {
            best = offset4;
        }
        return best;
    }

    public static void AlignLink(FLinkedCopy copy, bool recordMove)
    {
        ApplyOffset(copy, ComputeSnapOffset(copy.CreateLabel(false)), recordMove);
    }

    public static void AlignSolid(ObjectGroup group, bool recordMove)
    {
        ApplyOffset(group, ComputeSnapOffset(group.GetPrimaryBounds()), recordMove);
    }

    public static void ApplyOffset(ObjectCopy target, Vector33 offset, bool recordMove) => ApplyOffset(offset, recordMove, target.Translate);

    /// <summary>The same for a linked copy (an EditableObject).</summary>
    public static void ApplyOffset(EditableObject target, Vector33 offset, bool recordMove) => ApplyOffset(offset, recordMove, target.Translate);

    private static void ApplyOffset(Vector33 offset, bool recordMove, System.Action<float, float, float> translate)
    {
        // An offset of zero in both X and Y skips the move, so no batch or move group is recorded.
        if (offset.X != 0f || offset.Y != 0f)
        {
            if (recordMove)
            {
                SceneState.BatchUpdateActive = true;
            }
            translate(offset.X, offset.Y, 0f);
            if (recordMove)
            {
                SceneState.BatchUpdateActive = false;
                SceneState.ApplyMoveGroup(false);
            }
        }
    }

    /// <summary>
    /// Anchors the grid at the machine corner. The point is shifted by half the machine size,
    /// rounded per axis to a multiple of step times pixel pitch, and shifted back. Example: pitch
    /// 0.05, step 1 and SizeX 100 give stepX 0.05 and center 50; X 0.12 becomes 50.12, which is
    /// 1002.4 steps, rounds to 1002, gives 50.1 and returns as 0.1. Halves round away from zero,
    /// and Z is kept.
    /// </summary>
    public static Vector33 SnapToGrid(Vector33 point, int? step)
    {
        Vector2 pixelSize = SceneState.GetMachine().GetPixelPitch();
        // A null step uses the overlay's current pixelGridStep.
        int num = SceneOverlay.pixelGridStep;
        if (step.HasValue)
        {
            num = step.GetValueOrDefault();
        }
        float stepX = (float)num * pixelSize.X;
        float stepY = (float)num * pixelSize.Y;
        Vector2 center = new Vector2(SceneState.GetMachine().SizeX / 2f, SceneState.GetMachine().SizeY / 2f);
        Vector2 shifted = point.Xy() + center;
        float snappedX = (float)Math.Round(shifted.X / stepX, MidpointRounding.AwayFromZero) * stepX - center.X;
        float snappedY = (float)Math.Round(shifted.Y / stepY, MidpointRounding.AwayFromZero) * stepY - center.Y;
        return new Vector33(snappedX, snappedY, point.Z);
    }

    /// <summary>
    /// Since SnapToGrid keeps Z, the returned offset always has Z of zero.
    /// </summary>
    public static Vector33 SnapDelta(Vector33 point, int? step)
    {
        return SnapToGrid(point, step) - point;
    }

    /// <summary>
    /// Returns whichever of the picked triangle's three vertices in the first mesh lies closest to
    /// target; ties keep the earlier vertex.
    /// </summary>
    public static Vector33 NearestGridCorner(ObjectGroup group, Vector33 target, int triangleIndex)
    {
        Vector33[] array = group.GetAllMeshes().First().GetTriangleVertices(triangleIndex);
        Vector33 nearest = array[0];
        if ((array[1] - target).Length() < (nearest - target).Length())
        {
            nearest = array[1];
        }
        if ((array[2] - target).Length() < (nearest - target).Length())
        {
            nearest = array[2];
        }
        return nearest;
    }
}
