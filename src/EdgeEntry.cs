/*
 * Pairs an index and a point with a Quadric edge, and computes the edge's Evaluate value at that
 * point once, at construction.
 */
using System;

internal struct EdgeEntry
{
    public EdgeEntry(int index, ref Quadric edge, ref Point3D2 point)
    {
        this.Index = index;
        this.Edge = edge;
        this.Distance = edge.Evaluate(ref point);
        this.Point = point;
    }

    public int Index;

    public Quadric Edge;

    public Point3D2 Point;

    public double Distance;
}
