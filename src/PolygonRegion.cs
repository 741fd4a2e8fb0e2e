/*
 * Models one part outline, with an outer ring in Nodes and rings in Holes. After Rebuild it also
 * holds an integer working shape in Points with cached bounds, extreme points and per-edge boxes.
 * Rebuild converts the rings at a given resolution, then either takes a convex hull, or offsets
 * and simplifies until the rings are small, or wraps the shape as a hole in a large frame, and
 * finally triangulates the result. Later calls move, scale, reverse or temporarily insert points,
 * and each of these except Translate refreshes the caches through nsupportfile_get_top_bottom.
 * ResetPoints restores the built shape from BasePoints.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using FCore;
using System.Linq;
using System.IO;
using System.Text;

sealed class PolygonRegion
{
    public Guid Id;
    public Guid? AltId;
    public bool IsLocked;
    public float Tolerance;
    public float Offset;
    public BoundingBox2 Brush;
    public XYZ[] Nodes;
    public List<XYZ[]> Holes;
    public bool HasHoles;
    public string Label;
    public long Resolution;
    public SKColor Color;
    public double Thickness;
    private bool isBuilt;
    public double Inset;
    public LongPoint[] Points;
    public LongPoint[] UpperEdges;
    public LongPoint[] LowerEdges;
    public LongPoint[] BasePoints;
    public long Area;
    public long BoundsArea;
    public LongPoint MinCorner;
    public LongPoint MaxCorner;
    public LongPoint TopPoint;
    public LongPoint BottomPoint;
    public LongPoint RightPoint;
    public LongPoint LeftPoint;
    /// <summary>
    /// Positions in Points of each point added by InsertPoint, in insertion order; null when
    /// nothing is pending removal.
    /// </summary>
    private List<int> nodesToDelete;
    public List<RgbTriple> Annotations;
    /// <summary>
    /// Cached result of Geometry.IsConvex on Points, meaningful only while _isConvexRecalculated is
    /// true; Rebuild with the convex hull option sets both without computing.
    /// </summary>
    private bool _isConvex;
    private bool _isConvexRecalculated;
    /// <summary>
    /// Added to the thickness passed to Rebuild to form the offset distance; only the list
    /// constructor sets it, so the other two constructors leave it at zero.
    /// </summary>
    private float wallThicknessMM;
    public PartState Mode = PartState.Normal;
    public LongPoint Origin = new LongPoint(0L, 0L);
    public float SmallestHoleArea = float.MaxValue;
    public List<double> Levels = new List<double>();
    /// <summary>
    /// Rebuild repeats offset and simplify until no ring has more than this many points.
    /// </summary>
    private int MAX_SUPPORT_NODES = 20;
    /// <summary>
    /// Points, LowerEdges, UpperEdges and BasePoints are copied with ToArray, so moving the copy
    /// leaves the source alone, while Nodes, Holes, Annotations and Levels stay shared references.
    /// The source must already be built, since its arrays are read unconditionally.
    /// </summary>
    public PolygonRegion(PolygonRegion other)
    {
        Id = other.Id;
        Nodes = other.Nodes;
        Holes = other.Holes;
        HasHoles = other.HasHoles;
        Label = other.Label;
        Resolution = other.Resolution;
        Color = other.Color;
        Mode = other.Mode;
        Thickness = other.Thickness;
        isBuilt = other.isBuilt;
        Points = other.Points.ToArray();
        LowerEdges = other.LowerEdges.ToArray();
        UpperEdges = other.UpperEdges.ToArray();
        BasePoints = other.BasePoints.ToArray();
        Area = other.Area;
        BoundsArea = other.BoundsArea;
        MinCorner = other.MinCorner;
        MaxCorner = other.MaxCorner;
        TopPoint = other.TopPoint;
        BottomPoint = other.BottomPoint;
        RightPoint = other.RightPoint;
        LeftPoint = other.LeftPoint;
        nodesToDelete = null;
        Annotations = other.Annotations;
        _isConvex = other._isConvex;
        _isConvexRecalculated = other._isConvexRecalculated;
        Levels = other.Levels;
    }
    public PolygonRegion(List<XYZ> nodes, string n, float f, SKColor c, List<XYZ[]> holes = null)
    {
        Id = Guid.NewGuid();
        Label = n;
        Color = c;
        Levels = new();
        wallThicknessMM = f;
        initialize_from_shape(nodes, holes);
    }
    /// <summary>
    /// Only sets the resolution and a new Id; Nodes and Holes stay null, so Rebuild and
    /// GetAllPolygons need them assigned first.
    /// </summary>
    public PolygonRegion(long fid)
    {
        Resolution = fid;
        Id = Guid.NewGuid();
    }

    public LongPoint GetCenter()
    {
        // Integer halving truncates, so bounds 0 and 5 give a center coordinate of 2.
        return new LongPoint((MinCorner.X + MaxCorner.X) / 2L, (MinCorner.Y + MaxCorner.Y) / 2L);
    }

    public LongPoint GetSize()
    {
        return new LongPoint(MaxCorner.X - MinCorner.X, MaxCorner.Y - MinCorner.Y);
    }

    public bool CheckClockwise()
    {
        if(!_isConvexRecalculated)
        {
            _isConvex = Geometry.IsConvex(Points);
            _isConvexRecalculated = true;
        }
        return _isConvex;
    }

    private void initialize_from_shape(List<XYZ> n, List<XYZ[]> hls)
    {
        // Only X and Y are copied, into fresh arrays, so later edits to the caller's lists do not
        // reach this region.
        Nodes = new XYZ[n.Count];
        for(int i = 0; i < n.Count; i++)
        {
            Nodes[i].X = n[i].X;
            Nodes[i].Y = n[i].Y;
        }
        Holes = new List<XYZ[]>();
        if(hls != null)
        {
            foreach(XYZ[] h in hls)
            {
                XYZ[] hnodes = new XYZ[h.Length];

                for(int i = 0; i < h.Length; i++)
                {
                    hnodes[i].X = h[i].X;
                    hnodes[i].Y = h[i].Y;
                }
                Holes.Add(hnodes);
            }
        }
    }

    public List<XYZ[]> GetAllPolygons()
    {
        List<XYZ[]> result = new List<XYZ[]>();
        result.Add(convertPolygon(Nodes));
        foreach(XYZ[] h in Holes)
        {
            result.Add(convertPolygon(h));
        }
        return result;
    }

    private XYZ[] convertPolygon(XYZ[] polygon)
    {
        // Round trip through integer coordinates at Resolution, so Inset can be applied as a scale
        // factor and Origin as a shift before converting back.
        LongPoint[] points = Geometry.ToLongPoints(polygon, Resolution, false, 0);
        Geometry.Scale(points, Inset);
        Geometry.Translate(points, ref Origin);
        return Geometry.ToPoints(points, Resolution);
    }

    public void Rebuild(long resolution, double thickness, bool includeHoles, bool useConvexHull, bool invert)
    {
        NestingPlanner.StartTimer(PerfStage.Preparation);
        Resolution = resolution;
        Thickness = thickness;
        // Largest ring size seen so far; it decides whether the simplify loop below needs another
        // pass.
        int maxCount = Nodes.Length;
        LongPoint[] outer = Geometry.ToLongPoints(Nodes, resolution, false, 0);
        if(useConvexHull)
        {
            outer = Geometry.ConvexHull(outer);
            _isConvexRecalculated = true;
            _isConvex = true;
        }
        List<LongPoint[]> inner = new List<LongPoint[]>();
        // Holes are used only when requested and when the convex hull is off; HasHoles is set here
        // and never cleared in this method.
        if(Holes.Count > 0 & includeHoles)
        {
            if(!useConvexHull)
            {
                HasHoles = true;
                foreach(XYZ[] h in Holes)
                {
                    LongPoint[] hp = Geometry.ToLongPoints(h, resolution, false, 0);
                    // Measured on the float nodes, so SmallestHoleArea is in input units rather
                    // than resolution-scaled units, and it only ever decreases.
                    float holeArea = Math.Abs(GeometryHelpers2.SignedArea(h));
                    if(holeArea < SmallestHoleArea)
                    {
                        SmallestHoleArea = holeArea;
                    }
                    inner.Add(hp);
                    maxCount = Math.Max(h.Length, maxCount);
                }
            }
        }
        List<LongPoint[]> all = new List<LongPoint[]>();
        all.Add(outer);
        all.AddRange(inner);
        if(!invert)
        {
            if(useConvexHull)
            {
                // With the convex hull, the offset runs only for positive thickness and keeps just
                // the first returned ring, without simplification.
                if(thickness > 0d)
                {
                    outer = Geometry.Offset(all, thickness + wallThicknessMM, resolution)[0];
                }
            }
            else
            {
                // The offset never goes below 0.5, even when thickness plus wall thickness is
                // smaller or negative.
                float minOffset = (float)Math.Max(thickness + wallThicknessMM, 0.5);
                List<LongPoint[]> offsetPolygons = all;
                // Runs at least once. Each pass re-offsets the original rings in all with
                // minOffset raised by 0.1, which also raises the simplify tolerance of minOffset
                // times Resolution. For example, if the largest ring still has 35 points after
                // pass 0 at 0.5, pass 1 runs at 0.6, and so on until no ring exceeds
                // MAX_SUPPORT_NODES.
                for(int pass = 0; maxCount > MAX_SUPPORT_NODES || pass == 0; pass++)
                {
                    offsetPolygons = offsetAndSimplify(all, (float)thickness + wallThicknessMM, minOffset, ref maxCount);
                    minOffset += 0.1f;
                }
                inner.Clear();
                foreach(LongPoint[] p in offsetPolygons)
                {
                    // Rings are re-sorted by orientation after offsetting; if several count as
                    // outer, the last one wins.
                    if(Geometry.IsOuter(p))
                    {
                        outer = p;
                    }
                    else
                    {
                        inner.Add(p);
                    }
                }
                // Any hole with a segment crossing the outer ring is dropped, checking every pair
                // of segments.
                List<LongPoint[]> kept = new List<LongPoint[]>();
                foreach(LongPoint[] h in inner)
                {
                    SolverState state = default(SolverState);
                    bool intersects = false;
                    for(int i = 0; i < outer.Length; i++)
                    {
                        int ni = (i + 1) % outer.Length;
                        for(int j = 0; j < h.Length; j++)
                        {
                            int nj = (j + 1) % h.Length;
                            if(Geometry.SegmentsIntersect(ref state, ref outer[i], ref outer[ni], ref h[j], ref h[nj]))
                            {
                                intersects = true;
                            }
                        }
                    }
                    if(!intersects)
                    {
                        kept.Add(h);
                    }
                }
                inner = kept;
            }
        }
        else
        {
            // Inversion turns the outline into a hole of a rectangle that extends twice the
            // outline's size beyond each side; for X bounds 0 to 10 the frame runs from -20 to 30.
            // hole is the same array as outer, so this reverses that ring in place.
            Mode = PartState.Inverted;
            LongPoint[] hole = outer;
            Geometry.ReverseInPlace(hole);
            inner.Add(hole);
            Geometry.GetBounds(hole, out LongPoint min, out LongPoint max);
            LongPoint size = max - min;
            outer = new LongPoint[4];
            int margin = 2;
            outer[0] = new LongPoint(min.X - margin * size.X, min.Y - margin * size.Y);
            outer[1] = new LongPoint(max.X + margin * size.X, min.Y - margin * size.Y);
            outer[2] = new LongPoint(max.X + margin * size.X, max.Y + margin * size.Y);
            outer[3] = new LongPoint(min.X - margin * size.X, max.Y + margin * size.Y);
        }
        // Triangulation supplies the final outer point list and the triangles stored in
        // Annotations.
        TriangulationResult triangulation = TriangulationBuilder.Triangulate(outer, inner);
        outer = triangulation.Points;
        Annotations = triangulation.Triangles;
        Points = new LongPoint[outer.Length];
        UpperEdges = new LongPoint[outer.Length];
        LowerEdges = new LongPoint[outer.Length];
        // BasePoints keeps an untouched copy of the built points so ResetPoints can undo later
        // moves.
        BasePoints = new LongPoint[outer.Length];
        for(int i = 0; i < outer.Length; i++)
        {
            Points[i].X = outer[i].X;
            Points[i].Y = outer[i].Y;
            BasePoints[i].X = outer[i].X;
            BasePoints[i].Y = outer[i].Y;
        }
        // Must run before Area and BoundsArea because GetSize reads the corners it sets; it also
        // fills UpperEdges and LowerEdges.
        nsupportfile_get_top_bottom();
        Area = Geometry.Area(Points);
        BoundsArea = GetSize().X * GetSize().Y;
        isBuilt = true;
        NestingPlanner.StopTimer(PerfStage.Preparation);
    }

    private List<LongPoint[]> offsetAndSimplify(List<LongPoint[]> polygons, float offset, float minOffset, ref int maxCount)
    {
        // maxCount is rebuilt here as the largest simplified ring length, which is what ends the
        // caller's loop.
        maxCount = 0;
        if(offset < minOffset)
        {
            offset = minOffset;
        }
        List<LongPoint[]> offsetPolygons = Geometry.Offset(polygons, offset, Resolution);
        List<LongPoint[]> result = new List<LongPoint[]>();
        foreach(LongPoint[] p in offsetPolygons)
        {
            LongPoint[] simplified = Geometry.Simplify(p, minOffset * Resolution);
            result.Add(simplified);
            maxCount = Math.Max(simplified.Length, maxCount);
        }
        return result;
    }

    public void ResetLevels()
    {
        Levels.Clear();
        ResetPoints();
    }

    public void ComputeLevels(int count, LongPoint direction, List<float> values)
    {
        if(!isBuilt)
        {
            return;
        }
        // Supplied values replace Levels outright, and no edge angles are computed.
        if(values != null && values.Count > 0)
        {
            Levels.Clear();
            foreach(float v in values)
            {
                Levels.Add(v);
            }
            return;
        }
        if(count <= 1)
        {
            return;
        }
        // Existing Levels are kept; edge angles are added on top, and missing counts from the
        // combined total.
        addEdgeLevels(count, direction);
        int missing = count - Levels.Count;
        if(missing > 0)
        {
            // 300 / missing is integer division; with 4 missing the step is 75, and 75, 150, 225
            // and 300 are added, skipping any already present.
            double step = 300 / missing;
            double t = step;
            while(t <= 300d)
            {
                ListUtil.AddUnique<double>(Levels, t);
                t += step;
            }
        }
    }

    private void addEdgeLevels(int count, LongPoint direction)
    {
        // Only hull edges that also appear as consecutive Points in the same direction are used,
        // so the hull and the outline must share orientation for any to match.
        LongPoint[] hull = Geometry.ConvexHull(Points);
        double directionAngle = Math.Atan2(direction.Y, direction.X);
        if(directionAngle < 0d)
        {
            // Folding into [0, pi) makes a direction and its opposite give the same angle; edges
            // are folded the same way below.
            directionAngle += Math.PI;
        }
        List<LongPoint> edges = new List<LongPoint>();
        for(int i = 0; i < hull.Length; i++)
        {
            int ni = (i + 1) % hull.Length;
            for(int j = 0; j < Points.Length; j++)
            {
                int nj = (j + 1) % Points.Length;
                if(Points[j].Equals(hull[i]) && Points[nj].Equals(hull[ni]))
                {
                    LongPoint edge = hull[ni] - hull[i];
                    double edgeAngle = Math.Atan2(edge.Y, edge.X);
                    if(edgeAngle < 0d)
                    {
                        edgeAngle += Math.PI;
                    }
                    double diff = directionAngle - edgeAngle;
                    if(diff < 0d)
                    {
                        diff += 2 * Math.PI;
                    }
                    // Difference in whole degrees within [0, 360); direction (1,0) and edge (0,5)
                    // give 0 minus pi/2, wrapped to 3pi/2, which is 270.
                    long angle = (long)(diff * 180d / Math.PI);
                    // Only the first edge found at each whole-degree angle is kept; its squared
                    // length is stored in X for ranking.
                    if(edges.Count(e => e.Y == angle) == 0)
                    {
                        edges.Add(new LongPoint(edge.SquaredLength(), angle));
                    }
                }
            }
        }
        int added = 0;
        // Longest edges first, stopping once count angles have been added.
        foreach(LongPoint e in edges.OrderByDescending(e => e.X))
        {
            Levels.Add(e.Y);
            added++;
            if(added == count)
            {
                return;
            }
        }
    }

    public void AddLevel(double level)
    {
        // Duplicates are ignored; otherwise the list is re-sorted ascending into a new List, so a
        // copy made earlier stops sharing it.
        if(Levels.Contains(level))
        {
            return;
        }
        Levels.Add(level);
        Levels = Levels.OrderBy(v => v).ToList();
    }

    public void Reverse()
    {
        // Reverses Points and Nodes but not BasePoints, Holes or Annotations.
        Geometry.ReverseInPlace(Points);
        Array.Reverse(Nodes);
        nsupportfile_get_top_bottom();
    }

    public void Save(Stream stream)
    {
        // Only the label, as length-prefixed UTF-8, and the color, as a uint, are written;
        // disposing the writer also closes the stream.
        using(BinaryWriter w = new BinaryWriter(stream))
        {
            byte[] b = Encoding.UTF8.GetBytes(Label);
            w.Write(b.Length);
            w.Write(b);
            w.Write((uint)Color);
        }
    }

    public void Load(Stream stream)
    {
        using(BinaryReader r = new BinaryReader(stream))
        {
            int length = r.ReadInt32();
            byte[] b = r.ReadBytes(length);
            Label = Encoding.UTF8.GetString(b);
            Color = new SKColor(r.ReadUInt32());
        }
    }

    public void InsertPoint(ref LongPoint point, int index)
    {
        // index must name an existing point; the new point goes right after it.
        if(index < 0 || index > Points.Length - 1)
        {
            throw new ArgumentException(EncodedStringTable.LookupString(-2032502785));
        }
        if(nodesToDelete == null)
        {
            nodesToDelete = new List<int>(Points.Length * 2);
        }
        // Records where the new point lands; with 4 points and index 1 it becomes position 2 in a
        // 5-point array.
        nodesToDelete.Add(index + 1);
        LongPoint[] temp = new LongPoint[Points.Length + 1];
        // Edge arrays are resized before the cache pass fills them; BasePoints keeps its built
        // length, so inserted points must be removed before ResetPoints.
        LowerEdges = new LongPoint[temp.Length];
        UpperEdges = new LongPoint[temp.Length];
        int k = 0;
        for(int i = 0; i < Points.Length; i++)
        {
            temp[k] = Points[i];
            k++;
            if(i == index)
            {
                temp[k] = point;
                k++;
            }
        }
        Points = temp;
        nsupportfile_get_top_bottom();
    }

    public void RemoveInsertedPoints()
    {
        if(nodesToDelete == null)
        {
            return;
        }
        List<LongPoint> temp = Points.ToList();
        // Removal runs from the last insertion back to the first, so each recorded position is
        // valid in the array as it stood when that point was added.
        for(int i = nodesToDelete.Count - 1; i >= 0; i--)
        {
            temp.RemoveAt(nodesToDelete[i]);
        }
        Points = temp.ToArray();
        UpperEdges = new LongPoint[Points.Length];
        LowerEdges = new LongPoint[Points.Length];

        nsupportfile_get_top_bottom();
        nodesToDelete = null;
    }

    public void Translate(ref LongPoint o)
    {
        // Points, edge boxes and cached extremes are shifted directly instead of recomputed;
        // BasePoints is untouched, so ResetPoints returns to the built position.
        for(int i = 0; i < Points.Length; i++)
        {
            LongPoint.Add(ref Points[i], ref o);
            LongPoint.Add(ref UpperEdges[i], ref o);
            LongPoint.Add(ref LowerEdges[i], ref o);
        }
        LongPoint.Add(ref MinCorner, ref o);
        LongPoint.Add(ref MaxCorner, ref o);
        LongPoint.Add(ref BottomPoint, ref o);
        LongPoint.Add(ref TopPoint, ref o);
        LongPoint.Add(ref LeftPoint, ref o);
        LongPoint.Add(ref RightPoint, ref o);
    }

    public void Scale(double factor)
    {
        Geometry.Scale(Points, factor);
        nsupportfile_get_top_bottom();
    }

    public void ResetPoints()
    {
        if(!isBuilt)
        {
            return;
        }
        for(int i = 0; i < Points.Length; i++)
        {
            Points[i].X = BasePoints[i].X;
            Points[i].Y = BasePoints[i].Y;
        }
        nsupportfile_get_top_bottom();
    }

    private void nsupportfile_get_top_bottom()
    {
        // Sentinel values make the first point win every comparison; with no points they remain as
        // the result.
        MinCorner = new LongPoint(long.MaxValue, long.MaxValue);
        MaxCorner = new LongPoint(long.MinValue, long.MinValue);
        BottomPoint = new LongPoint(long.MaxValue, long.MaxValue);
        TopPoint = new LongPoint(long.MinValue, long.MinValue);
        LeftPoint = new LongPoint(long.MaxValue, long.MinValue);
        RightPoint = new LongPoint(long.MinValue, long.MaxValue);
        for(int i = 0; i < Points.Length; i++)
        {
            if(Points[i].X > MaxCorner.X)
            {
                MaxCorner.X = Points[i].X;
            }
            if(Points[i].Y > MaxCorner.Y)
            {
                MaxCorner.Y = Points[i].Y;
            }
            if(Points[i].X < MinCorner.X)
            {
                MinCorner.X = Points[i].X;
            }
            if(Points[i].Y < MinCorner.Y)
            {
                MinCorner.Y = Points[i].Y;
            }

            // Ties break toward a fixed side: top prefers larger X, bottom smaller X, left larger
            // Y, right smaller Y.
            if(Points[i].Y > TopPoint.Y)
            {
                TopPoint = Points[i];
            }
            else if(Points[i].Y == TopPoint.Y && Points[i].X > TopPoint.X)
            {
                TopPoint = Points[i];
            }

            if(Points[i].Y < BottomPoint.Y)
            {
                BottomPoint = Points[i];
            }
            else if(Points[i].Y == BottomPoint.Y && Points[i].X < BottomPoint.X)
            {
                BottomPoint = Points[i];
            }

            if(Points[i].X < LeftPoint.X)
            {
                LeftPoint = Points[i];
            }
            else if(Points[i].X == LeftPoint.X && Points[i].Y > LeftPoint.Y)
            {
                LeftPoint = Points[i];
            }

            if(Points[i].X > RightPoint.X)
            {
                RightPoint = Points[i];
            }
            else if(Points[i].X == RightPoint.X && Points[i].Y < RightPoint.Y)
            {
                RightPoint = Points[i];
            }

            // Box of the edge from point i to the next, wrapping to point 0; (0,5) to (3,1) gives
            // upper (3,5) and lower (0,1).
            int next = (i + 1) % Points.Length;
            UpperEdges[i].X = Math.Max(Points[i].X, Points[next].X);
            UpperEdges[i].Y = Math.Max(Points[i].Y, Points[next].Y);
            LowerEdges[i].X = Math.Min(Points[i].X, Points[next].X);
            LowerEdges[i].Y = Math.Min(Points[i].Y, Points[next].Y);
        }
    }

    public void ComputeRatios()
    {
    }
}
