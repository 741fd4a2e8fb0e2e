using System;
using System.Collections.Generic;

/// <summary>
/// The mesh checks the mesh-error task (ProcessingTask2) runs on a part's mesh, in its order: edges
/// (CheckEdges), faces (CheckFaces), intersections (CheckIntersections), then the count of separate pieces (FindHoleIds). The results go
/// to the check fields the mesh-error panel counts.
/// </summary>
public partial class MeshModel
{
    /// <summary>
    /// Edge check: edges used by one face only go to SelectedEdges (open edges), edges shared by more
    /// than two faces to FoldEdges (non-manifold); the open edges are then chained into
    /// ClosedContours and ContourLoops.
    /// </summary>
    public void CheckEdges()
    {
        Dictionary<long, int> use = new Dictionary<long, int>();
        Dictionary<long, IndexPair> first = new Dictionary<long, IndexPair>();
        foreach (Triangle2 triangle in GetTriangles())
        {
            for (int k = 0; k < 3; k++)
            {
                int a = triangle.VertexIndices[k];
                int b = triangle.VertexIndices[(k + 1) % 3];
                long key = EdgeKey(a, b);
                use.TryGetValue(key, out int used);
                use[key] = used + 1;
                if (used == 0)
                {
                    first[key] = new IndexPair(a, b);
                }
            }
        }
        SelectedEdges = new HashSet<IndexPair>();
        FoldEdges = new HashSet<IndexPair>();
        foreach (KeyValuePair<long, int> entry in use)
        {
            if (entry.Value == 1)
            {
                SelectedEdges.Add(first[entry.Key]);
            }
            else if (entry.Value > 2)
            {
                FoldEdges.Add(first[entry.Key]);
            }
        }
        ComputeContours();
    }

