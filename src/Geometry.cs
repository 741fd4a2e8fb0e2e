using System;
using System.Collections.Generic;

/// <summary>
/// Integer polygon geometry on <see cref="LongPoint"/> (nesting, triangulation, contour trees).
/// It is the same toolkit as <see cref="PolygonGeometry"/>, which works on <see cref="LongVector"/>:
/// each call converts the points (X, Y and Index = Occupant), runs the PolygonGeometry routine and
/// writes the result back.
/// </summary>
internal static class Geometry
{
    // ---- conversion ----
    private static LongVector ToVector(LongPoint p) { return new LongVector(p.X, p.Y, p.Index); }
    private static LongPoint ToPoint(LongVector v) { return new LongPoint(v.X, v.Y, v.Occupant); }

    private static LongVector[] ToVectors(LongPoint[] points)
    {
        LongVector[] result = new LongVector[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            result[i] = ToVector(points[i]);
        }
        return result;
    }

    private static LongPoint[] ToPoints(LongVector[] vectors)
    {
        LongPoint[] result = new LongPoint[vectors.Length];
        for (int i = 0; i < vectors.Length; i++)
        {
            result[i] = ToPoint(vectors[i]);
        }
        return result;
    }

    /// <summary>Writes converted points back into the caller's array (for in-place operations).</summary>
    private static void CopyBack(LongVector[] source, LongPoint[] target)
    {
        for (int i = 0; i < source.Length; i++)
        {
            target[i] = ToPoint(source[i]);
        }
    }

    private static List<LongVector[]> ToVectorList(List<LongPoint[]> polygons)
    {
        List<LongVector[]> result = new List<LongVector[]>(polygons.Count);
        foreach (LongPoint[] polygon in polygons)
        {
            result.Add(ToVectors(polygon));
        }
        return result;
    }

    private static List<LongPoint[]> ToPointList(List<LongVector[]> polygons)
    {
        List<LongPoint[]> result = new List<LongPoint[]>(polygons.Count);
        foreach (LongVector[] polygon in polygons)
        {
            result.Add(ToPoints(polygon));
        }
        return result;
    }

    // ---- orientation and area ----

    /// <summary>Z of (first - origin) x (second - origin); positive when second is left of origin→first.</summary>
    public static long CrossProduct(ref LongPoint origin, ref LongPoint first, ref LongPoint second)
    {
        return (first.X - origin.X) * (second.Y - origin.Y) - (first.Y - origin.Y) * (second.X - origin.X);
    }

    /// <summary>Turn of first→second→third: positive counter-clockwise (Y up), 0 when collinear.</summary>
    public static long Orientation(ref LongPoint first, ref LongPoint second, ref LongPoint third)
    {
        return LongPoint.Orientation(ref first, ref second, ref third);
    }

    public static Orientation GetOrientation(ref LongPoint start, ref LongPoint end, ref LongPoint point)
    {
        LongVector s = ToVector(start), e = ToVector(end), p = ToVector(point);
        return PolygonGeometry.GetOrientation(ref s, ref e, ref p);
    }

    /// <summary>Twice the signed area (shoelace sum), positive for counter-clockwise order.</summary>
    public static long Area(LongPoint[] points) { return PolygonGeometry.SignedArea(ToVectors(points)); }
    public static bool IsCounterClockwise(LongPoint[] points) { return Area(points) > 0; }
    public static bool IsClockwise(LongPoint[] points) { return Area(points) < 0; }

    /// <summary>An outer boundary after a polygon offset: counter-clockwise (holes come back clockwise).</summary>
    public static bool IsOuter(LongPoint[] points) { return IsCounterClockwise(points); }

    public static bool IsConvex(LongPoint[] points) { return PolygonGeometry.IsConvex(ToVectors(points)); }

    public static bool IsLeftOf(ref LongPoint start, ref LongPoint end, ref LongPoint point)
    {
        return CrossProduct(ref start, ref end, ref point) > 0;
    }

    // ---- containment ----

    /// <summary>Strict test for a counter-clockwise triangle (points on an edge are outside).</summary>
    public static bool IsPointInTriangle(ref LongPoint point, ref LongPoint first, ref LongPoint second, ref LongPoint third)
    {
        LongVector p = ToVector(point), a = ToVector(first), b = ToVector(second), c = ToVector(third);
        return PolygonGeometry.IsInsideTriangle(ref p, ref a, ref b, ref c);
    }

    /// <summary>Inclusive test for a counter-clockwise triangle; <paramref name="edgeIndex"/> is 1, 2 or 3
    /// when the point lies on edge first→second, second→third or third→first, else -1.</summary>
    public static bool IsPointInTriangle(ref LongPoint point, ref LongPoint first, ref LongPoint second, ref LongPoint third, out int edgeIndex)
    {
        LongVector p = ToVector(point), a = ToVector(first), b = ToVector(second), c = ToVector(third);
        return PolygonGeometry.ContainsWithEdgeIndex(ref p, ref a, ref b, ref c, out edgeIndex);
    }

