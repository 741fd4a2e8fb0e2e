using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// Static geometric calculations on <see cref="Vector33"/>: point containment,
/// closest points, intersections and distance measurements.
/// </summary>
internal sealed class CurveMath
{
    /// <summary>
    /// Determines if a point lies on or inside a triangle.
    /// </summary>
    /// <param name="a">The point to test.</param>
    /// <param name="b">Triangle vertex 0.</param>
    /// <param name="c">Triangle vertex 1.</param>
    /// <param name="d">Triangle vertex 2.</param>
    /// <returns>True if the point is inside or on the boundary of the triangle.</returns>
    public static bool ContainsPointInTriangle(Vector33 a, Vector33 b, Vector33 c, Vector33 d)
    {
        // The tested point comes first here, unlike TriangleContainsPoint, where it comes last.
        var o1 = b - a;
        var o2 = c - a;
        var o3 = d - a;

        // Each cross product is the normal of the sub-triangle a forms with one edge: uOrth for
        // edge c-d, vOrth for d-b, wOrth for b-c. For a point inside the triangle, all three point
        // the same way.
        Vector33 uOrth = Vector33.Cross(o2, o3);
        Vector33 vOrth = Vector33.Cross(o3, o1);
        Vector33 wOrth = Vector33.Cross(o1, o2);

        // A zero normal means a lies on the line through that edge's vertices, where the sign test
        // has nothing to compare, so the edge's extent decides instead. Only an exact zero takes
        // this path.
        if (wOrth == Vector33.Zero)
        {
            ArrowSegment line23 = new ArrowSegment(b, c, SkiaSharp.SKColors.Red);
            if (line23.ProjectsOntoSegment(a)) return true;
            return false;
        }
        else if (uOrth == Vector33.Zero)
        {
            ArrowSegment line31 = new ArrowSegment(c, d, SkiaSharp.SKColors.Red);
            if (line31.ProjectsOntoSegment(a)) return true;
            return false;
        }
        else if (vOrth == Vector33.Zero)
        {
            ArrowSegment line12 = new ArrowSegment(b, d, SkiaSharp.SKColors.Red);
            if (line12.ProjectsOntoSegment(a)) return true;
            return false;
        }

        // Dot products of zero pass, so points on an edge count as inside. Only sign agreement is
        // tested, so the point is expected to lie in the triangle's plane.
        if (Vector33.Dot(uOrth, vOrth) < 0) return false;
        if (Vector33.Dot(uOrth, wOrth) < 0) return false;

        return true;
    }

    /// <summary>
    /// Determines if a point lies on or inside a triangle defined by an array of three vertices.
    /// </summary>
    /// <param name="triangle">Array containing the three vertices of the triangle.</param>
    /// <param name="point">The point to test.</param>
    /// <returns>True if the point is considered inside or on the boundary.</returns>
    public static bool TriangleContainsPoint(Vector33[] triangle, Vector33 point)
    {
        // Vertices are taken relative to the point, so o1, o2 and o3 are the normals of the
        // sub-triangles the point forms with edges 0-1, 1-2 and 2-0.
        var v0 = triangle[0] - point;
        var v1 = triangle[1] - point;
        var v2 = triangle[2] - point;

        Vector33 o2 = Vector33.Cross(v1, v2);
        Vector33 o3 = Vector33.Cross(v2, v0);
        Vector33 o1 = Vector33.Cross(v0, v1);

        // A length below 1e-6, rather than an exact zero, sends near-collinear cases to the edge
        // test, where the normal's direction would be unreliable.
        if (o1.Length() < 0.000001f)
        {
            ArrowSegment line23 = new ArrowSegment(triangle[0], triangle[1], SkiaSharp.SKColors.Red);
            if (line23.ProjectsOntoSegment(point)) return true;
            return false;
        }
        else if (o2.Length() < 0.000001f)
        {
            ArrowSegment line13 = new ArrowSegment(triangle[1], triangle[2], SkiaSharp.SKColors.Red);
            if (line13.ProjectsOntoSegment(point)) return true;
            return false;
        }
        else if (o3.Length() < 0.000001f)
        {
            ArrowSegment line12 = new ArrowSegment(triangle[0], triangle[2], SkiaSharp.SKColors.Red);
            if (line12.ProjectsOntoSegment(point)) return true;
            return false;
        }

        // As in ContainsPointInTriangle, zero dot products pass, so the boundary counts as inside.
        if (Vector33.Dot(o2, o3) < 0) return false;
        if (Vector33.Dot(o2, o1) < 0) return false;

        return true;
    }

    /// <summary>
    /// Determines if a point lies on or inside a triangle defined by three vertices.
    /// </summary>
    /// <param name="a">Triangle vertex 0.</param>
    /// <param name="b">Triangle vertex 1.</param>
    /// <param name="c">Triangle vertex 2.</param>
    /// <param name="point">The point to test.</param>
    /// <returns>True if the point is considered inside or on the boundary.</returns>
    public static bool TriangleContainsPoint(Vector33 a, Vector33 b, Vector33 c, Vector33 point)
    {
        // A new array is allocated on every call.
        Vector33[] triangle = { a, b, c };
        return CurveMath.TriangleContainsPoint(triangle, point);
    }

    /// <summary>
    /// Finds the point on a triangle closest to the projection of a point onto the triangle's plane.
    /// </summary>
    /// <param name="triangle">Array containing the vertices of the triangle.</param>
    /// <param name="normal">The normal of the triangle's plane.</param>
    /// <param name="point">The point from which the closest point is sought.</param>
    /// <returns>The closest point on the triangle.</returns>
    public static Vector33 ClosestPointOnTriangle(Vector33[] triangle, Vector33 normal, Vector33 point)
    {
        // Projects onto the plane through triangle[0] with the given normal. The result lies in
        // the triangle's plane only if normal is that triangle's normal.
        Vector33 plane_pt = new LightRay(normal, triangle[0]).ProjectPoint(point);

        // A projection inside the triangle is itself the closest point; otherwise, the closest
        // point lies on one of the edges.
        if (CurveMath.TriangleContainsPoint(triangle, plane_pt))
        {
            return plane_pt;
        }

        ArrowSegment edge0 = new ArrowSegment(triangle[0], triangle[1], SkiaSharp.SKColors.Purple);
        ArrowSegment edge1 = new ArrowSegment(triangle[1], triangle[2], SkiaSharp.SKColors.Purple);
        ArrowSegment edge2 = new ArrowSegment(triangle[2], triangle[0], SkiaSharp.SKColors.Purple);

        var cp0 = edge0.ClosestPointOn(plane_pt);
        var cp1 = edge1.ClosestPointOn(plane_pt);
        var cp2 = edge2.ClosestPointOn(plane_pt);

        // Squared distances keep the same order as distances and avoid the square roots.
        var d0 = (plane_pt - cp0).LengthSquared();
        var d1 = (plane_pt - cp1).LengthSquared();
        var d2 = (plane_pt - cp2).LengthSquared();

        if (d0 <= d1 && d0 <= d2) return cp0;
        if (d1 < d0 && d1 < d2) return cp1;
        return cp2;
    }

