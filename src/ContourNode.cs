/*
 * Builds a containment tree of closed polygons in integer coordinates. Each node caches its
 * absolute area, bounding box and a winding flag. Contains tests a whole polygon against this one,
 * and AddChild places a new polygon under the deepest node that holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ContourNode
/// </summary>
internal sealed class ContourNode
{
    public LongPoint[] Points;
    public List<ContourNode> InnerPolys;
    public long Area;
    public bool Clockwise;
    public float Scale;
    public bool SolidPolygonFirst;
    public LongPoint MinPoint;
    public LongPoint MaxPoint;

    /// <summary>
    /// ctor
    /// </summary>
    public ContourNode(LongPoint[] poly, float diam, bool solidPolygonFirst)
    {
        Points = poly;
        InnerPolys = new List<ContourNode>();
        Area = Math.Abs(Geometry.Area(poly));
        bool isClockwise = Geometry.IsClockwise(poly);
        // True when exactly one of "clockwise winding" and solidPolygonFirst holds, so a clockwise
        // polygon gets false when solidPolygonFirst is set.
        Clockwise = (!isClockwise && solidPolygonFirst) || (isClockwise && !solidPolygonFirst);
        Scale = diam;
        SolidPolygonFirst = solidPolygonFirst;
        Geometry.GetBoundingBox(poly, out MinPoint, out MaxPoint);
    }

    /// <summary>
    /// GetOutline
    /// </summary>
    public List<DSVertex> GetOutline()
    {
        ContourNode s = this;
        return (from v in s.Points select ToDsVert(v)).ToList();
    }

    /// <summary>
    /// Contains
    /// </summary>
    public bool Contains(ContourNode gp)
    {
        // Each point of gp must lie within this node's bounding box, a cheap rejection before the
        // polygon test; a gp with no points passes both loops and counts as contained.
        foreach (LongPoint v in gp.Points)
        {
            if (v.X < MinPoint.X)
            {
                return false;
            }
            if (v.X > MaxPoint.X)
            {
                return false;
            }
            if (v.Y < MinPoint.Y)
            {
                return false;
            }
            if (v.Y > MaxPoint.Y)
            {
                return false;
            }
        }

        CellState res = CellState.Outside;
        for (int i = 0; i < gp.Points.Length; i++)
        {
            Geometry.PointInPolygon(ref res, Points, ref gp.Points[i]);
            if (res != CellState.Inside)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// AddChild
    /// </summary>
    public void AddChild(ContourNode gp)
    {
        // Descends into the first child that contains gp. Existing children are never moved under
        // gp, so an outer contour added after an inner one ends up beside it.
        foreach (var inner in InnerPolys)
        {
            if (!inner.Contains(gp))
            {
                continue;
            }
            inner.AddChild(gp);
            return;
        }

        InnerPolys.Add(gp);
    }

    /// <summary>
    /// ToDsVert
    /// </summary>
    private DSVertex ToDsVert(LongPoint v)
    {
        // Dividing by Scale turns the integer coordinates back into floats, e.g. X = 2500 with
        // Scale 100 gives 25.
        float n = v.X / Scale;
        return new DSVertex(n, v.Y / Scale);
    }
}
