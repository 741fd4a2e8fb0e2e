/*
 * Installs a move tool that shifts an object group straight up or down so that one face lands on a
 * slicer layer boundary. OnChanged registers a tool whose preview is DrawSliceOutline, whose apply
 * step is ApplyMove and whose cancel step is OnCancel. Preview and apply both call ComputeOffset,
 * which takes the face vertex that leads in the move direction and measures the Z distance from it
 * to a layer top above or a layer bottom below. ApplyMove then translates the whole group by that
 * Z-only offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using SkiaSharp;

[ToolbarHint(CommandCategory.Move, "This command allows you to align a face vertically to the slice plane. Each slice plane is calculated at half the slice thickness. \r\nUsing this command moved the selected face to a location that is a whole multiple of the slice thickness. This allows you to make flat bottom or top surfaces 100% dimensionally accurate. If the face normal is pointing upwards (z+) the part is moved up. If the face normal\r\n is pointing downards (z-) the part is moved down.", 0)]
internal sealed class AlignToSliceCommand : ElementBase2
{
    public AlignToSliceCommand() : base(EncodedStringTable.LookupString(-2032632768))
    {
        this.SetCategory(EncodedStringTable.LookupString(-2032477225));
        this.SetDescription(EncodedStringTable.LookupString(-2032471855));
        this.Priority = 1120;
        this.SetElementType(typeof(ArcAndPolylineDemo));
        this.SetHelpText(LocalizedStrings.LocalizedText297());
    }

    public override string GetTag()
    {
        return LocalizedStrings.rau();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.rav();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // A new tool item is built on each change. The command is hidden and made read-only only
        // when SceneState.SetTool accepts the item; OnCancel clears read-only but leaves the
        // command hidden.
        ActionMenuItem menuItem = new ActionMenuItem(LocalizedStrings.raw(), new Action<SliceInfo>(this.ApplyMove), new Action(this.OnCancel), true);
        menuItem.SetMessageAction(new Action<ItemSlot>(this.DrawSliceOutline));
        if (SceneState.SetTool(menuItem, false))
        {
            this.SetHidden(true);
            this.SetReadOnly(true);
        }
    }

    public void DrawSliceOutline(ItemSlot slot)
    {
        // Draws the preview only and leaves the model unchanged: node-colored lines join each
        // vertex to its shifted copy, and gray lines outline the shifted triangle.
        Triangle6 triangle = slot.Triangle;
        Vector33 destination = slot.Destination;
        Vector33 offset = AlignToSliceCommand.ComputeOffset(triangle, destination);
        float lineWidth = 2f;
        AppStartup.GetMainWindow().SceneView.AddNodeLine(triangle.VertexA, triangle.VertexA + offset, SceneState.GetSettings().NodeColor, lineWidth);
        AppStartup.GetMainWindow().SceneView.AddNodeLine(triangle.VertexB, triangle.VertexB + offset, SceneState.GetSettings().NodeColor, lineWidth);
        AppStartup.GetMainWindow().SceneView.AddNodeLine(triangle.VertexC, triangle.VertexC + offset, SceneState.GetSettings().NodeColor, lineWidth);
        AppStartup.GetMainWindow().SceneView.AddNodeLine(triangle.VertexA + offset, triangle.VertexB + offset, SKColors.Gray, lineWidth);
        AppStartup.GetMainWindow().SceneView.AddNodeLine(triangle.VertexC + offset, triangle.VertexB + offset, SKColors.Gray, lineWidth);
        AppStartup.GetMainWindow().SceneView.AddNodeLine(triangle.VertexC + offset, triangle.VertexA + offset, SKColors.Gray, lineWidth);
    }

    public void OnCancel()
    {
        this.SetReadOnly(false);
    }

    /// <summary>
    /// Does nothing when the group is not on the ordinary layer or the computed offset is zero. The face
    /// is taken from the first MeshModel of the group.
    /// </summary>
    public void ApplyMove(SliceInfo slice)
    {
        ObjectGroup group = slice.Style;
        Vector33 direction = slice.End;
        if (group.GetAlignment() != DisplayLayer.Default)
        {
            return;
        }
        // Transient layers are cleared even when the zero-offset check below then returns without
        // a move.
        AppStartup.GetMainWindow()?.SceneView?.ClearTransientLayers();
        // slice.Id and group.Id select the face on the group's first mesh; First throws if the
        // group has no meshes.
        Vector33 offset = AlignToSliceCommand.ComputeOffset(group.GetAllMeshes().First<MeshModel>().CreateFace(slice.Id, group.Id), direction);
        if (offset.Z == 0f)
        {
            return;
        }
        // BatchUpdateActive is raised only around TranslateBy; ApplyMoveGroup(false) runs after it
        // is lowered again.
        SceneState.BatchUpdateActive = true;
        group.TranslateBy(offset);
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
    }

    public static Vector33 ComputeOffset(Triangle6 triangle, Vector33 direction)
    {
        // Picks the leading vertex: the highest Z when direction.Z is positive, otherwise the
        // lowest, so a Z of exactly 0 counts as downward. Strict comparisons keep the earlier
        // vertex on ties.
        Vector33 extreme = triangle.VertexA;
        if (direction.Z > 0f)
        {
            if (triangle.VertexB.Z > extreme.Z)
            {
                extreme = triangle.VertexB;
            }
            if (triangle.VertexC.Z > extreme.Z)
            {
                extreme = triangle.VertexC;
            }
        }
        else
        {
            if (triangle.VertexB.Z < extreme.Z)
            {
                extreme = triangle.VertexB;
            }
            if (triangle.VertexC.Z < extreme.Z)
            {
                extreme = triangle.VertexC;
            }
        }
        List<Segment2> segments = SceneState.GetSlicer().GetLayers();
        float distance = 0f;
        bool found = false;
        if (direction.Z > 0f)
        {
            // The first layer in list order whose top is strictly above the vertex wins, so a
            // vertex already on a top goes to the next one. With tops 0.05, 0.10, 0.15 and a
            // vertex at Z 0.12, the distance is 0.03.
            foreach (Segment2 segment in segments)
            {
                if (segment.GetTop() > extreme.Z)
                {
                    distance = segment.GetTop() - extreme.Z;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                // With no top above the vertex, the target is the last layer's top plus its Width.
                distance = segments.Last<Segment2>().GetTop() + segments.Last<Segment2>().Width - extreme.Z;
            }
        }
        else
        {
            // Scans from the end of the list; the first layer whose bottom is strictly below the
            // vertex gives a negative distance, for example -0.02 for a bottom at 0.10 and a
            // vertex at 0.12.
            for (int index = segments.Count - 1; index >= 0; index--)
            {
                Segment2 segment = segments[index];
                if (segment.GetBottom() < extreme.Z)
                {
                    distance = segment.GetBottom() - extreme.Z;
                    found = true;
                    break;
                }
                if (!found)
                {
                    distance = 0f - extreme.Z;
                }
            }
        }
        return new Vector33(0f, 0f, distance);
    }
}