    /// <summary>True when the centre of the circle through the three corners lies inside or on the
    /// triangle, i.e. the triangle has no obtuse angle.</summary>
    public static bool IsInsideCircumcircle(ref LongPoint a, ref LongPoint b, ref LongPoint c)
    {
        double ab = Dot(a, b, c), bc = Dot(b, c, a), ca = Dot(c, a, b);
        return ab >= 0.0 && bc >= 0.0 && ca >= 0.0;
    }

    /// <summary>Dot product of (first - corner) and (second - corner) for the angle at <paramref name="corner"/>.</summary>
    private static double Dot(LongPoint first, LongPoint corner, LongPoint second)
    {
        return (double)(first.X - corner.X) * (second.X - corner.X) + (double)(first.Y - corner.Y) * (second.Y - corner.Y);
    }

    /// <summary>Where <paramref name="point"/> lies relative to the polygon (even-odd crossings).</summary>
    public static void PointInPolygon(ref PointLocation location, LongPoint[] polygon, ref LongPoint point)
    {
        LongVector p = ToVector(point);
        PolygonGeometry.ClassifyPointInPolygon(ref location, ToVectors(polygon), ref p);
    }

    public static void LocatePoint(ref PointLocation location, LongPoint[] polygon, ref LongPoint point) { PointInPolygon(ref location, polygon, ref point); }

    /// <summary>A point strictly inside the polygon, probed two units inward from each edge midpoint.</summary>
    public static bool TryGetInteriorPoint(LongPoint[] polygon, out LongPoint point)
    {
        bool found = PolygonGeometry.HasKernelPoint(ToVectors(polygon), out LongVector inside);
        point = ToPoint(inside);
        return found;
    }

    // ---- segments ----
    public static bool SegmentsIntersect(ref LongPoint firstStart, ref LongPoint firstEnd, ref LongPoint secondStart, ref LongPoint secondEnd)
    {
        LongVector a = ToVector(firstStart), b = ToVector(firstEnd), c = ToVector(secondStart), d = ToVector(secondEnd);
        return PolygonGeometry.SegmentsIntersect(ref a, ref b, ref c, ref d);
    }

    /// <summary>Full intersection of two segments; <paramref name="state"/> gets the result
    /// (flagA = they meet, cursor = meeting point, countA/countB/countC = crossing numerators and denominator).</summary>
    public static bool SegmentsIntersect(ref SolverState state, ref LongPoint firstStart, ref LongPoint firstEnd, ref LongPoint secondStart, ref LongPoint secondEnd)
    {
        LongVector a = ToVector(firstStart), b = ToVector(firstEnd), c = ToVector(secondStart), d = ToVector(secondEnd);
        IntersectionState result = default;
        bool meets = PolygonGeometry.ComputeSegmentIntersection(ref result, ref a, ref b, ref c, ref d);
        state.Reset();
        state.flagA = meets;
        state.cursor = ToPoint(result.Point);
        state.countA = result.NumeratorFirst;
        state.countB = result.NumeratorSecond;
        state.countC = result.Denominator;
        return meets;
    }

    /// <summary>True when two non-adjacent edges of the polygon touch or cross.</summary>
    public static bool HasSelfIntersections(LongPoint[] points) { return PolygonGeometry.HasSelfIntersection(ToVectors(points)); }

    // ---- in-place edits ----

    /// <summary>Reverses the order of the points in place (PolygonGeometry.Reverse: coordinates are
    /// swapped end for end, the middle of an odd count stays put).</summary>
    public static void ReverseInPlace(LongPoint[] points)
    {
        LongVector[] vectors = ToVectors(points);
        PolygonGeometry.Reverse(vectors);
        CopyBack(vectors, points);
    }

    public static void ReversePoints(LongPoint[] points) { ReverseInPlace(points); }

    /// <summary>Rotates the sequence left by one: element 0 moves to the end.</summary>
    public static void RotatePoints(LongPoint[] points)
    {
        if (points.Length == 0)
        {
            return;
        }
        LongPoint first = points[0];
        Array.Copy(points, 1, points, 0, points.Length - 1);
        points[points.Length - 1] = first;
    }

    /// <summary>
    /// Turns the points in place by <paramref name="angle"/> degrees, counter-clockwise with Y up,
    /// about the origin (PolygonGeometry.Rotate: coordinates truncated toward zero). The callers name
    /// it Scale, but the value is a rotation level: PolygonRegion.Levels holds candidate angles in
    /// degrees (edge angles, then an even spread up to 300) and Inset keeps the chosen one.
    /// </summary>
    public static void Scale(LongPoint[] points, double angle)
    {
        LongVector[] vectors = ToVectors(points);
        PolygonGeometry.Rotate(vectors, angle);
        CopyBack(vectors, points);
    }

