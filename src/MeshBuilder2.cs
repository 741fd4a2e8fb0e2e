/*
 * Triangulates planar contours into flat 3D triangle lists. BuildTriangles fills the shape formed
 * by any number of contours at one height. BuildBoundaryTriangles fills the band between an outer
 * and an inner ring, lifting each vertex to its own ring's height. Both methods follow the same
 * steps: convert points to integer paths tagged with running indices, pass them to Triangulator,
 * map each result index back to its source point, flag edges that have no neighbouring triangle,
 * and optionally reverse winding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

internal sealed class MeshBuilder2
{
    public static List<Triangle6> BuildTriangles(List<List<Vector2D>> contours, float z, bool reverse, float scale)
    {
        // Points are concatenated in contour order, so an index counted across all contours
        // addresses the matching point in this list.
        List<Vector2D> allPoints = new List<Vector2D>();
        foreach (var contour in contours)
        {
            allPoints.AddRange(contour);
        }
        List<LongPoint[]> paths = new List<LongPoint[]>();
        int startIndex = 0;
        foreach (var contour in contours)
        {
            // startIndex tags each converted point with its position in allPoints: with contours
            // of 4 and 3 points, the second path starts at 4. The scale is truncated to int before
            // conversion.
            LongPoint[] path = Geometry.ToLongPoints(contour.ToArray(), (int)scale, true, startIndex);
            paths.Add(path);
            startIndex += contour.Count;
        }
        List<Triangle3> triangles = Triangulator.Triangulate(paths, null, false);
        List<Triangle6> result = new List<Triangle6>();
        foreach (var source in triangles)
        {
            Triangle6 triangle = new Triangle6();
            triangle.VertexA = new Vector33(allPoints[source.Point1.Index], z);
            triangle.VertexB = new Vector33(allPoints[source.Point2.Index], z);
            triangle.VertexC = new Vector33(allPoints[source.Point3.Index], z);
            // Each missing neighbour sets two of the three flags. Neighbour 1 sets IsLocked and
            // IsFlipped, neighbour 2 sets IsFlipped and IsSwapped, and neighbour 3 sets IsSwapped
            // and IsLocked, so a triangle with all three missing ends with every flag set.
            if (source.Neighbor1 == null)
            {
                triangle.IsLocked = true;
                triangle.IsFlipped = true;
            }
            if (source.Neighbor2 == null)
            {
                triangle.IsFlipped = true;
                triangle.IsSwapped = true;
            }
            if (source.Neighbor3 == null)
            {
                triangle.IsSwapped = true;
                triangle.IsLocked = true;
            }
            // Swapping B and C reverses the winding. IsFlipped and IsSwapped are exchanged along
            // with them while IsLocked stays, so a triangle holding IsLocked and IsFlipped leaves
            // holding IsLocked and IsSwapped.
            if (reverse)
            {
                Vector33 vertex = triangle.VertexB;
                triangle.VertexB = triangle.VertexC;
                triangle.VertexC = vertex;
                bool flag = triangle.IsFlipped;
                triangle.IsFlipped = triangle.IsSwapped;
                triangle.IsSwapped = flag;
            }
            result.Add(triangle);
        }
        return result;
    }
    public static List<Triangle6> BuildBoundaryTriangles(List<Vector2D> outer, List<Vector2D> inner, float outerZ, float innerZ, bool reverse)
    {
        // Both lists are reversed in place, so the caller's outer and inner lists keep the new
        // orientation after this call returns.
        if (!GeometryHelpers2.IsCounterClockwise(outer))
        {
            outer.Reverse();
        }
        if (GeometryHelpers2.IsCounterClockwise(inner))
        {
            inner.Reverse();
        }
        float scale = 5000f;
        List<LongPoint[]> paths = new List<LongPoint[]>
        {
            Geometry.ToLongPoints(outer.ToArray(), (int)scale, true, 0)
        };
        // Inner points are tagged from outer.Count onward, so a single index range covers both
        // rings.
        LongPoint[] innerPath = Geometry.ToLongPoints(inner.ToArray(), (int)scale, true, outer.Count);
        // Orientation is tested again on the integer path, and the array is reversed in place when
        // it reads clockwise.
        if (Geometry.IsClockwise(innerPath))
        {
            Geometry.ReversePoints(innerPath);
        }
        paths.Add(innerPath);
        List<Triangle3> triangles = Triangulator.Triangulate(paths, null, false);
        List<Triangle6> result = new List<Triangle6>();
        foreach (Triangle3 source in triangles)
        {
            Triangle6 triangle = new Triangle6();
            // Indices below outer.Count come from the outer ring at outerZ, and the rest are
            // shifted back into the inner ring at innerZ. With 8 outer points, index 10 becomes
            // inner[2].
            if (source.Point1.Index <= outer.Count - 1)
            {
                triangle.VertexA = new Vector33(outer[source.Point1.Index], outerZ);
            }
            else
            {
                triangle.VertexA = new Vector33(inner[source.Point1.Index - outer.Count], innerZ);
            }
            if (source.Point2.Index > outer.Count - 1)
            {
                triangle.VertexB = new Vector33(inner[source.Point2.Index - outer.Count], innerZ);
            }
            else
            {
                triangle.VertexB = new Vector33(outer[source.Point2.Index], outerZ);
            }
            if (source.Point3.Index > outer.Count - 1)
            {
                triangle.VertexC = new Vector33(inner[source.Point3.Index - outer.Count], innerZ);
            }
            else
            {
                triangle.VertexC = new Vector33(outer[source.Point3.Index], outerZ);
            }
            if (source.Neighbor1 == null)
            {
                triangle.IsLocked = true;
                triangle.IsFlipped = true;
            }
            if (source.Neighbor2 == null)
            {
                triangle.IsFlipped = true;
                triangle.IsSwapped = true;
            }
            if (source.Neighbor3 == null)
            {
                triangle.IsSwapped = true;
                triangle.IsLocked = true;
            }
            if (reverse)
            {
                Vector33 vertex = triangle.VertexB;
                triangle.VertexB = triangle.VertexC;
                triangle.VertexC = vertex;
                bool flag = triangle.IsFlipped;
                triangle.IsFlipped = triangle.IsSwapped;
                triangle.IsSwapped = flag;
            }
            result.Add(triangle);
        }
        return result;
    }
}
