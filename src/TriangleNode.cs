/*
 * A triangle on integer coordinates that links to its neighbours and marks which directed edges
 * are covered. ChildA is the neighbour across edge A→B, ChildB across B→C and ChildC across C→A;
 * LinkNeighbors, GetNeighborAt, NeighborAcross and HasUncoveredEdge all use this pairing.
 * MinCorner and MaxCorner hold the bounding box, which changes only when UpdateBounds is called.
 * Entries starts empty for each new triangle.
 */
using System;
using System.Collections.Generic;

// Triangle with its corner points, its neighbours and the edges that are already covered.
internal sealed partial class TriangleNode
{
    public LongVector PointA;
    public LongVector PointB;
    public LongVector PointC;
    public TriangleNode ChildA;
    public TriangleNode ChildB;
    public TriangleNode ChildC;
    public bool CoversAB;
    public bool CoversBC;
    public bool CoversCA;
    public Guid Id;
    public LongVector MinCorner = new LongVector(0L, 0L);
    public LongVector MaxCorner = new LongVector(0L, 0L);
    public List<PendingPoint> Entries = new List<PendingPoint>();

    public TriangleNode(LongVector a, LongVector b, LongVector c)
    {
        // Every triangle gets a new Guid, even when it has the same corners as another.
        Id = Guid.NewGuid();
        PointA = a;
        PointB = b;
        PointC = c;
        UpdateBounds();
    }

    // Sets the minimal and maximal corner from the three points
    public void UpdateBounds()
    {
        // Must be called again after any corner changes. For corners (0,5), (3,1) and (2,7), the
        // box is (0,1) to (3,7).
        MinCorner.X = Math.Min(PointC.X, Math.Min(PointA.X, PointB.X));
        MinCorner.Y = Math.Min(PointC.Y, Math.Min(PointA.Y, PointB.Y));

        MaxCorner.X = Math.Max(PointC.X, Math.Max(PointA.X, PointB.X));
        MaxCorner.Y = Math.Max(PointC.Y, Math.Max(PointA.Y, PointB.Y));
    }

    public bool Intersects()
    {
        return PolygonGeometry.IsLeftOf(ref PointA, ref PointB, ref PointC);
    }

    public long Measure()
    {
        return PolygonGeometry.Cross(ref PointA, ref PointB, ref PointC);
    }

    public LongVector GetVertexByIndex(int index)
    {
        // Index 1 gives B, 2 gives C, and any other value gives A.
        if (index == 1)
        {
            return PointB;
        }
        if (index == 2)
        {
            return PointC;
        }
        return PointA;
    }

    public LongVector GetOrderedVertex(int index)
    {
        // This numbering differs from GetVertexByIndex: 1 gives A, 2 gives B, and any other value
        // gives C.
        if (index == 1)
        {
            return PointA;
        }
        if (index == 2)
        {
            return PointB;
        }
        return PointC;
    }

    public TriangleNode NeighborAcross(ref LongVector point)
    {
        // Returns the neighbour across the edge opposite the point: A maps to ChildB (edge B→C)
        // and C maps to ChildA (edge A→B). Any other point maps to ChildC (edge C→A).
        if (point.IsSameAs(ref PointA))
        {
            return ChildB;
        }
        if (point.IsSameAs(ref PointC))
        {
            return ChildA;
        }
        return ChildC;
    }

    public void ReplaceChild(TriangleNode oldChild, TriangleNode newChild)
    {
        // Compares by reference and replaces only the first slot that matches. If no slot holds
        // oldChild, nothing changes.
        if ((object)ChildA == (object)oldChild)
        {
            ChildA = newChild;
            return;
        }
        if ((object)ChildB == (object)oldChild)
        {
            ChildB = newChild;
            return;
        }
        if ((object)ChildC == (object)oldChild)
        {
            ChildC = newChild;
        }
    }

    public void LinkNeighbors(ref LongVector start, ref LongVector end, TriangleNode neighbor)
    {
        // The edge is matched in reverse (end, start), as the shared side appears in the
        // neighbour's winding. A pair that matches no side links nothing.
        if (PointA.IsSameAs(ref end) && PointB.IsSameAs(ref start))
        {
            ChildA = neighbor;
        }
        if (PointB.IsSameAs(ref end) && PointC.IsSameAs(ref start))
        {
            ChildB = neighbor;
        }
        if (PointC.IsSameAs(ref end) && PointA.IsSameAs(ref start))
        {
            ChildC = neighbor;
        }
    }

    public bool HasVertex(ref LongVector point)
    {
        return PointA.IsSameAs(ref point) || PointB.IsSameAs(ref point) || PointC.IsSameAs(ref point);
    }

    public LongVector GetUnsharedVertex(TriangleNode other)
    {
        if (!other.HasVertex(ref PointA))
        {
            return PointA;
        }
        if (!other.HasVertex(ref PointB))
        {
            return PointB;
        }
        if (!other.HasVertex(ref PointC))
        {
            return PointC;
        }
        // Reached when the other triangle shares all three corners.
        throw new Exception(ResourceStrings.GetString(1582453541));
    }