    public static void Translate(LongPoint[] points, ref LongPoint offset)
    {
        for (int i = 0; i < points.Length; i++)
        {
            points[i].X += offset.X;
            points[i].Y += offset.Y;
        }
    }

    // ---- bounds, hull, simplification ----
    public static void GetBounds(LongPoint[] points, out LongPoint min, out LongPoint max)
    {
        PolygonGeometry.GetBounds(ToVectors(points), out LongVector vmin, out LongVector vmax);
        min = ToPoint(vmin);
        max = ToPoint(vmax);
    }

    public static void GetBoundingBox(LongPoint[] points, out LongPoint min, out LongPoint max) { GetBounds(points, out min, out max); }

    /// <summary>Convex hull (Graham scan), counter-clockwise; three or fewer points come back unchanged.</summary>
    public static LongPoint[] ConvexHull(LongPoint[] points)
    {
        if (points.Length <= 3)
        {
            return points;
        }
        return ToPoints(PolygonGeometry.ComputeConvexHull(ToVectors(points)));
    }

    /// <summary>Douglas-Peucker simplification with the given tolerance (in integer units).</summary>
    public static LongPoint[] Simplify(LongPoint[] points, float tolerance) { return ToPoints(PolygonGeometry.SimplifyPolyline(ToVectors(points), tolerance)); }

    public static int FindBottomLeftIndex(LongPoint[] points) { return PolygonGeometry.FindBottomLeftIndex(ToVectors(points)); }
    public static int FindTopRightIndex(LongPoint[] points) { return PolygonGeometry.FindTopRightIndex(ToVectors(points)); }

    /// <summary>Sorts edge vectors by their angle (quadrant, then turn), in place.</summary>
    public static void SortByAngle(List<LongPoint> vectors)
    {
        List<LongVector> converted = new List<LongVector>(vectors.Count);
        foreach (LongPoint p in vectors)
        {
            converted.Add(ToVector(p));
        }
        PolygonGeometry.SortByAngle(converted);
        for (int i = 0; i < converted.Count; i++)
        {
            vectors[i] = ToPoint(converted[i]);
        }
    }

    /// <summary>Running sums of the vectors (the polygon whose edges they are).</summary>
    public static LongPoint[] CumulativeSums(List<LongPoint> vectors)
    {
        List<LongVector> converted = new List<LongVector>(vectors.Count);
        foreach (LongPoint p in vectors)
        {
            converted.Add(ToVector(p));
        }
        return ToPoints(PolygonGeometry.ComputeCumulativeSums(converted));
    }

    // ---- scaling between float and integer points ----

    /// <summary>Float points times <paramref name="scale"/>, rounded half away from zero; with
    /// <paramref name="assignIndex"/> each point's Index is its position plus <paramref name="indexOffset"/>.</summary>
    public static LongPoint[] ToLongPoints(Vector2[] points, long scale, bool assignIndex, int indexOffset)
    {
        return ToPoints(PolygonGeometry.ToIntegerPoints(points, scale, assignIndex, indexOffset));
    }

    /// <summary>Integer points divided by <paramref name="scale"/>.</summary>
    public static Vector2[] ToPoints(LongPoint[] points, long scale) { return PolygonGeometry.ToFloatPoints(ToVectors(points), scale); }
    public static Vector2 ToFloat(LongPoint point, int scale) { return PolygonGeometry.ToFloatPoint(ToVector(point), scale); }

    // ---- polygon booleans and offsets (Clipper) ----

    /// <summary>The subjects minus the clips (non-zero fill).</summary>
    public static List<LongPoint[]> Subtract(List<LongPoint[]> subjects, List<LongPoint[]> clips)
    {
        List<LongVector[]> clipVectors = ToVectorList(clips);
        List<LongPoint[]> result = new List<LongPoint[]>();
        foreach (LongPoint[] subject in subjects)
        {
            result.AddRange(ToPointList(PolygonGeometry.SubtractPolygons(ToVectors(subject), clipVectors)));
        }
        return result;
    }

    /// <summary>Union of the polygons (non-zero fill).</summary>
    public static List<LongPoint[]> Union(List<LongPoint[]> polygons) { return ToPointList(PolygonGeometry.UnionPolygons(ToVectorList(polygons))); }

    /// <summary>Offsets the polygons by <paramref name="distance"/> unscaled units (miter joins).</summary>
    public static List<LongPoint[]> Offset(List<LongPoint[]> polygons, double distance, long scale)
    {
        return ToPointList(PolygonGeometry.OffsetPolygons(ToVectorList(polygons), distance, scale));
    }
}
