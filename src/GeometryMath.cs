using System;

// some geometry related methods
internal sealed class GeometryMath {
    public static float Epsilon = 0.0000001f;

    /// <summary>Intersects the segment from start to end with the circle of
    /// the given radius around center and returns the intersection points
    /// that lie on the segment</summary>
    public static IndexedPair IntersectSegmentCircle(double radius, Point2D start, Point2D end, Point2D center)
    {
        // Solves |m + t*d|^2 = r^2 with d a direction of the segment; t is then a distance along
        // the segment.
        double b, c, t, u;
        var d = (end - start).Normalized();

        var m = start - center;
        b = Point2D.Dot(d, m);

        c = Point2D.Dot(m, m) - radius * radius;

        // Quarter discriminant of t^2 + 2bt + c = 0; negative means the line misses the circle.
        double disc = b * b - c;

        if (disc < 0.0) {
            return new IndexedPair(0);
        }

        // Exact-zero test, so tangency is found only when the discriminant is exactly zero.
        if (disc == 0.0) {
            // one solution if equal
            t = -b;
            var segment = end - start;
            var length = segment.Length();
            // t is compared with the segment length, which assumes Normalized returns a unit direction.
            if (t >= 0.0 && t <= length) {
                //point has to lie on the segment
                return new IndexedPair(1, start + t * d);
            }

            return new IndexedPair(0);
        }

        //try solve r(t)^2=R^2
        var done = Math.Sqrt(disc);
        // u is the smaller root, so when both lie on the segment ailv holds the nearer point to
        // start.
        u = -b - done;
        t = -b + done;

        // two solutions, keep those that lie on the segment
        var segmentVector = end - start;
        var segmentLength = segmentVector.Length();

        IndexedPair result;
        bool hasFirst = false;
        if (u >= 0.0 && u <= segmentLength) {
            hasFirst = true;
            result = new IndexedPair(0);
            result.Id++;
            result.First = start + u * d;
        } else {
            result = new IndexedPair(0);
        }

        // ailu counts hits (0 to 2); ailw is set only when both roots lie on the segment.
        if (t >= 0.0 && t <= segmentLength) {
            result.Id++;
            if (hasFirst) {
                result.Second = start + t * d;
            } else {
                result.First = start + t * d;
            }
        }

        return result;
    }

    // Intersects the ray with the plane through point with the given normal and returns the intersection point
    public static Vector3 IntersectLines(Ray ray, Vector3 normal, Vector3 point)
    {
        // Solves dot(origin + f*dir, n) = dot(point, n) for f.
        var num = Vector3.Dot(ray.Start, normal);
        var denom = Vector3.Dot(ray.abbi, normal);

        var dot1 = -1f * Vector3.Dot(normal, point);

        // Near-parallel rays return the default vector, which cannot be told apart from a real hit
        // at the origin.
        if (Math.Abs(denom) < Epsilon) {
            //is zero and will cause overflow later on,
            // only happens with edge case parallelity with the plane
            return default;
        }

        var factor = -(num + dot1) / denom;

        return ray.Start + factor * ray.abbi;
    }

    // returns the point on the segment a-b that is closest to point c
    public static Vector3 ClosestPointOnSegment(Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 segment = new Vector3(b - a);
        // Projection parameter of c onto a-b; a zero-length segment divides by zero here.
        var s = -1.0f * Vector3.Dot(a - c, b - a) /
            segment.LengthSquared();

        if (s > 1.0f) {
            return b;
        }

        if (s < 0.0f) {
            return a;
        }

        return a + (b - a) * s;
    }

    // Intersects the segment p-q with the triangle abc of normal n.
    public static bool SegmentsIntersect(
        Vector3 p, Vector3 q,
        Vector3 a, Vector3 b,
        Vector3 c, Vector3 n)
    {
        var ab = b - a;
        var ac = c - a;
        var pq = q - p;
        var ap = p - a;

        var num = -1.0f * Vector3.Dot(ap, n);
        var denom = Vector3.Dot(n, pq);

        // Parallel or in-plane segments are never reported as intersecting.
        if (Math.Abs(denom) < Epsilon) {
            //segment parallel to the triangle
            return false;
        }

        var t = num / denom;

        // t outside 0..1 puts the plane crossing beyond p or q.
        if (t > 1f || t < 0f) {
            return false;
        }

        var e = p + t * pq;

        var d00 = Vector3.Dot(ab, ab);
        var d01 = Vector3.Dot(ab, ac);
        var d11 = Vector3.Dot(ac, ac);
        var ae = e - a;
        var d20 = Vector3.Dot(ae, ab);
        var d21 = Vector3.Dot(ae, ac);

        // Barycentric weights of e along ab (v) and ac (w); degenerate triangles make this zero.
        var barycentricDenom = d01 * d01 - d00 * d11;
        var v = (d01 * d21 - d11 * d20) / barycentricDenom;
        var w = (d01 * d20 - d00 * d21) / barycentricDenom;

        if (v < 0 || v > 1) {
            return false;
        }

        // e lies inside the triangle when v >= 0, w >= 0 and v + w <= 1; edges count as inside.
        if (w < 0 || v + w > 1) {
            return false;
        }

        return true;
    }
}