    /// <summary>
    /// Finds the point on a triangle defined by three vertices closest to the projection
    /// of a point onto the triangle's plane.
    /// </summary>
    /// <param name="a">Triangle vertex 0.</param>
    /// <param name="b">Triangle vertex 1.</param>
    /// <param name="c">Triangle vertex 2.</param>
    /// <param name="normal">The normal of the triangle's plane.</param>
    /// <param name="point">The point from which the closest point is sought.</param>
    /// <returns>The closest point on the triangle.</returns>
    public static Vector33 ClosestPointOnTriangle(Vector33 a, Vector33 b, Vector33 c, Vector33 normal, Vector33 point)
    {
        // Same steps as the array overload, without building an array.
        Vector33 plane_pt = new LightRay(normal, a).ProjectPoint(point);

        if (TriangleContainsPoint(a, b, c, plane_pt))
        {
            return plane_pt;
        }

        ArrowSegment edge0 = new ArrowSegment(a, b, SkiaSharp.SKColors.Purple);
        ArrowSegment edge1 = new ArrowSegment(b, c, SkiaSharp.SKColors.Purple);
        ArrowSegment edge2 = new ArrowSegment(c, a, SkiaSharp.SKColors.Purple);

        var cp0 = edge0.ClosestPointOn(plane_pt);
        var cp1 = edge1.ClosestPointOn(plane_pt);
        var cp2 = edge2.ClosestPointOn(plane_pt);

        var d0 = (plane_pt - cp0).LengthSquared();
        var d1 = (plane_pt - cp1).LengthSquared();
        var d2 = (plane_pt - cp2).LengthSquared();

        if (d0 <= d1 && d0 <= d2) return cp0;
        if (d1 < d0 && d1 < d2) return cp1;
        return cp2;
    }

    /// <summary>
    /// Computes the signed distances of a triangle's vertices to a plane and whether the plane crosses the triangle.
    /// </summary>
    /// <param name="triangle">The triangle.</param>
    /// <param name="plane">The plane.</param>
    /// <returns>The three signed distances and a flag that is true when the plane touches or crosses the triangle.</returns>
    public static PolynomialCoefficients ClassifySides(Triangle6 triangle, LightRay plane)
    {
        // Alpha, Beta and Gamma carry the signed distances of VertexA, VertexB and VertexC, and
        // IsInverted carries the crossing flag.
        PolynomialCoefficients result = new PolynomialCoefficients();

        result.Alpha = plane.SignedDistance(triangle.VertexA);
        result.Beta = plane.SignedDistance(triangle.VertexB);
        result.Gamma = plane.SignedDistance(triangle.VertexC);

        // A triangle lying in the plane counts as touching.
        if (result.Alpha == 0 && result.Beta == 0 && result.Gamma == 0)
        {
            result.IsInverted = true;
            return result;
        }

        // is there any solution (or points) at all?
        if (result.Alpha < 0 && result.Beta < 0 && result.Gamma < 0)
        {
            // no intersection
            result.IsInverted = false;
        }
        else if (result.Alpha > 0 && result.Beta > 0 && result.Gamma > 0)
        {
            // no intersection
            result.IsInverted = false;
        }
        else
        {
            // there is an intersection
            result.IsInverted = true;
        }

        // The sign tests are strict, so a vertex at distance exactly zero with the others on one
        // side still counts as touching.
        return result;
    }

    /// <summary>
    /// Fits a plane to a list of points using a least-squares approach.
    /// </summary>
    /// <param name="points">The points to fit the plane to.</param>
    /// <returns>
    /// A plane through the centroid of the points with the best-fit normal,
    /// or null if there are fewer than 3 points or the fit is ill-defined.
    /// </returns>
    public static LightRay? FitPlane(List<Vector33> points)
    {
        Vector33 centroid = Vector33.Zero;

        // Fewer than three points cannot fix a plane.
        if (points.Count < 3)
        {
            return null;
        }

        foreach (var pt in points)
        {
            centroid += pt;
        }
        centroid /= points.Count;

        // Sums of products of the centred coordinates, the entries of the covariance matrix. They
        // are left unscaled because only their ratios set the normal.
        float xx = 0, xy = 0, xz = 0;
        float yy = 0, yz = 0, zz = 0;

        foreach (var point in points)
        {
            // Subtracting the centroid first keeps the products small. Summing raw coordinates
            // would lose float precision for points far from the origin.
            var r = point - centroid;
            xx += r.X * r.X;
            xy += r.X * r.Y;
            xz += r.X * r.Z;
            yy += r.Y * r.Y;
            yz += r.Y * r.Z;
            zz += r.Z * r.Z;
        }

        // Each det is the 2x2 minor left when one axis is dropped. Fixing the normal's component
        // on the axis with the largest minor gives the best-conditioned solve.
        var detX = yy * zz - yz * yz;
        var detY = xx * zz - xz * xz;
        var detZ = xx * yy - xy * xy;

        var detMax = Math.Max(detX, Math.Max(detY, detZ));

        // Collinear points make all three minors zero. (0,0,0), (1,0,0), (2,0,0) give xx = 2 and
        // every other sum 0, so each det is 0 and null comes back.
        if (detMax <= 0) // Points might be collinear or coincident
        {
            // Plane fitting is ill-defined. Return null.
            return null;
        }

        Vector33 normal;

        if (detMax == detX)
        {
            normal = new Vector33(detX, xz * yz - xy * zz, xy * yz - xz * yy);
        }
        else if (detMax == detY)
        {
            normal = new Vector33(xz * yz - xy * zz, detY, xy * xz - yz * xx);
        }
        else
        {
            // Example: (0,0,0), (2,0,0), (0,2,0), (2,2,0) give xx = yy = 4 and the other sums 0.
            // detZ = 16 is the largest, so the normal is (0, 0, 16), normalized to (0, 0, 1).
            normal = new Vector33(xy * yz - xz * yy, xy * xz - yz * xx, detZ);
        }

        // The component on the chosen axis is detMax, which is positive, so the normal always
        // points to the positive side of that axis. Its sign follows the data, not any winding of
        // the points.
        return new LightRay(normal.Normalized(), centroid);
    }

