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
    /// Each of the four points from vnr to vnu gets an edge rising by the Z size. The next four
    /// calls join those points into a closed loop.
    /// </summary>
    public void DrawBounds()
    {
        BoundingBox2 box = new BoundingBox2(position, position + size);
        DebugDraw.AddSegment(box.vnr(), box.vnr() + new Vector33(0f, 0f, size.dje_zQ2HGKRSG_ejd));
        DebugDraw.AddSegment(box.vns(), box.vns() + new Vector33(0f, 0f, size.dje_zQ2HGKRSG_ejd));
        DebugDraw.AddSegment(box.vnt(), box.vnt() + new Vector33(0f, 0f, size.dje_zQ2HGKRSG_ejd));
        DebugDraw.AddSegment(box.vnu(), box.vnu() + new Vector33(0f, 0f, size.dje_zQ2HGKRSG_ejd));
        DebugDraw.AddSegment(box.vnr(), box.vns());
        DebugDraw.AddSegment(box.vnt(), box.vns());
        DebugDraw.AddSegment(box.vnt(), box.vnu());
        DebugDraw.AddSegment(box.vnu(), box.vnr());

        DrawingHelpers.RandomLightColor();
    }
}
