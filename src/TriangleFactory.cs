/*
 * Turns point sets into Triangle6 lists for meshes. SweepAroundAxis rotates each profile point
 * into a ring with RotateCopies, then fans rings that touch the axis endpoints and stitches the
 * others, giving a surface of revolution. BuildNearestTriangles flattens contours onto a plane
 * fitted to the first one, triangulates them in scaled integer coordinates and snaps every corner
 * back to the nearest original 3D contour point. The lift methods place 2D points on a
 * fixed-height plane.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class TriangleFactory
{
    #region square

    /// <summary>
    /// Treats lower[i], lower[i+1], upper[i+1], upper[i] as a quad split along the lower[i] to
    /// upper[i+1] diagonal, so each lower point yields two triangles, and the last index wraps to 0
    /// to close the ring. With four points, i = 3 pairs with 0 and eight triangles result. upper
    /// needs at least lower.Count points, and flip swaps B and C in both triangles to reverse their
    /// winding.
    /// </summary>
    public static List<Triangle6> StitchRings(
      List<Vector33> lower, List<Vector33> upper, bool flip)
    {
        var triangles = new List<Triangle6>();
        for (var i = 0; i < lower.Count; i++)
        {
            var current = i;
            var next = current + 1;
            if (i == lower.Count - 1) next = 0;

            var first = new Triangle6
            {
                VertexA = new Vector33(lower[current].X, lower[current].Y, lower[current].Z),
                VertexB = new Vector33(lower[next].X, lower[next].Y, lower[next].Z),
                VertexC = new Vector33(upper[next].X, upper[next].Y, upper[next].Z)
            };

            var second = new Triangle6
            {
                VertexA = new Vector33(lower[current].X, lower[current].Y, lower[current].Z),
                VertexB = new Vector33(upper[next].X, upper[next].Y, upper[next].Z),
                VertexC = new Vector33(upper[current].X, upper[current].Y, upper[current].Z)
            };

            if (flip)
            {
                var swap = first.VertexB;
                first.VertexB = first.VertexC;
                first.VertexC = swap;
                swap = second.VertexB;
                second.VertexB = second.VertexC;
                second.VertexC = swap;
            }

            triangles.Add(first);
            triangles.Add(second);
        }

        return triangles;
    }

    /// <summary>
    /// Makes one triangle per ring edge, all sharing tip as VertexA, so n points give n triangles
    /// counting the closing one built after the loop. flip swaps the two ring vertices to reverse
    /// winding. An empty ring makes Last() throw, and a single point gives one degenerate triangle.
    /// </summary>
    public static List<Triangle6> FanFromPoint(List<Vector33> ring, Vector33 tip, bool flip)
    {
        var triangles = new List<Triangle6>();
        for (var i = 0; i < ring.Count - 1; i++)
        {
            var triangle = new Triangle6 { VertexA = tip, VertexB = ring[i], VertexC = ring[i + 1] };
            if (flip) triangle.VertexB = ring[i + 1];
            if (flip) triangle.VertexC = ring[i];
            triangles.Add(triangle);
        }

        var closing = new Triangle6 { VertexA = tip, VertexB = ring.Last(), VertexC = ring[0] };
        if (flip) closing.VertexB = ring[0];
        if (flip) closing.VertexC = ring.Last();
        triangles.Add(closing);

        return triangles;
    }
    #endregion
    #region poly

    public static List<Triangle6> BuildNearestTriangles(List<List<Vector33>> contours,
      Vector33 direction)
    {
        // Shared by ToLongPoints and ToFloat below; changing it for only one of them would
        // misplace every triangulated point.
        const int scale = 10000;
        List<Triangle6> triangles = new List<Triangle6>();
        if (contours.Count == 0)
            return triangles;
        // Only the first contour defines the plane and acts as the outer boundary; no contours or
        // a failed fit give an empty list.
        var fitted = CurveMath.FitPlane(contours[0]);
        if (!fitted.HasValue)
            return triangles;

        var projection = fitted.Value;
        var outline = projection.TraceSamples(contours[0]);
        // The outer boundary is forced counter-clockwise and each hole clockwise below, so
        // boundary and holes always reach the triangulator with opposite windings.
        if (!GeometryHelpers2.IsCounterClockwise(outline)) outline.Reverse();
        var outer = Geometry.ToLongPoints(outline.ToArray(), scale, false, 0);
        var holes = new List<LongPoint[]>();
        for (var i = 1; i < contours.Count; i++)
        {
            var hole = projection.TraceSamples(contours[i]);
            if (GeometryHelpers2.IsCounterClockwise(hole)) hole.Reverse();
            holes.Add(Geometry.ToLongPoints(hole.ToArray(), scale, false, 0));
        }

        // zmd below uses the same scale that ToLongPoints used here.
        var result = TriangulationBuilder.Triangulate(outer, holes);

        for (var i = 0; i < result.TriangleArray.Length; i++)
        {
            // Each triangulated corner is converted back with ToFloat, lifted to 3D with PointAt
            // and replaced by the closest original contour vertex, so the mesh reuses exact input
            // points instead of plane projections.
            var first = FindNearestVertex(projection.PointAt(Geometry.ToFloat(result.Points[result.TriangleArray[i].Red], scale)), contours);
            var second = FindNearestVertex(projection.PointAt(Geometry.ToFloat(result.Points[result.TriangleArray[i].Green], scale)), contours);
            var third = FindNearestVertex(projection.PointAt(Geometry.ToFloat(result.Points[result.TriangleArray[i].Blue], scale)), contours);
            var triangle = new Triangle6(first, second, third);

            // When AngleBetween exceeds 90, second and third are swapped to reverse the winding.
            if (MathUtil.AngleBetween(triangle.GetNormal(), direction) > 90)
                triangles.Add(new Triangle6(first, third, second));
            else
                triangles.Add(triangle);
        }

        return triangles;
    }

    /// <summary>
    /// Ties keep the first vertex found, because the test is strict. Empty contours return
    /// Zero.
    /// </summary>
    private static Vector33 FindNearestVertex(Vector33 point,
      List<List<Vector33>> contours)
    {
        var nearest = Vector33.Zero;
        var bestDistance = float.MaxValue;
        foreach (var contour in contours)
        {
            for (var i = 0; i < contour.Count; i++)
            {
                // Squared length ranks distances the same as length and skips the square root.
                var distance = (point - contour[i]).LengthSquared();
                if (distance >= bestDistance) continue;

                bestDistance = distance;
                nearest = contour[i];
            }
        }

        return nearest;
    }

    #endregion

    #region cylinder

    /// <summary>
    /// The axis runs from start to end, and each consecutive profile pair becomes one band. A pair
    /// leaving start fans its next ring to start with flip set, one reaching end fans to end
    /// without it, and any other is stitched ring to ring. A null profile gives an empty list.
    /// </summary>
    public static List<Triangle6> SweepAroundAxis(int segments, Vector33 start,
      Vector33 end, List<Vector33> profile, List<Vector33> unused)
    {
        var triangles = new List<Triangle6>();
        var rotation = Matrix42.CreateFromAxisAngle((end - start), (float)(2 * System.Math.PI / segments));
        if (profile != null)
        {
            for (var i = 0; i < profile.Count - 1; i++)
            {
                var current = profile[i];
                var next = profile[i + 1];
                // Equals needs an exact match, so a point only slightly off start is stitched
                // instead of fanned.
                if (current.Equals(start))
                {
                    var ring = RotateCopies(segments, next, end - start);
                    triangles.AddRange(FanFromPoint(ring, current, true));
                }
                else if (next.Equals(end))
                {
                    var ring = RotateCopies(segments, current, end - start);
                    triangles.AddRange(FanFromPoint(ring, next, false));
                }
                else
                {
                    var ring = RotateCopies(segments, current, end - start);
                    var nextRing = RotateCopies(segments, next, end - start);
                    triangles.AddRange(StitchRings(ring, nextRing, false));
                }
            }
        }

        return triangles;
    }

    /// <summary>
    /// Applies the 2π/segments rotation cumulatively, so the first copy is already turned once and
    /// the last has turned a full circle. With segments = 4 the copies sit at 90, 180, 270 and 360
    /// degrees.
    /// </summary>
    public static List<Vector33> RotateCopies(int segments,
      Vector33 point, Vector33 axis)
    {
        var rotation = Matrix42.CreateFromAxisAngle(axis, (float)(2 * System.Math.PI / segments));
        var copies = new List<Vector33>();
        for (var i = 0; i < segments; i++)
        {
            point = Vector33.TransformPosition(point, rotation);
            copies.Add(point);
        }

        return copies;
    }
    #endregion
    #region line

    /// <summary>
    /// Keeps X and Y and sets Z to height.
    /// </summary>
    public static List<Vector33> LiftToZ(List<Vector2> points, float height)
    {
        var result = new List<Vector33>();
        foreach (var point in points)
        {
            result.Add(new Vector33(point.X, point.Y, height));
        }

        return result;
    }

    /// <summary>
    /// Moves the 2D Y into Z and puts height in Y.
    /// </summary>
    public static List<Vector33> LiftToY(List<Vector2> points, float height)
    {
        var result = new List<Vector33>();
        foreach (var point in points)
        {
            result.Add(new Vector33(point.X, height, point.Y));
        }

        return result;
    }
    #endregion
}
