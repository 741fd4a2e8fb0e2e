using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// A part (or sheet) of the 2D nesting on the integer grid (<see cref="LongVector"/>): the outline
/// with optional holes, turned by <see cref="Rebuild"/> into Points, per-edge boxes, extreme
/// points, area and a triangulation, then rotated (<see cref="RotatePoints"/>), moved (<see cref="Move"/>) and
/// orbited by <see cref="NfpBuilder"/>. It is the LongVector counterpart of <see cref="PolygonRegion"/>
/// (same steps, same rules) and uses <see cref="PolygonGeometry"/> for the integer geometry.
/// </summary>
internal sealed class PathShape
{
    private const int MaxOutlineNodes = 20;

    /// <summary>Id of the model (or linked copy) this shape stands for.</summary>
    public Guid Id;
    /// <summary>True when the shape stands for a linked copy rather than a model.</summary>
    public bool IsLinkedCopy;
    /// <summary>Outline in millimetres.</summary>
    public Vector2[] Outline;
    /// <summary>Holes in millimetres.</summary>
    public List<Vector2[]> Holes = new List<Vector2[]>();
    public bool HasHoles;
    /// <summary>Label shown in warnings.</summary>
    public string Label;
    /// <summary>Grid units per millimetre.</summary>
    public long Resolution;
    public SKColor Color;
    /// <summary>What the shape is in the nesting (part, sheet, outer, rectangle).</summary>
    public PolygonKind ShapeKind = PolygonKind.Part;
    /// <summary>Gap kept around the part, in millimetres (half the spacing between parts).</summary>
    public double Thickness;
    /// <summary>Chosen rotation in degrees (counter-clockwise).</summary>
    public double Rotation;
    /// <summary>Placement offset applied to the rotated points, in grid units.</summary>
    public LongVector PlacementOffset = new LongVector(0L, 0L);
    /// <summary>Current points (rotated and moved), in grid units.</summary>
    public LongVector[] CurrentPoints = new LongVector[0];
    /// <summary>Group key shared by a part and its linked copies.</summary>
    public Guid GroupId;
    /// <summary>Sort priority: larger goes first (the grid area after rebuild unless set).</summary>
    public double Priority;
    /// <summary>Area of the smallest hole in square millimetres (float.MaxValue when none).</summary>
    public float SmallestHoleArea = float.MaxValue;
    /// <summary>Candidate rotations in degrees.</summary>
    public List<double> CandidateAngles = new List<double>();
    /// <summary>Number of linked copies made from this shape.</summary>
    public int CopyCount;

    /// <summary>Upper corner of each edge's box (edge i runs from point i to point i+1).</summary>
    public LongVector[] SegmentMax = new LongVector[0];
    /// <summary>Lower corner of each edge's box.</summary>
    public LongVector[] SegmentMin = new LongVector[0];
    /// <summary>Points as rebuilt, before any rotation or move.</summary>
    public LongVector[] BasePoints = new LongVector[0];
    public long Area;
    public long BoundsArea;
    public LongVector MinBound;
    public LongVector MaxBound;
    /// <summary>Highest point (larger X on ties): the point that touches a fixed shape from below.</summary>
    public LongVector OrbitPoint;
    /// <summary>Lowest point (smaller X on ties): where an orbiting shape first touches this one.</summary>
    public LongVector ContactPoint;
    /// <summary>Leftmost point (lower Y on ties).</summary>
    public LongVector Anchor;
    /// <summary>Rightmost point (lower Y on ties).</summary>
    public LongVector RightPoint;
    /// <summary>Corners of the bounding box, kept as fields so handles can be taken by reference.</summary>
    public LongVector LeftControl;
    public LongVector RightControl;
    /// <summary>Triangles of the rebuilt outline, as indices into the points.</summary>
    public List<VoxelIndex> Triangles = new List<VoxelIndex>();
    /// <summary>True while the shape is the reference (moving) polygon of an NFP.</summary>
    public bool IsReference;

    private float gapMM;
    private bool isBuilt;
    private bool isConvex;
    private bool isConvexKnown;
    private List<int> insertedPoints;

