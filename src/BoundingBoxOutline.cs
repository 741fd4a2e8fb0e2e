/*
 * Holds an axis-aligned box as a corner position plus a size, and draws its outline as debug
 * segments.
 */
using FCore;
using FCore.mws;
using FCore.mws2d;
using FCore.objects;
using FCore.printers.settings;
using FCore.tools;
using System.Collections.Generic;

internal sealed class BoundingBoxOutline
{
    public Vector33 position;
    public Vector33 size;

    public List<Node> segments = new List<Node>();

    public BoundingBoxOutline(Vector33 position, Vector33 size)
    {
        this.position = position;
        this.size = size;
    }

    /// <summary>
    /// Builds the box from position to position + size and adds eight segments: four vertical edges
    /// rising size.Z from the bottom corners, and the four edges of the bottom face.
    /// </summary>
    public void DrawBounds()
    {
        BoundingBox2 box = new BoundingBox2(position, position + size);
        DebugDraw.AddSegment(box.GetBottomCorner1(), box.GetBottomCorner1() + new Vector33(0f, 0f, size.Z));
        DebugDraw.AddSegment(box.GetBottomCorner2(), box.GetBottomCorner2() + new Vector33(0f, 0f, size.Z));
        DebugDraw.AddSegment(box.GetBottomCorner3(), box.GetBottomCorner3() + new Vector33(0f, 0f, size.Z));
        DebugDraw.AddSegment(box.GetBottomCorner4(), box.GetBottomCorner4() + new Vector33(0f, 0f, size.Z));
        DebugDraw.AddSegment(box.GetBottomCorner1(), box.GetBottomCorner2());
        DebugDraw.AddSegment(box.GetBottomCorner3(), box.GetBottomCorner2());
        DebugDraw.AddSegment(box.GetBottomCorner3(), box.GetBottomCorner4());
        DebugDraw.AddSegment(box.GetBottomCorner4(), box.GetBottomCorner1());

        DrawingHelpers.RandomLightColor();
    }
}
