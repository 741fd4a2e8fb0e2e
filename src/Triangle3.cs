/*
 * Models one triangle of a triangulation over integer points (LongPoint), with links to up to
 * three neighbours and a constraint flag per edge. Edges are named by their first corner: edge A
 * is A-B, edge B is B-C and edge C is C-A, and each edge's neighbour and flag share that letter.
 * Most queries match corners with IsSamePoint and fall through to a default corner or neighbour
 * when nothing matches, so passing a point that is not a corner returns that default rather than
 * failing. Bounds are stored values that UpdateBounds recomputes from the corners. The
 * ref-returning aliases let outside code read and write the same fields under other names.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Triangle of a triangulation with links to the triangles across its edges.
/// </summary>
sealed class Triangle3
{
    public LongPoint VertexA;
    public LongPoint VertexB;
    public LongPoint VertexC;

    /// <summary>
    /// Neighbour across edge A-B.
    /// </summary>
    public Triangle3 NeighborA;

    /// <summary>
    /// Neighbour across edge B-C.
    /// </summary>
    public Triangle3 NeighborB;

    /// <summary>
    /// Neighbour across edge C-A.
    /// </summary>
    public Triangle3 NeighborC;

    /// <summary>
    /// Marks an edge as a constrained edge, in the same letter order as the neighbours; only
    /// MarkConstrainedEdge sets these, and ClearConstraints resets all three.
    /// </summary>
    public bool ConstrainedA;
    public bool ConstrainedB;
    public bool ConstrainedC;
    /// <summary>
    /// A fresh Guid is set for each triangle created, so two triangles with identical corners still
    /// get different ids.
    /// </summary>
    public Guid Id;
    public LongPoint BoundsMin = new LongPoint(0L, 0L);
    public LongPoint BoundsMax = new LongPoint(0L, 0L);
    /// <summary>
    /// The same list is also exposed as PendingPoints.
    /// </summary>
    public List<LayerSlot> Slots = new List<LayerSlot>();

    public Triangle3(LongPoint a, LongPoint b, LongPoint c)
    {
        Id = Guid.NewGuid();
        VertexA = a;
        VertexB = b;
        VertexC = c;
        UpdateBounds();
    }

    /// <summary>
    /// Must be called again whenever a corner changes, because the bounds are stored; for A(0,0),
    /// B(5,-2) and C(3,4) it gives Min (0,-2) and Max (5,4).
    /// </summary>
    public void UpdateBounds()
    {
        BoundsMin.X = Math.Min(VertexC.X, Math.Min(VertexA.X, VertexB.X));
        BoundsMin.Y = Math.Min(VertexC.Y, Math.Min(VertexA.Y, VertexB.Y));
        BoundsMax.X = Math.Max(VertexC.X, Math.Max(VertexA.X, VertexB.X));
        BoundsMax.Y = Math.Max(VertexC.Y, Math.Max(VertexA.Y, VertexB.Y));
    }

    /// <summary>
    /// Passes the corner fields by ref to Geometry, so the result depends only on the current
    /// corners in A, B, C order.
    /// </summary>
    public bool IsInsideCircumcircle()
    {
        return Geometry.IsInsideCircumcircle(ref VertexA, ref VertexB, ref VertexC);
    }

    public long OrientationSign()
    {
        return Geometry.Orientation(ref VertexA, ref VertexB, ref VertexC);
    }

    /// <summary>
    /// Index 1 gives B, index 2 gives C, and any other value gives A.
    /// </summary>
    public LongPoint VertexAfter(int index)
    {
        if (index == 1)
            return VertexB;
        if (index == 2)
            return VertexC;
        return VertexA;
    }

    /// <summary>
    /// Index 1 gives A, index 2 gives B, and any other value gives C.
    /// </summary>
    public LongPoint VertexBefore(int index)
    {
        if (index == 1)
            return VertexA;
        if (index == 2)
            return VertexB;
        return VertexC;
    }

    /// <summary>
    /// Returns the neighbour across the edge opposite the given corner: A gives the B-C neighbour,
    /// C gives the A-B neighbour, and B or any non-corner gives the C-A neighbour.
    /// </summary>
    public Triangle3 GetNeighborOnSide(ref LongPoint point)
    {
        if (point.IsSamePoint(ref VertexA))
            return NeighborB;
        if (point.IsSamePoint(ref VertexC))
            return NeighborA;
        return NeighborC;
    }

    /// <summary>
    /// Compares references through object, and only the first slot that matches is replaced; if
    /// none matches, nothing changes.
    /// </summary>
    public void ReplaceNeighbor(Triangle3 oldNeighbor, Triangle3 newNeighbor)
    {
        if ((object)NeighborA == oldNeighbor)
        {
            NeighborA = newNeighbor;
            return;
        }
        if ((object)NeighborB == oldNeighbor)
        {
            NeighborB = newNeighbor;
            return;
        }
        if ((object)NeighborC == oldNeighbor)
        {
            NeighborC = newNeighbor;
        }
    }

    /// <summary>
    /// Links an edge only when this triangle runs it from end to start, the reverse of the given
    /// order; for example start P and end Q set NeighborA when A is Q and B is P. All three edges
    /// are checked with no early return.
    /// </summary>
    public void LinkNeighbors(ref LongPoint start, ref LongPoint end, Triangle3 neighbor)
    {
        if (VertexA.IsSamePoint(ref end) && VertexB.IsSamePoint(ref start))
            NeighborA = neighbor;
        if (VertexB.IsSamePoint(ref end) && VertexC.IsSamePoint(ref start))
            NeighborB = neighbor;
        if (VertexC.IsSamePoint(ref end) && VertexA.IsSamePoint(ref start))
            NeighborC = neighbor;
    }

    public bool HasVertex(ref LongPoint point)
    {
        return VertexA.IsSamePoint(ref point)
            || VertexB.IsSamePoint(ref point)
            || VertexC.IsSamePoint(ref point);
    }

    /// <summary>
    /// Returns the first corner, in A, B, C order, that the other triangle lacks, and throws if it
    /// shares all three.
    /// </summary>
    public LongPoint GetUnsharedVertex(Triangle3 other)
    {
        if (!other.HasVertex(ref VertexA))
            return VertexA;
        if (!other.HasVertex(ref VertexB))
            return VertexB;
        if (!other.HasVertex(ref VertexC))
            return VertexC;
        throw new Exception(EncodedStringTable.LookupString(-2032454383));
    }

    /// <summary>
    /// A point that is neither A nor B is treated as C and yields A and B.
    /// </summary>
    public void GetOtherVertices(ref LongPoint point, out LongPoint first, out LongPoint second)
    {
        if (VertexA.IsSamePoint(ref point))
        {
            first = VertexB;
            second = VertexC;
            return;
        }
        if (VertexB.IsSamePoint(ref point))
        {
            first = VertexA;
            second = VertexC;
            return;
        }
        first = VertexA;
        second = VertexB;
    }

    /// <summary>
    /// Returns the first corner equal to neither endpoint, and C if A and B both match one.
    /// </summary>
    public LongPoint GetOppositeVertex(ref LongPoint start, ref LongPoint end)
    {
        if (!VertexA.IsSamePoint(ref start) && !VertexA.IsSamePoint(ref end))
            return VertexA;
        if (!VertexB.IsSamePoint(ref start) && !VertexB.IsSamePoint(ref end))
            return VertexB;
        return VertexC;
    }

    /// <summary>
    /// Steps to the next corner in the cycle A to B to C to A; a non-corner gives A.
    /// </summary>
    public LongPoint GetVertexOutside(ref LongPoint point)
    {
        if (VertexA.IsSamePoint(ref point))
            return VertexB;
        if (VertexB.IsSamePoint(ref point))
            return VertexC;
        return VertexA;
    }

    /// <summary>
    /// Returns the neighbour across the edge that begins at the given corner: A gives edge A-B, B
    /// gives B-C, and anything else gives C-A.
    /// </summary>
    public Triangle3 GetNeighborOpposite(ref LongPoint point)
    {
        if (VertexA.IsSamePoint(ref point))
            return NeighborA;
        if (VertexB.IsSamePoint(ref point))
            return NeighborB;
        return NeighborC;
    }

    public bool IsNeighborOf(Triangle3 other)
    {
        return (object)NeighborA == other
            || (object)NeighborB == other
            || (object)NeighborC == other;
    }

    /// <summary>
    /// Index 1 gives NeighborA, index 2 gives NeighborB, and any other value gives NeighborC.
    /// </summary>
    public Triangle3 GetNeighbor(int index)
    {
        if (index == 1)
            return NeighborA;
        if (index == 2)
            return NeighborB;
        return NeighborC;
    }

    /// <summary>
    /// Checks only that each non-null neighbour links back to this triangle; there is no
    /// circumcircle test, and a triangle with no neighbours returns true.
    /// </summary>
    public bool IsDelaunay()
    {
        if (NeighborA != null && !NeighborA.IsNeighborOf(this))
            return false;
        if (NeighborB != null && !NeighborB.IsNeighborOf(this))
            return false;
        if (NeighborC != null && !NeighborC.IsNeighborOf(this))
            return false;
        return true;
    }

    /// <summary>
    /// Returns true on the first edge that Geometry.SegmentsIntersect reports as crossing the
    /// region's segment.
    /// </summary>
    public bool IntersectsRegion(LongPointPair region)
    {
        if (Geometry.SegmentsIntersect(ref VertexA, ref VertexB, ref region.Start, ref region.End))
            return true;
        if (Geometry.SegmentsIntersect(ref VertexB, ref VertexC, ref region.Start, ref region.End))
            return true;
        if (Geometry.SegmentsIntersect(ref VertexC, ref VertexA, ref region.Start, ref region.End))
            return true;
        return false;
    }

    public bool HasBothVertices(ref LongPoint first, ref LongPoint second)
    {
        return HasVertex(ref first) && HasVertex(ref second);
    }

    /// <summary>
    /// Matches edges only in the given direction; an edge stored reversed, from end to start, is
    /// not marked.
    /// </summary>
    public void MarkConstrainedEdge(ref LongPoint start, ref LongPoint end)
    {
        if (VertexA.IsSamePoint(ref start) && VertexB.IsSamePoint(ref end))
        {
            ConstrainedA = true;
            return;
        }
        if (VertexB.IsSamePoint(ref start) && VertexC.IsSamePoint(ref end))
        {
            ConstrainedB = true;
            return;
        }
        if (VertexC.IsSamePoint(ref start) && VertexA.IsSamePoint(ref end))
        {
            ConstrainedC = true;
        }
    }

    /// <summary>
    /// An edge counts as boundary when it has no neighbour and is not constrained, so a constrained
    /// edge without a neighbour does not make the triangle a boundary triangle.
    /// </summary>
    public bool IsOnBoundary()
    {
        if (NeighborA == null && !ConstrainedA)
            return true;
        if (NeighborB == null && !ConstrainedB)
            return true;
        if (NeighborC == null && !ConstrainedC)
            return true;
        return false;
    }

    public void ClearConstraints()
    {
        ConstrainedA = false;
        ConstrainedB = false;
        ConstrainedC = false;
    }

    // The names other parts of the program use for the corners, neighbours, constraint flags and
    // bounds; they return the fields by reference, so callers can pass them as ref and assign.
    public ref LongPoint A => ref VertexA;
    public ref LongPoint B => ref VertexB;
    public ref LongPoint C => ref VertexC;
    public ref LongPoint Point1 => ref VertexA;
    public ref LongPoint Point2 => ref VertexB;
    public ref LongPoint Point3 => ref VertexC;

    public ref Triangle3 NeighborAB => ref NeighborA;
    public ref Triangle3 NeighborBC => ref NeighborB;
    public ref Triangle3 NeighborCA => ref NeighborC;
    public ref Triangle3 Neighbor1 => ref NeighborA;
    public ref Triangle3 Neighbor2 => ref NeighborB;
    public ref Triangle3 Neighbor3 => ref NeighborC;

    public ref bool IsConstrainedAB => ref ConstrainedA;
    public ref bool IsConstrainedBC => ref ConstrainedB;
    public ref bool IsConstrainedCA => ref ConstrainedC;

    public ref LongPoint Min => ref BoundsMin;
    public ref LongPoint Max => ref BoundsMax;

    /// <summary>Points waiting to be inserted into this triangle.</summary>
    public List<LayerSlot> PendingPoints => Slots;
}