    public PathShape(PathShape other)
    {
        Id = other.Id;
        IsLinkedCopy = other.IsLinkedCopy;
        Outline = other.Outline;
        Holes = other.Holes;
        HasHoles = other.HasHoles;
        Label = other.Label;
        Resolution = other.Resolution;
        Color = other.Color;
        ShapeKind = other.ShapeKind;
        Thickness = other.Thickness;
        Rotation = other.Rotation;
        PlacementOffset = other.PlacementOffset;
        GroupId = other.GroupId;
        Priority = other.Priority;
        SmallestHoleArea = other.SmallestHoleArea;
        CandidateAngles = other.CandidateAngles;
        gapMM = other.gapMM;
        isBuilt = other.isBuilt;
        CurrentPoints = other.CurrentPoints.ToArray();
        SegmentMax = other.SegmentMax.ToArray();
        SegmentMin = other.SegmentMin.ToArray();
        BasePoints = other.BasePoints.ToArray();
        Area = other.Area;
        BoundsArea = other.BoundsArea;
        MinBound = other.MinBound;
        MaxBound = other.MaxBound;
        OrbitPoint = other.OrbitPoint;
        ContactPoint = other.ContactPoint;
        Anchor = other.Anchor;
        RightPoint = other.RightPoint;
        LeftControl = other.LeftControl;
        RightControl = other.RightControl;
        Triangles = other.Triangles;
        isConvex = other.isConvex;
        isConvexKnown = other.isConvexKnown;
    }

    /// <param name="nodes">Outline in millimetres.</param>
    /// <param name="label">Label shown in warnings.</param>
    /// <param name="gap">Extra offset added to the thickness on rebuild, in millimetres.</param>
    /// <param name="color">Drawing colour.</param>
    /// <param name="holes">Holes in millimetres (may be null).</param>
    public PathShape(List<Vector2> nodes, string label, float gap, SKColor color, List<Vector2[]> holes = null)
    {
        Id = Guid.NewGuid();
        GroupId = Id;
        Label = label;
        Color = color;
        gapMM = gap;
        Outline = nodes.ToArray();
        Holes = new List<Vector2[]>();
        if (holes != null)
        {
            foreach (Vector2[] hole in holes)
            {
                Holes.Add(hole.ToArray());
            }
        }
    }

    public PolygonKind Kind { get { return ShapeKind; } set { ShapeKind = value; } }
    public LongVector[] Points { get { return CurrentPoints; } set { CurrentPoints = value; } }

    // ---- size and position ----

    /// <summary>Centre of the bounding box (integer midpoint, truncated toward zero).</summary>
    public LongVector GetCenter() { return new LongVector((MinBound.X + MaxBound.X) / 2L, (MinBound.Y + MaxBound.Y) / 2L); }

    /// <summary>Size of the bounding box.</summary>
    public LongVector GetSize() { return new LongVector(MaxBound.X - MinBound.X, MaxBound.Y - MinBound.Y); }

    /// <summary>Whether the points form a convex polygon (computed once, cached; a hull is convex).</summary>
    public bool IsConvex()
    {
        if (!isConvexKnown)
        {
            isConvex = PolygonGeometry.IsConvex(CurrentPoints);
            isConvexKnown = true;
        }
        return isConvex;
    }

    /// <summary>Outline first, then the holes, each rotated by <see cref="Rotation"/> degrees and moved by
    /// <see cref="PlacementOffset"/> on the grid, in millimetres.</summary>
    public List<Vector2[]> GetPlacedPolygons()
    {
        List<Vector2[]> result = new List<Vector2[]>();
        result.Add(ToPlaced(Outline));
        foreach (Vector2[] hole in Holes)
        {
            result.Add(ToPlaced(hole));
        }
        return result;
    }

    private Vector2[] ToPlaced(Vector2[] polygon)
    {
        LongVector[] points = PolygonGeometry.ToIntegerPoints(polygon, Resolution, false, 0);
        PolygonGeometry.Rotate(points, Rotation);
        PolygonGeometry.Translate(points, ref PlacementOffset);
        return PolygonGeometry.ToFloatPoints(points, Resolution);
    }

    // ---- rebuild ----

