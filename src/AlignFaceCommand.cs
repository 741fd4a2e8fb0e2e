/*
 * Moves a whole model up or down so that a picked face lands exactly on a slice layer boundary.
 * Starting the command installs a face-pick tool. While the pointer hovers, DrawPreview draws the
 * hovered triangle shifted by the offset that ComputeAlignOffset returns. On a pick, ApplyAlign
 * computes the same offset from the hit face and moves the model by it. ComputeAlignOffset takes
 * the face's highest vertex for an upward normal and its lowest otherwise, and then searches the
 * slice engine's layers for the nearest boundary in that direction.
 */
using FCore.objects;
using FCore.types;
using SkiaSharp;
using System;
using System.Linq;

[ImageAttribute(SettingsPage.Move,
 "This command allows you to align a face vertically to the slice plane. Each slice plane is calculated at half the slice thickness. \nUsing this command moved the selected face to a location that is a whole multiple of the slice thickness. This allows you to make flat bottom or top surfaces 100% dimensionally accurate. If the face normal is pointing upwards (z+) the part is moved up. If the face normal\n is pointing downards (z-) the part is moved down.",
 0)]
internal sealed class AlignFaceCommand : CommandBase
{
    public AlignFaceCommand() : base(ResourceStrings.GetString(1582489649))
    {
        AssignLabel(ResourceStrings.GetString(1582529000));
        AssignTooltip(ResourceStrings.GetString(1582539258));
        ToolbarOrder = 1120;
        AssignItemType(typeof(cld));
        AssignCategory(ResourceStrings2.mey());
    }
    public override string GetCode()
    {
        return ResourceStrings2.kms();
    }
    public override string GetDescriptionText()
    {
        return ResourceStrings2.kmt();
    }
    protected override void OnChangedCore(EventArgs a)
    {
        base.OnChangedCore(a);
        // The pick tool calls ApplyAlign on a selection and CancelAlign on cancel; the command
        // becomes enabled and visible only when AppSettings.SetTool accepts the tool.
        var areaSelectionDialog = new FacePickTool(ResourceStrings2.kmu(), new Action<DocumentLoadedArgs>(ApplyAlign), new Action(CancelAlign), true);
        areaSelectionDialog.SetHoverHandler(new Action<FaceHoverPreview>(DrawPreview));
        if (AppSettings.SetTool(areaSelectionDialog, false))
        {
            SetIsEnabled(true);
            SetIsVisible(true);
        }
    }
    public void DrawPreview(FaceHoverPreview preview)
    {
        Triangle triangle = preview.Face;
        Vector3 normal = preview.Normal;
        Vector3 offset = ComputeAlignOffset(triangle, normal);
        float lineWidth = 2f;
        // The first three lines join each vertex to its shifted position in the node colour, and
        // the last three draw the shifted triangle's outline in gray.
        AppHost.ajpy().pdd.aafu(triangle.GetVertexA2(), triangle.GetVertexA2() + offset, AppSettings.GetAppSettings().NodeColor, lineWidth);
        AppHost.ajpy().pdd.aafu(triangle.GetVertexB2(), triangle.GetVertexB2() + offset, AppSettings.GetAppSettings().NodeColor, lineWidth);
        AppHost.ajpy().pdd.aafu(triangle.GetVertexC(), triangle.GetVertexC() + offset, AppSettings.GetAppSettings().NodeColor, lineWidth);
        AppHost.ajpy().pdd.aafu(triangle.GetVertexA2() + offset, triangle.GetVertexB2() + offset, SKColors.Gray, lineWidth);
        AppHost.ajpy().pdd.aafu(triangle.GetVertexC() + offset, triangle.GetVertexB2() + offset, SKColors.Gray, lineWidth);
        AppHost.ajpy().pdd.aafu(triangle.GetVertexC() + offset, triangle.GetVertexA2() + offset, SKColors.Gray, lineWidth);
    }
    public void CancelAlign()
    {
        SetIsVisible(false);
    }
    public void ApplyAlign(DocumentLoadedArgs selector)
    {
        RenderContext stl = selector.Model;
        Vector3 normal = selector.HitNormal;
        // Only models whose mode equals the enum's default value are aligned; any other mode
        // returns with nothing moved.
        if (stl.GetMode() != default(ItemKind3))
            return;
        AppHost.ajpy()?.pdd?.aage();
        // The triangle is rebuilt from the first mesh of the model only, using the hit face id.
        Vector3 zOffsetPosition = ComputeAlignOffset(stl.GetMeshList().First().CreateFaceTriangle(selector.FaceId, stl.Id), normal);
        // A zero offset occurs when the face already needs no move or the layer list is empty, so
        // nothing is moved or updated.
        if (zOffsetPosition.Height == 0)
            return;
        // MoveBy runs with InTransformBatch raised, and the flag is cleared before the single
        // workflow update that follows.
        AppSettings.InTransformBatch = true;
        stl.MoveBy(zOffsetPosition);
        AppSettings.InTransformBatch = false;
        AppSettings.RunWorkflowUpdate(false);
    }
    public static Vector3 ComputeAlignOffset(Triangle triangle, Vector3 normal)
    {
        // A normal height of exactly 0 takes the else branch, so a vertical face is handled as if
        // it faced downward and its lowest vertex is used.
        Vector3 selectionPoint2 = triangle.GetVertexA2();
        if (normal.Height > 0)
        {
            if (triangle.GetVertexB2().Height > selectionPoint2.Height)
                selectionPoint2 = triangle.GetVertexB2();
            if (triangle.GetVertexC().Height > selectionPoint2.Height)
                selectionPoint2 = triangle.GetVertexC();
        }
        else
        {
            if (triangle.GetVertexB2().Height < selectionPoint2.Height)
                selectionPoint2 = triangle.GetVertexB2();
            if (triangle.GetVertexC().Height < selectionPoint2.Height)
                selectionPoint2 = triangle.GetVertexC();
        }
        float lastPosition = 0;
        bool found = false;
        var Heights = AppSettings.GetSliceEngine().GetLayers();
        // Upward case: the forward scan takes the first layer whose top is strictly above the
        // vertex. With tops 0.1, 0.2, 0.3 and a vertex at 0.15, the offset is 0.2 - 0.15 = 0.05.
        // Because the test is strict, a vertex already at 0.2 moves to 0.3.
        if (normal.Height > 0)
            for (int i = 0; i < Heights.Count; i++)
            {
                if (Heights[i].GetTopZ() > selectionPoint2.Height)
                {
                    lastPosition = Heights[i].GetTopZ() - selectionPoint2.Height;
                    found = true;
                    break;
                }
            }
        else
            for (int i = Heights.Count - 1; i >= 0; i--)
            {
                if (Heights[i].GetBottomZ() < selectionPoint2.Height)
                {
                    lastPosition = Heights[i].GetBottomZ() - selectionPoint2.Height;
                    found = true;
                    break;
                }
            }
        // When no boundary is found, an upward face goes one layer thickness past the last layer's
        // top, and a downward face drops its vertex to height 0. With no layers at all, the offset
        // stays 0.
        if (!found)
        {
            if (normal.Height > 0 && Heights.Count > 0)
                lastPosition = Heights.Last().GetTopZ() + Heights.Last().Thickness - selectionPoint2.Height;
            else if (Heights.Count > 0)
                lastPosition = -selectionPoint2.Height;
        }

        // Only the Z component is set, so the model never shifts in X or Y.
        return new Vector3(0, 0, lastPosition);
    }
}
