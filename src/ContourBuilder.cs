/*
 * Builds triangle lists for closed 3D outlines and for surfaces of revolution. StitchRings joins
 * two rings with quads, BuildFan closes a ring to a single apex, and BuildStripFaces triangulates
 * a planar outer contour with holes and snaps the result back onto the input points.
 * BuildRadialSegments sweeps each point of a profile polyline into a ring with RotateRing, then
 * joins consecutive rings by stitching or fanning. FlattenToPlaneZ and FlattenToPlaneY lift 2D
 * points into 3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ContourBuilder
{
    /// <summary>
    /// For each index i, emits two triangles covering the quad outer[i], outer[i+1], inner[i+1],
    /// inner[i]. The last index wraps to 0, so the band closes. innerTops must have at least as
    /// many points as outerTops. For example, four outer points give eight triangles. An empty
    /// outerTops gives an empty list.
    /// </summary>
    public static List<Triangle> StitchRings(List<Vector3> outerTops, List<Vector3> innerTops, bool direction)
    {
        int bottom, top, prevIndex;
        Triangle bottomTriangle, topTriangle;
        List<Triangle> triangleList = new List<Triangle>();

        for (prevIndex = 0; prevIndex < outerTops.Count; prevIndex++)
        {
            bottom = prevIndex;
            top = bottom + 1;
            if (prevIndex == outerTops.Count - 1)
            {
                top = 0;
            }

            Triangle first = new Triangle();
            first.SetVertexA2(new Vector3(
                outerTops[bottom].X,
                outerTops[bottom].Y,
                outerTops[bottom].Z));
            first.SetVertexB2(new Vector3(
                outerTops[top].X,
                outerTops[top].Y,
                outerTops[top].Z));
            first.SetVertexC2(new Vector3(
                innerTops[top].X,
                innerTops[top].Y,
                innerTops[top].Z));
            bottomTriangle = first;
            Triangle second = new Triangle();
            second.SetVertexA2(new Vector3(
                outerTops[bottom].X,
                outerTops[bottom].Y,
                outerTops[bottom].Z));
            second.SetVertexB2(new Vector3(
                innerTops[top].X,
                innerTops[top].Y,
                innerTops[top].Z));
            second.SetVertexC2(new Vector3(
                innerTops[bottom].X,
                innerTops[bottom].Y,
                innerTops[bottom].Z));
            topTriangle = second;

            // Swapping vertices B and C reverses the winding of both triangles, which flips the
            // side the faces point to.
            if (direction)
            {
                Vector3 temp = bottomTriangle.GetVertexB2();
                bottomTriangle.SetVertexB2(bottomTriangle.GetVertexC());
                bottomTriangle.SetVertexC2(temp);

                temp = topTriangle.GetVertexB2();
                topTriangle.SetVertexB2(topTriangle.GetVertexC());
                topTriangle.SetVertexC2(temp);
            }

            triangleList.Add(bottomTriangle);
            triangleList.Add(topTriangle);
        }

        return triangleList;
    }

    /// <summary>
    /// Connects the apex depth to each consecutive pair of topsVertices, then adds a closing
    /// triangle from the last vertex back to the first, so n vertices give n triangles. A single
    /// vertex yields one degenerate triangle. An empty list makes Last() throw
    /// InvalidOperationException.
    /// </summary>
    public static List<Triangle> BuildFan(List<Vector3> topsVertices, Vector3 depth, bool direction)
    {
        List<Triangle> triangleList = new List<Triangle>();
        int prevIndex;

        for (prevIndex = 0; prevIndex < topsVertices.Count - 1; prevIndex++)
        {
            Triangle fanTriangle = new Triangle();
            fanTriangle.SetVertexA2(depth);
            fanTriangle.SetVertexB2(topsVertices[prevIndex]);
            fanTriangle.SetVertexC2(topsVertices[prevIndex + 1]);
            Triangle triangle = fanTriangle;

            if (direction)
            {
                triangle.SetVertexB2(topsVertices[prevIndex + 1]);
                triangle.SetVertexC2(topsVertices[prevIndex]);
            }

            triangleList.Add(triangle);
        }

        Triangle closingTriangle = new Triangle();
        closingTriangle.SetVertexA2(depth);
        closingTriangle.SetVertexB2(topsVertices.Last());
        closingTriangle.SetVertexC2(topsVertices[0]);
        Triangle lastTriangle = closingTriangle;

        if (direction)
        {
            lastTriangle.SetVertexB2(topsVertices[0]);
            lastTriangle.SetVertexC2(topsVertices.Last());
        }

        triangleList.Add(lastTriangle);

        return triangleList;
    }

    public static List<Triangle> BuildStripFaces(List<List<Vector3>> contoursList, Vector3 normal)
    {
        // Plane coordinates go to integer points for the triangulator and come back with this same
        // scale, so both conversions must use one value.
        int scale = 10000;
        List<Triangle> triangleList = new List<Triangle>();

        if (contoursList.Count == 0) { return triangleList; }

        // The plane is fitted from the first contour only, and the other contours are projected
        // onto it as holes. If no plane can be fitted, the result is empty.
        AxiralleToor? plane = GeometryIntersection.FitPlane(contoursList[0]);
        if (!plane.HasValue) { return triangleList; }
        AxiralleToor projector = plane.Value;

        List<Vector2> vertices;
        vertices = projector.ToPlaneCoordinates(contoursList[0]);

        // Flips the outer ring so it has the winding IsCounterClockwise checks for before conversion.
        if (!GeometryUtil.IsCounterClockwise(vertices))
        {
            vertices.Reverse();
        }

        LongVector[] ring = PolygonGeometry.ToIntegerPoints(vertices.ToArray(), scale, false, 0);

        List<LongVector[]> holes = new List<LongVector[]>();
        for (int contourIndex = 1; contourIndex < contoursList.Count; contourIndex++)
        {
            List<Vector2> holeVertices = projector.ToPlaneCoordinates(contoursList[contourIndex]);
            if (GeometryUtil.IsCounterClockwise(vertices))
            {
                holeVertices.Reverse();
            }
            holes.Add(PolygonGeometry.ToIntegerPoints(holeVertices.ToArray(), scale, false, 0));
        }

        TriangulationResult fixedResults = PolygonTriangulator.Triangulate(ring, holes);
        // Each triangle's three indices pick points from OutlineVectors. These are mapped back to
        // 3D and then replaced by the nearest input contour point, so face corners land on
        // original vertices rather than on copies rounded by the integer conversion.
        foreach (VoxelIndex triangle in fixedResults.VectorTriangles)
        {
            Vector3 p1 = FindNearestContourPoint(projector.FromPlaneCoordinates(PolygonGeometry.ToFloatPoint(fixedResults.OutlineVectors[triangle.X], scale)), contoursList);
            Vector3 p2 = FindNearestContourPoint(projector.FromPlaneCoordinates(PolygonGeometry.ToFloatPoint(fixedResults.OutlineVectors[triangle.Y], scale)), contoursList);
            Vector3 p3 = FindNearestContourPoint(projector.FromPlaneCoordinates(PolygonGeometry.ToFloatPoint(fixedResults.OutlineVectors[triangle.Z], scale)), contoursList);
            Triangle face = new Triangle(p1, p2, p3);

            // When the direction from the origin to the face centre lies more than 90 degrees from
            // normal, p2 and p3 are swapped to reverse the winding.
            if (MathUtil.AngleBetween(face.GetCenter(), normal) > 90)
            {
                triangleList.Add(new Triangle(p1, p3, p2));
            }
            else
            {
                triangleList.Add(face);
            }
        }

        return triangleList;
    }

    /// <summary>
    /// Scans every point of every contour and returns the one closest to reference. On equal
    /// distances the first point found wins, because the comparison is strict. With no points at
    /// all, it returns Vector3.Zero2.
    /// </summary>
    private static Vector3 FindNearestContourPoint(Vector3 reference, List<List<Vector3>> contoursList)
    {
        int contourIndex;
        Vector3 matchedPoint = Vector3.Zero2;
        float minDist = float.MaxValue;

        foreach (List<Vector3> contour in contoursList)
        {
            for (contourIndex = 0; contourIndex < contour.Count; contourIndex++)
            {
                float distance = (reference - contour[contourIndex]).Length();
                if (distance < minDist)
                {
                    minDist = distance;
                    matchedPoint = contour[contourIndex];
                }
            }
        }

        return matchedPoint;
    }

    /// <summary>
    /// For each consecutive pair p1, p2 of inA, sweeps the points into rings of upres points around
    /// the direction corner - offset. A segment starting exactly at offset becomes a fan with p1 as
    /// apex, and one ending exactly at corner becomes a fan with p2 as apex. Any other segment is
    /// stitched into a band of 2*upres triangles. A null inA gives an empty list.
    /// </summary>
    public static List<Triangle> BuildRadialSegments(int upres, Vector3 offset, Vector3 corner, List<Vector3> inA, List<Vector3> inB)
    {
        Vector3 p2, p1;
        List<Vector3> ringA, ringB;
        int index;
        List<Triangle> triangleList = new List<Triangle>();

        if (inA != null)
        {
            for (index = 0; index < inA.Count - 1; index++)
            {
                p1 = inA[index];
                p2 = inA[index + 1];

                if (p1.Equals(offset))
                {
                    ringA = RotateRing(upres, p2, corner - offset);
                    triangleList.AddRange(BuildFan(ringA, p1, true));
                }
                else if (p2.Equals(corner))
                {
                    ringB = RotateRing(upres, p1, corner - offset);
                    triangleList.AddRange(BuildFan(ringB, p2, false));
                }
                else
                {
                    ringA = RotateRing(upres, p1, corner - offset);

                    ringB = RotateRing(upres, p2, corner - offset);

                    triangleList.AddRange(StitchRings(ringA, ringB, false));
                }
            }
        }

        return triangleList;
    }

    /// <summary>
    /// Rotates startPoint by 2π/upres about the axis offset, upres times, adding the point after
    /// each step. The ring therefore starts one step past startPoint and ends back on it. For
    /// example, upres 4 gives rotations of 90, 180, 270 and 360 degrees. An upres of zero or less
    /// returns an empty list.
    /// </summary>
    public static List<Vector3> RotateRing(int upres, Vector3 startPoint, Vector3 offset)
    {
        Matrix4 rotation = Matrix4.CreateFromAxisAngle(offset, (float)(2 * Math.PI / upres));
        int pointCounter;
        List<Vector3> list = new List<Vector3>();

        for (pointCounter = 0; pointCounter < upres; pointCounter++)
        {
            startPoint = Vector3.Rotate(startPoint, rotation);
            list.Add(startPoint);
        }

        return list;
    }

    /// <summary>
    /// Keeps X and Y of each vertex and sets Z to n.
    /// </summary>
    public static List<Vector3> FlattenToPlaneZ(List<Vector2> vertices, float n)
    {
        Vector2 v = default(Vector2);
        List<Vector3> moved = new List<Vector3>();

        foreach (Vector2 vertex in vertices)
        {
            v = vertex;
            moved.Add(new Vector3(v.X, v.Y, n));
        }

        return moved;
    }

    /// <summary>
    /// Moves each vertex's Y into Z and sets Y to n, which places the outline in a plane of
    /// constant Y.
    /// </summary>
    public static List<Vector3> FlattenToPlaneY(List<Vector2> vertices, float n)
    {
        Vector2 v = default(Vector2);
        List<Vector3> moved = new List<Vector3>();

        foreach (Vector2 vertex in vertices)
        {
            v = vertex;
            moved.Add(new Vector3(v.X, n, v.Y));
        }

        return moved;
    }
}
