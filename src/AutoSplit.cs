using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SkiaSharp;

/// <summary>
/// Fills every open boundary loop of the mesh with flat triangles, then builds a new mesh from
/// those patches plus all original faces. On failure the result carries an error and Result stays
/// unset.
/// </summary>
sealed class MeshSplitter
{
    /// <summary>
    /// Loops with matching normals whose rotated heights differ by less than this count as one plane and are triangulated
    /// together, so a loop nested inside another can be filled as one region.
    /// </summary>
    public static float Tolerance = 0.001f;
    static public FillResult Split(FaceMesh mesh)
    {
        FillResult result = new FillResult();
        result.Source = mesh;
        var vertices = mesh.GetWorldVertices();
        // Must run before ChainGroups is read. Each group is one chain of boundary edges, and an
        // empty list means there is nothing to fill.
        mesh.BuildEdgeLoopsByVertex();
        if (mesh.ChainGroups.Count == 0)
        {
            result.SetError(ResourceStrings2.NoOpenEdges());
            return result;
        }
        var loopsByHeight = new Dictionary<int, List<List<Vector3>>>();
        var rotations = new Dictionary<int, Matrix4>();
        var groupsByHeight = new Dictionary<int, List<List<IndexPair>>>();
        var heights = new Dictionary<int, float>();
        foreach (var group in mesh.ChainGroups)
        {
            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < group.Count; i++)
            {
                points.Add(vertices[group[i].Start]);
            }
            // A loop with no fitted plane is skipped and gets no patch.
            var plane = GeometryIntersection.FitPlane(points);
            if (plane.HasValue)
            {
                // Turns the plane normal onto +Z so the loop can be flattened by dropping Z. The
                // rotation is kept per bucket and inverted after triangulation.
                var rotation = MatrixFactory.AlignVectorsRotation(plane.Value.GetDirection(), Vector3.UnitZ, Vector3.Zero2);
                var rotated = new List<Vector3>();
                foreach (var point in points)
                {
                    rotated.Add(Vector3.Rotate(point, rotation));
                }
                // The bucket height is read from the first rotated point only.
                float height = rotated.First().Height;
                bool found = false;
                int bucket = loopsByHeight.Count;
                // Snaps the height to an existing bucket of the same plane normal within Tolerance, so
                // near-equal floats share one bucket. Example: 2.0004 joins 2.0 when Tolerance is 0.001.
                foreach (var key in loopsByHeight.Keys)
                {
                    if (Math.Abs(heights[key] - height) < Tolerance && GeometryExtensions.IsApproximatelyEqual(Vector3.Rotate(plane.Value.GetDirection(), rotations[key]), Vector3.UnitZ))
                    {
                        found = true;
                        height = heights[key];
                        bucket = key;
                    }
                }
                if (!found)
                {
                    loopsByHeight.Add(bucket, new List<List<Vector3>>());
                    heights.Add(bucket, height);
                    // Only the first loop's rotation is stored for a bucket, and every later loop
                    // at that height is rotated back with it.
                    rotations.Add(bucket, rotation);
                    groupsByHeight.Add(bucket, new List<List<IndexPair>>());
                }
                loopsByHeight[bucket].Add(rotated);
                groupsByHeight[bucket].Add(group);
            }
        }
        foreach (var entry in loopsByHeight)
        {
            var loops = entry.Value;
            float height = heights[entry.Key];
            Matrix4 rotation = rotations[entry.Key];
            var groups = groupsByHeight[entry.Key];
            var flat = new List<List<Vector2>>();
            foreach (var loop in loops)
            {
                var flatLoop = new List<Vector2>();
                foreach (var point in loop)
                {
                    flatLoop.Add(point.ToVector2());
                }
                flat.Add(flatLoop);
            }
            // Outer and inner polygon orientation decides which regions the triangulator fills.
            GeometryUtil.OrientNestedPolygons(flat);
            List<Triangle> triangles = null;
            try
            {
                triangles = HatchBuilder.BuildSegmentsFromGroups(flat, height, true);
            }
            catch (Exception)
            {
                // A bucket whose triangulation throws is skipped, and the other holes are still
                // filled.
                continue;
            }
            if (triangles != null && triangles.Count > 0)
            {
                foreach (var triangle in triangles)
                {
                    // Brings each corner back from the flattened frame to world space.
                    triangle.SetVertexA2(Vector3.Rotate(triangle.GetVertexA2(), rotation.Inverted()));
                    triangle.SetVertexB2(Vector3.Rotate(triangle.GetVertexB2(), rotation.Inverted()));
                    triangle.SetVertexC2(Vector3.Rotate(triangle.GetVertexC(), rotation.Inverted()));
                }

                // The first boundary edge of the bucket is the reference for the patch winding.
                var edgeStart = vertices[groups[0][0].Start];
                var edgeEnd = vertices[groups[0][0].End];
                bool flip = false;
                // If any patch triangle walks from edgeStart to edgeEnd in its corner order, the
                // whole patch is reversed with Swap.
                foreach (var t in triangles)
                {
                    if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexA2(), edgeStart) || GeometryExtensions.IsApproximatelyEqual(t.GetVertexB2(), edgeStart) || GeometryExtensions.IsApproximatelyEqual(t.GetVertexC(), edgeStart))
                    {
                        if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexA2(), edgeEnd) || GeometryExtensions.IsApproximatelyEqual(t.GetVertexB2(), edgeEnd) || GeometryExtensions.IsApproximatelyEqual(t.GetVertexC(), edgeEnd))
                        {
                            if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexA2(), edgeStart))
                            {
                                if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexB2(), edgeEnd))
                                {
                                    flip = true;
                                }
                            }
                            else if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexB2(), edgeStart))
                            {
                                if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexC(), edgeEnd))
                                {
                                    flip = true;
                                }
                            }
                            else if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexC(), edgeStart))
                            {
                                if (GeometryExtensions.IsApproximatelyEqual(t.GetVertexA2(), edgeEnd))
                                {
                                    flip = true;
                                }
                            }
                        }
                    }
                }
                if (flip)
                {
                    foreach (var t in triangles)
                    {
                        t.Swap();
                    }
                }
                foreach (var t in triangles)
                {
                    // Flagged corners are moved onto the nearest boundary vertex of this bucket.
                    // The patch then uses exactly the mesh's own positions there, leaving no gap
                    // along the hole.
                    if (t.SnapA || t.SnapB || t.SnapC)
                    {
                        var corners = t.GetVertices();
                        for (int corner = 0; corner < 3; corner++)
                        {
                            // This is a linear search over both ends of every edge in every loop
                            // of the bucket, repeated for each corner.
                            float best = float.MaxValue;
                            int bestIndex = 0;
                            foreach (var group in groups)
                            {
                                foreach (var edge in group)
                                {
                                    var diff = corners[corner] - vertices[edge.Start];
                                    float distance = diff.Length();
                                    if (distance < best)
                                    {
                                        best = distance;
                                        bestIndex = edge.Start;
                                    }
                                    diff = corners[corner] - vertices[edge.End];
                                    distance = diff.Length();
                                    if (distance < best)
                                    {
                                        best = distance;
                                        bestIndex = edge.End;
                                    }
                                }
                            }
                            // All three corners get a nearest vertex, but only the flagged ones
                            // are written back below.
                            corners[corner] = vertices[bestIndex];
                        }
                        if (t.SnapA)
                        {
                            t.SetVertexA2(corners[0]);
                        }
                        if (t.SnapB)
                        {
                            t.SetVertexB2(corners[1]);
                        }
                        if (t.SnapC)
                        {
                            t.SetVertexC2(corners[2]);
                        }
                    }
                }
                result.Triangles.AddRange(triangles);
            }
        }
        // Reached when every bucket threw or produced no triangles: report the failure and build
        // no mesh.
        if (result.Triangles.Count == 0)
        {
            result.SetError(ResourceStrings2.FillFailed() + ResourceStrings.GetString(1582454828));
            return result;
        }
        // Original faces are appended after the patches using world vertices, so the new mesh
        // holds the whole closed surface.
        for (int i = 0; i < mesh.CountTriangles(); i++)
        {
            var face = mesh.CreateFace(i, Guid.Empty);
            face.SetVertexA2(vertices[mesh.GetTriangles()[i].Indices[0]]);
            face.SetVertexB2(vertices[mesh.GetTriangles()[i].Indices[1]]);
            face.SetVertexC2(vertices[mesh.GetTriangles()[i].Indices[2]]);
            result.Triangles.Add(face);
        }
        result.Result = new FaceMesh(result.Source.GetColor(), result.Triangles);

        return result;
    }
}
/// <summary>
/// Refers to one face of Mesh by Index and carries an edge plus cached distance, normal and center.
/// </summary>
public partial struct Entity
{
    public Vector3 VertexA;
    public Vector3 VertexB;
    public int Index;
    public Mesh Mesh;
    private float distance;
    private Vector3 normal;
    private Vector3 center;
    public Entity(Vector3 start, Vector3 end, int index, Mesh mesh)
    {
        VertexA = start;
        VertexB = end;
        Index = index;
        // A distance of -1 means not yet computed, the same value IntersectRay returns for a miss.
        SetDistance(-1);
        Mesh = mesh;
        SetNormal(Vector3.Zero2);
        SetCenter(Vector3.Zero2);
    }
    public readonly float GetDistance()
    {
        return distance;
    }
    public void SetDistance(float a)
    {
        distance = a;
    }
    public readonly Vector3 GetNormal()
    {
        return normal;
    }
    public void SetNormal(Vector3 a)
    {
        normal = a;
    }
    public readonly Vector3 GetCenter()
    {
        return center;
    }
    public void SetCenter(Vector3 a)
    {
        center = a;
    }
    /// <summary>
    /// Tests whether a point in the face's plane lies inside the triangle. The cross products
    /// toward the corners point the same way only when the point is inside.
    /// </summary>
    public bool ContainsPoint(Vector3 a)
    {
        var p0 = Mesh.GetFaceVertex(Index, 0);
        var p1 = Mesh.GetFaceVertex(Index, 1);
        var p2 = Mesh.GetFaceVertex(Index, 2);
        var e0 = p0 - a;
        var e1 = p1 - a;
        var e2 = p2 - a;
        var c0 = Vector3.Cross(e1, e2);
        var c1 = Vector3.Cross(e2, e0);
        var c2 = Vector3.Cross(e0, e1);
        // A zero cross product means the point is in line with that edge. The segment test alone
        // then decides, and the other edges are not checked.
        if (c2 == Vector3.Zero2)
        {
            var line = new ArrowLine(p0, p1, SKColors.Red, null, 1f, false, false);
            if (line.ProjectsOntoSegment(a))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (c0 == Vector3.Zero2)
        {
            var line = new ArrowLine(p1, p2, SKColors.Red, null, 1f, false, false);
            if (line.ProjectsOntoSegment(a))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        if (c1 == Vector3.Zero2)
        {
            var line = new ArrowLine(p0, p2, SKColors.Red, null, 1f, false, false);
            if(line.ProjectsOntoSegment(a))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        // Cross products pointing opposite ways put the point outside at least one edge.
        if (Vector3.Dot(c0, c1) < 0)
        {
            return false;
        }
        if (Vector3.Dot(c0, c2) < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the ray parameter of the hit, or -1 when the plane lies behind the ray origin or the
    /// hit falls outside the triangle.
    /// </summary>
    public float IntersectRay(Ray a)
    {
        var plane = new AxiralleToor(Mesh.GetTriangleNormal(Index), Mesh.GetFaceVertex(Index, 0));
        var hit = plane.IntersectLine(a);
        if (hit < 0)
        {
            return -1;
        }
        var point = a.StepFrom(hit);
        if(ContainsPoint(point))
        {
            return hit;
        }
        return -1;
    }

    /// <summary>
    /// Uses exact equality, so nearly coincident corners do not count as degenerate.
    /// </summary>
    public bool IsDegenerate()
    {
        var d1 = Mesh.GetFaceVertex(Index, 0);
        var d2 = Mesh.GetFaceVertex(Index, 1);
        var d3 = Mesh.GetFaceVertex(Index, 2);
        if(d1==d2 || d2==d3 || d3==d1)
        {
            return true;
        }
        return false;
    }
}