    /// <summary>
    /// Builds the integer geometry: outline (and, with <paramref name="includeHoles"/>, the holes)
    /// on a grid of <paramref name="resolution"/> units per millimetre, offset outward by
    /// <paramref name="thickness"/> plus the gap and simplified (again with a larger offset while any
    /// polygon keeps more than 20 points), holes that cross the offset outline dropped, then
    /// triangulated. <paramref name="allowReverse"/> is kept for the callers; the winding is fixed
    /// by the triangulation.
    /// </summary>
    public void Rebuild(long resolution, double thickness, bool includeHoles, bool allowReverse)
    {
        Resolution = resolution;
        Thickness = thickness;
        int maxCount = Outline.Length;
        LongVector[] outer = PolygonGeometry.ToIntegerPoints(Outline, resolution, false, 0);
        List<LongVector[]> inner = new List<LongVector[]>();
        if (Holes.Count > 0 && includeHoles)
        {
            HasHoles = true;
            foreach (Vector2[] hole in Holes)
            {
                inner.Add(PolygonGeometry.ToIntegerPoints(hole, resolution, false, 0));
                float holeArea = Math.Abs(SignedArea(hole));
                if (holeArea < SmallestHoleArea)
                {
                    SmallestHoleArea = holeArea;
                }
                maxCount = Math.Max(hole.Length, maxCount);
            }
        }
        List<LongVector[]> all = new List<LongVector[]>();
        all.Add(outer);
        all.AddRange(inner);
        float offset = (float)thickness + gapMM;
        if (offset > 0f)
        {
            float minOffset = Math.Max(offset, 0.5f);
            List<LongVector[]> offsetPolygons = all;
            for (int pass = 0; maxCount > MaxOutlineNodes || pass == 0; pass++)
            {
                offsetPolygons = OffsetAndSimplify(all, offset, minOffset, ref maxCount);
                minOffset += 0.1f;
            }
            inner = new List<LongVector[]>();
            foreach (LongVector[] polygon in offsetPolygons)
            {
                if (PolygonGeometry.IsCounterClockwise(polygon))
                {
                    outer = polygon;
                }
                else
                {
                    inner.Add(polygon);
                }
            }
            inner = inner.Where(hole => !Crosses(outer, hole)).ToList();
        }
        TriangulationResult triangulation = PolygonTriangulator.Triangulate(outer, inner);
        LongVector[] points = triangulation.OutlineVectors ?? outer;
        Triangles = triangulation.VectorTriangles ?? new List<VoxelIndex>();
        CurrentPoints = new LongVector[points.Length];
        BasePoints = new LongVector[points.Length];
        SegmentMax = new LongVector[points.Length];
        SegmentMin = new LongVector[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            CurrentPoints[i] = new LongVector(points[i].X, points[i].Y);
            BasePoints[i] = CurrentPoints[i];
        }
        isConvexKnown = false;
        UpdateBounds();
        Area = PolygonGeometry.SignedArea(CurrentPoints);
        BoundsArea = GetSize().X * GetSize().Y;
        if (Priority == 0.0)
        {
            Priority = Math.Abs((double)Area);
        }
        isBuilt = true;
    }

    private List<LongVector[]> OffsetAndSimplify(List<LongVector[]> polygons, float offset, float minOffset, ref int maxCount)
    {
        maxCount = 0;
        List<LongVector[]> result = new List<LongVector[]>();
        foreach (LongVector[] polygon in PolygonGeometry.OffsetPolygons(polygons, Math.Max(offset, minOffset), Resolution))
        {
            LongVector[] simplified = PolygonGeometry.SimplifyPolyline(polygon, minOffset * Resolution);
            result.Add(simplified);
            maxCount = Math.Max(simplified.Length, maxCount);
        }
        return result;
    }

