using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class GeometryIntersection
{
    public static bool IsPointInTriangle(Vector3 a, Vector3 b, Vector3 c, Vector3 p)
    {
        Vector3 ba = b - a;
        Vector3 ca = c - a;
        Vector3 pa = p - a;

        Vector3 crss_ca_pa = Vector3.Cross(ca, pa);
        Vector3 crss_pa_ba = Vector3.Cross(pa, ba);
        Vector3 crss_ba_ca = Vector3.Cross(ba, ca);

        // Exact zero tests are used here. IsPointInTriangleArray uses a 1e-6 length tolerance
        // instead.
        if (crss_ba_ca == Vector3.Zero2)
        {
            ArrowLine edge = new ArrowLine(b, c, SKColors.Red, null, 1f, false, false);
            if (edge.ProjectsOntoSegment(a))
            {
                return true;
            }
            return false;
        }
        else if (crss_ca_pa == Vector3.Zero2)
        {
            ArrowLine edge1 = new ArrowLine(c, p, SKColors.Red, null, 1f, false, false);
            if (edge1.ProjectsOntoSegment(a))
            {
                return true;
            }
            return false;
        }
        else if (crss_pa_ba == Vector3.Zero2)
        {
            ArrowLine edge2 = new ArrowLine(b, p, SKColors.Red, null, 1f, false, false);
            if (edge2.ProjectsOntoSegment(a))
            {
                return true;
            }
            return false;
        }
        else if (Vector3.Dot(crss_ca_pa, crss_pa_ba) < 0f)
        {
            return false;
        }
        else if (Vector3.Dot(crss_ca_pa, crss_ba_ca) < 0f)
        {
            return false;
        }
        return true;
    }

    public static bool IsPointInTriangleArray(Vector3[] args, Vector3 p)
    {
        Vector3 ba = args[0] - p;
        Vector3 ca = args[1] - p;
        Vector3 pa = args[2] - p;

        Vector3 crss_ca_pa = Vector3.Cross(ca, pa);
        Vector3 crss_pa_ba = Vector3.Cross(pa, ba);
        Vector3 crss_ba_ca = Vector3.Cross(ba, ca);

        // A near-zero cross product means p lies on the line through two corners. The answer then
        // depends only on whether p projects within that edge.
        if (crss_ba_ca.Length() < 1e-6f)
        {
            ArrowLine edge = new ArrowLine(args[0], args[1], SKColors.Red, null, 1f, false, false);
            if (edge.ProjectsOntoSegment(p))
            {
                return true;
            }
            return false;
        }
        else if (crss_ca_pa.Length() < 1e-6f)
        {
            ArrowLine edge1 = new ArrowLine(args[1], args[2], SKColors.Red, null, 1f, false, false);
            if (edge1.ProjectsOntoSegment(p))
            {
                return true;
            }
            return false;
        }
        else if (crss_pa_ba.Length() < 1e-6f)
        {
            ArrowLine edge2 = new ArrowLine(args[0], args[2], SKColors.Red, null, 1f, false, false);
            if (edge2.ProjectsOntoSegment(p))
            {
                return true;
            }
            return false;
        }
        else if (Vector3.Dot(crss_ca_pa, crss_pa_ba) < 0f)
        {
            return false;
        }
        else if (Vector3.Dot(crss_ca_pa, crss_ba_ca) < 0f)
        {
            return false;
        }
        return true;
    }

    public static bool IsPointInTriangleCorners(Vector3 a, Vector3 b, Vector3 c, Vector3 p)
    {
        return IsPointInTriangleArray(new Vector3[] { a, b, c }, p);
    }

    /// <summary>
    /// Projects p onto the triangle's plane and returns that point if it lies inside. Otherwise it
    /// returns the nearest of the three edge-closest points.
    /// </summary>
    public static Vector3 ClosestPointOnTriangle(Vector3[] args, Vector3 normal, Vector3 p)
    {
        Vector3 closest;
        float l;
        Vector3 pa, ca, c;
        float AB;
        AxiralleToor a = new AxiralleToor(normal, args[0]);
        closest = a.ProjectPoint(p);
        if (IsPointInTriangleArray(args, closest))
        {
            return closest;
        }
        ArrowLine eglvs = new ArrowLine(args[0], args[1], SKColors.Purple, null, 1f, false, false);
        ArrowLine eglvs1 = new ArrowLine(args[1], args[2], SKColors.Purple, null, 1f, false, false);
        ArrowLine eglvs2 = new ArrowLine(args[2], args[0], SKColors.Purple, null, 1f, false, false);
        Vector3 closest_on_AB, closest_on_BC, closest_on_CA;
        closest_on_AB = eglvs.ClosestPoint(closest);
        closest_on_BC = eglvs1.ClosestPoint(closest);
        closest_on_CA = eglvs2.ClosestPoint(closest);
        pa = closest - closest_on_AB;
        l = pa.LengthSquared();
        ca = closest - closest_on_BC;
        AB = ca.LengthSquared();
        c = closest - closest_on_CA;
        float CA = c.LengthSquared();
        // Ties with the AB edge return the AB edge point.
        if (l <= AB)
            if (l <= CA)
                return closest_on_AB;
        if (AB < l && AB < CA)
            return closest_on_BC;
        return closest_on_CA;
    }

    /// <summary>
    /// Same as ClosestPointOnTriangle, with the corners passed separately.
    /// </summary>
    public static Vector3 ClosestPointOnTriangleWithNormal(Vector3 a, Vector3 b, Vector3 c, Vector3 normal, Vector3 p)
    {
        Vector3 closest;
        float l;
        Vector3 pa, ca, d;
        float AB;
        AxiralleToor plane = new AxiralleToor(normal, a);
        closest = plane.ProjectPoint(p);
        if (IsPointInTriangleCorners(a, b, c, closest))
        {
            return closest;
        }
        ArrowLine eglvs = new ArrowLine(a, b, SKColors.Purple, null, 1f, false, false);
        ArrowLine eglvs1 = new ArrowLine(b, c, SKColors.Purple, null, 1f, false, false);
        ArrowLine eglvs2 = new ArrowLine(c, a, SKColors.Purple, null, 1f, false, false);
        Vector3 closest_on_AB, closest_on_BC, closest_on_CA;
        closest_on_AB = eglvs.ClosestPoint(closest);
        closest_on_BC = eglvs1.ClosestPoint(closest);
        closest_on_CA = eglvs2.ClosestPoint(closest);
        pa = closest - closest_on_AB;
        l = pa.LengthSquared();
        ca = closest - closest_on_BC;
        AB = ca.LengthSquared();
        d = closest - closest_on_CA;
        float CA = d.LengthSquared();
        if (l <= AB)
            if (l <= CA)
                return closest_on_AB;
        if (AB < l && AB < CA)
            return closest_on_BC;
        return closest_on_CA;
    }

    /// <summary>
    /// A triangle counts as crossing unless all three corners are strictly on the same side. One
    /// corner exactly on the plane, or all three on it, counts as crossing.
    /// </summary>
    public static PlaneSplit ClassifyAgainstPlane(Triangle triangle, AxiralleToor plane)
    {
        PlaneSplit split = default(PlaneSplit);
        split.DistanceA = plane.Evaluate(triangle.GetA());
        split.DistanceB = plane.Evaluate(triangle.GetB());
        split.DistanceC = plane.Evaluate(triangle.GetC());
        if (split.DistanceA == 0f && split.DistanceB == 0f && split.DistanceC == 0f)
        {
            split.Crosses = true;
        }
        else if (split.DistanceA < 0f && split.DistanceB < 0f && split.DistanceC < 0f)
        {
            split.Crosses = false;
        }
        else if (split.DistanceA > 0f && split.DistanceB > 0f && split.DistanceC > 0f)
        {
            split.Crosses = false;
        }
        else
        {
            split.Crosses = true;
        }
        return split;
    }

    /// <summary>
    /// Least-squares plane through the centroid. Returns null for fewer than three points or when
    /// no 2x2 minor of the scatter matrix is positive, as with points that all lie on one line.
    /// </summary>
    public static AxiralleToor? FitPlane(List<Vector3> points)
    {
        if (points.Count < 3)
        {
            return null;
        }
        Vector3 sum = Vector3.Zero2;
        foreach (Vector3 point in points)
        {
            sum = sum + point;
        }
        Vector3 centroid = sum / (float)points.Count;

        float xx = 0f, xy = 0f, xz = 0f, yy = 0f, yz = 0f, zz = 0f;
        foreach (Vector3 point in points)
        {
            Vector3 r = point - centroid;
            xx += r.X * r.X;
            xy += r.X * r.Y;
            xz += r.X * r.Height;
            yy += r.Y * r.Y;
            yz += r.Y * r.Height;
            zz += r.Height * r.Height;
        }

        // Each value is the determinant left after dropping one axis. The largest one is the
        // best-conditioned choice for solving the normal.
        float detX = yy * zz - yz * yz;
        float detY = xx * zz - xz * xz;
        float detZ = xx * yy - xy * xy;
        float detMax = Math.Max(detX, Math.Max(detY, detZ));
        if (detMax <= 0f)
        {
            return null;
        }

        Vector3 direction;
        if (detMax == detX)
        {
            // A cofactor row of the scatter matrix. It is normalized below, so its overall scale
            // does not matter.
            direction = new Vector3(detX, xz * yz - xy * zz, xy * yz - xz * yy);
        }
        else if (detMax == detY)
        {
            direction = new Vector3(xz * yz - xy * zz, detY, xy * xz - yz * xx);
        }
        else
        {
            direction = new Vector3(xy * yz - xz * yy, xy * xz - yz * xx, detZ);
        }
        return new AxiralleToor(direction.Normalized(), centroid);
    }

    /// <summary>
    /// Returns null, not a tuple, when the triangles share a vertex index or are separated by
    /// either plane, so callers must test for null before reading Item1. A non-null result is
    /// always (true, segment) or (true, null) for the coplanar case.
    /// </summary>
    public static Tuple<bool, ArrowLine?> IntersectTriangleSegments(Vector3[] vertices, Triangle2 first, Triangle2 second, int firstIndex, int secondIndex)
    {
        // Triangles that share any vertex index are adjacent in the mesh and are skipped, so a
        // shared edge or corner is never reported as a crossing.
        for (int i = 0; i < 3; i++)
        {
            if (first.VertexIndices[i] == second.VertexIndices[0] || first.VertexIndices[i] == second.VertexIndices[1] || first.VertexIndices[i] == second.VertexIndices[2])
            {
                return null;
            }
        }

        Vector3 a0 = vertices[first.VertexIndices[0]];
        Vector3 a1 = vertices[first.VertexIndices[1]];
        Vector3 a2 = vertices[first.VertexIndices[2]];
        Vector3 b0 = vertices[second.VertexIndices[0]];
        Vector3 b1 = vertices[second.VertexIndices[1]];
        Vector3 b2 = vertices[second.VertexIndices[2]];

        Vector3 normalB = second.ComputeNormal(vertices);
        AxiralleToor planeB = new AxiralleToor(normalB, b0);
        float da0 = planeB.SignedDistance(a0);
        float da1 = planeB.SignedDistance(a1);
        float da2 = planeB.SignedDistance(a2);
        // The products are positive only when all three distances have the same strict sign, so
        // the first triangle lies wholly on one side of the second one's plane. A vertex lying
        // exactly on the plane gives a zero product and keeps the pair in play.
        if (da0 * da1 > 0f && da0 * da2 > 0f)
        {
            return null;
        }

        Vector3 normalA = first.ComputeNormal(vertices);
        AxiralleToor planeA = new AxiralleToor(normalA, a0);
        float db0 = planeA.SignedDistance(b0);
        float db1 = planeA.SignedDistance(b1);
        float db2 = planeA.SignedDistance(b2);
        if (db0 * db1 > 0f && db0 * db2 > 0f)
        {
            return null;
        }

        // All three distances exactly zero means the triangles are coplanar. Only containment of a
        // corner is checked then, and no segment is produced.
        if (da0 == 0f && da1 == 0f && da2 == 0f)
        {
            if (IsPointInTriangleCorners(a0, a1, a2, b0)
                || IsPointInTriangleCorners(a0, a1, a2, b1)
                || IsPointInTriangleCorners(a0, a1, a2, b2)
                || IsPointInTriangleCorners(b0, b1, b2, a0)
                || IsPointInTriangleCorners(b0, b1, b2, a1)
                || IsPointInTriangleCorners(b0, b1, b2, a2))
            {
                return new Tuple<bool, ArrowLine?>(true, null);
            }
            return null;
        }

        // The two planes meet along a line with this direction. Projecting vertices onto it turns
        // each triangle's crossing into a 1D interval, which lets the two be compared as numbers.
        Vector3 direction = Vector3.Cross(normalA, normalB);
        float pa0 = Vector3.Dot(direction, a0);
        float pa1 = Vector3.Dot(direction, a1);
        float pa2 = Vector3.Dot(direction, a2);
        float tA0, tA1;
        Vector3 pA0, pA1;
        // Each branch picks the vertex that sits alone on its side of the other plane and
        // interpolates along its two edges to where the distance reaches zero. For example, da0 =
        // 2 and da1 = -1 give a fraction 2 / (2 - (-1)) = 2/3 of the way from a0 to a1.
        if (da0 >= 0f && da1 <= 0f && da2 <= 0f || da0 <= 0f && da1 >= 0f && da2 >= 0f)
        {
            tA0 = pa0 + (pa1 - pa0) * da0 / (da0 - da1);
            tA1 = pa0 + (pa2 - pa0) * da0 / (da0 - da2);
            pA0 = a0 + (a1 - a0) * da0 / (da0 - da1);
            pA1 = a0 + (a2 - a0) * da0 / (da0 - da2);
        }
        else if (da0 <= 0f && da1 >= 0f && da2 <= 0f || da0 >= 0f && da1 <= 0f && da2 >= 0f)
        {
            tA0 = pa1 + (pa0 - pa1) * da1 / (da1 - da0);
            tA1 = pa1 + (pa2 - pa1) * da1 / (da1 - da2);
            pA0 = a1 + (a0 - a1) * da1 / (da1 - da0);
            pA1 = a1 + (a2 - a1) * da1 / (da1 - da2);
        }
        else
        {
            tA0 = pa2 + (pa0 - pa2) * da2 / (da2 - da0);
            tA1 = pa2 + (pa1 - pa2) * da2 / (da2 - da1);
            pA0 = a2 + (a0 - a2) * da2 / (da2 - da0);
            pA1 = a2 + (a1 - a2) * da2 / (da2 - da1);
        }

        float pb0 = Vector3.Dot(direction, b0);
        float pb1 = Vector3.Dot(direction, b1);
        float pb2 = Vector3.Dot(direction, b2);
        float tB0, tB1;
        Vector3 pB0, pB1;
        if (db0 >= 0f && db1 <= 0f && db2 <= 0f || db0 <= 0f && db1 >= 0f && db2 >= 0f)
        {
            tB0 = pb0 + (pb1 - pb0) * db0 / (db0 - db1);
            tB1 = pb0 + (pb2 - pb0) * db0 / (db0 - db2);
            pB0 = b0 + (b1 - b0) * db0 / (db0 - db1);
            pB1 = b0 + (b2 - b0) * db0 / (db0 - db2);
        }
        else if (db0 <= 0f && db1 >= 0f && db2 <= 0f || db0 >= 0f && db1 <= 0f && db2 >= 0f)
        {
            tB0 = pb1 + (pb0 - pb1) * db1 / (db1 - db0);
            tB1 = pb1 + (pb2 - pb1) * db1 / (db1 - db2);
            pB0 = b1 + (b0 - b1) * db1 / (db1 - db0);
            pB1 = b1 + (b2 - b1) * db1 / (db1 - db2);
        }
        else
        {
            tB0 = pb2 + (pb0 - pb2) * db2 / (db2 - db0);
            tB1 = pb2 + (pb1 - pb2) * db2 / (db2 - db1);
            pB0 = b2 + (b0 - b2) * db2 / (db2 - db0);
            pB1 = b2 + (b1 - b2) * db2 / (db2 - db1);
        }

        // The swap keeps tA0 <= tA1 and moves the matching points with it, because the overlap
        // tests below assume each interval runs from low to high.
        if (tA0 > tA1)
        {
            float tempT = tA1;
            Vector3 tempP = pA1;
            tA1 = tA0;
            pA1 = pA0;
            tA0 = tempT;
            pA0 = tempP;
        }
        if (tB0 > tB1)
        {
            float tempT = tB1;
            Vector3 tempP = pB1;
            tB1 = tB0;
            pB1 = pB0;
            tB0 = tempT;
            pB0 = tempP;
        }

        // All comparisons are strict, so intervals that only touch at an end, or coincide exactly,
        // produce no segment. The returned segment is the overlap of the two intervals, using
        // whichever triangle's points bound each end.
        if (tB0 > tA0 && tB0 < tA1)
        {
            if (tB1 > tA1)
            {
                return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pB0, pA1, SKColors.Red, null, 4f, false, false));
            }
            return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pB0, pB1, SKColors.Red, null, 4f, false, false));
        }
        if (tB1 > tA0 && tB1 < tA1)
        {
            if (tB0 > tA0)
            {
                return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pB0, pB1, SKColors.Red, null, 4f, false, false));
            }
            return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pA0, pB1, SKColors.Red, null, 4f, false, false));
        }
        if (tB1 > tA1 && tB0 < tA0)
        {
            return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pA0, pA1, SKColors.Red, null, 4f, false, false));
        }
        return null;
    }

    /// <summary>
    /// Works in a frame local to the cylinder, with center at the origin, the axis as the height
    /// coordinate, and the cylinder spanning heights -height/2 to +height/2. The triangle counts as
    /// touching when some edge part inside that height band comes within radius of the axis.
    /// </summary>
    public static bool TriangleIntersectsCylinder(Vector3 center, Vector3 axis, float radius, float height, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        axis = axis.Normalized();
        Vector3 reference = Vector3.UnitZ;
        // Crossing the axis with a parallel reference gives a zero vector that cannot be
        // normalized. X is used when the axis is exactly +Z or -Z. Other axes close to Z still use Z.
        if (axis == Vector3.UnitZ || axis == Vector3.Zero2 - Vector3.UnitZ)
        {
            reference = Vector3.UnitX;
        }
        Vector3 right = Vector3.Cross(axis, reference).Normalized();
        Vector3 forward = Vector3.Cross(right, axis).Normalized();

        Vector3 local0 = ToLocal(p0 - center, right, forward, axis);
        Vector3 local1 = ToLocal(p1 - center, right, forward, axis);
        Vector3 local2 = ToLocal(p2 - center, right, forward, axis);

        // Sorting by height fixes local0 as lowest and local2 as highest. The case split below and
        // ClipSegment both rely on every edge running from lower to higher.
        List<Vector3> sorted = new List<Vector3> { local0, local1, local2 }.OrderBy(v => v.Height).ToList();
        local0 = sorted[0];
        local1 = sorted[1];
        local2 = sorted[2];

        float low = local0.Height;
        float middle = local1.Height;
        float high = local2.Height;
        float halfHeight = height / 2f;
        float radiusSquared = radius * radius;
        ArrowLine edge01 = new ArrowLine(local0, local1, SKColors.Black, null, 1f, false, false);
        ArrowLine edge02 = new ArrowLine(local0, local2, SKColors.Black, null, 1f, false, false);
        ArrowLine edge12 = new ArrowLine(local1, local2, SKColors.Black, null, 1f, false, false);

        if (high < -halfHeight)
        {
            return false;
        }
        if (low > halfHeight)
        {
            return false;
        }
        // The whole triangle lies within the height band, so no clipping is needed and only the
        // edges are tested.
        if (low >= -halfHeight && high <= halfHeight)
        {
            return IsWithinRadius(local0, local1, radiusSquared)
                || IsWithinRadius(local1, local2, radiusSquared)
                || IsWithinRadius(local0, local2, radiusSquared);
        }
        if (low < -halfHeight)
        {
            if (high > halfHeight)
            {
                // The triangle spans the whole band. Which edges cross it depends on whether the
                // middle vertex lies above, below or inside the band.
                if (middle >= halfHeight)
                {
                    return IsWithinRadius(ClipSegment(edge01, -halfHeight, halfHeight), radiusSquared)
                        || IsWithinRadius(ClipSegment(edge02, -halfHeight, halfHeight), radiusSquared);
                }
                if (middle <= -halfHeight)
                {
                    return IsWithinRadius(ClipSegment(edge02, -halfHeight, halfHeight), radiusSquared)
                        || IsWithinRadius(ClipSegment(edge12, -halfHeight, halfHeight), radiusSquared);
                }
                return IsWithinRadius(ClipSegment(edge02, -halfHeight, halfHeight), radiusSquared)
                    || IsWithinRadius(ClipSegment(edge01, -halfHeight, null), radiusSquared)
                    || IsWithinRadius(ClipSegment(edge12, null, halfHeight), radiusSquared);
            }
            // Here only the bottom of the band is crossed, so edges are clipped at -halfHeight
            // only.
            if (high > -halfHeight)
            {
                if (middle <= -halfHeight)
                {
                    return IsWithinRadius(ClipSegment(edge02, -halfHeight, null), radiusSquared)
                        || IsWithinRadius(ClipSegment(edge12, -halfHeight, null), radiusSquared);
                }
                return IsWithinRadius(ClipSegment(edge01, -halfHeight, null), radiusSquared)
                    || IsWithinRadius(ClipSegment(edge02, -halfHeight, null), radiusSquared)
                    || IsWithinRadius(local1, local2, radiusSquared);
            }
            return false;
        }
        // Here only the top of the band is crossed, so edges are clipped at +halfHeight only.
        if (low < halfHeight)
        {
            if (middle >= halfHeight)
            {
                return IsWithinRadius(ClipSegment(edge01, null, halfHeight), radiusSquared)
                    || IsWithinRadius(ClipSegment(edge02, null, halfHeight), radiusSquared);
            }
            return IsWithinRadius(ClipSegment(edge02, null, halfHeight), radiusSquared)
                || IsWithinRadius(ClipSegment(edge12, null, halfHeight), radiusSquared)
                || IsWithinRadius(local0, local1, radiusSquared);
        }
        return false;
    }

    private static Vector3 ToLocal(Vector3 offset, Vector3 right, Vector3 forward, Vector3 axis)
    {
        return new Vector3(Vector3.Dot(right, offset), Vector3.Dot(forward, offset), Vector3.Dot(axis, offset));
    }

    internal static bool SegmentCrossesBox(Vector3 start, Vector3 end, Vector3 min, Vector3 max)
    {
        float enter = 0f;
        float exit = 1f;
        float[] s = { start.X, start.Y, start.Height };
        float[] d = { end.X - start.X, end.Y - start.Y, end.Height - start.Height };
        float[] lo = { min.X, min.Y, min.Height };
        float[] hi = { max.X, max.Y, max.Height };
        for (int i = 0; i < 3; i++)
        {
            if (d[i] == 0f)
            {
                if (s[i] < lo[i] || s[i] > hi[i])
                {
                    return false;
                }
                continue;
            }
            float t0 = (lo[i] - s[i]) / d[i];
            float t1 = (hi[i] - s[i]) / d[i];
            enter = Math.Max(enter, Math.Min(t0, t1));
            exit = Math.Min(exit, Math.Max(t0, t1));
        }
        return enter <= exit;
    }

    private static bool IsWithinRadius(ArrowLine line, float radiusSquared)
    {
        return IsWithinRadius(line.Start, line.End, radiusSquared);
    }

    /// <summary>
    /// Compares the squared distance from the origin of the 2D plane to the segment with
    /// radiusSquared, so no square root is taken.
    /// </summary>
    private static bool IsWithinRadius(Vector3 start, Vector3 end, float radiusSquared)
    {
        return GeometryUtil.PointSegmentDistanceSquared(start.ToVector2(), end.ToVector2(), Vector2.Zero2) <= radiusSquared;
    }

    /// <summary>
    /// Assumes Start.Height &lt;= End.Height, as with the sorted edges above. A null bound leaves
    /// that end unclipped. The line is changed in place and also returned.
    /// </summary>
    public static ArrowLine ClipSegment(ArrowLine line, float? min, float? max)
    {
        Vector3 direction = (line.End - line.Start).Normalized();
        if (min.HasValue && min.Value > line.Start.Height)
        {
            float delta = min.Value - line.Start.Height;
            line.Start = line.Start + direction * (delta / direction.Height);
        }
        if (max.HasValue && max.Value < line.End.Height)
        {
            float delta = line.End.Height - max.Value;
            line.End = line.End - direction * (delta / direction.Height);
        }
        return line;
    }

    /// <summary>
    /// Accepts at once if the center or either end cap center lies inside the box. Otherwise it
    /// rejects by height range, then tests the axis against the box and the box's surface triangles.
    /// </summary>
    public static bool SegmentIntersectsBounds(Vector3 center, Vector3 axis, float radius, float height, BoundingBox2 box)
    {
        Vector3 bottom = center - axis * height / 2f;
        Vector3 top = center + axis * height / 2f;
        if (box.Contains(center))
        {
            return true;
        }
        if (box.Contains(bottom))
        {
            return true;
        }
        if (box.Contains(top))
        {
            return true;
        }

        Vector3 size = box.GetMax() - box.GetMin();
        // Corners 0-3 are the bottom face going around, min first. Corners 4-7 are the top face in
        // the same order, with corner 6 equal to max.
        Vector3[] corners = new Vector3[8];
        corners[0] = box.GetMin();
        corners[1] = box.GetMin() + new Vector3(size.X, 0f, 0f);
        corners[2] = box.GetMin() + new Vector3(size.X, size.Y, 0f);
        corners[3] = box.GetMin() + new Vector3(0f, size.Y, 0f);
        corners[4] = box.GetMin() + new Vector3(0f, 0f, size.Height);
        corners[5] = box.GetMin() + new Vector3(size.X, 0f, size.Height);
        corners[6] = box.GetMax();
        corners[7] = box.GetMin() + new Vector3(0f, size.Y, size.Height);

        Vector3 right = Vector3.Cross(center + Vector3.UnitZ, axis).Normalized();
        Vector3 forward = Vector3.Cross(right, axis).Normalized();
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float halfHeight = height / 2f;
        Vector3[] local = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            local[i] = ToLocal(corners[i] - center, right, forward, axis);
            if (local[i].Height < minHeight)
            {
                minHeight = local[i].Height;
            }
            if (local[i].Height > maxHeight)
            {
                maxHeight = local[i].Height;
            }
        }
        // Every corner lies above the top of the cylinder or below its bottom, so no face can
        // reach it.
        if (minHeight > halfHeight)
        {
            return false;
        }
        if (maxHeight < -halfHeight)
        {
            return false;
        }

        // Two triangles per box face, twelve in all, indexing the corners above.
        int[,] faces = new int[,]
        {
            { 0, 1, 5 }, { 0, 5, 4 }, { 1, 6, 5 }, { 1, 2, 6 },
            { 2, 7, 6 }, { 2, 3, 7 }, { 3, 7, 4 }, { 3, 4, 0 },
            { 4, 5, 6 }, { 4, 6, 7 }, { 0, 3, 2 }, { 0, 2, 1 }
        };
        if (SegmentCrossesBox(bottom, top, box.GetMin(), box.GetMax()))
        {
            return true;
        }
        for (int i = 0; i < 12; i++)
        {
            if (TriangleIntersectsCylinder(center, axis, radius, height, corners[faces[i, 0]], corners[faces[i, 1]], corners[faces[i, 2]]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as IntersectTriangleSegments, but each triangle indexes its own vertex array, and
    /// there is no shared-vertex skip. This version always returns a tuple, with false in place of
    /// null.
    /// </summary>
    public static Tuple<bool, ArrowLine?> IntersectIndexedTriangles(Vector3[] firstVertices, Triangle2 first, Vector3[] secondVertices, Triangle2 second)
    {
        Vector3 a0 = firstVertices[first.VertexIndices[0]];
        Vector3 a1 = firstVertices[first.VertexIndices[1]];
        Vector3 a2 = firstVertices[first.VertexIndices[2]];
        Vector3 b0 = secondVertices[second.VertexIndices[0]];
        Vector3 b1 = secondVertices[second.VertexIndices[1]];
        Vector3 b2 = secondVertices[second.VertexIndices[2]];

        Vector3 normalB = second.ComputeNormal(secondVertices);
        AxiralleToor planeB = new AxiralleToor(normalB, b0);
        float da0 = planeB.SignedDistance(a0);
        float da1 = planeB.SignedDistance(a1);
        float da2 = planeB.SignedDistance(a2);
        if (da0 * da1 > 0f && da0 * da2 > 0f)
        {
            return new Tuple<bool, ArrowLine?>(false, null);
        }

        Vector3 normalA = first.ComputeNormal(firstVertices);
        AxiralleToor planeA = new AxiralleToor(normalA, a0);
        float db0 = planeA.SignedDistance(b0);
        float db1 = planeA.SignedDistance(b1);
        float db2 = planeA.SignedDistance(b2);
        if (db0 * db1 > 0f && db0 * db2 > 0f)
        {
            return new Tuple<bool, ArrowLine?>(false, null);
        }

        if (da0 == 0f && da1 == 0f && da2 == 0f)
        {
            if (IsPointInTriangleCorners(a0, a1, a2, b0)
                || IsPointInTriangleCorners(a0, a1, a2, b1)
                || IsPointInTriangleCorners(a0, a1, a2, b2)
                || IsPointInTriangleCorners(b0, b1, b2, a0)
                || IsPointInTriangleCorners(b0, b1, b2, a1)
                || IsPointInTriangleCorners(b0, b1, b2, a2))
            {
                return new Tuple<bool, ArrowLine?>(true, null);
            }
            return new Tuple<bool, ArrowLine?>(false, null);
        }

        Vector3 direction = Vector3.Cross(normalA, normalB);
        float pa0 = Vector3.Dot(direction, a0);
        float pa1 = Vector3.Dot(direction, a1);
        float pa2 = Vector3.Dot(direction, a2);
        float tA0, tA1;
        Vector3 pA0, pA1;
        if (da0 >= 0f && da1 <= 0f && da2 <= 0f || da0 <= 0f && da1 >= 0f && da2 >= 0f)
        {
            tA0 = pa0 + (pa1 - pa0) * da0 / (da0 - da1);
            tA1 = pa0 + (pa2 - pa0) * da0 / (da0 - da2);
            pA0 = a0 + (a1 - a0) * da0 / (da0 - da1);
            pA1 = a0 + (a2 - a0) * da0 / (da0 - da2);
        }
        else if (da0 <= 0f && da1 >= 0f && da2 <= 0f || da0 >= 0f && da1 <= 0f && da2 >= 0f)
        {
            tA0 = pa1 + (pa0 - pa1) * da1 / (da1 - da0);
            tA1 = pa1 + (pa2 - pa1) * da1 / (da1 - da2);
            pA0 = a1 + (a0 - a1) * da1 / (da1 - da0);
            pA1 = a1 + (a2 - a1) * da1 / (da1 - da2);
        }
        else
        {
            tA0 = pa2 + (pa0 - pa2) * da2 / (da2 - da0);
            tA1 = pa2 + (pa1 - pa2) * da2 / (da2 - da1);
            pA0 = a2 + (a0 - a2) * da2 / (da2 - da0);
            pA1 = a2 + (a1 - a2) * da2 / (da2 - da1);
        }

        float pb0 = Vector3.Dot(direction, b0);
        float pb1 = Vector3.Dot(direction, b1);
        float pb2 = Vector3.Dot(direction, b2);
        float tB0, tB1;
        Vector3 pB0, pB1;
        if (db0 >= 0f && db1 <= 0f && db2 <= 0f || db0 <= 0f && db1 >= 0f && db2 >= 0f)
        {
            tB0 = pb0 + (pb1 - pb0) * db0 / (db0 - db1);
            tB1 = pb0 + (pb2 - pb0) * db0 / (db0 - db2);
            pB0 = b0 + (b1 - b0) * db0 / (db0 - db1);
            pB1 = b0 + (b2 - b0) * db0 / (db0 - db2);
        }
        else if (db0 <= 0f && db1 >= 0f && db2 <= 0f || db0 >= 0f && db1 <= 0f && db2 >= 0f)
        {
            tB0 = pb1 + (pb0 - pb1) * db1 / (db1 - db0);
            tB1 = pb1 + (pb2 - pb1) * db1 / (db1 - db2);
            pB0 = b1 + (b0 - b1) * db1 / (db1 - db0);
            pB1 = b1 + (b2 - b1) * db1 / (db1 - db2);
        }
        else
        {
            tB0 = pb2 + (pb0 - pb2) * db2 / (db2 - db0);
            tB1 = pb2 + (pb1 - pb2) * db2 / (db2 - db1);
            pB0 = b2 + (b0 - b2) * db2 / (db2 - db0);
            pB1 = b2 + (b1 - b2) * db2 / (db2 - db1);
        }

        if (tA0 > tA1)
        {
            float tempT = tA1;
            Vector3 tempP = pA1;
            tA1 = tA0;
            pA1 = pA0;
            tA0 = tempT;
            pA0 = tempP;
        }
        if (tB0 > tB1)
        {
            float tempT = tB1;
            Vector3 tempP = pB1;
            tB1 = tB0;
            pB1 = pB0;
            tB0 = tempT;
            pB0 = tempP;
        }

        if (tB0 > tA0 && tB0 < tA1)
        {
            if (tB1 > tA1)
            {
                return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pB0, pA1, SKColors.Red, null, 4f, false, false));
            }
            return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pB0, pB1, SKColors.Red, null, 4f, false, false));
        }
        if (tB1 > tA0 && tB1 < tA1)
        {
            if (tB0 > tA0)
            {
                return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pB0, pB1, SKColors.Red, null, 4f, false, false));
            }
            return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pA0, pB1, SKColors.Red, null, 4f, false, false));
        }
        if (tB1 > tA1 && tB0 < tA0)
        {
            return new Tuple<bool, ArrowLine?>(true, new ArrowLine(pA0, pA1, SKColors.Red, null, 4f, false, false));
        }
        return new Tuple<bool, ArrowLine?>(false, null);
    }

    /// <summary>
    /// Returns the foot of the perpendicular from point onto the segment, clamped to the ends.
    /// </summary>
    public static Vector3 SegmentTangentPoint(Vector3 point, Vector3 start, Vector3 end)
    {
        Vector3 segment = end - start;
        Vector3 toPoint = point - start;
        if (Vector3.Dot(segment, toPoint) < 0f)
        {
            return start;
        }
        if (Vector3.Dot(point - end, segment) >= 0f)
        {
            return end;
        }
        float distance = Vector3.Cross(toPoint, segment).Length() / segment.Length();
        // This is Pythagoras: the distance along the segment from start. For example, |toPoint| =
        // 5 and a perpendicular distance of 3 give 4.
        float along = MathUtil.SquareRoot(toPoint.LengthSquared() - distance * distance);
        return start + segment.Normalized() * along;
    }

    /// <summary>
    /// Three regions are handled: before start, past end, or alongside the segment. A zero-length
    /// segment gives zero dots, so it returns the distance to end without dividing.
    /// </summary>
    public static float DistanceToSegment(Vector3 point, Vector3 start, Vector3 end)
    {
        Vector3 segment = end - start;
        Vector3 toPoint = point - start;
        if (Vector3.Dot(segment, toPoint) < 0f)
        {
            return toPoint.Length();
        }
        Vector3 fromEnd = point - end;
        if (Vector3.Dot(fromEnd, segment) >= 0f)
        {
            return fromEnd.Length();
        }
        // The cross product's length is the parallelogram area, and dividing by the base length
        // gives the perpendicular distance.
        return Vector3.Cross(toPoint, segment).Length() / segment.Length();
    }

    public static float SquaredDistanceToSegment(Vector3 point, Vector3 start, Vector3 end)
    {
        Vector3 segment = end - start;
        Vector3 toPoint = point - start;
        if (Vector3.Dot(segment, toPoint) < 0f)
        {
            return toPoint.LengthSquared();
        }
        Vector3 fromEnd = point - end;
        if (Vector3.Dot(fromEnd, segment) >= 0f)
        {
            return fromEnd.LengthSquared();
        }
        // Squared form of the same area over base, so no square root is needed.
        return Vector3.Cross(toPoint, segment).LengthSquared() / segment.LengthSquared();
    }

    /// <summary>
    /// Returns null only when the plane hit lies behind the ray. A hit outside the triangle is
    /// snapped to the nearest point on the triangle rather than rejected.
    /// </summary>
    public static Vector3? IntersectRayTriangle(Triangle triangle, Ray ray)
    {
        AxiralleToor plane = new AxiralleToor(triangle.GetNormal(), triangle.GetA());
        float distance = plane.IntersectRay(ray);
        if (distance < 0f)
        {
            return null;
        }
        Vector3 hit = ray.GetPoint(distance);
        if (IsPointInTriangleArray(new Vector3[] { triangle.GetA(), triangle.GetB(), triangle.GetC() }, hit))
        {
            return hit;
        }
        return ClosestPointOnTriangle(new Vector3[] { triangle.GetA(), triangle.GetB(), triangle.GetC() }, triangle.GetNormal(), hit);
    }
}