    /// <summary>
    /// Intersects two triangles of the same mesh, given by their vertex indices.
    /// Triangles that share a vertex are skipped.
    /// </summary>
    /// <param name="vertices">The mesh vertices.</param>
    /// <param name="first">The first triangle.</param>
    /// <param name="second">The second triangle.</param>
    /// <param name="firstIndex">Index of the first triangle.</param>
    /// <param name="secondIndex">Index of the second triangle.</param>
    /// <returns>
    /// Null when the triangles do not intersect or share a vertex; otherwise true and the
    /// intersection segment, or no segment when the triangles are coplanar.
    /// </returns>
    public static Tuple<bool, ArrowSegment?> IntersectTriangleTriangle(Vector33[] vertices, Triangle2 first, Triangle2 second, int firstIndex, int secondIndex)
    {
        for (int i = 0; i < 3; i++)
        {
            if (first.Indices[i] == second.Indices[0] || first.Indices[i] == second.Indices[1] || first.Indices[i] == second.Indices[2])
            {
                // A shared vertex index returns null rather than a tuple, so callers must
                // null-check the result itself. Neighbouring faces of one mesh touch at their
                // shared vertices and are never reported.
                return null;
            }
        }

        var a3 = vertices[first.Indices[0]];
        var c3 = vertices[first.Indices[1]];
        var v3 = vertices[first.Indices[2]];

        var a4 = vertices[second.Indices[0]];
        var c4 = vertices[second.Indices[1]];
        var v4 = vertices[second.Indices[2]];

        var normalB = second.GetNormal(vertices);
        var a2B = new LightRay(normalB, a4);

        var d1 = a2B.DistanceTo(a3);
        var c1 = a2B.DistanceTo(c3);
        var v1 = a2B.DistanceTo(v3);

        // Both products positive means all three vertices of the first triangle lie strictly on
        // one side of the second triangle's plane. A vertex at distance exactly zero makes a
        // product zero and lets the pair through to the later tests.
        if (((d1 * c1) > 0) && ((d1 * v1) > 0))
        {
            return null;
        }

        var normalA = first.GetNormal(vertices);
        var a2A = new LightRay(normalA, a3);

        var d2 = a2A.DistanceTo(a4);
        var c2 = a2A.DistanceTo(c4);
        var v2 = a2A.DistanceTo(v4);

        if ((d2 * c2) > 0 && (d2 * v2) > 0)
        {
            return null;
        }

        // Handle coplanar case
        if (d1 == 0 && c1 == 0 && v1 == 0)
        {
            // Faces are coplanar, check each vertex for containment
            if (CurveMath.TriangleContainsPoint(a3, c3, v3, a4))
            {
                // Coplanar overlap is an area, not a segment, so true comes back with no segment.
                // Each triangle is tested against the other's vertices.
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a3, c3, v3, c4))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a3, c3, v3, v4))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }

            if (CurveMath.TriangleContainsPoint(a4, c4, v4, a3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a4, c4, v4, c3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a4, c4, v4, v3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }

            // A miss here is a null result, not (false, null).
            return null;
        }

        // Calculate intersection parameters and points
        var intersectionDirection = Vector33.Cross(normalA, normalB);

        // intersectionDirection is not normalized, so these projections are scaled by its length.
        // They are only compared with the second triangle's projections on the same direction, so
        // the scale cancels out.
        var d0 = Vector33.Dot(intersectionDirection, a3);
        var c0 = Vector33.Dot(intersectionDirection, c3);
        var v0 = Vector33.Dot(intersectionDirection, v3);

        float e2p1 = 0, e3p1 = 0;
        var e2p2 = Vector33.Zero;
        var e3p2 = Vector33.Zero;

        // Picks the vertex that lies alone on its side of the other plane, since the two edges
        // leaving it are the ones that cross that plane. The first branch makes a3 the lone
        // vertex, the second c3, the else branch v3. A distance of zero satisfies both <= and >=,
        // so the earlier branch wins.
        if ((d1 >= 0 && c1 <= 0 && v1 <= 0) ||
            (d1 <= 0 && c1 >= 0 && v1 >= 0))
        {
            // t = d1 / (d1 - c1) is the fraction from a3 toward c3 where the signed distance
            // reaches zero. With d1 = 2 and c1 = -1, t = 2/3. The same t places both the scalar
            // parameter on the line and the 3D point.
            e2p1 = d0 + (c0 - d0) * (d1 / (d1 - c1));
            e3p1 = d0 + (v0 - d0) * (d1 / (d1 - v1));
            e2p2 = a3 + (c3 - a3) * (d1 / (d1 - c1));
            e3p2 = a3 + (v3 - a3) * (d1 / (d1 - v1));
        }
        else if ((d1 <= 0 && c1 >= 0 && v1 <= 0) ||
                 (d1 >= 0 && c1 <= 0 && v1 >= 0))
        {
            e2p1 = c0 + (d0 - c0) * (c1 / (c1 - d1));
            e3p1 = c0 + (v0 - c0) * (c1 / (c1 - v1));
            e2p2 = c3 + (a3 - c3) * (c1 / (c1 - d1));
            e3p2 = c3 + (v3 - c3) * (c1 / (c1 - v1));
        }
        else
        {
            e2p1 = v0 + (d0 - v0) * (v1 / (v1 - d1));
            e3p1 = v0 + (c0 - v0) * (v1 / (v1 - c1));
            e2p2 = v3 + (a3 - v3) * (v1 / (v1 - d1));
            e3p2 = v3 + (c3 - v3) * (v1 / (v1 - c1));
        }

        var d3 = Vector33.Dot(intersectionDirection, a4);
        var c4v4 = Vector33.Dot(intersectionDirection, c4);
        var v5 = Vector33.Dot(intersectionDirection, v4);

        float e1p1 = 0, e3p1_ = 0;
        Vector33 e1p2 = Vector33.Zero, e3p2_ = Vector33.Zero;

        if ((d2 >= 0 && c2 <= 0 && v2 <= 0) ||
            (d2 <= 0 && c2 >= 0 && v2 >= 0))
        {
            e1p1 = d3 + (c4v4 - d3) * (d2 / (d2 - c2));
            e3p1_ = d3 + (v5 - d3) * (d2 / (d2 - v2));
            e1p2 = a4 + (c4 - a4) * (d2 / (d2 - c2));
            e3p2_ = a4 + (v4 - a4) * (d2 / (d2 - v2));
        }
        else if ((d2 <= 0 && c2 >= 0 && v2 <= 0) ||
                 (d2 >= 0 && c2 <= 0 && v2 >= 0))
        {
            e1p1 = c4v4 + (d3 - c4v4) * (c2 / (c2 - d2));
            e3p1_ = c4v4 + (v5 - c4v4) * (c2 / (c2 - v2));
            e1p2 = c4 + (a4 - c4) * (c2 / (c2 - d2));
            e3p2_ = c4 + (v4 - c4) * (c2 / (c2 - v2));
        }
        else
        {
            e1p1 = v5 + (d3 - v5) * (v2 / (v2 - d2));
            e3p1_ = v5 + (c4v4 - v5) * (v2 / (v2 - c2));
            e1p2 = v4 + (a4 - v4) * (v2 / (v2 - d2));
            e3p2_ = v4 + (c4 - v4) * (v2 / (v2 - c2));
        }

        // swap min and max if necessary
        if (e2p1 > e3p1)
        {
            // Parameter and 3D point are swapped together so each point stays paired with its
            // parameter. The overlap cases below rely on e2p1 <= e3p1 and e1p1 <= e3p1_.
            var temp = e3p1;
            var temp2 = e3p2;
            e3p1 = e2p1;
            e3p2 = e2p2;
            e2p1 = temp;
            e2p2 = temp2;
        }

        if (e1p1 > e3p1_)
        {
            var temp = e3p1_;
            var temp2 = e3p2_;
            e3p1_ = e1p1;
            e3p2_ = e1p2;
            e1p1 = temp;
            e1p2 = temp2;
        }

        // scenarios
        // [ e2 ( e1 ] e3 )
        if (e1p1 > e2p1 && e1p1 < e3p1)
        {
            // The first triangle covers [e2p1, e3p1] on the intersection line and the second
            // covers [e1p1, e3p1_], both ordered by the swaps above. All tests are strict, so
            // intervals that meet only at one end point match none of the cases and give null.
            if (e3p1_ > e3p1)
            {
                return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e1p2, e3p2, SkiaSharp.SKColors.Red, null, 4f));
            }
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e1p2, e3p2_, SkiaSharp.SKColors.Red, null, 4f));
        }

        // e1 [ e2 ) e3 ]
        if (e3p1_ > e2p1 && e3p1_ < e3p1)
        {
            if (e1p1 > e2p1)
            {
                return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e1p2, e3p2_, SkiaSharp.SKColors.Red, null, 4f));
            }
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e2p2, e3p2_, SkiaSharp.SKColors.Red, null, 4f));
        }

        // e1 ( e2 ) e3 ]
        if (e3p1_ > e3p1 && e1p1 < e2p1)
        {
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e2p2, e3p2, SkiaSharp.SKColors.Red, null, 4f));
        }

        // Default: No intersection
        return null;
    }

    /// <summary>
    /// Determines if a triangle intersects a capsule-like volume given by its center, axis, radius and height.
    /// The triangle is expressed in the volume's frame, with the axis as Z, and its edges are clipped
    /// to the volume's height before their distance to the axis is compared.
    /// </summary>
    /// <param name="center">Center of the volume.</param>
    /// <param name="axis">Alignment axis of the volume.</param>
    /// <param name="radius">Radius of the volume.</param>
    /// <param name="height">Height of the volume along its axis.</param>
    /// <param name="a">Triangle vertex 0.</param>
    /// <param name="b">Triangle vertex 1.</param>
    /// <param name="c">Triangle vertex 2.</param>
    /// <returns>True if the triangle intersects the volume, false otherwise.</returns>
    public static bool CapsuleIntersectsTriangle(Vector33 center, Vector33 axis, float radius, float height, Vector33 a, Vector33 b, Vector33 c)
    {
        axis = axis.Normalized();

        // The frame comes from a cross product with a reference direction. A reference equal to
        // the axis would give a zero vector, so UnitX replaces UnitY when the axis lies along Y.
        Vector33 reference = Vector33.UnitY;
        if (axis.X == 0 && axis.Z == 0)
        {
            reference = Vector33.UnitX;
        }

        // side and up are unit vectors perpendicular to the axis and to each other. ToLocal
        // therefore gives X and Y across the axis and Z along it, all measured from center.
        var side = Vector33.Cross(axis, reference).Normalized();
        var up = Vector33.Cross(side, axis).Normalized();

        Vector33 ToLocal(Vector33 point)
        {
            var local = Vector33.Zero;
            local.X = Vector33.Dot(side, point - center);
            local.Y = Vector33.Dot(up, point - center);
            local.Z = Vector33.Dot(axis, point - center);
            return local;
        }

        // Sorting by local Z fixes low.Z <= mid.Z <= high.Z. The branches below depend on this to
        // know which edges cross each end of the volume.
        var sorted = new List<Vector33> { ToLocal(a), ToLocal(b), ToLocal(c) }
            .OrderBy(v => v.Z)
            .ToList();

        var low = sorted[0];
        var mid = sorted[1];
        var high = sorted[2];

        // The volume spans local Z from -halfHeight to halfHeight, so height 4 gives -2 to 2.
        float halfHeight = height / 2f;
        float radiusSquared = radius * radius;

        var lowMid = new ArrowSegment(low, mid, SkiaSharp.SKColors.Black);
        var lowHigh = new ArrowSegment(low, high, SkiaSharp.SKColors.Black);
        var midHigh = new ArrowSegment(mid, high, SkiaSharp.SKColors.Black);

        bool IsNearAxis(Vector33 start, Vector33 end)
        {
            // Dropping Z projects the edge along the axis, so the distance is measured from the
            // edge's projection to the axis at the local origin.
            return GeometryHelpers2.DistanceToSegment(start.ToVector22(), end.ToVector22(), Vector22.Zero) <= radius;
        }

        bool IsClippedNearAxis(ArrowSegment segment, float? min, float? max)
        {
            // Clipping first keeps the parts of an edge above or below the volume from counting as
            // near the axis.
            var clipped = ClipSegment(segment, min, max);
            return IsNearAxis(clipped.Start, clipped.End);
        }

        // The whole triangle lies below the bottom or above the top of the volume.
        if (high.Z < -halfHeight) return false;
        if (low.Z > halfHeight) return false;

        // the whole triangle lies within the height of the volume
        if (low.Z >= -halfHeight && high.Z <= halfHeight)
        {
            if (IsNearAxis(low, mid)) return true;
            if (IsNearAxis(mid, high)) return true;
            if (IsNearAxis(low, high)) return true;
            if (TriangleContainsPoint(new Vector33(low.X, low.Y, 0), new Vector33(mid.X, mid.Y, 0), new Vector33(high.X, high.Y, 0), Vector33.Zero)) return true;
            return false;
        }

        if (low.Z < -halfHeight)
        {
            if (high.Z > halfHeight)
            {
                // low is below and high above. With mid at or above the top, midHigh lies wholly
                // above, and only lowMid and lowHigh cross the volume.
                if (mid.Z >= halfHeight)
                {
                    if (IsClippedNearAxis(lowMid, -halfHeight, halfHeight)) return true;
                    if (IsClippedNearAxis(lowHigh, -halfHeight, halfHeight)) return true;
                    return false;
                }

                // mid at or below the bottom puts lowMid wholly below, leaving lowHigh and
                // midHigh.
                if (mid.Z <= -halfHeight)
                {
                    if (IsClippedNearAxis(lowHigh, -halfHeight, halfHeight)) return true;
                    if (IsClippedNearAxis(midHigh, -halfHeight, halfHeight)) return true;
                    return false;
                }

                // mid lies inside, so lowMid needs clipping only at the bottom and midHigh only at
                // the top.
                if (IsClippedNearAxis(lowHigh, -halfHeight, halfHeight)) return true;
                if (IsClippedNearAxis(lowMid, -halfHeight, null)) return true;
                if (IsClippedNearAxis(midHigh, null, halfHeight)) return true;
                return false;
            }

            // Here high is inside and low below. With mid below too, both edges ending at high are
            // clipped at the bottom.
            if (high.Z > -halfHeight)
            {
                if (mid.Z <= -halfHeight)
                {
                    if (IsClippedNearAxis(lowHigh, -halfHeight, null)) return true;
                    if (IsClippedNearAxis(midHigh, -halfHeight, null)) return true;
                    return false;
                }

                // mid is inside, so midHigh lies wholly within the height and is tested unclipped.
                if (IsClippedNearAxis(lowMid, -halfHeight, null)) return true;
                if (IsClippedNearAxis(lowHigh, -halfHeight, null)) return true;
                if (IsNearAxis(mid, high)) return true;
                return false;
            }

            // Reaching this line needs high.Z equal to -halfHeight exactly, so a triangle whose
            // top vertex only touches the bottom of the volume counts as a miss.
            return false;
        }

        // low is inside and high above, so edges reaching high are clipped at the top only.
        if (low.Z < halfHeight)
        {
            if (mid.Z >= halfHeight)
            {
                if (IsClippedNearAxis(lowMid, null, halfHeight)) return true;
                if (IsClippedNearAxis(lowHigh, null, halfHeight)) return true;
                return false;
            }

            // mid below the top leaves lowMid wholly inside, so it is tested unclipped.
            if (IsClippedNearAxis(lowHigh, null, halfHeight)) return true;
            if (IsClippedNearAxis(midHigh, null, halfHeight)) return true;
            if (IsNearAxis(low, mid)) return true;
            return false;
        }

        // Reaching this line needs low.Z equal to halfHeight exactly, so a triangle that only
        // touches the top of the volume counts as a miss.
        return false;
    }

    /// <summary>
    /// Shortens a segment along its direction so that its start lies no lower than <paramref name="min"/>
    /// and its end no higher than <paramref name="max"/> on the Z axis.
    /// </summary>
    /// <param name="segment">The segment to clip.</param>
    /// <param name="min">Lower Z limit, or null for none.</param>
    /// <param name="max">Upper Z limit, or null for none.</param>
    /// <returns>The clipped segment.</returns>
    public static ArrowSegment ClipSegment(ArrowSegment segment, float? min, float? max)
    {
        var direction = (segment.End - segment.Start).Normalized();

        // min only ever moves Start and max only ever moves End, so the segment is expected to run
        // from lower to higher Z, as the sorted edges in CapsuleIntersectsTriangle do.
        if (min.HasValue && min.Value > segment.Start.Z)
        {
            float delta = min.Value - segment.Start.Z;
            segment.Start = segment.Start + direction * (delta / direction.Z);
        }

        if (max.HasValue && max.Value < segment.End.Z)
        {
            float delta = segment.End.Z - max.Value;
            segment.End = segment.End - direction * (delta / direction.Z);
        }

        return segment;
    }

    /// <summary>
    /// Determines if a capsule-like volume intersects a bounding box.
    /// </summary>
    /// <param name="center">Center of the volume.</param>
    /// <param name="axis">Alignment axis of the volume.</param>
    /// <param name="radius">Radius of the volume.</param>
    /// <param name="height">Height of the volume along its axis.</param>
    /// <param name="box">The bounding box.</param>
    /// <returns>True if the volume intersects the box, false otherwise.</returns>
    public static bool ObbIntersectsTriangles(Vector33 center, Vector33 axis, float radius, float height, BoundingVolume box)
    {
        // The two ends of the axis part of the volume, height / 2 on either side of center.
        var capInnerTop = center - axis * height / 2;
        var capInnerBottom = center + axis * height / 2;

        // A volume whose center or axis end lies inside the box may be far from every face, so
        // these containment checks come before the face tests.
        if (box.HitTest(center)) return true;
        if (box.HitTest(capInnerTop)) return true;
        if (box.HitTest(capInnerBottom)) return true;

        // build the 8 corners of the box, express them in the frame of the volume's axis
        // and test the box faces as triangles
        var aabbD = (box.EndCorner - box.StartCorner);

        // Corners 0 to 3 run around the face at StartCorner's Z and 4 to 7 around the face at
        // EndCorner's Z, with corner 6 being EndCorner. The face index table below depends on this
        // order.
        Vector33[] aabbVertices = new Vector33[] {
            box.StartCorner,
            box.StartCorner + new Vector33(aabbD.X, 0,0),
            box.StartCorner + new Vector33(aabbD.X, aabbD.Y, 0),
            box.StartCorner + new Vector33(0, aabbD.Y, 0),
            box.StartCorner + new Vector33(0, 0, aabbD.Z),
            box.StartCorner + new Vector33(aabbD.X, 0, aabbD.Z),
            box.EndCorner,
            box.StartCorner + new Vector33(0, aabbD.Y, aabbD.Z)
        };

        var worldVertices = (Vector33[])aabbVertices.Clone();

        // xzNorm and yzNorm are unit vectors perpendicular to axis and to each other, giving the
        // local frame.
        var xxzz = Vector33.Cross(center + Vector33.UnitY, axis);
        var xzNorm = xxzz.Normalized();
        xxzz = Vector33.Cross(xzNorm, axis);
        var yzNorm = xxzz.Normalized();

        var minPos = float.MaxValue;
        var maxPos = float.MinValue;
        var r = height / 2; // half height of the volume

        // get positions of the box vertices along the volume's axis
        for (int i = 0; i < 8; i++)
        {
            // The world position is copied out before the element is overwritten, because all
            // three dot products below need the original coordinates. Reading aabbVertices[i]
            // after X is written would feed a half-transformed point into the Y and Z products.
            var v = aabbVertices[i];

            aabbVertices[i].X = Vector33.Dot(xzNorm, v - center);
            aabbVertices[i].Y = Vector33.Dot(yzNorm, v - center);
            aabbVertices[i].Z = Vector33.Dot(axis, v - center);

            if (aabbVertices[i].Z < minPos)
            {
                minPos = aabbVertices[i].Z;
            }

            if (aabbVertices[i].Z > maxPos)
            {
                maxPos = aabbVertices[i].Z;
            }
        }

        // The box lies between its lowest and highest corner along the axis, so all corners above
        // the top or all below the bottom rule out contact.
        if (minPos > r) return false;
        if (maxPos < -r) return false;

        // Triangle indices for the 6 faces of the box
        int[,] triangleIndices = new[,] {
            // Face 1
            { 0, 1, 5 }, { 0, 5, 4 },
            // Face 2
            { 1, 6, 5 }, { 1, 2, 6 },
            // Face 3
            { 2, 7, 6 }, { 2, 3, 7 },
            // Face 4
            { 3, 7, 4 }, { 3, 4, 0 },
            // Face 5
            { 4, 5, 6 }, { 4, 6, 7 },
            // Face 6
            { 0, 3, 2 }, { 0, 2, 1 }
        };
        if (GeometryIntersection.SegmentCrossesBox(capInnerTop, capInnerBottom, box.StartCorner, box.EndCorner)) return true;

        // Check each triangle against the volume
        for (int i = 0; i < 12; i++)
        {
            var a3 = worldVertices[triangleIndices[i, 0]];
            var c3 = worldVertices[triangleIndices[i, 1]];
            var v3 = worldVertices[triangleIndices[i, 2]];
            if (CurveMath.CapsuleIntersectsTriangle(center, axis, radius, height, a3, c3, v3))
            {
                return true;  // Found an intersection
            }
        }

        return false;
    }

    /// <summary>
    /// Intersects two triangles taken from two vertex arrays.
    /// </summary>
    /// <param name="verticesA">Vertices of the first mesh.</param>
    /// <param name="triangleA">The first triangle.</param>
    /// <param name="verticesB">Vertices of the second mesh.</param>
    /// <param name="triangleB">The second triangle.</param>
    /// <returns>A tuple containing: <c>bool</c> (intersection flag) and the intersection segment, or null when coplanar or not intersecting.</returns>
    public static Tuple<bool, ArrowSegment?> IntersectTriangleIndices(Vector33[] verticesA, Triangle2 triangleA, Vector33[] verticesB, Triangle2 triangleB)
    {
        // Same steps as the mesh overload, except the triangles index separate vertex arrays.
        // Shared indices are not skipped, and every miss returns (false, null) instead of null.
        var a3 = verticesA[triangleA.Indices[0]];
        var c3 = verticesA[triangleA.Indices[1]];
        var v3 = verticesA[triangleA.Indices[2]];
        var a4 = verticesB[triangleB.Indices[0]];
        var c4 = verticesB[triangleB.Indices[1]];
        var v4 = verticesB[triangleB.Indices[2]];

        var normalB = triangleB.GetNormal(verticesB);
        var a2B = new LightRay(normalB, a4);

        var d1 = a2B.DistanceTo(a3);
        var c1 = a2B.DistanceTo(c3);
        var v1 = a2B.DistanceTo(v3);

        if (((d1 * c1) > 0) && ((d1 * v1) > 0))
        {
            return new Tuple<bool, ArrowSegment?>(false, null);
        }

        var normalA = triangleA.GetNormal(verticesA);
        var a2A = new LightRay(normalA, a3);

        var d2 = a2A.DistanceTo(a4);
        var c2 = a2A.DistanceTo(c4);
        var v2 = a2A.DistanceTo(v4);

        if ((d2 * c2) > 0 && (d2 * v2) > 0)
        {
            return new Tuple<bool, ArrowSegment?>(false, null);
        }

        if (d1 == 0 && c1 == 0 && v1 == 0)
        {
            if (CurveMath.TriangleContainsPoint(a3, c3, v3, a4))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a3, c3, v3, c4))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a3, c3, v3, v4))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }

            if (CurveMath.TriangleContainsPoint(a4, c4, v4, a3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a4, c4, v4, c3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(a4, c4, v4, v3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }

            return new Tuple<bool, ArrowSegment?>(false, null);
        }

        var intersectionDirection = Vector33.Cross(normalA, normalB);

        var d0 = Vector33.Dot(intersectionDirection, a3);
        var c0 = Vector33.Dot(intersectionDirection, c3);
        var v0 = Vector33.Dot(intersectionDirection, v3);

        float e2p1 = 0, e3p1 = 0;
        Vector33 e2p2 = Vector33.Zero, e3p2 = Vector33.Zero;

        if ((d1 >= 0 && c1 <= 0 && v1 <= 0) || (d1 <= 0 && c1 >= 0 && v1 >= 0))
        {
            e2p1 = d0 + (c0 - d0) * (d1 / (d1 - c1));
            e3p1 = d0 + (v0 - d0) * (d1 / (d1 - v1));
            e2p2 = a3 + (c3 - a3) * (d1 / (d1 - c1));
            e3p2 = a3 + (v3 - a3) * (d1 / (d1 - v1));
        }
        else if ((d1 <= 0 && c1 >= 0 && v1 <= 0) || (d1 >= 0 && c1 <= 0 && v1 >= 0))
        {
            e2p1 = c0 + (d0 - c0) * (c1 / (c1 - d1));
            e3p1 = c0 + (v0 - c0) * (c1 / (c1 - v1));
            e2p2 = c3 + (a3 - c3) * (c1 / (c1 - d1));
            e3p2 = c3 + (v3 - c3) * (c1 / (c1 - v1));
        }
        else
        {
            e2p1 = v0 + (d0 - v0) * (v1 / (v1 - d1));
            e3p1 = v0 + (c0 - v0) * (v1 / (v1 - c1));
            e2p2 = v3 + (a3 - v3) * (v1 / (v1 - d1));
            e3p2 = v3 + (c3 - v3) * (v1 / (v1 - c1));
        }

        var d3 = Vector33.Dot(intersectionDirection, a4);
        var c4v4 = Vector33.Dot(intersectionDirection, c4);
        var v5 = Vector33.Dot(intersectionDirection, v4);

        float e1p1 = 0, e3p1_ = 0;
        Vector33 e1p2 = Vector33.Zero, e3p2_ = Vector33.Zero;

        if ((d2 >= 0 && c2 <= 0 && v2 <= 0) || (d2 <= 0 && c2 >= 0 && v2 >= 0))
        {
            e1p1 = d3 + (c4v4 - d3) * (d2 / (d2 - c2));
            e3p1_ = d3 + (v5 - d3) * (d2 / (d2 - v2));
            e1p2 = a4 + (c4 - a4) * (d2 / (d2 - c2));
            e3p2_ = a4 + (v4 - a4) * (d2 / (d2 - v2));
        }
        else if ((d2 <= 0 && c2 >= 0 && v2 <= 0) || (d2 >= 0 && c2 <= 0 && v2 >= 0))
        {
            e1p1 = c4v4 + (d3 - c4v4) * (c2 / (c2 - d2));
            e3p1_ = c4v4 + (v5 - c4v4) * (c2 / (c2 - v2));
            e1p2 = c4 + (a4 - c4) * (c2 / (c2 - d2));
            e3p2_ = c4 + (v4 - c4) * (c2 / (c2 - v2));
        }
        else
        {
            e1p1 = v5 + (d3 - v5) * (v2 / (v2 - d2));
            e3p1_ = v5 + (c4v4 - v5) * (v2 / (v2 - c2));
            e1p2 = v4 + (a4 - v4) * (v2 / (v2 - d2));
            e3p2_ = v4 + (c4 - v4) * (v2 / (v2 - c2));
        }

        // swap min and max if necessary
        if (e2p1 > e3p1)
        {
            var temp = e3p1;
            var temp2 = e3p2;
            e3p1 = e2p1;
            e3p2 = e2p2;
            e2p1 = temp;
            e2p2 = temp2;
        }

        if (e1p1 > e3p1_)
        {
            var temp = e3p1_;
            var temp2 = e3p2_;
            e3p1_ = e1p1;
            e3p2_ = e1p2;
            e1p1 = temp;
            e1p2 = temp2;
        }

        if (e1p1 > e2p1 && e1p1 < e3p1)
        {
            // scenario 1
            // [ e2 ( e1 ] e3 )
            if (e3p1_ > e3p1)
            {
                return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e1p2, e3p2, SkiaSharp.SKColors.Red, null, 4f));
            }
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e1p2, e3p2_, SkiaSharp.SKColors.Red, null, 4f));
        }
        else if (e3p1_ > e2p1 && e3p1_ < e3p1)
        {
            // scenario 2
            // e1 [ e2 ) e3 ]

            if (e1p1 > e2p1)
            {
                return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e1p2, e3p2_, SkiaSharp.SKColors.Red, null, 4f));
            }
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e2p2, e3p2_, SkiaSharp.SKColors.Red, null, 4f));
        }
        else if (e3p1_ > e3p1 && e1p1 < e2p1)
        {
            // scenario 3
            // e1 ( e2 ) e3 ]

            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(e2p2, e3p2, SkiaSharp.SKColors.Red, null, 4f));

        }
        else
        {
            // there is no intersection
            return new Tuple<bool, ArrowSegment?>(false, null);
        }
    }

    /// <summary>
    /// Determines if two 3D triangles intersect by checking for overlap along the intersection line of their planes.
    /// </summary>
    /// <param name="p1">Vertex 1 of first triangle.</param>
    /// <param name="p2">Vertex 2 of first triangle.</param>
    /// <param name="p3">Vertex 3 of first triangle.</param>
    /// <param name="q1">Vertex 1 of second triangle.</param>
    /// <param name="q2">Vertex 2 of second triangle.</param>
    /// <param name="q3">Vertex 3 of second triangle.</param>
    /// <returns>A tuple containing: <c>bool</c> (intersection flag) and the segment of intersection on the plane intersection line, or null.</returns>
    public static Tuple<bool, ArrowSegment?> IntersectTriangleTriangle(ref Vector33 p1, ref Vector33 p2, ref Vector33 p3, ref Vector33 q1, ref Vector33 q2, ref Vector33 q3)
    {
        // Normals are normalized here, so d1 to d3 and a1 to a3 are true signed distances. The
        // parameter and overlap steps match the index-based overloads.
        var normalQ = Vector33.Cross(q2 - q1, q3 - q1).Normalized();
        var planeQ = new LightRay(normalQ, q1);

        var d1 = planeQ.DistanceTo(p1);
        var d2 = planeQ.DistanceTo(p2);
        var d3 = planeQ.DistanceTo(p3);
        // s1 and row2A both positive means p1, p2 and p3 all lie strictly on one side of the plane
        // through q1, q2, q3.
        var s1 = d1 * d2;
        var row2A = d1 * d3;

        if (s1 > 0 && row2A > 0)
        {
            return new Tuple<bool, ArrowSegment?>(false, null);
        }

        var normalP = Vector33.Cross(p2 - p1, p3 - p1).Normalized();
        var planeP = new LightRay(normalP, p1);

        var a1 = planeP.DistanceTo(q1);
        var a2 = planeP.DistanceTo(q2);
        var a3 = planeP.DistanceTo(q3);
        var s2 = a1 * a2;
        var s3 = a1 * a3;

        if (s2 > 0 && s3 > 0)
        {
            return new Tuple<bool, ArrowSegment?>(false, null);
        }

        // handle coplanar points
        if (d1 == 0 && d2 == 0 && d3 == 0)
        {
            if (CurveMath.TriangleContainsPoint(p1, p2, p3, q1))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(p1, p2, p3, q2))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(p1, p2, p3, q3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }

            if (CurveMath.TriangleContainsPoint(q1, q2, q3, p1))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(q1, q2, q3, p2))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }
            if (CurveMath.TriangleContainsPoint(q1, q2, q3, p3))
            {
                return new Tuple<bool, ArrowSegment?>(true, null);
            }

            return new Tuple<bool, ArrowSegment?>(false, null);
        }

        // do remaining geometry

        var intersectionDir = Vector33.Cross(normalP, normalQ);
        var intersectionD0 = Vector33.Dot(intersectionDir, p1);
        var intersectionD1 = Vector33.Dot(intersectionDir, p2);
        var intersectionD2 = Vector33.Dot(intersectionDir, p3);

        float param11 = 0, param21 = 0;
        var param1Pos1 = Vector33.Zero;
        var param2Pos1 = Vector33.Zero;

        if (d1 >= 0 && d2 <= 0 && d3 <= 0 || d1 <= 0 && d2 >= 0 && d3 >= 0)
        {
            param11 = intersectionD0 + (intersectionD1 - intersectionD0) * (d1 / (d1 - d2));
            param21 = intersectionD0 + (intersectionD2 - intersectionD0) * (d1 / (d1 - d3));
            param1Pos1 = p1 + (p2 - p1) * (d1 / (d1 - d2));
            param2Pos1 = p1 + (p3 - p1) * (d1 / (d1 - d3));
        }
        else if (d1 <= 0 && d2 >= 0 && d3 <= 0 || d1 >= 0 && d2 <= 0 && d3 >= 0)
        {
            param11 = intersectionD1 + (intersectionD0 - intersectionD1) * (d2 / (d2 - d1));
            param21 = intersectionD1 + (intersectionD2 - intersectionD1) * (d2 / (d2 - d3));
            param1Pos1 = p2 + (p1 - p2) * (d2 / (d2 - d1));
            param2Pos1 = p2 + (p3 - p2) * (d2 / (d2 - d3));
        }
        else
        {
            param11 = intersectionD2 + (intersectionD0 - intersectionD2) * (d3 / (d3 - d1));
            param21 = intersectionD2 + (intersectionD1 - intersectionD2) * (d3 / (d3 - d2));
            param1Pos1 = p3 + (p1 - p3) * (d3 / (d3 - d1));
            param2Pos1 = p3 + (p2 - p3) * (d3 / (d3 - d2));
        }

        var param12 = Vector33.Dot(intersectionDir, q1);
        var param22 = Vector33.Dot(intersectionDir, q2);
        var param32 = Vector33.Dot(intersectionDir, q3);

        float param13 = 0, param23 = 0;
        Vector33 param1Pos2 = Vector33.Zero, param2Pos2 = Vector33.Zero;

        if (a1 >= 0 && a2 <= 0 && a3 <= 0 || a1 <= 0 && a2 >= 0 && a3 >= 0)
        {
            param13 = param12 + (param22 - param12) * (a1 / (a1 - a2));
            param23 = param12 + (param32 - param12) * (a1 / (a1 - a3));
            param1Pos2 = q1 + (q2 - q1) * (a1 / (a1 - a2));
            param2Pos2 = q1 + (q3 - q1) * (a1 / (a1 - a3));
        }
        else if (a1 <= 0 && a2 >= 0 && a3 <= 0 || a1 >= 0 && a2 <= 0 && a3 >= 0)
        {
            param13 = param22 + (param12 - param22) * (a2 / (a2 - a1));
            param23 = param22 + (param32 - param22) * (a2 / (a2 - a3));
            param1Pos2 = q2 + (q1 - q2) * (a2 / (a2 - a1));
            param2Pos2 = q2 + (q3 - q2) * (a2 / (a2 - a3));
        }
        else
        {
            param13 = param32 + (param12 - param32) * (a3 / (a3 - a1));
            param23 = param32 + (param22 - param32) * (a3 / (a3 - a2));
            param1Pos2 = q3 + (q1 - q3) * (a3 / (a3 - a1));
            param2Pos2 = q3 + (q2 - q3) * (a3 / (a3 - a2));
        }

        // swap as necessary to ensure ordering along the intersection line
        if (param11 > param21)
        {
            var temp = param21;
            var temp2 = param2Pos1;
            param21 = param11;
            param2Pos1 = param1Pos1;
            param11 = temp;
            param1Pos1 = temp2;
        }

        if (param13 > param23)
        {
            var temp = param23;
            var temp2 = param2Pos2;
            param23 = param13;
            param2Pos2 = param1Pos2;
            param13 = temp;
            param1Pos2 = temp2;
        }

        if (param13 > param11 && param13 < param21)
        {
            // scenario 1
            // [ param11 ( param13 ] param21 )
            if (param23 > param21)
            {
                return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(param1Pos2, param2Pos1, SkiaSharp.SKColors.Red, null, 4f));
            }
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(param1Pos2, param2Pos2, SkiaSharp.SKColors.Red, null, 4f));
        }
        else if (param23 > param11 && param23 < param21)
        {
            // scenario 2
            // param13 [ param11 ) param21 ]

            if (param13 > param11)
            {
                return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(param1Pos2, param2Pos2, SkiaSharp.SKColors.Red, null, 4f));
            }
            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(param1Pos1, param2Pos2, SkiaSharp.SKColors.Red, null, 4f));
        }
        else if (param23 > param21 && param13 < param11)
        {
            // scenario 3
            // param13 ( param11 ) param21 ]

            return new Tuple<bool, ArrowSegment?>(true, new ArrowSegment(param1Pos1, param2Pos1, SkiaSharp.SKColors.Red, null, 4f));
        }

        // Default: No intersection, or intersection is *outside* the bounds of 2 triangles.
        return new Tuple<bool, ArrowSegment?>(false, null);
    }

    /// <summary>
    /// Finds the point on a segment closest to a given point.
    /// </summary>
    /// <param name="point">The point to find the closest position to.</param>
    /// <param name="lineStart">Start point of the segment.</param>
    /// <param name="lineEnd">End point of the segment.</param>
    /// <returns>The closest point on the segment.</returns>
    public static Vector33 ClosestPointOnSegment(Vector33 point, Vector33 lineStart, Vector33 lineEnd)
    {
        var e = lineEnd - lineStart;
        Vector33 ap = point - lineStart;

        double dotProduct = Vector33.Dot(e, ap);

        // If the dot product is less than zero, the closest point is behind the lineStart.
        if (dotProduct < 0)
            return lineStart;

        // Calculate the dot product of the vector from the lineEnd to the point and the lineDir.
        double distance = Vector33.Dot(point - lineEnd, e);

        // If the distance is greater than or equal to zero, the closest point is beyond lineEnd.
        if (distance >= 0)
            return lineEnd;

        // Distance of the point from the line, then the distance of its foot from lineStart.
        float perpendicular = Vector33.Cross(ap, e).Length() / e.Length();
        float along = MathUtil.Sqrt(ap.LengthSquared() - perpendicular * perpendicular);

        // Example: start (0,0,0), end (4,0,0), point (1,2,0). The distance from the line is 8 / 4
        // = 2 and along = sqrt(5 - 4) = 1, giving (1,0,0).
        return lineStart + e.Normalized() * along;
    }

    /// <summary>
    /// Projects the point onto the segment using the fraction along it instead of a square root,
    /// clamping to the end points, and returns the result through closest.
    /// </summary>
    public static void ClosestPointOnSegment(ref Vector33 point, ref Vector33 lineStart, ref Vector33 lineEnd, out Vector33 closest)
    {
        Vector33 linetopoint = lineEnd - lineStart;
        Vector33 linetopointToLine = point - lineStart;

        float t;
        Vector33.Dot(ref linetopoint, ref linetopointToLine, out t);

        if (t < 0.0f)
        {
            closest = lineStart;
            return;
        }

        // length is the fraction of the way from lineStart to lineEnd, not a distance. For start
        // (0,0,0), end (4,0,0) and point (1,2,0), it is 4 / 16 = 0.25, giving (1,0,0).
        float length = t / linetopoint.LengthSquared();


        if (length >= 1.0f)
        {
            closest = lineEnd;
            return;
        }

        closest = lineStart + length * linetopoint;
    }

    /// <summary>
    /// Calculates the shortest distance between a point and a segment defined by two endpoints.
    /// </summary>
    /// <param name="point">The point for which to find the distance.</param>
    /// <param name="lineStart">The starting point of the segment.</param>
    /// <param name="lineEnd">The ending point of the segment.</param>
    /// <returns>The shortest distance between the point and the segment.</returns>
    public static float DistanceToSegment(Vector33 point, Vector33 lineStart, Vector33 lineEnd)
    {
        var e = lineEnd - lineStart;
        Vector33 ap = point - lineStart;

        double dotProduct = Vector33.Dot(e, ap);

        // If the dot product is less than zero, the closest point is behind the lineStart.
        if (dotProduct < 0)
            return ap.Length();

        Vector33 pnt = point - lineEnd;
        // Calculate the dot product of the vector from the lineEnd to the point and the lineDir.
        double distance = Vector33.Dot(pnt, e);

        // If the distance is greater than or equal to zero, the closest point is beyond lineEnd.
        if (distance >= 0)
            return pnt.Length();

        // Distance of the point from the line through the segment.
        float parameter = Vector33.Cross(ap, e).Length() / e.Length();
        // |cross(ap, e)| is the parallelogram's area and e.Length() its base, so the quotient is
        // its height. In the example above, this is 8 / 4 = 2.
        return parameter;
    }

    /// <summary>
    /// Calculates the squared shortest distance between a point and a segment defined by two endpoints.
    /// </summary>
    /// <param name="point">The point for which to find the squared distance.</param>
    /// <param name="lineStart">The starting point of the segment.</param>
    /// <param name="lineEnd">The ending point of the segment.</param>
    /// <returns>The squared distance between the point and the segment.</returns>
    public static float SquaredDistanceToSegment(Vector33 point, Vector33 lineStart, Vector33 lineEnd)
    {
        var e = lineEnd - lineStart;
        Vector33 ap = point - lineStart;

        if (Vector33.Dot(e, ap) < 0)
        {
            return ap.LengthSquared(); // Point is behind lineStart
        }

        Vector33 pnt = point - lineEnd;
        if (Vector33.Dot(pnt, e) >= 0)
        {
            return pnt.LengthSquared(); // Point is beyond lineEnd
        }

        // Squared distance of the point from the line through the segment.
        return Vector33.Cross(ap, e).LengthSquared() / e.LengthSquared();
    }

    /// <summary>
    /// Casts a ray onto the plane of a triangle and returns the hit point, or the closest point
    /// on the triangle when the hit lies outside it.
    /// </summary>
    /// <param name="triangle">The triangle.</param>
    /// <param name="ray">The ray.</param>
    /// <returns>The point found, or null when the plane lies behind the ray.</returns>
    public static Vector33? RaycastTriangles(Triangle6 triangle, InverseRay ray)
    {
        LightRay plane = new LightRay(triangle.GetNormal(), triangle.VertexA);

        var point = plane.RayHitTime(ray);

        // A negative hit time puts the plane behind the ray origin, and then nothing is returned.
        if (point < 0)
        {
            return null;
        }

        Vector33 intersect = ray.PointAt(point);

        if (CurveMath.TriangleContainsPoint([triangle.VertexA, triangle.VertexB, triangle.VertexC], intersect))
        {
            return intersect;
        }

        // A hit outside the triangle is moved to the nearest point on it, so any hit in front of
        // the ray gives a point, even when the ray misses the triangle itself.
        return CurveMath.ClosestPointOnTriangle([triangle.VertexA, triangle.VertexB, triangle.VertexC], triangle.GetNormal(), intersect);
    }
}