    /// <summary>
    /// Face check: faces without area or with a repeated corner go to HighlightedTriangles (their
    /// corner indices), faces with the same corners as an earlier face to HighlightedFaces, and faces
    /// wound against their neighbours to FlaggedFaces. Winding is followed across shared edges from
    /// one face of each piece; of the two windings met in a piece the rarer one is flagged.
    /// </summary>
    public void CheckFaces()
    {
        Triangle2[] triangles = GetTriangles();
        Vector33[] vertices = GetVertices();
        HighlightedTriangles = new List<int[]>();
        HighlightedFaces = new List<int>();
        FlaggedFaces = new HashSet<int>();

        HashSet<(int, int, int)> seen = new HashSet<(int, int, int)>();
        // Directed edge -> faces using it in that direction, to find each face's neighbours.
        Dictionary<long, List<int>> directed = new Dictionary<long, List<int>>();
        for (int f = 0; f < triangles.Length; f++)
        {
            int a = triangles[f].VertexIndices[0];
            int b = triangles[f].VertexIndices[1];
            int c = triangles[f].VertexIndices[2];
            bool repeated = a == b || b == c || a == c;
            if (repeated || Vector33.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]).Length() <= 1e-12f)
            {
                HighlightedTriangles.Add(new[] { a, b, c });
            }
            int[] sorted = { a, b, c };
            Array.Sort(sorted);
            if (!seen.Add((sorted[0], sorted[1], sorted[2])))
            {
                HighlightedFaces.Add(f);
            }
            for (int k = 0; k < 3; k++)
            {
                int from = triangles[f].VertexIndices[k];
                int to = triangles[f].VertexIndices[(k + 1) % 3];
                long key = ((long)from << 32) | (uint)to;
                if (!directed.TryGetValue(key, out List<int> list))
                {
                    directed[key] = list = new List<int>();
                }
                list.Add(f);
            }
        }

        // +1 keeps the seed's winding, -1 is the opposite; 0 not reached yet.
        int[] winding = new int[triangles.Length];
        Queue<int> queue = new Queue<int>();
        for (int seed = 0; seed < triangles.Length; seed++)
        {
            if (winding[seed] != 0)
            {
                continue;
            }
            List<int> piece = new List<int>();
            winding[seed] = 1;
            queue.Enqueue(seed);
            while (queue.Count > 0)
            {
                int f = queue.Dequeue();
                piece.Add(f);
                for (int k = 0; k < 3; k++)
                {
                    int from = triangles[f].VertexIndices[k];
                    int to = triangles[f].VertexIndices[(k + 1) % 3];
                    // A consistent neighbour runs the shared edge the other way; one running it the
                    // same way has the opposite winding.
                    Visit(directed, ((long)to << 32) | (uint)from, winding[f], winding, queue);
                    Visit(directed, ((long)from << 32) | (uint)to, -winding[f], winding, queue);
                }
            }
            int against = 0;
            foreach (int f in piece)
            {
                if (winding[f] < 0)
                {
                    against++;
                }
            }
            int flagged = against * 2 <= piece.Count ? -1 : 1;
            foreach (int f in piece)
            {
                if (winding[f] == flagged)
                {
                    FlaggedFaces.Add(f);
                }
            }
        }
    }

    private static void Visit(Dictionary<long, List<int>> directed, long key, int value, int[] winding, Queue<int> queue)
    {
        if (!directed.TryGetValue(key, out List<int> faces))
        {
            return;
        }
        foreach (int g in faces)
        {
            if (winding[g] == 0)
            {
                winding[g] = value;
                queue.Enqueue(g);
            }
        }
    }

    /// <summary>
    /// Intersection check: pairs of faces that share no corner and cut through each other (an edge
    /// of one passes through the other) go to FacePairs. Faces are sorted into a grid of cells about
    /// the size of an average face, so only faces in the same cells are compared.
    /// </summary>
    public void CheckIntersections()
    {
        Triangle2[] triangles = GetTriangles();
        Vector33[] vertices = GetVertices();
        FacePairs = new List<FacePair>();
        if (triangles.Length < 2)
        {
            return;
        }

        Vector33[] min = new Vector33[triangles.Length];
        Vector33[] max = new Vector33[triangles.Length];
        double extent = 0;
        for (int f = 0; f < triangles.Length; f++)
        {
            Vector33 a = vertices[triangles[f].VertexIndices[0]];
            Vector33 b = vertices[triangles[f].VertexIndices[1]];
            Vector33 c = vertices[triangles[f].VertexIndices[2]];
            min[f] = Vector33.Min(Vector33.Min(a, b), c);
            max[f] = new Vector33(Math.Max(a.X, Math.Max(b.X, c.X)), Math.Max(a.Y, Math.Max(b.Y, c.Y)), Math.Max(a.Z, Math.Max(b.Z, c.Z)));
            extent += Math.Max(max[f].X - min[f].X, Math.Max(max[f].Y - min[f].Y, max[f].Z - min[f].Z));
        }
        float cell = (float)Math.Max(extent / triangles.Length, 1e-4);

        Dictionary<(int, int, int), List<int>> grid = new Dictionary<(int, int, int), List<int>>();
        HashSet<long> tested = new HashSet<long>();
        for (int f = 0; f < triangles.Length; f++)
        {
            int x0 = (int)Math.Floor(min[f].X / cell), x1 = (int)Math.Floor(max[f].X / cell);
            int y0 = (int)Math.Floor(min[f].Y / cell), y1 = (int)Math.Floor(max[f].Y / cell);
            int z0 = (int)Math.Floor(min[f].Z / cell), z1 = (int)Math.Floor(max[f].Z / cell);
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    for (int z = z0; z <= z1; z++)
                    {
                        if (!grid.TryGetValue((x, y, z), out List<int> inCell))
                        {
                            grid[(x, y, z)] = inCell = new List<int>();
                        }
                        foreach (int g in inCell)
                        {
                            if (tested.Add(((long)g << 32) | (uint)f) && Overlap(min[f], max[f], min[g], max[g]) && Intersect(vertices, triangles[f], triangles[g]))
                            {
                                FacePairs.Add(new FacePair(g, f));
                            }
                        }
                        inCell.Add(f);
                    }
                }
            }
        }
    }

    private static bool Overlap(Vector33 minA, Vector33 maxA, Vector33 minB, Vector33 maxB)
    {
        return minA.X <= maxB.X && minB.X <= maxA.X && minA.Y <= maxB.Y && minB.Y <= maxA.Y && minA.Z <= maxB.Z && minB.Z <= maxA.Z;
    }

    private static bool Intersect(Vector33[] vertices, Triangle2 first, Triangle2 second)
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (first.VertexIndices[i] == second.VertexIndices[j])
                {
                    return false;
                }
            }
        }
        return EdgesCross(vertices, first, second) || EdgesCross(vertices, second, first);
    }

    private static bool EdgesCross(Vector33[] vertices, Triangle2 edges, Triangle2 face)
    {
        Vector33 a = vertices[face.VertexIndices[0]];
        Vector33 b = vertices[face.VertexIndices[1]];
        Vector33 c = vertices[face.VertexIndices[2]];
        for (int k = 0; k < 3; k++)
        {
            Vector33 p = vertices[edges.VertexIndices[k]];
            Vector33 q = vertices[edges.VertexIndices[(k + 1) % 3]];
            if (SegmentHitsTriangle(p, q, a, b, c))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Möller-Trumbore: does the segment p-q pass through the triangle a-b-c (not in its plane)?</summary>
    private static bool SegmentHitsTriangle(Vector33 p, Vector33 q, Vector33 a, Vector33 b, Vector33 c)
    {
        const float epsilon = 1e-7f;
        Vector33 direction = q - p;
        Vector33 e1 = b - a;
        Vector33 e2 = c - a;
        Vector33 h = Vector33.Cross(direction, e2);
        float det = Vector33.Dot(e1, h);
        if (Math.Abs(det) < epsilon)
        {
            return false;
        }
        float inv = 1f / det;
        Vector33 s = p - a;
        float u = inv * Vector33.Dot(s, h);
        if (u < 0f || u > 1f)
        {
            return false;
        }
        Vector33 qv = Vector33.Cross(s, e1);
        float v = inv * Vector33.Dot(direction, qv);
        if (v < 0f || u + v > 1f)
        {
            return false;
        }
        float t = inv * Vector33.Dot(e2, qv);
        return t > epsilon && t < 1f - epsilon;
    }
}
