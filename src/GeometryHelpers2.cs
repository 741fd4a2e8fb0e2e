/*
 * Collects static 2D geometry routines over float (Vector2F) and double (DoublePoint) points:
 * side-of-line tests, point-in-polygon classification, ray and segment intersection, area, bounds,
 * vertex offsets, circle sampling, edge-chain assembly and boolean or offset operations through
 * ClipperLib and FClipper2. The class holds no state. Each routine that converts to or from
 * integer Clipper coordinates calls GetPrecisionScale, which reads scene settings on every call. A
 * path is therefore converted and converted back with the same factor only while
 * CurveOffsetUnionAccuracy stays unchanged. Offset and boolean results are produced in scaled
 * integers and divided back by that same factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Only static methods, so the class is never instantiated for state and calls may come in any
/// order.
/// </summary>
internal sealed class GeometryHelpers2
{
    /// <summary>
    /// True only when p0 lies strictly left of each directed edge p1→p2, p2→p3 and p3→p1. That is
    /// strictly inside triangle p1 p2 p3 when the triangle runs counter-clockwise in a y-up frame.
    /// A point on any of those edge lines fails, because IsLeftOf uses a strict comparison.
    /// </summary>
    public static bool IsConvexQuad(ref Vector2F p0, ref Vector2F p1, ref Vector2F p2, ref Vector2F p3)
    {
        // Checking the first edge up front lets every failing case return false without testing
        // the other two edges.
        if (IsLeftOf(ref p1, ref p2, ref p0))
        {
            if (!IsLeftOf(ref p2, ref p3, ref p0)) return false;
            if (!IsLeftOf(ref p3, ref p1, ref p0)) return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The mirror of IsConvexQuad: true when p0 is on or right of all three directed edges p1→p2,
    /// p2→p3 and p3→p1. Collinear points pass, since IsLeftOf is false for a zero cross product. A
    /// clockwise triangle therefore accepts its boundary as well as its interior.
    /// </summary>
    public static bool IsConcaveQuad(ref Vector2F p0, ref Vector2F p1, ref Vector2F p2, ref Vector2F p3)
    {
        if (!IsLeftOf(ref p1, ref p2, ref p0))
        {
            if (IsLeftOf(ref p2, ref p3, ref p0)) return false;
            if (IsLeftOf(ref p3, ref p1, ref p0)) return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as the Vector2F overload, using the double IsLeftOf.
    /// </summary>
    public static bool IsConcaveQuad(ref DoublePoint p0, ref DoublePoint p1, ref DoublePoint p2, ref DoublePoint p3)
    {
        if (!IsLeftOf(ref p1, ref p2, ref p0))
        {
            if (IsLeftOf(ref p2, ref p3, ref p0)) return false;
            if (IsLeftOf(ref p3, ref p1, ref p0)) return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the three strict-left results are equal. A point strictly inside gives three trues
    /// for a counter-clockwise triangle and three falses for a clockwise one, so either winding
    /// works. On an edge line the result for that edge is false. Such a point therefore passes for
    /// a clockwise triangle but fails for a counter-clockwise one.
    /// </summary>
    public static bool AllSideTestsAgree(Vector2F point, Vector2F p1, Vector2F p2, Vector2F p3)
    {
        bool firstSide = IsLeftOf(p1, p2, point);
        bool secondSide = IsLeftOf(p2, p3, point);
        bool thirdSide = IsLeftOf(p3, p1, point);
        return firstSide == secondSide && secondSide == thirdSide;
    }

    /// <summary>
    /// The absolute cross product is twice the area of the triangle made by the line and the point.
    /// Dividing by the base length gives its height, the distance to the infinite line rather than
    /// to the segment. Example: line (0,0)-(2,0) with point (1,3) gives 6 / 2 = 3. A zero-length
    /// line divides by zero.
    /// </summary>
    public static float PointLineDistance(Vector2F lineStart, Vector2F lineEnd, Vector2F point)
    {
        float doubleArea = Math.Abs(MathUtil.Cross(lineEnd - lineStart, point - lineStart));
        Vector2F direction = lineEnd - lineStart;
        return doubleArea / direction.Length();
    }

    /// <summary>
    /// Moves each vertex inward along its angle bisector until it sits at distance from both
    /// adjacent edge lines. Then, for at most one flagged edge, pushes that edge a further distance
    /// inward. The array is rewritten only when it returns true. A negative distance, a new vertex
    /// outside the original triangle, or a new vertex within distance of its opposite edge leaves
    /// it untouched.
    /// </summary>
    public static bool InflateTriangle(float distance, Vector2F[] triangle, bool adjustFirst, bool adjustSecond, bool adjustThird)
    {
        if (distance < 0f)
        {
            return false;
        }
        Vector2F newFirst, newSecond, newThird;
        Vector2F first = triangle[0];
        Vector2F second = triangle[1];
        Vector2F third = triangle[2];
        // Unit edge directions around the loop: edge1 runs first→second, edge2 second→third, edge3
        // third→first.
        Vector2F edge1 = (second - first).Normalized();
        Vector2F edge2 = (third - second).Normalized();
        Vector2F edge3 = (first - third).Normalized();
        // edge1 - edge3 equals edge1 plus the unit direction first→third, so the sum of the unit
        // vectors toward both neighbours gives the interior bisector at first. The other two lines
        // do the same at second and third.
        Vector2F bisector1 = ((edge1 - edge3) * 0.5f).Normalized();
        Vector2F bisector2 = ((edge2 - edge1) * 0.5f).Normalized();
        Vector2F bisector3 = ((edge3 - edge2) * 0.5f).Normalized();
        // Half of each interior angle, measured between the outgoing edge and the reversed
        // incoming edge.
        float halfAngle1 = 0.5f * MathUtil.AngleBetween(edge1, -edge3);
        float halfAngle2 = 0.5f * MathUtil.AngleBetween(edge2, -edge1);
        float halfAngle3 = 0.5f * MathUtil.AngleBetween(edge3, -edge2);
        // A point L along the bisector lies L·sin(half angle) from each side, so L = distance /
        // sin(half angle) places it exactly distance from both adjacent edges. Example: a right
        // angle gives half angle 45°, so L = distance·√2.
        newFirst = distance / (float)Math.Sin(halfAngle1) * bisector1 + first;
        newSecond = distance / (float)Math.Sin(halfAngle2) * bisector2 + second;
        newThird = distance / (float)Math.Sin(halfAngle3) * bisector3 + third;
        // Every moved vertex must stay inside the original triangle and stay farther than distance
        // from its opposite edge. Otherwise the shrunken triangle would fold over itself.
        bool firstInside = AllSideTestsAgree(newFirst, first, second, third);
        bool secondInside = AllSideTestsAgree(newSecond, first, second, third);
        bool thirdInside = AllSideTestsAgree(newThird, first, second, third);
        bool firstClear = PointLineDistance(second, third, newFirst) > distance;
        bool secondClear = PointLineDistance(first, third, newSecond) > distance;
        bool thirdClear = PointLineDistance(second, first, newThird) > distance;
        // Non-short-circuit & evaluates all six flags; the result is the same as with &&.
        if (firstInside & secondInside & thirdInside & firstClear & secondClear & thirdClear)
        {
            // The else-if chain means adjustFirst wins over adjustSecond, and adjustSecond over
            // adjustThird; only one edge is ever pushed.
            if (adjustFirst)
            {
                // Checks that newThird stays farther than distance from the edge about to be
                // moved, so pushing that edge cannot pass the opposite vertex.
                if (PointLineDistance(newSecond, newFirst, newThird) > distance)
                {
                    // Sliding newFirst along first→third and newSecond along second→third by
                    // distance / sin(full angle) raises each one's perpendicular distance from
                    // edge first-second by exactly distance. Their distance to the other edge they
                    // lie near stays the same.
                    newFirst += distance / (float)Math.Sin(halfAngle1 * 2f) * -edge3;
                    newSecond += distance / (float)Math.Sin(halfAngle2 * 2f) * edge2;
                }
                else return false;
            }
            else if (adjustSecond)
            {
                if (PointLineDistance(newSecond, newThird, newFirst) > distance)
                {
                    // Same move for edge second-third: newSecond slides along second→first and
                    // newThird along third→first.
                    newSecond += distance / (float)Math.Sin(halfAngle2 * 2f) * -edge1;
                    newThird += distance / (float)Math.Sin(halfAngle3 * 2f) * edge3;
                }
                else return false;
            }
            else if (adjustThird)
            {
                if (PointLineDistance(newFirst, newThird, newSecond) > distance)
                {
                    // Same move for edge third-first: newThird slides along third→second and
                    // newFirst along first→second.
                    newThird += distance / (float)Math.Sin(halfAngle3 * 2f) * -edge2;
                    newFirst += distance / (float)Math.Sin(halfAngle1 * 2f) * edge1;
                }
                else return false;
            }
            triangle[0] = newFirst;
            triangle[1] = newSecond;
            triangle[2] = newThird;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Makes outer boundaries counter-clockwise and holes clockwise, in place. A polygon contained
    /// by an even number of others is outer; an odd number makes it a hole. Nesting three rings
    /// gives 0, 1 and 2 containers: CCW, CW, CCW. Containment needs every vertex strictly inside
    /// (IsPolygonInside). The cost is quadratic in the polygon count, times vertex and edge counts.
    /// </summary>
    public static void NormalizePolygonOrientations(List<List<Vector2F>> polygons)
    {
        int index, polygonIndex, containerCount;
        bool[] isOuter = new bool[polygons.Count];
        polygonIndex = 0;
        foreach (List<Vector2F> polygon in polygons)
        {
            containerCount = 0;
            foreach (List<Vector2F> other in polygons)
            {
                // Reference comparison skips the polygon itself; a list that appears twice in
                // polygons is also skipped against its own duplicate.
                if (other != polygon && IsPolygonInside(polygon, other)) containerCount++;
            }
            if (containerCount % 2 == 0) isOuter[polygonIndex] = true;
            polygonIndex++;
        }
        // A polygon whose shoelace sum is zero is not counter-clockwise, so an outer one of that
        // kind is reversed.
        for (index = 0; index < polygons.Count; index++) if (isOuter[index] != IsCounterClockwise(polygons[index])) polygons[index].Reverse();
    }

    /// <summary>
    /// True only when every vertex of inner classifies as 'i'. A vertex on an edge ('e') or a
    /// vertex ('v') of outer fails. An empty inner returns true. Only vertices are tested, so edges
    /// of inner crossing outer between vertices go unnoticed.
    /// </summary>
    public static bool IsPolygonInside(List<Vector2F> inner, List<Vector2F> outer)
    {
        foreach (Vector2F point in inner)
        {
            if (ClassifyPointInPolygon(outer, point) != 'i') return false;
        }
        return true;
    }

    /// <summary>
    /// Returns a new list; the input is not modified.
    /// </summary>
    public static List<Vector2F> TranslatePoints(List<Vector2F> points, Vector2F offset)
    {
        List<Vector2F> result = new List<Vector2F>();
        foreach (Vector2F point in points)
        {
            result.Add(new Vector2F(point.X + offset.X, point.Y + offset.Y));
        }
        return result;
    }

    /// <summary>
    /// Shoelace formula with the last vertex wrapping to index 0; positive for counter-clockwise
    /// order in a y-up frame. Example: square (0,0),(1,0),(1,1),(0,1) has terms 0, 1, 1, 0, a sum
    /// of 2 and an area of 1. Empty lists and single points give 0.
    /// </summary>
    public static double SignedArea(List<DoublePoint> points)
    {
        double sum = 0;
        for (int i = 0; i < points.Count; i++)
        {
            int next = i + 1; if (i == points.Count - 1) next = 0; sum += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }
        return sum / 2;
    }

    /// <summary>
    /// Same shoelace sum for float points, accumulated into a double.
    /// </summary>
    public static double SignedArea(List<Vector2F> points)
    {
        double sum = 0;
        for (int i = 0; i < points.Count; i++)
        {
            int next = i + 1; if (i == points.Count - 1) next = 0; sum += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }
        return sum / 2;
    }

    /// <summary>
    /// Halves ComputeShoelaceSum, so the square above gives 1.
    /// </summary>
    public static float SignedArea(Vector2F[] points)
    {
        return ComputeShoelaceSum(points) / 2;
    }

    /// <summary>
    /// Returns twice the signed area, summed in float; the last vertex wraps to the first.
    /// </summary>
    public static float ComputeShoelaceSum(Vector2F[] points)
    {
        float sum = 0;
        for (int i = 0; i < points.Length; i++)
        {
            int next = i + 1; if (i == points.Length - 1) next = 0; sum += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }
        return sum;
    }

    /// <summary>
    /// Closed perimeter: the modulo adds the edge from the last vertex back to the first. An empty
    /// list never enters the loop, so the modulo by zero never runs and 0 is returned.
    /// </summary>
    public static double Perimeter(List<DoublePoint> points)
    {
        double length = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            int next = (i + 1) % points.Count;
            double deltaX = points[next].X - points[i].X;
            double deltaY = points[next].Y - points[i].Y;
            length += Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }
        return length;
    }

    /// <summary>
    /// Average of the vertices, not the area centroid, so vertices bunched on one side pull it that
    /// way. Enumerable.Average throws on an empty list.
    /// </summary>
    public static Vector2F Centroid(List<Vector2F> points)
    {
        return new Vector2F(points.Average(p => p.X), points.Average(p => p.Y));
    }

    /// <summary>
    /// An empty array leaves min at float.MaxValue and max at float.MinValue, an inverted box that
    /// callers must detect.
    /// </summary>
    public static void GetBounds(Vector2F[] points, out Vector2F min, out Vector2F max)
    {
        min.X = float.MaxValue; min.Y = float.MaxValue; max.X = float.MinValue; max.Y = float.MinValue;
        for (int i = 0; i < points.Length; i++)
        {
            min.X = Math.Min(min.X, points[i].X); min.Y = Math.Min(min.Y, points[i].Y); max.X = Math.Max(max.X, points[i].X); max.Y = Math.Max(max.Y, points[i].Y);
        }
    }

    /// <summary>
    /// Moves every vertex by exactly distance, opposite to the direction toNext rotated by half the
    /// signed angle between its neighbours. Unlike InflateTriangle there is no 1/sin factor, so
    /// adjacent edges end up at differing distances when angles differ. Needs at least two points:
    /// with one, points[i + 1] is out of range.
    /// </summary>
    public static List<Vector2F> OffsetVertices(List<Vector2F> points, float distance)
    {
        List<Vector2F> result = new List<Vector2F>();
        for (int i = 0; i < points.Count; i++)
        {
            Vector2F previous, next;
            // Index 0 takes the last point as previous and the last index takes point 0 as next,
            // so the polygon is treated as closed.
            if (i == 0) { previous = points[points.Count - 1]; next = points[i + 1]; } else if (i == points.Count - 1) { previous = points[i - 1]; next = points[0]; } else { previous = points[i - 1]; next = points[i + 1]; }
            Vector2F toPrevious = (previous - points[i]).Normalized();
            Vector2F toNext = (next - points[i]).Normalized();
            float halfAngle = MathUtil.SignedAngle(toPrevious, toNext) / 2f;
            Vector2F offset = Vector2F.Multiply(ListUtil.Rotate(toNext, (double)halfAngle).Normalized(), -1f * distance);
            Vector2F shifted = points[i] + offset;
            result.Add(shifted);
        }
        return result;
    }

    /// <summary>
    /// Scales about the vertex average from Centroid, not the origin. Example: centre (0,0), factor
    /// 2 maps (1,0) to (2,0); factor 0 collapses every point onto the centre.
    /// </summary>
    public static List<Vector2F> ScalePolygon(List<Vector2F> points, float factor)
    {
        Vector2F center = Centroid(points);
        List<Vector2F> result = new List<Vector2F>();
        for (int i = 0; i < points.Count; i++)
        {
            result.Add((points[i] - center) * factor + center);
        }
        return result;
    }

    /// <summary>
    /// Solves origin + t·direction = start + u·(end - start) in XY with 2D cross products. A hit
    /// needs the segment parameter u in [0,1]. The ray parameter t is not range-checked, so hits
    /// behind the origin come back with a negative RayParameter. X and Y of the hit come from the
    /// ray; Z is interpolated along the segment.
    /// </summary>
    public static SegmentIntersection IntersectRaySegment(Vector2F origin, Vector2F direction, Vector33 start, Vector33 end)
    {
        SegmentIntersection result = default(SegmentIntersection);
        Vector2F segmentStart = start.Xy();
        Vector2F segmentDirection = end.Xy() - start.Xy();
        float denominator = MathUtil.Cross(direction, segmentDirection);
        float rayNumerator = MathUtil.Cross(segmentStart - origin, segmentDirection);
        float segmentNumerator = MathUtil.Cross(segmentStart - origin, direction);
        // Both divisions run before the parallel check; with a zero denominator the float results
        // are infinity or NaN and are never used.
        float rayParameter = rayNumerator / denominator;
        float segmentParameter = segmentNumerator / denominator;
        // Parallel lines give no hit, including a collinear overlap; only the collinear case
        // returns immediately, the other falls through to the same false result.
        if (denominator == 0f && segmentNumerator == 0f)
        {
            result.Intersects = false;
            return result;
        }
        if (denominator == 0f && segmentNumerator != 0f)
        {
            result.Intersects = false;
        }
        else if (denominator != 0f && segmentParameter >= 0f && segmentParameter <= 1f)
        {
            result.Intersects = true;
            // Z is taken from the segment at u, since the ray carries no height. Example: u = 0.5
            // on a segment from Z 0 to Z 4 gives 2.
            float z = start.Z + segmentParameter * (end.Z - start.Z);
            Vector2F hit = origin + rayParameter * direction;
            result.Point = new Vector33(hit.X, hit.Y, z);
            result.SegmentParameter = segmentParameter;
            result.RayParameter = rayParameter;
        }
        else
        {
            result.Intersects = false;
        }
        return result;
    }

    /// <summary>
    /// Double version that returns only the ray parameter t. It returns null when the lines are
    /// parallel, collinear or the segment parameter is outside [0,1]. As above, t may be negative.
    /// </summary>
    public static double? IntersectRaySegment(DoublePoint origin, DoublePoint direction, DoublePoint start, DoublePoint end)
    {
        DoublePoint segmentDirection = end - start;
        double denominator = MathUtil.Cross(direction, segmentDirection);
        double rayNumerator = MathUtil.Cross(start - origin, segmentDirection);
        double segmentNumerator = MathUtil.Cross(start - origin, direction);
        double rayParameter = rayNumerator / denominator;
        double segmentParameter = segmentNumerator / denominator;
        if (denominator == 0d && segmentNumerator == 0d)
        {
            return null;
        }
        if (denominator == 0d && segmentNumerator != 0d)
        {
            return null;
        }
        if (denominator != 0d && segmentParameter >= 0d && segmentParameter <= 1d)
        {
            return rayParameter;
        }
        return null;
    }

    /// <summary>
    /// Projects point onto the segment's line and clamps the parameter to [0,1]. Example: segment
    /// (0,0)-(4,0) with point (5,3) gives t = 20 / 16 = 1.25, clamped to 1, so (4,0). A zero-length
    /// segment gives 0/0 = NaN, which Math.Max and Math.Min pass through.
    /// </summary>
    public static Vector2F ClosestPointOnSegment(Vector2F start, Vector2F end, Vector2F point)
    {
        Vector2F direction = end - start;
        float t = Vector2F.Dot(point - start, direction) / Vector2F.Dot(direction, direction);
        t = Math.Max(t, 0f);
        t = Math.Min(t, 1f);
        return start + direction * t;
    }

    /// <summary>
    /// Double counterpart with the same clamping and the same NaN case for a zero-length segment.
    /// </summary>
    public static DoublePoint ClosestPointOnSegment(DoublePoint start, DoublePoint end, DoublePoint point)
    {
        DoublePoint direction = end - start;
        double t = DoublePoint.Dot(point - start, direction) / DoublePoint.Dot(direction, direction);
        t = Math.Max(t, 0d);
        t = Math.Min(t, 1d);
        return start + direction * t;
    }

    /// <summary>
    /// Distance from point to its clamped closest point, not to the infinite line as
    /// PointLineDistance gives.
    /// </summary>
    public static float DistanceToSegment(Vector2F start, Vector2F end, Vector2F point)
    {
        return (ClosestPointOnSegment(start, end, point) - point).LengthFast();
    }

    public static double DistanceToSegment(DoublePoint start, DoublePoint end, DoublePoint point)
    {
        return (ClosestPointOnSegment(start, end, point) - point).Length();
    }

    /// <summary>
    /// Same projection as ClosestPointOnSegment, with the dot products passed by ref and
    /// MathUtil.Clamp doing the [0,1] clamp.
    /// </summary>
    public static float DistanceToSegmentByRef(ref Vector2F start, ref Vector2F end, ref Vector2F point)
    {
        float t;
        Vector2F direction = end - start;
        Vector2F toPoint = point - start;
        float projection;
        Vector2F.Dot(ref toPoint, ref direction, out projection);
        float lengthSquared;
        Vector2F.Dot(ref direction, ref direction, out lengthSquared);
        t = projection / lengthSquared;
        t = MathUtil.Clamp(t, 0f, 1f);
        return (start + direction * t - point).Length();
    }

    /// <summary>
    /// Walks the closed polygon's edges in order and returns the first edge that intersects the ray
    /// span, not the nearest. Only XY of ray.Start and ray.End are used. Collinear overlaps leave
    /// hit.Intersects false in IntersectSegments and so are skipped. With no hit, or an empty
    /// polygon, Vector2F.Zero comes back; that cannot be told apart from a real hit at the origin.
    /// </summary>
    public static Vector2F FindRayPolygonHit(ref Span2 ray, Vector2F[] polygon)
    {
        int index;
        TriangleHit hit;
        int next;
        Vector2F rayStart = ray.Start.Xy();
        Vector2F rayEnd = ray.End.Xy();
        for (index = 0; index < polygon.Length; index++)
        {
            next = (index + 1) % polygon.Length;
            hit = IntersectSegments(ref polygon[index], ref polygon[next], ref rayStart, ref rayEnd);
            if (hit.Intersects)
            {
                return hit.Point;
            }
        }
        return Vector2F.Zero;
    }

    /// <summary>
    /// Inclusive range check along X, or along Y when the segment is vertical. It only tells
    /// whether a point lies on the segment when that point is already known to be collinear with
    /// it, which is how IntersectSegments uses it.
    /// </summary>
    private static bool IsBetween(ref Vector2F start, ref Vector2F end, ref Vector2F point)
    {
        if (start.X == end.X)
        {
            if (start.Y <= point.Y && point.Y <= end.Y) return true;
            if (end.Y <= point.Y && point.Y <= start.Y) return true;
            return false;
        }
        if (start.X <= point.X && point.X <= end.X) return true;
        if (end.X <= point.X && point.X <= start.X) return true;
        return false;
    }

    /// <summary>
    /// Intersects segments A and B, filling parameters, endpoint flags and the point. Example: A
    /// (0,0)-(2,0) and B (1,-1)-(1,1) give denominator -4 and both numerators -2. So ParameterA =
    /// ParameterB = 0.5 and the hit is (1,0). For collinear overlaps Point and Collinear are set,
    /// but Intersects stays false.
    /// </summary>
    public static TriangleHit IntersectSegments(ref Vector2F startA, ref Vector2F endA, ref Vector2F startB, ref Vector2F endB)
    {
        TriangleHit hit = default(TriangleHit);
        // Equals the cross product of the two direction vectors, up to sign; near zero means the
        // segments are parallel.
        double denominator = startA.X * (endB.Y - startB.Y) + endA.X * (startB.Y - endB.Y) + endB.X * (endA.Y - startA.Y) + startB.X * (startA.Y - endA.Y);
        if (MathUtil.IsNearZero(denominator))
        {
            // Tests whether startB lies on A's line; if not, the parallel segments cannot meet.
            if (MathUtil.IsNearZero((endA.X - startA.X) * (startB.Y - startA.Y) - (startB.X - startA.X) * (endA.Y - startA.Y)))
            {
                // The first endpoint found inside the other segment is reported, in the order
                // startB, endB, startA, endA; the overlap's other end is not returned.
                if (IsBetween(ref startA, ref endA, ref startB))
                {
                    hit.AtStartB = true;
                    hit.Collinear = true;
                    hit.Point = startB;
                    return hit;
                }
                if (IsBetween(ref startA, ref endA, ref endB))
                {
                    hit.AtEndB = true;
                    hit.Point = endB;
                    hit.Collinear = true;
                    return hit;
                }
                if (IsBetween(ref startB, ref endB, ref startA))
                {
                    hit.AtStartA = true;
                    hit.Point = startA;
                    hit.Collinear = true;
                    return hit;
                }
                if (IsBetween(ref startB, ref endB, ref endA))
                {
                    hit.AtEndA = true;
                    hit.Point = endA;
                    hit.Collinear = true;
                    return hit;
                }
                hit.Intersects = false;
                return hit;
            }
            hit.Intersects = false;
            return hit;
        }
        double numeratorA = startA.X * (endB.Y - startB.Y) + startB.X * (startA.Y - endB.Y) + endB.X * (startB.Y - startA.Y);
        // ParameterA is stored before the range test, so callers see it even when there is no
        // intersection.
        hit.ParameterA = (float)(numeratorA / denominator);
        // A numerator near 0 puts the hit at t = 0 (startA); one near the denominator puts it at t
        // = 1 (endA).
        if (MathUtil.IsNearZero(numeratorA))
        {
            hit.AtStartA = true;
        }
        else if (MathUtil.NearlyEqual(numeratorA, denominator))
        {
            hit.AtEndA = true;
        }
        // Same construction for B; ParameterB is also stored whatever the outcome.
        double numeratorB = -1f * (startA.X * (startB.Y - endA.Y) + endA.X * (startA.Y - startB.Y) + startB.X * (endA.Y - startA.Y));
        hit.ParameterB = (float)(numeratorB / denominator);
        if (MathUtil.IsNearZero(numeratorB))
        {
            hit.AtStartB = true;
        }
        else if (MathUtil.NearlyEqual(numeratorB, denominator))
        {
            hit.AtEndB = true;
        }
        if (MathUtil.IsBetweenZeroAndOne(hit.ParameterA) && MathUtil.IsBetweenZeroAndOne(hit.ParameterB))
        {
            hit.Intersects = true;
            // When both segments meet at shared endpoints the exact endpoint is returned instead
            // of an interpolated one, so rounding cannot move it.
            if (hit.AtStartA && hit.AtStartB)
            {
                hit.Point = startA;
            }
            else if (hit.AtStartA && hit.AtEndB)
            {
                hit.Point = startA;
            }
            else if (hit.AtEndA && hit.AtStartB)
            {
                hit.Point = endA;
            }
            else if (hit.AtEndA && hit.AtEndB)
            {
                hit.Point = endA;
            }
            else
            {
                // General case: the point along A at ParameterA.
                hit.Point = startA + (float)hit.ParameterA * (endA - startA);
            }
        }
        else
        {
            hit.Intersects = false;
        }
        return hit;
    }

    /// <summary>
    /// Strict sign of the cross product (end - start) × (point - start): positive means left in a
    /// y-up frame. Example: start (0,0), end (1,0), point (0,1) gives 1·1 - 0·0 = 1, so true.
    /// Collinear points are never left.
    /// </summary>
    public static bool IsLeftOf(DoublePoint start, DoublePoint end, DoublePoint point)
    {
        return (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X) > 0d;
    }

    public static bool IsLeftOf(ref DoublePoint start, ref DoublePoint end, ref DoublePoint point)
    {
        return (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X) > 0d;
    }

    public static bool IsLeftOf(Vector2F start, Vector2F end, Vector2F point)
    {
        return (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X) > 0f;
    }

    public static bool IsLeftOf(ref Vector2F start, ref Vector2F end, ref Vector2F point)
    {
        return (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X) > 0f;
    }

    /// <summary>
    /// Strictly negative cross product; collinear points are neither left nor right.
    /// </summary>
    public static bool IsRightOf(DoublePoint start, DoublePoint end, DoublePoint point)
    {
        return (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X) < 0d;
    }

    public static bool IsRightOf(Vector2F start, Vector2F end, Vector2F point)
    {
        return (end.X - start.X) * (point.Y - start.Y) - (end.Y - start.Y) * (point.X - start.X) < 0f;
    }

    /// <summary>
    /// Moves the point to the origin and counts edge crossings on the positive and the negative X
    /// axis separately. An edge endpoint equal to the point gives 'v'. Differing parities of the
    /// two counts mean the point lies on an edge, 'e'. Otherwise an odd count gives 'i' and an even
    /// one 'o'. Segment order does not matter; colour and layer do not affect the result.
    /// </summary>
    public static char ClassifyPointInPolygon(List<Segment> segments, DoublePoint point)
    {
        List<Segment> shifted = new List<Segment>();
        for (int i = 0; i < segments.Count; i++)
        {
            // The copies get a fixed colour and keep their layer; only their coordinates matter
            // below.
            shifted.Add(new Segment(segments[i].Start - point, segments[i].End - point, SkiaSharp.SKColors.Beige, segments[i].layer));
        }
        int rightCrossings = 0;
        int leftCrossings = 0;
        foreach (Segment segment in shifted)
        {
            // Exact equality only; a point a rounding error away from a vertex falls through to
            // the crossing counts.
            if (segment.Start == DoublePoint.Zero || segment.End == DoublePoint.Zero)
            {
                return 'v';
            }
            // Right ray: an endpoint with Y = 0 counts as below. Left ray: it counts as above.
            // Either flag guarantees the two Y values differ, so the division below never divides
            // by zero.
            bool rightStraddle = (segment.Start.Y > 0d) != (segment.End.Y > 0d);
            bool leftStraddle = (segment.Start.Y < 0d) != (segment.End.Y < 0d);
            if (leftStraddle | rightStraddle)
            {
                // X where the edge crosses Y = 0. Example: edge (1,-1)-(3,1) gives (1·1 - 3·(-1))
                // / 2 = 2, a right crossing.
                double crossingX = (segment.Start.X * segment.End.Y - segment.End.X * segment.Start.Y) / (segment.End.Y - segment.Start.Y);
                if (rightStraddle && crossingX > 0d)
                {
                    rightCrossings++;
                }
                if (leftStraddle && crossingX < 0d)
                {
                    leftCrossings++;
                }
            }
        }
        // A point on an edge is seen by one ray but not the other. Example: square
        // (0,0),(2,0),(2,2),(0,2) with point (1,0) gives 1 right crossing and 0 left, so 'e'.
        if (rightCrossings % 2 != leftCrossings % 2)
        {
            return 'e';
        }
        if (rightCrossings % 2 == 1)
        {
            return 'i';
        }
        return 'o';
    }

    /// <summary>
    /// Same two-ray parity test as ClassifyPointInPolygon, returning CellState and walking vertices
    /// in place, with no segment list allocated. Every vertex is the previous one exactly once, so
    /// each is checked for an exact match (OnVertex). An empty polygon throws at polygon[0].
    /// </summary>
    public static CellState ClassifyPointWinding(List<DoublePoint> polygon, DoublePoint point)
    {
        int rightCrossings = 0;
        int leftCrossings = 0;
        double previousX, previousY;
        // Primes the pair so each iteration slides current into previous and reads the next
        // vertex, wrapping to index 0 at the end.
        double currentX = polygon[0].X - point.X;
        double currentY = polygon[0].Y - point.Y;
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i == polygon.Count - 1 ? 0 : i + 1;
            previousX = currentX;
            previousY = currentY;
            currentX = polygon[next].X - point.X;
            currentY = polygon[next].Y - point.Y;
            if (previousX == 0d && previousY == 0d)
            {
                return CellState.OnVertex;
            }
            bool rightStraddle = (previousY > 0d) != (currentY > 0d);
            bool leftStraddle = (previousY < 0d) != (currentY < 0d);
            if (leftStraddle | rightStraddle)
            {
                double crossingX = (previousX * currentY - currentX * previousY) / (currentY - previousY);
                if (rightStraddle && crossingX > 0d)
                {
                    rightCrossings++;
                }
                if (leftStraddle && crossingX < 0d)
                {
                    leftCrossings++;
                }
            }
        }
        if (rightCrossings % 2 != leftCrossings % 2)
        {
            return CellState.OnEdge;
        }
        if (rightCrossings % 2 == 1)
        {
            return CellState.Inside;
        }
        return CellState.Outside;
    }

    /// <summary>
    /// Float-point version of the same test, with the coordinate differences carried as doubles.
    /// </summary>
    public static CellState ClassifyPointWinding(List<Vector2F> polygon, Vector2F point)
    {
        int rightCrossings = 0;
        int leftCrossings = 0;
        double previousX, previousY;
        double currentX = polygon[0].X - point.X;
        double currentY = polygon[0].Y - point.Y;
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i == polygon.Count - 1 ? 0 : i + 1;
            previousX = currentX;
            previousY = currentY;
            currentX = polygon[next].X - point.X;
            currentY = polygon[next].Y - point.Y;
            if (previousX == 0d && previousY == 0d)
            {
                return CellState.OnVertex;
            }
            bool rightStraddle = (previousY > 0d) != (currentY > 0d);
            bool leftStraddle = (previousY < 0d) != (currentY < 0d);
            if (leftStraddle | rightStraddle)
            {
                double crossingX = (previousX * currentY - currentX * previousY) / (currentY - previousY);
                if (rightStraddle && crossingX > 0d)
                {
                    rightCrossings++;
                }
                if (leftStraddle && crossingX < 0d)
                {
                    leftCrossings++;
                }
            }
        }
        if (rightCrossings % 2 != leftCrossings % 2)
        {
            return CellState.OnEdge;
        }
        if (rightCrossings % 2 == 1)
        {
            return CellState.Inside;
        }
        return CellState.Outside;
    }

    /// <summary>
    /// Same test, writing through ref instead of returning. result is set to Unknown before
    /// anything else, so it is already Unknown if polygon[0] throws on an empty array.
    /// </summary>
    public static void ClassifyPointWinding(ref CellState result, Vector2F[] polygon, ref Vector2F point)
    {
        result = CellState.Unknown;
        int rightCrossings = 0;
        int leftCrossings = 0;
        double previousY;
        double currentX = polygon[0].X - point.X;
        double currentY = polygon[0].Y - point.Y;
        for (int i = 0; i < polygon.Length; i++)
        {
            int next = (i + 1) % polygon.Length;
            double previousX = currentX;
            previousY = currentY;
            currentX = polygon[next].X - point.X;
            currentY = polygon[next].Y - point.Y;
            if (previousX == 0d && previousY == 0d)
            {
                result = CellState.OnVertex;
                return;
            }
            bool rightStraddle = (previousY > 0d) != (currentY > 0d);
            bool leftStraddle = (previousY < 0d) != (currentY < 0d);
            if (leftStraddle | rightStraddle)
            {
                double crossingX = (previousX * currentY - currentX * previousY) / (currentY - previousY);
                if (rightStraddle && crossingX > 0d)
                {
                    rightCrossings++;
                }
                if (leftStraddle && crossingX < 0d)
                {
                    leftCrossings++;
                }
            }
        }
        if (rightCrossings % 2 != leftCrossings % 2)
        {
            result = CellState.OnEdge;
            return;
        }
        if (rightCrossings % 2 == 1)
        {
            result = CellState.Inside;
            return;
        }
        result = CellState.Outside;
    }

    /// <summary>
    /// A vertex of first that is also a vertex of second decides nothing, and one classified as
    /// inside, on an edge or on a vertex counts as overlap. FirstInsideSecond therefore needs every
    /// vertex of first inside, on the boundary of second or shared with it (identical outlines give it).
    /// An empty first.Points returns FirstInsideSecond.
    /// </summary>
    public static ShapeRelation ClassifyShapeRelation(Chunk first, Chunk second, bool option)
    {
        // firstInside starts true and turns false at the first vertex found outside second;
        // firstOverlaps records any vertex inside, on an edge or on a vertex of second.
        bool firstInside = true;
        bool firstOverlaps = false;
        foreach (DoublePoint point in first.Points)
        {
            if (second.HasVertex(point))
            {
                continue;
            }
            else
            {
                if (ClassifyPointWinding(second.Points, point) != CellState.Outside)
                {
                    firstOverlaps = true;
                    if (firstInside)
                    {
                        continue;
                    }
                    // Stops early only when an overlapping vertex comes after an outside one,
                    // since both flags are then final; an outside vertex after an overlap does not
                    // stop the loop.
                    break;
                }
                firstInside = false;
            }
        }
        if (firstInside)
        {
            return ShapeRelation.FirstInsideSecond;
        }
        // The reverse pass runs only when first is not inside second, and it follows the same
        // rules with the roles swapped.
        bool secondInside = true;
        bool secondOverlaps = false;
        foreach (DoublePoint point in second.Points)
        {
            if (first.HasVertex(point))
            {
                continue;
            }
            else
            {
                if (ClassifyPointWinding(first.Points, point) != CellState.Outside)
                {
                    secondOverlaps = true;
                    if (secondInside)
                    {
                        continue;
                    }
                    break;
                }
                secondInside = false;
            }
        }
        if (secondInside)
        {
            return ShapeRelation.SecondInsideFirst;
        }
        // Vertex containment decides the remaining cases. Vertices of first in second alone give
        // FirstOverlapsSecond, and the reverse gives SecondOverlapsFirst. Both give Intersecting,
        // and neither gives None even if edges cross between vertices.
        if (firstOverlaps && !secondOverlaps)
        {
            return ShapeRelation.FirstOverlapsSecond;
        }
        if (secondOverlaps && !firstOverlaps)
        {
            return ShapeRelation.SecondOverlapsFirst;
        }
        if (secondOverlaps & firstOverlaps)
        {
            return ShapeRelation.Intersecting;
        }
        return ShapeRelation.None;
    }

    /// <summary>
    /// Converts the closed float polygon to double segments, including the closing edge from the
    /// last vertex to the first, and delegates to the segment classifier.
    /// </summary>
    public static char ClassifyPointInPolygon(List<Vector2F> polygon, Vector2F point)
    {
        List<Segment> segments = new List<Segment>();
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i + 1;
            if (i == polygon.Count - 1)
            {
                next = 0;
            }
            segments.Add(new Segment(new DoublePoint((double)polygon[i].X, (double)polygon[i].Y), new DoublePoint((double)polygon[next].X, (double)polygon[next].Y), SkiaSharp.SKColors.Beige, 0));
        }
        return ClassifyPointInPolygon(segments, new DoublePoint((double)point.X, (double)point.Y));
    }

    /// <summary>
    /// Same conversion for double polygons; it copies the points into a new segment list on every
    /// call.
    /// </summary>
    public static char ClassifyPointInPolygon(List<DoublePoint> polygon, DoublePoint point)
    {
        List<Segment> segments = new List<Segment>();
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i + 1;
            if (i == polygon.Count - 1)
            {
                next = 0;
            }
            segments.Add(new Segment(new DoublePoint(polygon[i].X, polygon[i].Y), new DoublePoint(polygon[next].X, polygon[next].Y), SkiaSharp.SKColors.Beige, 0));
        }
        return ClassifyPointInPolygon(segments, new DoublePoint(point.X, point.Y));
    }

    /// <summary>
    /// Sign of the shoelace sum: true only for a positive sum, counter-clockwise in a y-up frame.
    /// Degenerate, collinear, one-point and empty lists give 0 and return false.
    /// </summary>
    public static bool IsCounterClockwise(List<Vector2F> points)
    {
        double sum = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            int next = i + 1;
            if (i == points.Count - 1)
            {
                next = 0;
            }
            sum += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }
        if (sum > 0d)
        {
            return true;
        }
        return false;
    }

    public static bool IsCounterClockwise(List<DoublePoint> points)
    {
        double sum = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            int next = i + 1;
            if (i == points.Count - 1)
            {
                next = 0;
            }
            sum += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }
        if (sum > 0d)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rotates a start vector (radius, 0) by 360/count degrees before each point is added. The
    /// first point therefore sits one step in, and the last lands back at angle 0. Example: count 4
    /// gives 90°, 180°, 270°, 360°. counterClockwise only flips the sign of the step. Rounding
    /// builds up over the repeated transforms.
    /// </summary>
    public static List<Vector2F> GenerateCirclePoints(Vector2F center, float radius, int count, bool counterClockwise)
    {
        List<Vector2F> points = new List<Vector2F>();
        Vector33 current = new Vector33(radius, 0f, 0f);
        float direction = 1f;
        if (!counterClockwise)
        {
            direction = -1f;
        }
        // Degrees are converted to radians with a float π, so the step is computed in single
        // precision.
        Matrix42 rotation = Matrix42.CreateRotationZ(direction * 360f / count * 3.1415927f / 180f);
        for (int i = 0; i < count; i++)
        {
            current = Vector33.Transform(current, rotation);
            points.Add(current.Xy() + center);
        }
        return points;
    }

    /// <summary>
    /// Computes each point directly from cos and sin, with no build-up of error, starting at angle
    /// 0 and turning counter-clockwise in a y-up frame. Example: count 4 gives offsets (r,0),
    /// (0,r), (-r,0), (0,-r). A negative count throws when the array is created; count 0 returns an
    /// empty array.
    /// </summary>
    public static Vector2F[] GenerateCircleArray(Vector2F center, float radius, int count, bool counterClockwise)
    {
        Vector2F[] points = new Vector2F[count];
        float step = 6.2831855f / count;
        float angle = 0f;
        for (int i = 0; i < count; i++)
        {
            points[i].X = center.X + radius * (float)Math.Cos(angle);
            points[i].Y = center.Y + radius * (float)Math.Sin(angle);
            angle += step;
        }
        if (!counterClockwise)
        {
            // Reversing gives clockwise order, but it moves the angle-0 point to the end: (0,-r),
            // (-r,0), (0,r), (r,0) for count 4.
            Array.Reverse(points);
        }
        return points;
    }

    /// <summary>
    /// Double output version of the rotating generator; the step angle is still formed in float
    /// before DoubleRotation gets it.
    /// </summary>
    public static List<DoublePoint> GenerateCirclePoints(DoublePoint center, float radius, int count, bool counterClockwise)
    {
        List<DoublePoint> points = new List<DoublePoint>();
        Point3D2 current = new Point3D2((double)radius, 0d, 0d);
        float direction = 1f;
        if (!counterClockwise)
        {
            direction = -1f;
        }
        DoubleRotation rotation = DoubleRotation.CreateRotationZ((double)(direction * 360f / count * 3.1415927f / 180f));
        for (int i = 0; i < count; i++)
        {
            current = Point3D2.Transform(current, rotation);
            points.Add(current.Xy() + center);
        }
        return points;
    }

    /// <summary>
    /// Rotates the points by angle, takes the axis-aligned min and max in that frame, and pads them
    /// by margin. The four corners are then rotated back by -angle. Corners run (min,min),
    /// (max,min), (max,max), (min,max). With angle 0 no rotation is done, so the box is plain
    /// axis-aligned.
    /// </summary>
    public static Bounds2 ComputeOrientedBoundingBox(List<DoublePoint> points, double angle, double margin)
    {
        DoublePoint max = new DoublePoint(double.MinValue, double.MinValue), min = new DoublePoint(double.MaxValue, double.MaxValue);
        if (angle != 0)
        {
            foreach (DoublePoint point in points)
            {
                DoublePoint rotated = ListUtil.Rotate(point, angle);
                max = ListUtil.Max(rotated, max);
                min = ListUtil.Min(rotated, min);
            }
        }
        else
        {
            foreach (DoublePoint point in points)
            {
                max = ListUtil.Max(point, max); min = ListUtil.Min(point, min);
            }
        }
        min -= new DoublePoint(margin, margin);
        max += new DoublePoint(margin, margin);
        DoublePoint corner1 = new DoublePoint(min.X, min.Y);
        DoublePoint corner2 = new DoublePoint(max.X, min.Y);
        DoublePoint corner3 = new DoublePoint(max.X, max.Y);
        DoublePoint corner4 = new DoublePoint(min.X, max.Y);
        if (angle != 0)
        {
            return new Bounds2(ListUtil.Rotate(corner1, -angle), ListUtil.Rotate(corner2, -angle), ListUtil.Rotate(corner3, -angle), ListUtil.Rotate(corner4, -angle));
        }
        return new Bounds2(corner1, corner2, corner3, corner4);
    }

    /// <summary>
    /// Passes each point through ListUtil.Rotate with value into a new list of the same capacity.
    /// </summary>
    public static List<DoublePoint> ScalePoints(List<DoublePoint> points, double value)
    {
        List<DoublePoint> result = new List<DoublePoint>(points.Count);
        foreach (DoublePoint point in points)
        {
            result.Add(ListUtil.Rotate(point, value));
        }
        return result;
    }

    /// <summary>
    /// Same mapping for Clipper integer points.
    /// </summary>
    public static List<ClipperLib.IntPoint> ScalePoints(List<ClipperLib.IntPoint> points, double value)
    {
        List<ClipperLib.IntPoint> result = new List<ClipperLib.IntPoint>(points.Count);
        foreach (ClipperLib.IntPoint point in points)
        {
            result.Add(ListUtil.Rotate(point, value));
        }
        return result;
    }

    /// <summary>
    /// Axis-aligned bounds grown by margin on every side; an empty list leaves them inverted at the
    /// extreme double values.
    /// </summary>
    public static RangeBounds ComputeBounds(List<DoublePoint> points, double margin)
    {
        DoublePoint max = new DoublePoint(double.MinValue, double.MinValue), min = new DoublePoint(double.MaxValue, double.MaxValue);
        foreach (DoublePoint point in points)
        {
            max = ListUtil.Max(point, max);
            min = ListUtil.Min(point, min);
        }
        min -= new DoublePoint(margin, margin); max += new DoublePoint(margin, margin); return new RangeBounds(min, max);
    }

    /// <summary>
    /// Float counterpart returning BoundingBox3, with the same margin and empty-list behaviour.
    /// </summary>
    public static BoundingBox3 ComputeBounds(List<Vector2F> points, float margin)
    {
        Vector2F max = new Vector2F(float.MinValue, float.MinValue), min = new Vector2F(float.MaxValue, float.MaxValue);
        foreach (Vector2F point in points)
        {
            max = Vector2F.Max(point, max);
            min = Vector2F.Min(point, min);
        }
        min -= new Vector2F(margin, margin); max += new Vector2F(margin, margin); return new BoundingBox3(min, max);
    }

    /// <summary>
    /// Piecewise linear lookup in points sorted by ascending X. X before the first point or after
    /// the last clamps to the end Y values. Example: (0,0),(2,4) at x = 0.5 gives (1.5/2)·0 +
    /// (0.5/2)·4 = 1. An empty list returns 0.
    /// </summary>
    public static double InterpolateY(List<DoublePoint> points, double x)
    {
        if (points.Count == 0) return 0; if (points.Count == 1) return points[0].Y; if (x <= points[0].X) return points[0].Y; if (x >= points[points.Count - 1].X) return points[points.Count - 1].Y;
        for (int i = 0; i < points.Count - 1; i++)
        {
            int next = i + 1;
            // With ascending X a zero-width pair is never reached: the pair before it, or the
            // early return for points[0], matches the same x first. The final return 0 is reached
            // only when no pair brackets x, such as unsorted input or a NaN x.
            if (x >= points[i].X && x <= points[next].X)
            {
                double x0 = points[i].X, x1 = points[next].X;
                double y0 = points[i].Y, y1 = points[next].Y;
                double width = x1 - x0;
                return ((x1 - x) / width) * y0 + ((x - x0) / width) * y1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Empties pairs, grouping them into chains. Each chain begins with the first remaining pair
    /// and grows only from its Second end. A linked pair is flipped when needed, so its First
    /// equals the previous Second. Pairs linked only to the starting pair's First end start new
    /// chains later. Example: (1,2),(3,2),(3,4) becomes [(1,2),(2,3),(3,4)].
    /// </summary>
    public static List<List<IndexPair>> BuildChains(List<IndexPair> pairs)
    {
        IndexPair next;
        List<IndexPair> chain;
        List<List<IndexPair>> chains = new List<List<IndexPair>>();
        while (pairs.Count > 0)
        {
            chain = new List<IndexPair>();
            IndexPair currentEdge = pairs.First();
            // The lambda captures the currentEdge variable itself, so the reassignment at the end
            // of each step changes which pairs it matches.
            Func<IndexPair, bool> connectsToCurrent = edge => edge.First == currentEdge.Second || edge.Second == currentEdge.Second;
            chain.Add(currentEdge);
            pairs.Remove(currentEdge);
            bool searching = true;
            while (searching)
            {
                if (pairs.Where(connectsToCurrent).Count() > 0)
                {
                    next = pairs.Where(connectsToCurrent).First();
                    // Remove drops the first element equal to next.
                    pairs.Remove(next);
                    if (next.Second == currentEdge.Second) next = new IndexPair(next.Second, next.First);
                    chain.Add(next);
                    currentEdge = next;
                }
                else
                {
                    searching = false;
                    chains.Add(chain);
                }
            }
        }
        return chains;
    }

    /// <summary>
    /// Consumes edges into closed loops, following directed edges whose First equals the previous
    /// Second without flipping them. A closed loop is reversed before it is stored. Example:
    /// (1,2),(2,3),(3,1) closes and is stored as [(3,1),(2,3),(1,2)]. A chain that cannot continue
    /// is discarded along with its edges, as is an open chain left when edges run out.
    /// </summary>
    public static void AssembleLoops(List<IndexPair> edges, List<List<IndexPair>> loops)
    {
        List<IndexPair> currentChain = new List<IndexPair>();
        // Captures the currentChain variable, so it follows the new list assigned after each
        // closed loop; it is only called when the chain is not empty.
        Func<IndexPair, bool> continuesChain = edge => edge.First == currentChain.Last().Second;
        while (edges.Count > 0)
        {
            if (currentChain.Count == 0)
            {
                IndexPair first = edges[0];
                currentChain.Add(first);
                edges.RemoveAt(0);
            }
            else
            {
                IndexPair next = edges.FirstOrDefault(continuesChain);
                // FirstOrDefault returns default when nothing continues the chain, and that is
                // detected as First and Second both 0. A real edge (0,0) looks the same.
                if (next.First == 0 && next.Second == 0)
                {
                    currentChain.Clear();
                }
                else
                {
                    currentChain.Add(next);
                    edges.Remove(next);
                    // The loop is closed when the last edge returns to the first edge's start.
                    if (currentChain.Last().Second == currentChain.First().First)
                    {
                        currentChain.Reverse();
                        loops.Add(currentChain);
                        currentChain = new List<IndexPair>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns CurveOffsetUnionAccuracy into the integer factor used for all Clipper conversions: 1 /
    /// (accuracy / 1000), truncated. Example: accuracy 1 gives 1000, accuracy 0.5 gives 2000. The
    /// setting is read on every call.
    /// </summary>
    public static int GetPrecisionScale()
    {
        return (int)(1.0f / (SceneState.GetSettings().CurveOffsetUnionAccuracy / 1000.0f));
    }

    /// <summary>
    /// Sums Clipper's signed areas, so paths of opposite orientation (holes) reduce the total; the
    /// value is in scaled units squared.
    /// </summary>
    public static double ComputeTotalArea(List<List<ClipperLib.IntPoint>> paths)
    {
        double area = 0;
        foreach (List<ClipperLib.IntPoint> path in paths)
        {
            area += ClipperLib.Clipper.Area(path);
        }
        return area;
    }

    /// <summary>
    /// Subtracts the union of clips from the subjects, both treated as closed with non-zero
    /// filling. CleanPolygons then removes vertices closer than 1.415 scaled units and
    /// near-collinear ones.
    /// </summary>
    public static List<List<ClipperLib.IntPoint>> SubtractPaths(List<List<ClipperLib.IntPoint>> subjects, List<List<ClipperLib.IntPoint>> clips)
    {
        ClipperLib.Clipper clipper = new ClipperLib.Clipper();
        clipper.AddPaths(subjects, ClipperLib.PolyType.ptSubject, true);
        foreach (List<ClipperLib.IntPoint> clip in clips)
        {
            clipper.AddPath(clip, ClipperLib.PolyType.ptClip, true);
        }
        List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
        clipper.Execute(ClipperLib.ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
        return ClipperLib.Clipper.CleanPolygons(solution, 1.415);
    }

    /// <summary>
    /// Merges closed paths into their non-zero union.
    /// </summary>
    public static List<List<ClipperLib.IntPoint>> UnionPaths(List<List<ClipperLib.IntPoint>> paths)
    {
        List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
        ClipperLib.Clipper clipper = new ClipperLib.Clipper();
        clipper.AddPaths(paths, ClipperLib.PolyType.ptSubject, true);
        clipper.Execute(ClipperLib.ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
        return solution;
    }

    /// <summary>
    /// Union with positive filling, so a region is kept only where the winding count is above zero;
    /// a path of opposite orientation does not fill on its own.
    /// </summary>
    public static List<List<ClipperLib.IntPoint>> UnionPathsEvenOdd(List<List<ClipperLib.IntPoint>> paths)
    {
        List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
        ClipperLib.Clipper clipper = new ClipperLib.Clipper();
        clipper.AddPaths(paths, ClipperLib.PolyType.ptSubject, true);
        clipper.Execute(ClipperLib.ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftPositive, ClipperLib.PolyFillType.pftPositive);
        return solution;
    }

    /// <summary>
    /// Offsets closed Clipper paths. distance is in model units and is multiplied by the precision
    /// scale, since the paths are already scaled. The miter limit is clamped to 1–25 and the arc
    /// tolerance is 0.25. The join type is cast straight from the CurveOffsetType setting. Cleaning
    /// is optional, with the same 1.415 threshold as SubtractPaths.
    /// </summary>
    public static List<List<ClipperLib.IntPoint>> OffsetPaths(List<List<ClipperLib.IntPoint>> paths, double distance, bool clean)
    {
        int scale = GetPrecisionScale();
        ClipperLib.ClipperOffset clipperOffset = new ClipperLib.ClipperOffset((double)MathUtil.Clamp(SceneState.GetSettings().CurveOffsetMiterLimit, 1f, 25f), 0.25);
        ClipperLib.JoinType joinType = (ClipperLib.JoinType)SceneState.GetSettings().CurveOffsetType;
        clipperOffset.AddPaths(paths, joinType, ClipperLib.EndType.etClosedPolygon);
        List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
        clipperOffset.Execute(ref solution, distance * scale);
        if (clean)
        {
            return ClipperLib.Clipper.CleanPolygons(solution, 1.415);
        }
        return solution;
    }

    /// <summary>
    /// Offsets one polygon and returns only the output path with the most vertices, which need not
    /// be the largest in area. Other pieces are dropped, and an offset that removes everything
    /// gives an empty list.
    /// </summary>
    public static List<Vector2F> OffsetPolygon(List<Vector2F> polygon, float distance)
    {
        List<List<ClipperLib.IntPoint>> offsetPaths = OffsetPaths(new List<List<ClipperLib.IntPoint>>() { ToIntPoints(polygon) }, distance, true);
        if (offsetPaths.Count > 0)
        {
            return ToFloatPoints(offsetPaths.OrderByDescending(path => path.Count).First());
        }
        else
        {
            return new List<Vector2F>();
        }
    }

    /// <summary>
    /// Offsets the points as an open polyline with butt ends and miter joins, whatever the settings
    /// say, so the result is an outline around the line. As in OffsetPolygon, only the piece with
    /// the most vertices is returned, after cleaning.
    /// </summary>
    public static List<Vector2F> OffsetPolygonRound(List<Vector2F> polygon, double distance, bool option)
    {
        List<List<ClipperLib.IntPoint>> input = new List<List<ClipperLib.IntPoint>>();
        input.Add(ToIntPoints(polygon));
        List<List<ClipperLib.IntPoint>> cleaned;
        int scale = GetPrecisionScale();
        ClipperLib.ClipperOffset clipperOffset = new ClipperLib.ClipperOffset((double)MathUtil.Clamp(SceneState.GetSettings().CurveOffsetMiterLimit, 1f, 25f), 0.25);
        ClipperLib.JoinType joinType = ClipperLib.JoinType.jtMiter;
        clipperOffset.AddPaths(input, joinType, ClipperLib.EndType.etOpenButt);
        List<List<ClipperLib.IntPoint>> solution = new List<List<ClipperLib.IntPoint>>();
        clipperOffset.Execute(ref solution, distance * scale);
        cleaned = ClipperLib.Clipper.CleanPolygons(solution, 1.415);
        if (cleaned.Count > 0)
        {
            return ToFloatPoints(cleaned.OrderByDescending(path => path.Count).First());
        }
        else
        {
            return new List<Vector2F>();
        }
    }

    /// <summary>
    /// Maps the CurveOffsetType setting onto FClipper2 joins: square and round map directly, and
    /// any other value, miter included, becomes Miter.
    /// </summary>
    public static FClipper2.JoinType GetJoinType()
    {
        ClipperLib.JoinType joinType = (ClipperLib.JoinType)SceneState.GetSettings().CurveOffsetType;
        if (joinType == ClipperLib.JoinType.jtSquare)
        {
            return FClipper2.JoinType.Square;
        }
        if (joinType == ClipperLib.JoinType.jtRound)
        {
            return FClipper2.JoinType.Round;
        }
        return FClipper2.JoinType.Miter;
    }

    /// <summary>
    /// Multiplies each coordinate by the precision scale before it becomes an integer point.
    /// Example: scale 1000 turns (1.2345, -2) into (1234.5, -2000) ahead of the IntPoint
    /// conversion.
    /// </summary>
    public static List<ClipperLib.IntPoint> ToIntPoints(List<DoublePoint> points)
    {
        int scale = GetPrecisionScale();
        List<ClipperLib.IntPoint> result = new List<ClipperLib.IntPoint>();
        foreach (DoublePoint point in points)
        {
            result.Add(new ClipperLib.IntPoint(point.X * scale, point.Y * scale));
        }
        return result;
    }

    /// <summary>
    /// Empty paths are skipped, so output indices may not match input indices.
    /// </summary>
    public static List<List<ClipperLib.IntPoint>> ToIntPathList(List<List<DoublePoint>> paths)
    {
        List<List<ClipperLib.IntPoint>> result = new List<List<ClipperLib.IntPoint>>();
        foreach (List<DoublePoint> path in paths)
        {
            if (path.Count > 0)
                result.Add(ToIntPoints(path));
        }
        return result;
    }

    public static List<ClipperLib.IntPoint> ToIntPoints(List<Vector2F> points)
    {
        int scale = GetPrecisionScale();
        List<ClipperLib.IntPoint> result = new List<ClipperLib.IntPoint>();
        foreach (Vector2F point in points)
        {
            result.Add(new ClipperLib.IntPoint((double)(point.X * scale), (double)(point.Y * scale)));
        }
        return result;
    }

    public static List<List<ClipperLib.IntPoint>> ToIntPathList(List<List<Vector2F>> paths)
    {
        List<List<ClipperLib.IntPoint>> result = new List<List<ClipperLib.IntPoint>>();
        foreach (List<Vector2F> path in paths)
        {
            if (path.Count > 0)
                result.Add(ToIntPoints(path));
        }
        return result;
    }

    /// <summary>
    /// Divides by the precision scale; X and Y go through float first, so the result has single
    /// precision even though DoublePoint is filled.
    /// </summary>
    public static List<DoublePoint> ToDoublePoints(List<ClipperLib.IntPoint> points)
    {
        int scale = GetPrecisionScale();
        List<DoublePoint> result = new List<DoublePoint>();
        foreach (ClipperLib.IntPoint point in points)
        {
            result.Add(new DoublePoint((float)point.X / scale, (float)point.Y / scale));
        }
        return result;
    }

    /// <summary>
    /// Empty paths are skipped here too.
    /// </summary>
    public static List<List<DoublePoint>> ToDoublePaths(List<List<ClipperLib.IntPoint>> paths)
    {
        List<List<DoublePoint>> result = new List<List<DoublePoint>>();
        foreach (List<ClipperLib.IntPoint> path in paths)
        {
            if (path.Count > 0)
                result.Add(ToDoublePoints(path));
        }
        return result;
    }

    /// <summary>
    /// Inverse of ToIntPoints for float points, with the scale read again; a changed setting in
    /// between resizes the result.
    /// </summary>
    public static List<Vector2F> ToFloatPoints(List<ClipperLib.IntPoint> points)
    {
        int scale = GetPrecisionScale();
        List<Vector2F> result = new List<Vector2F>();
        foreach (ClipperLib.IntPoint point in points)
        {
            result.Add(new Vector2F((float)point.X / scale, (float)point.Y / scale));
        }
        return result;
    }

    public static List<List<Vector2F>> ToFloatPaths(List<List<ClipperLib.IntPoint>> paths)
    {
        List<List<Vector2F>> result = new List<List<Vector2F>>();
        foreach (List<ClipperLib.IntPoint> path in paths)
        {
            if (path.Count > 0)
                result.Add(ToFloatPoints(path));
        }
        return result;
    }

    /// <summary>
    /// Removes the clip regions from the subjects with a Difference under positive filling. It then
    /// simplifies the closed result with a tolerance of 2.5 scaled units.
    /// </summary>
    public static FClipper2.Paths64 IntersectPaths64(FClipper2.Paths64 subjects, FClipper2.Paths64 clips)
    {
        FClipper2.Clipper64 clipper = new FClipper2.Clipper64();
        foreach (FClipper2.Path64 subject in subjects)
        {
            clipper.AddSubject(subject);
        }
        foreach (FClipper2.Path64 clip in clips)
        {
            clipper.AddClip(clip);
        }
        FClipper2.Paths64 solution = new FClipper2.Paths64();
        clipper.Execute(FClipper2.ClipType.Difference, FClipper2.FillRule.Positive, solution);
        return FClipper2.Clipper2.SimplifyPaths(solution, 2.5, true);
    }

    /// <summary>
    /// Converts the contour and cutters to scaled integer paths, and keeps the parts of the contour
    /// outside all cutters. Each remaining piece is returned as a new BoundingNode in model units.
    /// Cutters with no vertices are skipped by ToPaths64.
    /// </summary>
    public static List<BoundingNode> IntersectContours(BoundingNode contour, List<BoundingNode> cutters)
    {
        FClipper2.Paths64 clips = ToPaths64(cutters);
        FClipper2.Path64 subjectPath = ToPath64(contour.Vertices);
        FClipper2.Paths64 subjects = new FClipper2.Paths64();
        subjects.Add(subjectPath);
        FClipper2.Paths64 remaining = IntersectPaths64(subjects, clips);
        List<BoundingNode> result = new List<BoundingNode>();
        foreach (FClipper2.Path64 path in remaining)
        {
            result.Add(new BoundingNode(ToFloatArray(path)));
        }
        return result;
    }

    /// <summary>
    /// Offsets closed paths with miter joins only, ignoring the CurveOffsetType setting. distance
    /// is scaled like in OffsetPaths and the miter limit is clamped to 1–25; the result is
    /// optionally simplified with tolerance 2.5.
    /// </summary>
    public static FClipper2.Paths64 OffsetPaths64(FClipper2.Paths64 paths, double distance, bool simplify)
    {
        int scale = GetPrecisionScale();
        double miterLimit = MathUtil.Clamp(SceneState.GetSettings().CurveOffsetMiterLimit, 1f, 25f);
        FClipper2.Paths64 solution = new FClipper2.Paths64();
        FClipper2.ClipperOffset clipperOffset = new FClipper2.ClipperOffset(miterLimit, 0d, false, false);
        clipperOffset.AddPaths(paths, FClipper2.JoinType.Miter, FClipper2.EndType.Polygon);
        clipperOffset.Execute(distance * scale, solution);
        if (simplify)
        {
            return FClipper2.Clipper2.SimplifyPaths(solution, 2.5, true);
        }
        return solution;
    }

    /// <summary>
    /// Offsets one contour and returns every resulting piece, not only the largest.
    /// </summary>
    public static List<BoundingNode> OffsetContour(BoundingNode contour, double distance)
    {
        FClipper2.Path64 path = ToPath64(contour.Vertices);
        FClipper2.Paths64 input = new FClipper2.Paths64();
        input.Add(path);
        FClipper2.Paths64 offsetPaths = OffsetPaths64(input, distance, true);
        List<BoundingNode> result = new List<BoundingNode>();
        foreach (FClipper2.Path64 offsetPath in offsetPaths)
        {
            result.Add(new BoundingNode(ToFloatArray(offsetPath)));
        }
        return result;
    }

    public static FClipper2.Path64 ToPath64(List<DoublePoint> points, long z)
    {
        int scale = GetPrecisionScale();
        FClipper2.Path64 path = new FClipper2.Path64();
        foreach (DoublePoint point in points)
        {
            path.Add(new FClipper2.Point64(point.X * scale, point.Y * scale, (double)z));
        }
        return path;
    }

    /// <summary>
    /// Skips empty paths and stamps every kept path with the same z.
    /// </summary>
    public static FClipper2.Paths64 ToPaths64(List<List<DoublePoint>> paths, long z)
    {
        FClipper2.Paths64 result = new FClipper2.Paths64();
        foreach (List<DoublePoint> path in paths)
        {
            if (path.Count > 0)
                result.Add(ToPath64(path, z));
        }
        return result;
    }

    public static FClipper2.Path64 ToPath64(List<Vector2F> points)
    {
        int scale = GetPrecisionScale();
        FClipper2.Path64 path = new FClipper2.Path64();
        foreach (Vector2F point in points)
        {
            path.Add(new FClipper2.Point64((double)(point.X * scale), (double)(point.Y * scale), 0d));
        }
        return path;
    }

    public static FClipper2.Path64 ToPath64(Vector2F[] points)
    {
        int scale = GetPrecisionScale();
        FClipper2.Path64 path = new FClipper2.Path64();
        foreach (Vector2F point in points)
        {
            path.Add(new FClipper2.Point64((double)(point.X * scale), (double)(point.Y * scale), 0d));
        }
        return path;
    }

    public static FClipper2.Paths64 ToPaths64(List<List<Vector2F>> paths)
    {
        FClipper2.Paths64 result = new FClipper2.Paths64();
        foreach (List<Vector2F> path in paths)
        {
            if (path.Count > 0)
                result.Add(ToPath64(path));
        }
        return result;
    }

    /// <summary>
    /// Nodes without vertices are skipped, so the result may hold fewer paths than nodes.
    /// </summary>
    public static FClipper2.Paths64 ToPaths64(List<BoundingNode> nodes)
    {
        FClipper2.Paths64 result = new FClipper2.Paths64();
        foreach (BoundingNode node in nodes)
        {
            if (node.Vertices.Length > 0)
                result.Add(ToPath64(node.Vertices));
        }
        return result;
    }

    /// <summary>
    /// Converts back to model units and sets allUntagged false when any point has a Z above 0; the
    /// flag is reset to true on every call.
    /// </summary>
    public static List<DoublePoint> ToDoublePointsFromPath64(FClipper2.Path64 path, ref bool allUntagged)
    {
        int scale = GetPrecisionScale();
        List<DoublePoint> result = new List<DoublePoint>();
        allUntagged = true;
        foreach (FClipper2.Point64 point in path)
        {
            if (point.Z > 0)
                allUntagged = false;
            result.Add(new DoublePoint((float)point.X / scale, (float)point.Y / scale));
        }
        return result;
    }

    public static List<Vector2F> ToFloatPointsFromPath64(FClipper2.Path64 path)
    {
        int scale = GetPrecisionScale();
        List<Vector2F> result = new List<Vector2F>();
        foreach (FClipper2.Point64 point in path)
        {
            result.Add(new Vector2F((float)point.X / scale, (float)point.Y / scale));
        }
        return result;
    }

    /// <summary>
    /// Keeps the scale as a float so each long coordinate is divided in single precision.
    /// </summary>
    public static Vector2F[] ToFloatArray(FClipper2.Path64 path)
    {
        float scale = GetPrecisionScale();
        Vector2F[] result = new Vector2F[path.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i].X = path[i].X / scale; result[i].Y = path[i].Y / scale;
        }
        return result;
    }

    /// <summary>
    /// Empty paths are skipped, so indices may not match the input.
    /// </summary>
    public static List<List<Vector2F>> ToFloatPathsFromPaths64(FClipper2.Paths64 paths)
    {
        List<List<Vector2F>> result = new List<List<Vector2F>>();
        foreach (FClipper2.Path64 path in paths)
        {
            if (path.Count > 0)
                result.Add(ToFloatPointsFromPath64(path));
        }
        return result;
    }
}