    private static bool Crosses(LongVector[] outer, LongVector[] hole)
    {
        for (int i = 0; i < outer.Length; i++)
        {
            int ni = (i + 1) % outer.Length;
            for (int j = 0; j < hole.Length; j++)
            {
                int nj = (j + 1) % hole.Length;
                if (PolygonGeometry.SegmentsIntersect(ref outer[i], ref outer[ni], ref hole[j], ref hole[nj]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private static float SignedArea(Vector2[] polygon)
    {
        double sum = 0.0;
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
            sum += (double)a.X * b.Y - (double)b.X * a.Y;
        }
        return (float)(sum / 2.0);
    }

    // ---- rotation levels ----

    /// <summary>
    /// Candidate rotations. Explicit <paramref name="values"/> replace the list. Otherwise, for more
    /// than one step, the angles (whole degrees, 0..360) between <paramref name="direction"/> and the
    /// longest hull edges are added (at most <paramref name="count"/>), then the rest is spread evenly
    /// up to 300 degrees.
    /// </summary>
    public void BuildCandidateAngles(int count, LongVector direction, List<float> values)
    {
        if (!isBuilt)
        {
            return;
        }
        if (values != null && values.Count > 0)
        {
            CandidateAngles.Clear();
            foreach (float value in values)
            {
                CandidateAngles.Add(value);
            }
            return;
        }
        if (count <= 1)
        {
            return;
        }
        AddEdgeLevels(count, direction);
        int missing = count - CandidateAngles.Count;
        if (missing > 0)
        {
            double step = 300 / missing;
            for (double t = step; t <= 300.0; t += step)
            {
                if (!CandidateAngles.Contains(t))
                {
                    CandidateAngles.Add(t);
                }
            }
        }
    }

    private void AddEdgeLevels(int count, LongVector direction)
    {
        LongVector[] hull = PolygonGeometry.ComputeConvexHull(CurrentPoints);
        double directionAngle = Math.Atan2(direction.Y, direction.X);
        if (directionAngle < 0.0)
        {
            directionAngle += Math.PI;
        }
        List<KeyValuePair<long, long>> edges = new List<KeyValuePair<long, long>>();
        for (int i = 0; i < hull.Length; i++)
        {
            int ni = (i + 1) % hull.Length;
            for (int j = 0; j < CurrentPoints.Length; j++)
            {
                int nj = (j + 1) % CurrentPoints.Length;
                if (Same(CurrentPoints[j], hull[i]) && Same(CurrentPoints[nj], hull[ni]))
                {
                    LongVector edge = hull[ni] - hull[i];
                    double edgeAngle = Math.Atan2(edge.Y, edge.X);
                    if (edgeAngle < 0.0)
                    {
                        edgeAngle += Math.PI;
                    }
                    double diff = directionAngle - edgeAngle;
                    if (diff < 0.0)
                    {
                        diff += 2.0 * Math.PI;
                    }
                    long angle = (long)(diff * 180.0 / Math.PI);
                    if (!edges.Any(e => e.Value == angle))
                    {
                        edges.Add(new KeyValuePair<long, long>(edge.X * edge.X + edge.Y * edge.Y, angle));
                    }
                }
            }
        }
        int added = 0;
        foreach (KeyValuePair<long, long> edge in edges.OrderByDescending(e => e.Key))
        {
            CandidateAngles.Add(edge.Value);
            added++;
            if (added == count)
            {
                return;
            }
        }
    }

    private static bool Same(LongVector a, LongVector b) { return a.X == b.X && a.Y == b.Y; }

    // ---- edits ----

    /// <summary>Turns the current points by <paramref name="angle"/> degrees about the origin.</summary>
    public void RotatePoints(double angle)
    {
        PolygonGeometry.Rotate(CurrentPoints, angle);
        UpdateBounds();
    }

    /// <summary>Puts the points back as rebuilt (no rotation, no move, no inserted points).</summary>
    public void RestoreBasePoints()
    {
        if (!isBuilt)
        {
            return;
        }
        insertedPoints = null;
        CurrentPoints = BasePoints.ToArray();
        SegmentMax = new LongVector[CurrentPoints.Length];
        SegmentMin = new LongVector[CurrentPoints.Length];
        UpdateBounds();
    }

    /// <summary>Back to the rebuilt points (drops inserted points and any move).</summary>
    public void Reset() { RestoreBasePoints(); }

    /// <summary>Removes the points inserted during an NFP orbit.</summary>
    public void Finish()
    {
        if (insertedPoints == null)
        {
            return;
        }
        List<LongVector> points = CurrentPoints.ToList();
        for (int i = insertedPoints.Count - 1; i >= 0; i--)
        {
            points.RemoveAt(insertedPoints[i]);
        }
        CurrentPoints = points.ToArray();
        SegmentMax = new LongVector[CurrentPoints.Length];
        SegmentMin = new LongVector[CurrentPoints.Length];
        insertedPoints = null;
        UpdateBounds();
    }

    /// <summary>Inserts <paramref name="point"/> right after point <paramref name="index"/>.</summary>
    public void InsertPoint(ref LongVector point, int index)
    {
        if (index < 0 || index > CurrentPoints.Length - 1)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        if (insertedPoints == null)
        {
            insertedPoints = new List<int>(CurrentPoints.Length * 2);
        }
        insertedPoints.Add(index + 1);
        List<LongVector> points = CurrentPoints.ToList();
        points.Insert(index + 1, point);
        CurrentPoints = points.ToArray();
        SegmentMax = new LongVector[CurrentPoints.Length];
        SegmentMin = new LongVector[CurrentPoints.Length];
        UpdateBounds();
    }

    /// <summary>Moves the points and every derived point by <paramref name="offset"/>.</summary>
    public void Translate(ref LongVector offset)
    {
        for (int i = 0; i < CurrentPoints.Length; i++)
        {
            LongVector.Add(ref CurrentPoints[i], ref offset);
            LongVector.Add(ref SegmentMax[i], ref offset);
            LongVector.Add(ref SegmentMin[i], ref offset);
        }
        LongVector.Add(ref MinBound, ref offset);
        LongVector.Add(ref MaxBound, ref offset);
        LongVector.Add(ref OrbitPoint, ref offset);
        LongVector.Add(ref ContactPoint, ref offset);
        LongVector.Add(ref Anchor, ref offset);
        LongVector.Add(ref RightPoint, ref offset);
        LeftControl = MinBound;
        RightControl = MaxBound;
    }

    public void Move(ref LongVector offset) { Translate(ref offset); }

    /// <summary>Reverses the point order (outline nodes too).</summary>
    public void ReversePoints()
    {
        PolygonGeometry.Reverse(CurrentPoints);
        Outline = Outline.Reverse().ToArray();
        UpdateBounds();
    }

    /// <summary>Counts one more linked copy made from this shape.</summary>
    public void IncrementCopyCount() { CopyCount++; }

    /// <summary>Recomputes the bounding box, the extreme points and the per-edge boxes.</summary>
    private void UpdateBounds()
    {
        MinBound = new LongVector(long.MaxValue, long.MaxValue);
        MaxBound = new LongVector(long.MinValue, long.MinValue);
        ContactPoint = new LongVector(long.MaxValue, long.MaxValue);
        OrbitPoint = new LongVector(long.MinValue, long.MinValue);
        Anchor = new LongVector(long.MaxValue, long.MaxValue);
        RightPoint = new LongVector(long.MinValue, long.MaxValue);
        if (SegmentMax.Length != CurrentPoints.Length)
        {
            SegmentMax = new LongVector[CurrentPoints.Length];
            SegmentMin = new LongVector[CurrentPoints.Length];
        }
        for (int i = 0; i < CurrentPoints.Length; i++)
        {
            LongVector p = CurrentPoints[i];
            MinBound.X = Math.Min(MinBound.X, p.X);
            MinBound.Y = Math.Min(MinBound.Y, p.Y);
            MaxBound.X = Math.Max(MaxBound.X, p.X);
            MaxBound.Y = Math.Max(MaxBound.Y, p.Y);
            if (p.Y > OrbitPoint.Y || (p.Y == OrbitPoint.Y && p.X > OrbitPoint.X))
            {
                OrbitPoint = p;
            }
            if (p.Y < ContactPoint.Y || (p.Y == ContactPoint.Y && p.X < ContactPoint.X))
            {
                ContactPoint = p;
            }
            if (p.X < Anchor.X || (p.X == Anchor.X && p.Y < Anchor.Y))
            {
                Anchor = p;
            }
            if (p.X > RightPoint.X || (p.X == RightPoint.X && p.Y < RightPoint.Y))
            {
                RightPoint = p;
            }
            LongVector q = CurrentPoints[(i + 1) % CurrentPoints.Length];
            SegmentMax[i] = new LongVector(Math.Max(p.X, q.X), Math.Max(p.Y, q.Y));
            SegmentMin[i] = new LongVector(Math.Min(p.X, q.X), Math.Min(p.Y, q.Y));
        }
        LeftControl = MinBound;
        RightControl = MaxBound;
    }
}