    public void SplitAt(ref LongVector point, out LongVector first, out LongVector second)
    {
        // Returns the two remaining corners in A, B, C order. A point that is neither A nor B is
        // treated as C.
        if (PointA.IsSameAs(ref point))
        {
            first = PointB;
            second = PointC;
            return;
        }
        if (PointB.IsSameAs(ref point))
        {
            first = PointA;
            second = PointC;
            return;
        }
        first = PointA;
        second = PointB;
    }

    public LongVector GetOtherVertex(ref LongVector first, ref LongVector second)
    {
        // Returns the first corner equal to neither given point, and falls back to C.
        if (!PointA.IsSameAs(ref first) && !PointA.IsSameAs(ref second))
        {
            return PointA;
        }
        if (!PointB.IsSameAs(ref first) && !PointB.IsSameAs(ref second))
        {
            return PointB;
        }
        return PointC;
    }

    public LongVector GetOppositeEdgeVertex(ref LongVector point)
    {
        // Returns the corner after the point in the cycle A→B→C→A. Any point other than A or B is
        // treated as C and gives A.
        if (PointA.IsSameAs(ref point))
        {
            return PointB;
        }
        if (PointB.IsSameAs(ref point))
        {
            return PointC;
        }
        return PointA;
    }

    public TriangleNode GetNeighborAt(ref LongVector point)
    {
        // Returns the neighbour across the edge that starts at the point: A gives ChildA (A→B), B
        // gives ChildB, and any other point gives ChildC.
        if (PointA.IsSameAs(ref point))
        {
            return ChildA;
        }
        if (PointB.IsSameAs(ref point))
        {
            return ChildB;
        }
        return ChildC;
    }

    public bool IsNeighbor(TriangleNode other)
    {
        return (object)ChildA == (object)other || (object)ChildB == (object)other || (object)ChildC == (object)other;
    }

    public TriangleNode GetChild(int index)
    {
        // Index 1 gives ChildA, 2 gives ChildB, and any other value gives ChildC.
        if (index == 1)
        {
            return ChildA;
        }
        if (index == 2)
        {
            return ChildB;
        }
        return ChildC;
    }

    // True when every neighbour also knows this triangle as its neighbour
    public bool IsInterior()
    {
        // Missing neighbours are skipped, so a triangle with no neighbours counts as interior.
        if (ChildA != null && !ChildA.IsNeighbor(this))
        {
            return false;
        }
        if (ChildB != null && !ChildB.IsNeighbor(this))
        {
            return false;
        }
        if (ChildC != null && !ChildC.IsNeighbor(this))
        {
            return false;
        }
        return true;
    }

    public bool Overlaps(Edge edge)
    {
        // True as soon as any of the three sides, checked in order A→B, B→C, C→A, meets the edge
        // by PolygonGeometry.SegmentsIntersect.
        if (PolygonGeometry.SegmentsIntersect(ref PointA, ref PointB, ref edge.Start, ref edge.End))
        {
            return true;
        }
        if (PolygonGeometry.SegmentsIntersect(ref PointB, ref PointC, ref edge.Start, ref edge.End))
        {
            return true;
        }
        if (PolygonGeometry.SegmentsIntersect(ref PointC, ref PointA, ref edge.Start, ref edge.End))
        {
            return true;
        }
        return false;
    }

    public bool ContainsEdge(ref LongVector start, ref LongVector end)
    {
        // Checks only that both points are corners, so either direction matches.
        return HasVertex(ref start) && HasVertex(ref end);
    }

    public void MarkCover(ref LongVector start, ref LongVector end)
    {
        // Only the edge direction that follows the winding is marked: B→A sets nothing, while A→B
        // sets CoversAB.
        if (PointA.IsSameAs(ref start) && PointB.IsSameAs(ref end))
        {
            CoversAB = true;
            return;
        }
        if (PointB.IsSameAs(ref start) && PointC.IsSameAs(ref end))
        {
            CoversBC = true;
            return;
        }
        if (PointC.IsSameAs(ref start) && PointA.IsSameAs(ref end))
        {
            CoversCA = true;
        }
    }

    // True when an edge has neither a neighbour nor a cover
    public bool HasUncoveredEdge()
    {
        // Each side is paired with its own neighbour slot, so A→B counts as uncovered only when
        // ChildA is null and CoversAB is false.
        if (ChildA == null && !CoversAB)
        {
            return true;
        }
        if (ChildB == null && !CoversBC)
        {
            return true;
        }
        if (ChildC == null && !CoversCA)
        {
            return true;
        }
        return false;
    }

    public void ClearCover()
    {
        CoversAB = false;
        CoversBC = false;
        CoversCA = false;
    }
}
