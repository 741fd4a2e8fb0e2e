/*
 * Static 2D geometry helpers over two point types, Vector2 (float) and Point2D (double), often as
 * matching overloads: side-of-line tests, distances and projections onto segments, ray and segment
 * intersection, point-in-polygon classification by crossing parity, orientation and area by the
 * shoelace sum, bounds, circles and piecewise-linear lookup. Polygon nesting builds on these.
 * OrientNestedPolygons counts containers through IsPolygonInside, which calls ClassifyPoint, which
 * builds a Segment list and counts crossings. The Clipper section converts float coordinates to
 * integer paths by multiplying by GetClipperScale, and the boolean and offset helpers work on
 * those scaled paths. Every conversion re-reads the scale from application settings, so a settings
 * change between converting to and back from integer paths mixes two scales.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClipperLib;
using SkiaSharp;

internal sealed partial class GeometryUtil
{
    /// <summary>
    /// Tests whether point is strictly inside the triangle by checking that it falls on the same
    /// side of all three directed edges. Comparing the three results, rather than requiring "left",
    /// makes the test work for either winding. A point on an edge line gets false for that edge. It
    /// therefore counts as inside a clockwise triangle, where the other two tests are also false,
    /// but outside a counterclockwise one.
    /// </summary>
    public static bool AllOnSameSide(Vector2 point, Vector2 corner1, Vector2 corner2, Vector2 corner3)
    {
        bool side1 = IsLeftOf(corner1, corner2, point);
        bool side2 = IsLeftOf(corner2, corner3, point);
        bool side3 = IsLeftOf(corner3, corner1, point);
        return side1 == side2 && side2 == side3;
    }

    /// <summary>
    /// Perpendicular distance from point to the infinite line through lineStart and lineEnd, not to
    /// the segment. The absolute cross product is the area of the spanned parallelogram, and
    /// dividing by the base length leaves its height. Example: line (0,0)–(4,0) and point (1,3)
    /// give |4·3 − 0·1| = 12, and 12 / 4 = 3. Coincident line points divide by a zero length.
    /// </summary>
    public static float PointLineDistance(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
    {
        float cross = Math.Abs(MathUtil.Cross2D(lineEnd - lineStart, point - lineStart));
        Vector2 line = lineEnd - lineStart;
        return cross / line.Length();
    }

    /// <summary>
    /// Insets each triangle vertex along its inner angle bisector, so that the new point lies
    /// exactly radius away from both edges meeting there. At most one edge shift is applied, with
    /// the flags checked in the order 01, 12, 20. The method returns false and leaves triangle
    /// untouched in these cases: a negative radius, an inset outside the triangle, an inset within
    /// radius of the opposite edge, or a failed shift check.
    /// </summary>
    public static bool TryInflateArcs(float radius, Vector2[] triangle, bool shiftEdge01, bool shiftEdge12, bool shiftEdge20)
    {
        if (radius < 0f)
        {
            return false;
        }

        Vector2 vertex0 = triangle[0];
        Vector2 vertex1 = triangle[1];
        Vector2 vertex2 = triangle[2];
        // Unit edge directions walk the triangle 0→1→2→0 and are reused by every later step, so
        // triangle must hold three distinct points.
        Vector2 dir01 = (vertex1 - vertex0).Normalized();
        Vector2 dir12 = (vertex2 - vertex1).Normalized();
        Vector2 dir20 = (vertex0 - vertex2).Normalized();
        // dir01 − dir20 is dir01 plus the unit direction from vertex0 to vertex2. The sum of the
        // two unit vectors leaving a vertex points along its interior angle bisector; the 0.5
        // factor vanishes on normalizing.
        Vector2 bisector0 = ((dir01 - dir20) * 0.5f).Normalized();
        Vector2 bisector1 = ((dir12 - dir01) * 0.5f).Normalized();
        Vector2 bisector2 = ((dir20 - dir12) * 0.5f).Normalized();
        // Half of each interior angle. A point at distance d from the vertex along the bisector is
        // d·sin(half angle) from each edge, so d = radius / sin(half angle) puts it exactly radius
        // from both. Example: an equilateral triangle has half angles of 30°, and sin 30° = 0.5,
        // so each inset lies 2·radius from its vertex.
        float halfAngle0 = 0.5f * MathUtil.AngleBetweenRadians(dir01, -dir20);
        float halfAngle1 = 0.5f * MathUtil.AngleBetweenRadians(dir12, -dir01);
        float halfAngle2 = 0.5f * MathUtil.AngleBetweenRadians(dir20, -dir12);
        Vector2 inset0 = radius / (float)Math.Sin(halfAngle0) * bisector0 + vertex0;
        Vector2 inset1 = radius / (float)Math.Sin(halfAngle1) * bisector1 + vertex1;
        Vector2 inset2 = radius / (float)Math.Sin(halfAngle2) * bisector2 + vertex2;

        // Each inset must lie strictly inside the original triangle and more than radius from the
        // edge opposite its vertex. Otherwise the corner circles do not fit and the method gives
        // up.
        bool inside0 = AllOnSameSide(inset0, vertex0, vertex1, vertex2);
        bool inside1 = AllOnSameSide(inset1, vertex0, vertex1, vertex2);
        bool inside2 = AllOnSameSide(inset2, vertex0, vertex1, vertex2);
        bool clear0 = PointLineDistance(vertex1, vertex2, inset0) > radius;
        bool clear1 = PointLineDistance(vertex0, vertex2, inset1) > radius;
        bool clear2 = PointLineDistance(vertex1, vertex0, inset2) > radius;

        if (inside0 & inside1 & inside2 & clear0 & clear1 & clear2)
        {
            if (shiftEdge01)
            {
                // An edge shift moves both insets at that edge's ends along their other adjoining
                // edge by radius / sin(full angle). Moving along that edge keeps each point radius
                // from it, while its distance from the shifted edge rises from radius to 2·radius.
                // The move is made only when the third inset lies more than radius from the line
                // through the two moving insets.
                if (PointLineDistance(inset1, inset0, inset2) > radius)
                {
                    inset0 += radius / (float)Math.Sin(halfAngle0 * 2f) * -dir20;
                    inset1 += radius / (float)Math.Sin(halfAngle1 * 2f) * dir12;
                }
                else
                {
                    return false;
                }
            }
            else if (shiftEdge12)
            {
                // Same construction for edge 1–2: inset1 slides along edge 1–0 toward vertex0, and
                // inset2 slides along edge 2–0 toward vertex0.
                if (PointLineDistance(inset1, inset2, inset0) > radius)
                {
                    inset1 += radius / (float)Math.Sin(halfAngle1 * 2f) * -dir01;
                    inset2 += radius / (float)Math.Sin(halfAngle2 * 2f) * dir20;
                }
                else
                {
                    return false;
                }
            }
            else if (shiftEdge20)
            {
                // Same construction for edge 2–0: inset2 slides along edge 2–1 toward vertex1, and
                // inset0 slides along edge 0–1 toward vertex1.
                if (PointLineDistance(inset0, inset2, inset1) > radius)
                {
                    inset2 += radius / (float)Math.Sin(halfAngle2 * 2f) * -dir12;
                    inset0 += radius / (float)Math.Sin(halfAngle0 * 2f) * dir01;
                }
                else
                {
                    return false;
                }
            }

            // The array is written only here, after every check has passed, so callers see it
            // changed only when true is returned.
            triangle[0] = inset0;
            triangle[1] = inset1;
            triangle[2] = inset2;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reverses polygons in place so that nesting depth decides winding. A polygon inside an even
    /// number of the others ends counterclockwise, and one inside an odd number ends clockwise.
    /// Example: an outer ring, a hole within it and an island within the hole have depths 0, 1 and
    /// 2, so they end counterclockwise, clockwise and counterclockwise. Every ordered pair is
    /// tested, so the cost grows with the square of the polygon count.
    /// </summary>
    public static void OrientNestedPolygons(List<List<Vector2>> polygons)
    {
        bool[] shouldBeCounterClockwise = new bool[polygons.Count];
        int index = 0;
        foreach (List<Vector2> polygon in polygons)
        {
            int containerCount = 0;
            foreach (List<Vector2> other in polygons)
            {
                // ReferenceEquals skips only the polygon itself, so a separate list holding the
                // same points is still tested as a container.
                if (!ReferenceEquals(other, polygon) && IsPolygonInside(polygon, other))
                {
                    containerCount++;
                }
            }

            if (containerCount % 2 == 0)
            {
                shouldBeCounterClockwise[index] = true;
            }

            index++;
        }

        for (int i = 0; i < polygons.Count; i++)
        {
            // A polygon is reversed only when its current orientation differs from the wanted one.
            // A zero-area polygon reads as clockwise, since IsCounterClockwise needs a positive
            // sum.
            if (shouldBeCounterClockwise[i] != IsCounterClockwise(polygons[i]))
            {
                polygons[i].Reverse();
            }
        }
    }

    /// <summary>
    /// Inner counts as inside only if every vertex classifies as 'i' against outer. One vertex that
    /// classifies as 'v', 'e' or 'o' is enough to return false. Only vertices are tested, not the
    /// edges between them. An empty inner returns true.
    /// </summary>
    public static bool IsPolygonInside(List<Vector2> inner, List<Vector2> outer)
    {
        foreach (Vector2 point in inner)
        {
            if (ClassifyPoint(outer, point) == 'i')
            {
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns a new list and leaves the input unchanged. Example: (1,2) with offset (10,−1) gives
    /// (11,1).
    /// </summary>
    public static List<Point2D> TranslatePoints(List<Point2D> points, Point2D offset)
    {
        List<Point2D> result = new List<Point2D>();
        foreach (Point2D point in points)
        {
            result.Add(new Point2D(point.X + offset.X, point.Y + offset.Y));
        }

        return result;
    }

    public static List<Vector2> TranslatePoints(List<Vector2> points, Vector2 offset)
    {
        List<Vector2> result = new List<Vector2>();
        foreach (Vector2 point in points)
        {
            result.Add(new Vector2(point.X + offset.X, point.Y + offset.Y));
        }

        return result;
    }

    /// <summary>
    /// Shoelace formula: each edge, including the closing edge from the last point back to the
    /// first, adds x_i·y_next − x_next·y_i, and half the sum is the area. The result is positive
    /// for counterclockwise order in a y-up frame. Example: the unit square (0,0), (1,0), (1,1),
    /// (0,1) gives terms 0, 1, 1, 0, a sum of 2 and an area of 1; the reverse order gives −1. Fewer
    /// than three points give 0.
    /// </summary>
    public static double SignedArea(List<Point2D> points)
    {
        double area = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            int next = i + 1;
            if (i == points.Count - 1)
            {
                next = 0;
            }

            area += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }

        return area / 2d;
    }

    /// <summary>
    /// Same shoelace sum as the Point2D overload, accumulated in float.
    /// </summary>
    public static float SignedArea(Vector2[] points)
    {
        float area = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            int next = i + 1;
            if (i == points.Length - 1)
            {
                next = 0;
            }

            area += points[i].X * points[next].Y - points[next].X * points[i].Y;
        }

        return area / 2f;
    }

    /// <summary>
    /// Sum of edge lengths, with the modulo supplying the closing edge by wrapping next to 0 at the
    /// last index. An empty list returns 0 without evaluating the modulo, and a single point also
    /// gives 0.
    /// </summary>
    public static double PerimeterLength(List<Point2D> points)
    {
        double length = 0d;
        for (int i = 0; i < points.Count; i++)
        {
            int next = (i + 1) % points.Count;
            double dx = points[next].X - points[i].X;
            double dy = points[next].Y - points[i].Y;
            length += Math.Sqrt(dx * dx + dy * dy);
        }

        return length;
    }

    /// <summary>
    /// Plain mean of the vertices, not the area centroid, so densely sampled stretches pull it
    /// toward them. LINQ Average throws InvalidOperationException on an empty list.
    /// </summary>
    public static Vector2 Centroid(List<Vector2> points)
    {
        float x = points.Average(p => p.X);
        return new Vector2(x, points.Average(p => p.Y));
    }

    public static Point2D Centroid(List<Point2D> points)
    {
        double x = points.Average(p => p.X);
        return new Point2D(x, points.Average(p => p.Y));
    }

    /// <summary>
    /// Componentwise minimum, so X and Y may come from different points. An empty list returns the
    /// seed (float.MaxValue, float.MaxValue).
    /// </summary>
    public static Point2D MinCorner(List<Point2D> points)
    {
        Point2D min = new Point2D(float.MaxValue, float.MaxValue);
        foreach (Point2D point in points)
        {
            if (point.X < min.X)
            {
                min.X = point.X;
            }

            if (point.Y < min.Y)
            {
                min.Y = point.Y;
            }
        }

        return min;
    }

    /// <summary>
    /// Mirror of MinCorner. An empty list returns (−float.MaxValue, −float.MaxValue).
    /// </summary>
    public static Point2D MaxCorner(List<Point2D> points)
    {
        Point2D max = new Point2D(-float.MaxValue, -float.MaxValue);
        foreach (Point2D point in points)
        {
            if (point.X > max.X)
            {
                max.X = point.X;
            }

            if (point.Y > max.Y)
            {
                max.Y = point.Y;
            }
        }

        return max;
    }

    /// <summary>
    /// Compares two points by polar angle around center, using Math.Atan2 with its range −π to π.
    /// It returns 1 when first has the smaller angle, so sorting with it orders points by
    /// decreasing angle. Example around the origin: (1,0) has angle 0 and (0,1) has angle π/2, so
    /// CompareAngle((1,0), (0,1), origin) is 1 and (0,1) sorts first.
    /// </summary>
    public static int CompareAngle(Vector2 first, Vector2 second, Vector2 center)
    {
        double angle1 = Math.Atan2(first.Y - center.Y, first.X - center.X);
        double angle2 = Math.Atan2(second.Y - center.Y, second.X - center.X);
        if (angle1 < angle2)
        {
            return 1;
        }

        if (angle2 < angle1)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Moves every vertex of a closed polygon, and the indices wrap: vertex 0 uses the last point
    /// as previous, and the last vertex uses point 0 as next. The step length is exactly distance
    /// at every vertex, whatever the corner angle. The list needs at least two points, because
    /// index 1 is read for vertex 0.
    /// </summary>
    public static List<Vector2> ComputeMiterOffsets(List<Vector2> points, float distance)
    {
        List<Vector2> result = new List<Vector2>();
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 previous, next;
            if (i == 0)
            {
                previous = points[points.Count - 1];
                next = points[i + 1];
            }
            else if (i == points.Count - 1)
            {
                previous = points[i - 1];
                next = points[0];
            }
            else
            {
                previous = points[i - 1];
                next = points[i + 1];
            }

            Vector2 toPrevious = (previous - points[i]).Normalized();
            Vector2 toNext = (next - points[i]).Normalized();
            // The vertex moves opposite to toNext rotated by half of
            // MathUtil.AngleBetween(toPrevious, toNext). Normalized() before scaling makes the
            // step exactly distance long.
            float halfAngle = MathUtil.AngleBetween(toPrevious, toNext) / 2f;
            Vector2 offset = Vector2.Multiply(GeometryExtensions.Rotate(toNext, halfAngle).Normalized(), -1f * distance);
            result.Add(points[i] + offset);
        }

        return result;
    }

    /// <summary>
    /// Each point keeps its direction from the vertex mean and has its distance multiplied by
    /// factor. Example: centroid (1,0), factor 2 and point (3,0) give (1,0) + 2·(2,0) = (5,0). A
    /// factor below 1 shrinks the shape, and a negative factor mirrors it through the centroid.
    /// </summary>
    public static List<Vector2> ScaleAroundCentroid(List<Vector2> points, float factor)
    {
        Vector2 center = Centroid(points);
        List<Vector2> result = new List<Vector2>();
        for (int i = 0; i < points.Count; i++)
        {
            result.Add((points[i] - center) * factor + center);
        }

        return result;
    }

    /// <summary>
    /// Intersects a 2D ray with a 3D segment projected onto XY, solving origin + rayT·direction =
    /// start + segmentT·segment with 2D cross products. Only segmentT is range-checked, from 0 to 1
    /// inclusive. rayT may be negative and is returned in Weight, with segmentT in Score, and the
    /// hit's Z is interpolated along the segment. Example: segment (0,0,0)–(2,0,4), origin (1,−1)
    /// and direction (0,1) give rayT = 1, segmentT = 0.5 and a hit at (1,0,2).
    /// </summary>
    public static PointHit IntersectRaySegment(Vector2 origin, Vector2 direction, Vector3 segmentStart, Vector3 segmentEnd)
    {
        Vector2 start = segmentStart.ToVector2();
        Vector2 segment = segmentEnd.ToVector2() - segmentStart.ToVector2();
        PointHit hit = default(PointHit);

        // Both parameters are divided out before the parallel test. With floats a zero denominator
        // gives infinity or NaN instead of throwing, and the parallel branches below discard those
        // values.
        float denominator = MathUtil.Cross2D(direction, segment);
        float rayNumerator = MathUtil.Cross2D(start - origin, segment);
        float segmentNumerator = MathUtil.Cross2D(start - origin, direction);
        float rayT = rayNumerator / denominator;
        float segmentT = segmentNumerator / denominator;

        // A zero denominator means the ray and segment are parallel. With segmentNumerator also
        // zero they are collinear, and even overlapping collinear cases are reported as misses.
        if (denominator == 0f && segmentNumerator == 0f)
        {
            hit.IsHit = false;
        }
        else if (denominator == 0f && segmentNumerator != 0f)
        {
            hit.IsHit = false;
        }
        else if (segmentT >= 0f && segmentT <= 1f)
        {
            hit.IsHit = true;
            float z = segmentStart.Z + segmentT * (segmentEnd.Z - segmentStart.Z);
            Vector2 position = origin + rayT * direction;
            hit.Position = new Vector3(position.X, position.Y, z);
            hit.Score = segmentT;
            hit.Weight = rayT;
        }
        else
        {
            hit.IsHit = false;
        }

        return hit;
    }

    /// <summary>
    /// Double version of the same solve that returns only rayT. It returns null when the lines are
    /// parallel or collinear, or when the crossing falls outside the segment ends. rayT can be
    /// negative and is measured in lengths of direction. Example: direction (0,2) meeting the
    /// segment 4 units away gives 2.
    /// </summary>
    public static double? IntersectRayParameter(Point2D origin, Point2D direction, Point2D segmentStart, Point2D segmentEnd)
    {
        Point2D segment = segmentEnd - segmentStart;
        double denominator = MathUtil.Cross2D(direction, segment);
        double rayNumerator = MathUtil.Cross2D(segmentStart - origin, segment);
        double segmentNumerator = MathUtil.Cross2D(segmentStart - origin, direction);
        double rayT = rayNumerator / denominator;
        double segmentT = segmentNumerator / denominator;

        if (denominator == 0d && segmentNumerator == 0d)
        {
            return null;
        }

        if (denominator == 0d && segmentNumerator != 0d)
        {
            return null;
        }

        if (segmentT >= 0d && segmentT <= 1d)
        {
            return rayT;
        }

        return null;
    }

    /// <summary>
    /// Projects point onto the line, clamps the parameter to [0,1] and returns that point. Example:
    /// start (0,0) and end (10,0) with point (4,3) give t = 40/100 = 0.4 and (4,0); point (−5,2)
    /// gives t = −0.5, clamped to 0, so start. When start equals end, t is 0/0 = NaN, which
    /// Math.Max and Math.Min pass through, so the result is NaN.
    /// </summary>
    public static Vector2 ClosestPointOnSegment(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 segment = end - start;
        float t = Vector2.Dot(point - start, segment) / Vector2.Dot(segment, segment);
        t = Math.Max(t, 0f);
        t = Math.Min(t, 1f);
        return start + segment * t;
    }

    /// <summary>
    /// Double overload with the same clamping and the same NaN result for a zero-length segment.
    /// </summary>
    public static Point2D ClosestPointOnSegment(Point2D start, Point2D end, Point2D point)
    {
        Point2D segment = end - start;
        double t = Point2D.Dot(point - start, segment) / Point2D.Dot(segment, segment);
        t = Math.Max(t, 0d);
        t = Math.Min(t, 1d);
        return start + segment * t;
    }

    /// <summary>
    /// Distance to the closest point of the segment, not of the infinite line as in
    /// PointLineDistance, measured with Vector2.LengthFast.
    /// </summary>
    public static float SegmentDistance(Vector2 start, Vector2 end, Vector2 point)
    {
        return (ClosestPointOnSegment(start, end, point) - point).LengthFast();
    }

    public static double SegmentDistance(Point2D start, Point2D end, Point2D point)
    {
        return (ClosestPointOnSegment(start, end, point) - point).Length();
    }

    /// <summary>
    /// Repeats the projection and clamp of ClosestPointOnSegment inline and measures with Length.
    /// </summary>
    public static float DistanceToSegment(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 segment = end - start;
        float t = Vector2.Dot(point - start, segment) / Vector2.Dot(segment, segment);
        t = Math.Max(t, 0f);
        t = Math.Min(t, 1f);
        return (start + segment * t - point).Length();
    }

    /// <summary>
    /// Squared distance skips the square root and orders points the same way, so compare it against
    /// a squared threshold. Example: segment (0,0)–(10,0) and point (4,3) give 9.
    /// </summary>
    public static float DistanceSquaredToSegment(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 segment = end - start;
        float t = Vector2.Dot(point - start, segment) / Vector2.Dot(segment, segment);
        t = Math.Max(t, 0f);
        t = Math.Min(t, 1f);
        return (start + segment * t - point).LengthSquared();
    }

    /// <summary>
    /// Range check only. For a non-vertical segment it tests that point.X lies between the end X
    /// values, in either order; for a vertical one it tests Y. The caller must already know the
    /// three points are collinear, as IntersectSegments does before calling it.
    /// </summary>
    private static bool IsOnSegment(ref Point2D start, ref Point2D end, ref Point2D point)
    {
        if (start.X != end.X)
        {
            if (start.X <= point.X && point.X <= end.X)
            {
                return true;
            }

            if (end.X <= point.X && point.X <= start.X)
            {
                return true;
            }

            return false;
        }

        if (start.Y <= point.Y && point.Y <= end.Y)
        {
            return true;
        }

        if (end.Y <= point.Y && point.Y <= start.Y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Intersects segment A with segment B. The denominator is, up to sign, the cross product of
    /// the two directions, and a near-zero value means parallel. For non-parallel segments,
    /// ParameterA and ParameterB give positions along each segment, 0 at the start and 1 at the
    /// end. Intersects is set when MathUtil.IsUnitInterval accepts both parameters. Example: A
    /// (0,0)–(2,0) and B (1,−1)–(1,1) give denominator −4, both numerators −2, both parameters 0.5
    /// and point (1,0).
    /// </summary>
    public static ViewState2 IntersectSegments(ref Point2D startA, ref Point2D endA, ref Point2D startB, ref Point2D endB, int mode)
    {
        ViewState2 result = default(ViewState2);
        double denominator = startA.X * (endB.Y - startB.Y) + endA.X * (startB.Y - endB.Y) + endB.X * (endA.Y - startA.Y) + startB.X * (startA.Y - endA.Y);
        if (MathUtil.IsZero(denominator))
        {
            // Parallel case: this second cross product tests whether startB lies on A's line,
            // which makes the segments collinear. The first endpoint found within the other
            // segment becomes Point, with Overlapping set; the order checked is startB, endB,
            // startA, endA. These returns leave Intersects false, so collinear overlap shows only
            // through Overlapping and the endpoint flags.
            if (MathUtil.IsZero((endA.X - startA.X) * (startB.Y - startA.Y) - (startB.X - startA.X) * (endA.Y - startA.Y)))
            {
                if (IsOnSegment(ref startA, ref endA, ref startB))
                {
                    result.AtStartB = true;
                    result.Overlapping = true;
                    result.Point = startB;
                    return result;
                }

                if (IsOnSegment(ref startA, ref endA, ref endB))
                {
                    result.AtEndB = true;
                    result.Point = endB;
                    result.Overlapping = true;
                    return result;
                }

                if (IsOnSegment(ref startB, ref endB, ref startA))
                {
                    result.AtStartA = true;
                    result.Point = startA;
                    result.Overlapping = true;
                    return result;
                }

                if (IsOnSegment(ref startB, ref endB, ref endA))
                {
                    result.AtEndA = true;
                    result.Point = endA;
                    result.Overlapping = true;
                    return result;
                }

                // Collinear but disjoint segments here, and parallel segments on separate lines
                // below, both report Intersects false with no point.
                result.Intersects = false;
                return result;
            }

            result.Intersects = false;
            return result;
        }

        // numeratorA / denominator is the parameter along A, 0 at startA and 1 at endA. The
        // endpoint flags use MathUtil tolerances, so a crossing within rounding of an endpoint is
        // tagged as that endpoint.
        double numeratorA = startA.X * (endB.Y - startB.Y) + startB.X * (startA.Y - endB.Y) + endB.X * (startB.Y - startA.Y);
        result.ParameterA = numeratorA / denominator;
        if (MathUtil.IsZero(numeratorA))
        {
            result.AtStartA = true;
        }
        else if (MathUtil.ApproximatelyEqual(numeratorA, denominator))
        {
            result.AtEndA = true;
        }

        // numeratorB is negated so that its ratio with the shared denominator gives the parameter
        // along B, also 0 at its start. In the example above, −2 / −4 = 0.5 from (1,−1) lands on
        // (1,0).
        double numeratorB = -1d * (startA.X * (startB.Y - endA.Y) + endA.X * (startA.Y - startB.Y) + startB.X * (endA.Y - startA.Y));
        result.ParameterB = numeratorB / denominator;
        if (MathUtil.IsZero(numeratorB))
        {
            result.AtStartB = true;
        }
        else if (MathUtil.ApproximatelyEqual(numeratorB, denominator))
        {
            result.AtEndB = true;
        }

        if (MathUtil.IsUnitInterval(result.ParameterA) && MathUtil.IsUnitInterval(result.ParameterB))
        {
            result.Intersects = true;
            // When both segments meet at flagged endpoints, Point is copied from the exact
            // endpoint instead of being computed, so shared vertices come back without rounding.
            // Every other hit is interpolated along A.
            if (result.AtStartA && result.AtStartB)
            {
                result.Point = startA;
            }
            else if (result.AtStartA && result.AtEndB)
            {
                result.Point = startA;
            }
            else if (result.AtEndA && result.AtStartB)
            {
                result.Point = endA;
            }
            else if (result.AtEndA && result.AtEndB)
            {
                result.Point = endA;
            }
            else
            {
                result.Point = startA + result.ParameterA * (endA - startA);
            }
        }
        else
        {
            result.Intersects = false;
        }

        return result;
    }

    /// <summary>
    /// Uses the sign of the cross product of (lineEnd − lineStart) and (point − lineStart):
    /// positive means left when looking from lineStart toward lineEnd in a y-up frame. The
    /// comparison is strict, so collinear points are neither left here nor right in IsRightOf.
    /// Example: line (0,0)–(1,0) and point (0,1) give 1·1 − 0·0 = 1, so the point is left.
    /// </summary>
    public static bool IsLeftOf(Point2D lineStart, Point2D lineEnd, Point2D point)
    {
        return (lineEnd.X - lineStart.X) * (point.Y - lineStart.Y) - (lineEnd.Y - lineStart.Y) * (point.X - lineStart.X) > 0d;
    }

    public static bool IsLeftOf(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
    {
        return (lineEnd.X - lineStart.X) * (point.Y - lineStart.Y) - (lineEnd.Y - lineStart.Y) * (point.X - lineStart.X) > 0f;
    }

    public static bool IsRightOf(Point2D lineStart, Point2D lineEnd, Point2D point)
    {
        return (lineEnd.X - lineStart.X) * (point.Y - lineStart.Y) - (lineEnd.Y - lineStart.Y) * (point.X - lineStart.X) < 0d;
    }

    public static bool IsRightOf(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
    {
        return (lineEnd.X - lineStart.X) * (point.Y - lineStart.Y) - (lineEnd.Y - lineStart.Y) * (point.X - lineStart.X) < 0f;
    }

    /// <summary>
    /// Unlike IsLeftOf, a point within MathUtil.IsZero tolerance of the segment's line also counts,
    /// including points past the segment ends on that line. A collinear point is therefore both
    /// left and right of the segment.
    /// </summary>
    public static bool IsLeftOfSegment(Segment segment, Point2D point)
    {
        double cross = (segment.End.X - segment.Start.X) * (point.Y - segment.Start.Y) - (segment.End.Y - segment.Start.Y) * (point.X - segment.Start.X);
        if (cross > 0d)
        {
            return true;
        }

        if (MathUtil.IsZero(cross))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true only for a point on the segment's line within tolerance that either equals one
    /// end or lies closer to Start than the length of segment.Direction(). Only the distance from
    /// Start is compared.
    /// </summary>
    public static bool IsNearSegment(Segment segment, Point2D point)
    {
        if (MathUtil.IsZero((segment.End.X - segment.Start.X) * (point.Y - segment.Start.Y) - (segment.End.Y - segment.Start.Y) * (point.X - segment.Start.X)))
        {
            if (MathUtil.ApproximatelyEqual(segment.Start, point))
            {
                return true;
            }

            if (MathUtil.ApproximatelyEqual(segment.End, point))
            {
                return true;
            }

            Point2D direction = segment.Direction();
            if ((point - segment.Start).Length() < direction.Length())
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Mirror of IsLeftOfSegment with the sign reversed, and collinear points also return true
    /// here.
    /// </summary>
    public static bool IsRightOfSegment(Segment segment, Point2D point)
    {
        double cross = (segment.End.X - segment.Start.X) * (point.Y - segment.Start.Y) - (segment.End.Y - segment.Start.Y) * (point.X - segment.Start.X);
        if (cross < 0d)
        {
            return true;
        }

        if (MathUtil.IsZero(cross))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Classifies point against a closed outline given as segments by counting where edges cross
    /// the horizontal line through the point, after shifting everything so point sits at the
    /// origin. A vertex equal to the point returns 'v' at once. Rightward and leftward crossings
    /// are counted by separate half-open rules. Different parities give 'e'; otherwise an odd count
    /// gives 'i' and an even one 'o'. Neither segment order nor winding affects the result.
    /// </summary>
    public static char ClassifyPoint(List<Segment> segments, Point2D point)
    {
        List<Segment> translated = new List<Segment>();
        for (int i = 0; i < segments.Count; i++)
        {
            translated.Add(new Segment(segments[i].Start - point, segments[i].End - point, SKColors.Beige, segments[i].layer));
        }

        int rightCrossings = 0;
        int leftCrossings = 0;
        foreach (Segment segment in translated)
        {
            if (segment.Start == Point2D.Zero || segment.End == Point2D.Zero)
            {
                return 'v';
            }

            // crossesUp is true when exactly one end has y > 0, and crossesDown when exactly one
            // end has y < 0. An end lying at y = 0 is therefore assigned to one side under each
            // rule, so a vertex on the line is not counted twice by the same rule.
            bool crossesUp = (segment.Start.Y > 0d) != (segment.End.Y > 0d);
            bool crossesDown = (segment.Start.Y < 0d) != (segment.End.Y < 0d);
            if (crossesDown | crossesUp)
            {
                // x is where the edge meets y = 0. The two ends' Y values differ whenever either
                // flag is set, so the division is never by zero. Example: edge (1,−1)–(1,1) gives
                // (1·1 − 1·(−1)) / 2 = 1, a crossing to the right.
                double x = (segment.Start.X * segment.End.Y - segment.End.X * segment.Start.Y) / (segment.End.Y - segment.Start.Y);
                if (crossesUp && x > 0d)
                {
                    rightCrossings++;
                }

                if (crossesDown && x < 0d)
                {
                    leftCrossings++;
                }
            }
        }

        // An edge through the origin gives x = 0 and adds to neither count, so a point on an edge
        // leaves the parities unequal. Example: the unit square with the point on its left edge
        // gets one right crossing and no left crossing, so 'e'.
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
    /// Same crossing-parity test as ClassifyPoint, but it walks the vertex list directly, closing
    /// edge included, and returns a PointLocation. Each vertex serves as the previous end exactly
    /// once, so the exact-equality vertex check covers all of them. An empty polygon throws when
    /// polygon[0] is read.
    /// </summary>
    public static PointLocation WindingTest(List<Point2D> polygon, Point2D point)
    {
        int rightCrossings = 0;
        int leftCrossings = 0;
        double previousX = 0d;
        double previousY = 0d;
        double nextX = polygon[0].X - point.X;
        double nextY = polygon[0].Y - point.Y;
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i == polygon.Count - 1 ? 0 : i + 1;
            previousX = nextX;
            previousY = nextY;
            nextX = polygon[next].X - point.X;
            nextY = polygon[next].Y - point.Y;
            if (previousX == 0d && previousY == 0d)
            {
                return PointLocation.OnVertex;
            }

            bool crossesUp = (previousY > 0d) != (nextY > 0d);
            bool crossesDown = (previousY < 0d) != (nextY < 0d);
            if (crossesDown | crossesUp)
            {
                double x = (previousX * nextY - nextX * previousY) / (nextY - previousY);
                if (crossesUp && x > 0d)
                {
                    rightCrossings++;
                }

                if (crossesDown && x < 0d)
                {
                    leftCrossings++;
                }
            }
        }

        if (rightCrossings % 2 != leftCrossings % 2)
        {
            return PointLocation.OnEdge;
        }

        if (rightCrossings % 2 == 1)
        {
            return PointLocation.Inside;
        }

        return PointLocation.Outside;
    }

    /// <summary>
    /// Vector2 overload, with coordinates widened to double before the crossing arithmetic.
    /// </summary>
    public static PointLocation WindingTest(List<Vector2> polygon, Vector2 point)
    {
        int rightCrossings = 0;
        int leftCrossings = 0;
        double previousX = 0d;
        double previousY = 0d;
        double nextX = polygon[0].X - point.X;
        double nextY = polygon[0].Y - point.Y;
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i == polygon.Count - 1 ? 0 : i + 1;
            previousX = nextX;
            previousY = nextY;
            nextX = polygon[next].X - point.X;
            nextY = polygon[next].Y - point.Y;
            if (previousX == 0d && previousY == 0d)
            {
                return PointLocation.OnVertex;
            }

            bool crossesUp = (previousY > 0d) != (nextY > 0d);
            bool crossesDown = (previousY < 0d) != (nextY < 0d);
            if (crossesDown | crossesUp)
            {
                double x = (previousX * nextY - nextX * previousY) / (nextY - previousY);
                if (crossesUp && x > 0d)
                {
                    rightCrossings++;
                }

                if (crossesDown && x < 0d)
                {
                    leftCrossings++;
                }
            }
        }

        if (rightCrossings % 2 != leftCrossings % 2)
        {
            return PointLocation.OnEdge;
        }

        if (rightCrossings % 2 == 1)
        {
            return PointLocation.Inside;
        }

        return PointLocation.Outside;
    }

    /// <summary>
    /// Points that are also vertices of the other contour lie on its outline and decide nothing: they
    /// neither clear the all-inside flag nor set the any-inside flag (identical outlines give
    /// FirstInside); points on an edge count as inside.
    /// An empty first contour yields FirstInside. The strict flag is not read.
    /// </summary>
    public static ShapeRelation ClassifyShapeRelation(Contour first, Contour second, bool strict)
    {
        bool firstAllInside = true;
        bool firstAnyInside = false;
        foreach (Point2D point in first.Points)
        {
            if (second.Points.Contains(point))
            {
                continue;
            }
            else
            {
                if (WindingTest(second.Points, point) != PointLocation.Outside)
                {
                    firstAnyInside = true;
                    // Once a point has been found outside, firstAllInside is false, and the next
                    // inside point settles both flags, so the loop can stop. While every point so
                    // far is inside, the loop must run to the end to confirm it.
                    if (firstAllInside)
                    {
                        continue;
                    }

                    break;
                }

                firstAllInside = false;
            }
        }

        // The first contour is examined first, so when each contour qualifies as inside the other,
        // FirstInside wins.
        if (firstAllInside)
        {
            return ShapeRelation.FirstInside;
        }

        bool secondAllInside = true;
        bool secondAnyInside = false;
        foreach (Point2D point in second.Points)
        {
            if (first.Points.Contains(point))
            {
                continue;
            }
            else
            {
                if (WindingTest(first.Points, point) != PointLocation.Outside)
                {
                    secondAnyInside = true;
                    if (secondAllInside)
                    {
                        continue;
                    }

                    break;
                }

                secondAllInside = false;
            }
        }

        if (secondAllInside)
        {
            return ShapeRelation.SecondInside;
        }

        // FirstPartlyInside means some of the first's points lie inside the second but none of the
        // second's lie inside the first, and SecondPartlyInside is the reverse. Points inside in
        // both directions give Overlapping, and none in either give Disjoint. Only vertices are
        // tested.
        if (firstAnyInside && !secondAnyInside)
        {
            return ShapeRelation.FirstPartlyInside;
        }

        if (secondAnyInside && !firstAnyInside)
        {
            return ShapeRelation.SecondPartlyInside;
        }

        if (secondAnyInside & firstAnyInside)
        {
            return ShapeRelation.Overlapping;
        }

        return ShapeRelation.Disjoint;
    }

    /// <summary>
    /// Builds the closed edge list, with the last edge joining the final point to the first, and
    /// defers to the Segment overload. The colour and layer 0 only fill Segment's constructor.
    /// </summary>
    public static char ClassifyPoint(List<Vector2> polygon, Vector2 point)
    {
        List<Segment> segments = new List<Segment>();
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i + 1;
            if (i == polygon.Count - 1)
            {
                next = 0;
            }

            segments.Add(new Segment(new Point2D(polygon[i].X, polygon[i].Y), new Point2D(polygon[next].X, polygon[next].Y), SKColors.Beige, 0));
        }

        return ClassifyPoint(segments, new Point2D(point.X, point.Y));
    }

    public static char ClassifyPoint(List<Point2D> polygon, Point2D point)
    {
        List<Segment> segments = new List<Segment>();
        for (int i = 0; i < polygon.Count; i++)
        {
            int next = i + 1;
            if (i == polygon.Count - 1)
            {
                next = 0;
            }

            segments.Add(new Segment(new Point2D(polygon[i].X, polygon[i].Y), new Point2D(polygon[next].X, polygon[next].Y), SKColors.Beige, 0));
        }

        return ClassifyPoint(segments, new Point2D(point.X, point.Y));
    }

    /// <summary>
    /// Orientation from the shoelace sum over line pieces. Each term uses one line's own Start and
    /// End, so the lines may come in any order as long as together they close a loop. A positive
    /// sum means counterclockwise in a y-up frame; an empty list or zero area returns false.
    /// </summary>
    public static bool IsCounterClockwise(List<ArrowLine> lines)
    {
        double sum = 0d;
        for (int i = 0; i < lines.Count; i++)
        {
            sum += lines[i].Start.X * lines[i].End.Y - lines[i].End.X * lines[i].Start.Y;
        }

        if (sum > 0d)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test over PointPair, except that zero or one segment returns true before any summing.
    /// </summary>
    public static bool IsCounterClockwise(List<PointPair> segments)
    {
        if (segments.Count <= 1)
        {
            return true;
        }

        double sum = 0d;
        for (int i = 0; i < segments.Count; i++)
        {
            sum += segments[i].Start.X * segments[i].End.Y - segments[i].End.X * segments[i].Start.Y;
        }

        if (sum > 0d)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Vertex-list form with a closing edge from the last point to the first. It has the same sign
    /// as SignedArea, without the halving.
    /// </summary>
    public static bool IsCounterClockwise(List<Vector2> points)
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

    public static bool IsCounterClockwise(List<Point2D> points)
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
    /// Places segments points on a circle of radius around center. The spoke is rotated before each
    /// point is added, so the first point lies one step past angle 0 and the last lands back on
    /// (center.X + radius, center.Y). Example: 4 segments give a 90° step and points at 90°, 180°,
    /// 270° and 360°. Zero or negative segments leave the loop unrun and return an empty list.
    /// </summary>
    public static List<Vector2> GenerateCircle(Vector2 center, float radius, int segments, bool counterClockwise)
    {
        List<Vector2> points = new List<Vector2>();
        Vector3 spoke = new Vector3(radius, 0f, 0f);
        float direction = 1f;
        if (!counterClockwise)
        {
            direction = -1f;
        }

        // The step is ±360/segments degrees converted to radians by π/180, and the sign taken from
        // counterClockwise sets the turning direction.
        Matrix4 step = Matrix4.CreateRotationZ(direction * 360f / segments * 3.1415927f / 180f);
        for (int i = 0; i < segments; i++)
        {
            spoke = Vector3.Rotate(spoke, step);
            points.Add(spoke.ToVector2() + center);
        }

        return points;
    }

    /// <summary>
    /// Point2D twin built on Coordinate3D and Rotation3, with the step angle still computed in
    /// float.
    /// </summary>
    public static List<Point2D> GenerateCircle(Point2D center, float radius, int segments, bool counterClockwise)
    {
        List<Point2D> points = new List<Point2D>();
        Coordinate3D spoke = new Coordinate3D(radius, 0d, 0d);
        float direction = 1f;
        if (!counterClockwise)
        {
            direction = -1f;
        }

        Rotation3 step = Rotation3.CreateRotationZ(direction * 360f / segments * 3.1415927f / 180f);
        for (int i = 0; i < segments; i++)
        {
            spoke = Coordinate3D.Transform(spoke, step);
            points.Add(spoke.ToPoint2D() + center);
        }

        return points;
    }

    /// <summary>
    /// Builds the bounding box of the points in a frame turned by angle. Each point is rotated by
    /// angle, the axis-aligned minimum and maximum are taken there and grown by margin on every
    /// side, and the four corners are rotated back by −angle. Corners come in the order
    /// (minX,minY), (maxX,minY), (maxX,maxY), (minX,maxY) of the rotated frame. An angle of 0 skips
    /// both rotations.
    /// </summary>
    public static OrientedBox ComputeOrientedBox(List<Point2D> points, double angle, double margin)
    {
        Point2D upper = new Point2D(double.MinValue, double.MinValue);
        Point2D lower = new Point2D(double.MaxValue, double.MaxValue);
        if (angle != 0d)
        {
            foreach (Point2D point in points)
            {
                Point2D rotated = GeometryExtensions.Rotate(point, angle);
                upper = GeometryExtensions.ComponentwiseMax(rotated, upper);
                lower = GeometryExtensions.ComponentwiseMin(rotated, lower);
            }
        }
        else
        {
            foreach (Point2D point in points)
            {
                upper = GeometryExtensions.ComponentwiseMax(point, upper);
                lower = GeometryExtensions.ComponentwiseMin(point, lower);
            }
        }

        lower -= new Point2D(margin, margin);
        upper += new Point2D(margin, margin);
        Point2D corner1 = new Point2D(lower.X, lower.Y);
        Point2D corner2 = new Point2D(upper.X, lower.Y);
        Point2D corner3 = new Point2D(upper.X, upper.Y);
        Point2D corner4 = new Point2D(lower.X, upper.Y);
        if (angle != 0d)
        {
            return new OrientedBox(GeometryExtensions.Rotate(corner1, -angle), GeometryExtensions.Rotate(corner2, -angle), GeometryExtensions.Rotate(corner3, -angle), GeometryExtensions.Rotate(corner4, -angle));
        }

        return new OrientedBox(corner1, corner2, corner3, corner4);
    }

    /// <summary>
    /// Rotates each point by angle through GeometryExtensions.Rotate into a new list whose capacity
    /// is preset to the input count.
    /// </summary>
    public static List<Point2D> ScalePoints(List<Point2D> points, double angle)
    {
        List<Point2D> result = new List<Point2D>(points.Count);
        foreach (Point2D point in points)
        {
            result.Add(GeometryExtensions.Rotate(point, angle));
        }

        return result;
    }

    public static List<IntPoint> ScalePoints(List<IntPoint> points, double angle)
    {
        List<IntPoint> result = new List<IntPoint>(points.Count);
        foreach (IntPoint point in points)
        {
            result.Add(GeometryExtensions.Rotate(point, angle));
        }

        return result;
    }

    /// <summary>
    /// Axis-aligned bounds grown by margin on every side. Example: points (0,0) and (4,2) with
    /// margin 1 give lower (−1,−1) and upper (5,3).
    /// </summary>
    public static Interval GetBounds(List<Point2D> points, double margin)
    {
        Point2D upper = new Point2D(double.MinValue, double.MinValue);
        Point2D lower = new Point2D(double.MaxValue, double.MaxValue);
        foreach (Point2D point in points)
        {
            upper = GeometryExtensions.ComponentwiseMax(point, upper);
            lower = GeometryExtensions.ComponentwiseMin(point, lower);
        }

        lower -= new Point2D(margin, margin);
        upper += new Point2D(margin, margin);
        return new Interval(lower, upper);
    }

    /// <summary>
    /// Float overload that returns the same lower and upper corners as a Placement.
    /// </summary>
    public static Placement GetBounds(List<Vector2> points, float margin)
    {
        Vector2 upper = new Vector2(float.MinValue, float.MinValue);
        Vector2 lower = new Vector2(float.MaxValue, float.MaxValue);
        foreach (Vector2 point in points)
        {
            upper = GeometryExtensions.ComponentwiseMax(point, upper);
            lower = GeometryExtensions.ComponentwiseMin(point, lower);
        }

        lower -= new Vector2(margin, margin);
        upper += new Vector2(margin, margin);
        return new Placement(lower, upper);
    }

    /// <summary>
    /// Piecewise-linear lookup of Y at x; points must be sorted by increasing X. An x at or beyond
    /// either end returns that end's Y, an empty list returns 0 and a single point returns its Y.
    /// Example: points (0,0) and (10,100) with x = 2.5 give (7.5/10)·0 + (2.5/10)·100 = 25.
    /// </summary>
    public static double InterpolateValue(List<Point2D> points, double x)
    {
        if (points.Count == 0)
        {
            return 0d;
        }

        if (points.Count == 1)
        {
            return points[0].Y;
        }

        if (x <= points[0].X)
        {
            return points[0].Y;
        }

        if (x >= points[points.Count - 1].X)
        {
            return points[points.Count - 1].Y;
        }

        for (int i = 0; i < points.Count - 1; i++)
        {
            int next = i + 1;
            if (x >= points[i].X && x <= points[next].X)
            {
                double x0 = points[i].X;
                double x1 = points[next].X;
                double y0 = points[i].Y;
                double y1 = points[next].Y;
                double span = x1 - x0;
                return (x1 - x) / span * y0 + (x - x0) / span * y1;
            }
        }

        // Reached only when no pair brackets x, as with unsorted X values or an x of NaN.
        return 0d;
    }

    /// <summary>
    /// Joins index pairs that share an index into chains, and empties the list it is given. Each
    /// chain starts from the first remaining pair and grows only from its current end. Example:
    /// (0,1), (2,1), (2,3) give one chain (0,1), (1,2), (2,3). Pairs attached only to a chain's
    /// first Start, or left over at a branch, begin later chains.
    /// </summary>
    public static List<List<IndexPair>> SplitIntoChains(List<IndexPair> pairs)
    {
        List<List<IndexPair>> chains = new List<List<IndexPair>>();
        while (pairs.Count > 0)
        {
            List<IndexPair> chain = new List<IndexPair>();
            IndexPair current = pairs.First();
            chain.Add(current);
            pairs.Remove(current);
            bool extending = true;
            while (extending)
            {
                // A pair touching current.End at either index qualifies, and at a branch the
                // earliest such pair in the list is taken.
                if (pairs.Where(p => p.Start == current.End || p.End == current.End).Count() > 0)
                {
                    IndexPair next = pairs.First(p => p.Start == current.End || p.End == current.End);
                    pairs.Remove(next);
                    if (next.End == current.End)
                    {
                        // The flip keeps the chain head-to-tail, so each pair's Start equals the
                        // previous pair's End.
                        next = new IndexPair(next.End, next.Start);
                    }

                    chain.Add(next);
                    current = next;
                }
                else
                {
                    extending = false;
                    chains.Add(chain);
                }
            }
        }

        return chains;
    }

    /// <summary>
    /// Integer scale for Clipper coordinates, computed from the CurveOffsetUnionAccuracy setting as
    /// 1 / (accuracy / 1000) and truncated toward zero by the cast. Example: accuracy 1 gives 1000,
    /// and accuracy 3 gives 333. Settings are read again on every call.
    /// </summary>
    public static int GetClipperScale()
    {
        return (int)(1f / (AppSettings.GetSettings().CurveOffsetUnionAccuracy / 1000f));
    }

    /// <summary>
    /// Sums Clipper.Area over all paths. That area is signed by orientation, so oppositely wound
    /// paths subtract. The result is in scaled units, so divide by the square of GetClipperScale to
    /// get coordinate units.
    /// </summary>
    public static double TotalArea(List<List<IntPoint>> paths)
    {
        double area = 0d;
        foreach (List<IntPoint> path in paths)
        {
            area += Clipper.Area(path);
        }

        return area;
    }

    /// <summary>
    /// Subtracts every clip path from the subjects by ctDifference, with non-zero fill on both
    /// sides. CleanPolygons then drops near-duplicate and near-collinear vertices within 1.415
    /// scaled units.
    /// </summary>
    public static List<List<IntPoint>> UnionPaths(List<List<IntPoint>> subjects, List<List<IntPoint>> clips)
    {
        Clipper clipper = new Clipper();
        clipper.AddPaths(subjects, PolyType.ptSubject, true);
        foreach (List<IntPoint> clip in clips)
        {
            clipper.AddPath(clip, PolyType.ptClip, true);
        }

        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        clipper.Execute(ClipType.ctDifference, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
        return Clipper.CleanPolygons(solution, 1.415);
    }

    /// <summary>
    /// Merges all paths as subjects in a union under non-zero fill, so every region with a winding
    /// count other than zero is kept and overlapping paths fuse.
    /// </summary>
    public static List<List<IntPoint>> IntersectPaths(List<List<IntPoint>> paths)
    {
        Clipper clipper = new Clipper();
        clipper.AddPaths(paths, PolyType.ptSubject, true);
        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        clipper.Execute(ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftNonZero, ClipperLib.PolyFillType.pftNonZero);
        return solution;
    }

    /// <summary>
    /// Same union under positive fill. Only regions with a winding count above zero are kept, so
    /// paths wound the other way cancel the area they cover instead of adding to it.
    /// </summary>
    public static List<List<IntPoint>> IntersectPathsPositive(List<List<IntPoint>> paths)
    {
        Clipper clipper = new Clipper();
        clipper.AddPaths(paths, PolyType.ptSubject, true);
        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        clipper.Execute(ClipType.ctUnion, solution, ClipperLib.PolyFillType.pftPositive, ClipperLib.PolyFillType.pftPositive);
        return solution;
    }

    /// <summary>
    /// Offsets closed polygons by distance, given in coordinate units and multiplied here by
    /// GetClipperScale. The miter-limit setting is clamped to 1–25, and 0.25 is passed as the arc
    /// tolerance in scaled units. The join type is cast straight from the CurveOffsetType setting,
    /// so that integer must follow JoinType's numbering. With clean set, the result goes through
    /// CleanPolygons as in UnionPaths.
    /// </summary>
    public static List<List<IntPoint>> OffsetPaths(List<List<IntPoint>> paths, double distance, bool clean)
    {
        int scale = GetClipperScale();
        ClipperOffset offset = new ClipperOffset(MathUtil.Clamp(AppSettings.GetSettings().CurveOffsetMiterLimit, 1f, 25f), 0.25);
        JoinType joinType = (JoinType)AppSettings.GetSettings().CurveOffsetType;
        offset.AddPaths(paths, joinType, EndType.etClosedPolygon);
        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        offset.Execute(ref solution, distance * scale);
        if (clean)
        {
            return Clipper.CleanPolygons(solution, 1.415);
        }

        return solution;
    }

    /// <summary>
    /// Converts one polygon, offsets and cleans it, and keeps only the output path with the most
    /// vertices. Any other pieces, such as a second part when an inward offset splits the shape,
    /// are dropped. An empty list comes back when the offset removes everything.
    /// </summary>
    public static List<Vector2> OffsetPolygon(List<Vector2> points, float distance)
    {
        List<List<IntPoint>> result = OffsetPaths(new List<List<IntPoint>> { ToClipperPath(points) }, distance, true);
        if (result.Count > 0)
        {
            return FromClipperPath(result.OrderByDescending(path => path.Count).First());
        }

        return new List<Vector2>();
    }

    /// <summary>
    /// Offsets an open polyline with miter joins and butt ends, which yields a closed outline
    /// around the line at distance on both sides. The outline is cleaned, and only the path with
    /// the most vertices is returned.
    /// </summary>
    public static List<Vector2> OffsetOpenPath(List<Vector2> points, double distance, bool clean)
    {
        List<List<IntPoint>> paths = new List<List<IntPoint>>();
        paths.Add(ToClipperPath(points));
        int scale = GetClipperScale();
        ClipperOffset offset = new ClipperOffset(MathUtil.Clamp(AppSettings.GetSettings().CurveOffsetMiterLimit, 1f, 25f), 0.25);
        offset.AddPaths(paths, JoinType.jtMiter, EndType.etOpenButt);
        List<List<IntPoint>> solution = new List<List<IntPoint>>();
        offset.Execute(ref solution, distance * scale);
        List<List<IntPoint>> cleaned = Clipper.CleanPolygons(solution, 1.415);
        if (cleaned.Count > 0)
        {
            return FromClipperPath(cleaned.OrderByDescending(path => path.Count).First());
        }

        return new List<Vector2>();
    }

    /// <summary>
    /// Builds an FClipper2 path with coordinates multiplied by GetClipperScale and z stored in
    /// every point's Z, which FromPathClosed later reads.
    /// </summary>
    public static FClipper2.Path64 ToPath64(List<Point2D> points, long z)
    {
        int scale = GetClipperScale();
        FClipper2.Path64 path = new FClipper2.Path64();
        foreach (Point2D point in points)
        {
            path.Add(new FClipper2.Point64(point.X * scale, point.Y * scale, (double)z));
        }

        return path;
    }

    /// <summary>
    /// Empty inner lists are skipped, so an output path's index can be lower than its input index.
    /// </summary>
    public static FClipper2.Paths64 ToPaths64(List<List<Point2D>> paths, long z)
    {
        FClipper2.Paths64 result = new FClipper2.Paths64();
        foreach (List<Point2D> path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(ToPath64(path, z));
        }

        return result;
    }

    /// <summary>
    /// Vector2 overload: the product is formed in float before widening, and Z is 0.
    /// </summary>
    public static FClipper2.Path64 ToPath64(List<Vector2> points)
    {
        int scale = GetClipperScale();
        FClipper2.Path64 path = new FClipper2.Path64();
        foreach (Vector2 point in points)
        {
            path.Add(new FClipper2.Point64((double)(point.X * scale), (double)(point.Y * scale), 0d));
        }

        return path;
    }

    public static FClipper2.Paths64 ToPaths64(List<List<Vector2>> paths)
    {
        FClipper2.Paths64 result = new FClipper2.Paths64();
        foreach (List<Vector2> path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(ToPath64(path));
        }

        return result;
    }

    /// <summary>
    /// Scales a path back to coordinates and sets closed to false when any point carries a positive
    /// Z, as ToPath64 writes when given a positive z. Otherwise closed is true, including for an
    /// empty path.
    /// </summary>
    public static List<Point2D> FromPathClosed(FClipper2.Path64 path, ref bool closed)
    {
        int scale = GetClipperScale();
        List<Point2D> points = new List<Point2D>();
        closed = true;
        foreach (FClipper2.Point64 point in path)
        {
            if (point.Z > 0L)
            {
                closed = false;
            }

            points.Add(new Point2D((float)point.X / (float)scale, (float)point.Y / (float)scale));
        }

        return points;
    }

    /// <summary>
    /// Divides by the current scale, which must match the scale in effect when the path was built.
    /// </summary>
    public static List<Vector2> FromPath64(FClipper2.Path64 path)
    {
        int scale = GetClipperScale();
        List<Vector2> points = new List<Vector2>();
        foreach (FClipper2.Point64 point in path)
        {
            points.Add(new Vector2((float)point.X / (float)scale, (float)point.Y / (float)scale));
        }

        return points;
    }

    public static List<List<Vector2>> FromPaths64(FClipper2.Paths64 paths)
    {
        List<List<Vector2>> result = new List<List<Vector2>>();
        foreach (FClipper2.Path64 path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(FromPath64(path));
        }

        return result;
    }

    /// <summary>
    /// ClipperLib's IntPoint(double, double) casts to long, which truncates toward zero. Example at
    /// scale 1000: x = 1.2347 becomes 1234 and −0.0007 becomes 0, so details finer than 1/scale
    /// merge.
    /// </summary>
    public static List<IntPoint> ToClipperPath(List<Point2D> points)
    {
        int scale = GetClipperScale();
        List<IntPoint> path = new List<IntPoint>();
        foreach (Point2D point in points)
        {
            path.Add(new IntPoint(point.X * scale, point.Y * scale));
        }

        return path;
    }

    public static List<List<IntPoint>> ToClipperPaths(List<List<Point2D>> paths)
    {
        List<List<IntPoint>> result = new List<List<IntPoint>>();
        foreach (List<Point2D> path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(ToClipperPath(path));
        }

        return result;
    }

    /// <summary>
    /// Vector2 overload, with the scaled product formed in float before the cast.
    /// </summary>
    public static List<IntPoint> ToClipperPath(List<Vector2> points)
    {
        int scale = GetClipperScale();
        List<IntPoint> path = new List<IntPoint>();
        foreach (Vector2 point in points)
        {
            path.Add(new IntPoint((double)(point.X * scale), (double)(point.Y * scale)));
        }

        return path;
    }

    public static List<List<IntPoint>> ToClipperPaths(List<List<Vector2>> paths)
    {
        List<List<IntPoint>> result = new List<List<IntPoint>>();
        foreach (List<Vector2> path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(ToClipperPath(path));
        }

        return result;
    }

    /// <summary>
    /// Converts back by dividing by the current scale, with the division done in float.
    /// </summary>
    public static List<Point2D> FromClipperPathDouble(List<IntPoint> path)
    {
        int scale = GetClipperScale();
        List<Point2D> points = new List<Point2D>();
        foreach (IntPoint point in path)
        {
            points.Add(new Point2D((float)point.X / (float)scale, (float)point.Y / (float)scale));
        }

        return points;
    }

    public static List<List<Point2D>> FromClipperPathsDouble(List<List<IntPoint>> paths)
    {
        List<List<Point2D>> result = new List<List<Point2D>>();
        foreach (List<IntPoint> path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(FromClipperPathDouble(path));
        }

        return result;
    }

    /// <summary>
    /// Undoes ToClipperPath(List&lt;Vector2&gt;) as long as the scale has not changed in between.
    /// </summary>
    public static List<Vector2> FromClipperPath(List<IntPoint> path)
    {
        int scale = GetClipperScale();
        List<Vector2> points = new List<Vector2>();
        foreach (IntPoint point in path)
        {
            points.Add(new Vector2((float)point.X / (float)scale, (float)point.Y / (float)scale));
        }

        return points;
    }

    /// <summary>
    /// As with the other plural converters, empty paths are skipped, so output indices can lag
    /// behind input indices.
    /// </summary>
    public static List<List<Vector2>> FromClipperPaths(List<List<IntPoint>> paths)
    {
        List<List<Vector2>> result = new List<List<Vector2>>();
        foreach (List<IntPoint> path in paths)
        {
            if (path.Count <= 0)
            {
                continue;
            }

            result.Add(FromClipperPath(path));
        }

        return result;
    }
}
