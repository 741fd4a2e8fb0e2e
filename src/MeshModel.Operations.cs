using System.Collections.Generic;
using SkiaSharp;

/// <summary>Mesh steps the line editor panel uses: building from faces, merging and open-edge contours.</summary>
public partial class MeshModel
{
    /// <summary>A new mesh of the given colour made of the faces (shared corners are joined, the triangles linked to their neighbours as SetMesh links them).</summary>
    public MeshModel(SKColor color, List<Triangle6> faces) : this(color)
    {
        SetVertices(new Vector33[0]);
        SetTriangles(new Triangle2[0]);
        AddFaces(faces);
        EnsureAdjacency();
        RelinkTriangles();
        RecalcBounds();
    }

    /// <summary>
    /// One mesh holding the triangles of all the meshes, each in its transformed (world) position.
    /// It takes the given colour, or the colour of the first mesh when none is given.
    /// </summary>
    public static MeshModel Merge(List<MeshModel> meshes, SKColor? color = null)
    {
        List<Triangle6> faces = new List<Triangle6>();
        SKColor mergedColor = color ?? SKColors.Gray;
        bool first = color == null;
        foreach (MeshModel mesh in meshes)
        {
            if (mesh == null)
                continue;
            if (first)
            {
                mergedColor = mesh.GetColor();
                first = false;
            }
            foreach (Triangle2 triangle in mesh.GetTriangles())
            {
                faces.Add(new Triangle6(
                    mesh.GetTransformedVertex(triangle.VertexIndices[0]),
                    mesh.GetTransformedVertex(triangle.VertexIndices[1]),
                    mesh.GetTransformedVertex(triangle.VertexIndices[2])));
            }
        }
        return new MeshModel(mergedColor, faces);
    }

    /// <summary>
    /// Finds the open edges (edges used by one triangle only) and chains them: chains that come back
    /// to their start and lie in one plane go to ContourLoops (planar holes), all others to
    /// ClosedContours (non-planar holes), as the mesh error panel counts them. Each pair holds the
    /// two vertex indices of an edge in chain order.
    /// </summary>
    public void ComputeContours()
    {
        Dictionary<long, int> edgeUse = new Dictionary<long, int>();
        List<IndexPair> edges = new List<IndexPair>();
        foreach (Triangle2 triangle in GetTriangles())
        {
            for (int k = 0; k < 3; k++)
            {
                int a = triangle.VertexIndices[k];
                int b = triangle.VertexIndices[(k + 1) % 3];
                long key = EdgeKey(a, b);
                edgeUse.TryGetValue(key, out int used);
                edgeUse[key] = used + 1;
                edges.Add(new IndexPair(a, b));
            }
        }

        // Open edges keyed by their start vertex, in the winding of their one triangle.
        Dictionary<int, List<IndexPair>> openFrom = new Dictionary<int, List<IndexPair>>();
        HashSet<int> hasIncoming = new HashSet<int>();
        foreach (IndexPair edge in edges)
        {
            if (edgeUse[EdgeKey(edge.Start, edge.End)] != 1)
                continue;
            if (!openFrom.TryGetValue(edge.Start, out List<IndexPair> list))
                openFrom[edge.Start] = list = new List<IndexPair>();
            list.Add(edge);
            hasIncoming.Add(edge.End);
        }

        ClosedContours = new List<List<IndexPair>>();
        ContourLoops = new List<List<IndexPair>>();
        // Open chains start where no open edge ends; whatever is left afterwards is closed.
        List<int> starts = new List<int>();
        foreach (int vertex in openFrom.Keys)
            if (!hasIncoming.Contains(vertex))
                starts.Add(vertex);
        starts.AddRange(openFrom.Keys);
        foreach (int start in starts)
        {
            while (openFrom.TryGetValue(start, out List<IndexPair> outgoing) && outgoing.Count > 0)
            {
                List<IndexPair> chain = new List<IndexPair>();
                int current = start;
                while (openFrom.TryGetValue(current, out List<IndexPair> next) && next.Count > 0)
                {
                    IndexPair edge = next[next.Count - 1];
                    next.RemoveAt(next.Count - 1);
                    chain.Add(edge);
                    current = edge.End;
                    if (current == start)
                        break;
                }
                if (current == start && IsPlanar(chain))
                    ContourLoops.Add(chain);
                else
                    ClosedContours.Add(chain);
            }
        }
    }

    /// <summary>A loop is planar when no edge leaves the plane of its first two (FaceMesh sorts its holes the same way).</summary>
    private bool IsPlanar(List<IndexPair> loop)
    {
        if (loop.Count < 3)
            return false;
        Vector33[] v = GetVertices();
        Vector33 normal = Vector33.Cross(v[loop[0].End] - v[loop[0].Start], v[loop[1].End] - v[loop[1].Start]);
        return loop.TrueForAll(e => System.Math.Abs(Vector33.Dot(v[e.End] - v[e.Start], normal)) <= 0.01f);
    }

    private static long EdgeKey(int a, int b)
    {
        int low = a < b ? a : b;
        int high = a < b ? b : a;
        return ((long)low << 32) | (uint)high;
    }

    /// <summary>
    /// Labels the connected pieces of the mesh: faces that share a vertex get the same id. Item1
    /// holds the id of each face (in triangle order), Item2 the number of pieces. When cancel
    /// returns true the search stops before the next piece, leaving the faces not reached at -1.
    /// </summary>
    public System.Tuple<int[], int> FindHoleIds(System.Func<bool> cancel)
    {
        Triangle2[] triangles = GetTriangles();
        List<int>[] vertexFaces = GetVertexFaces();
        int[] ids = new int[triangles.Length];
        for (int i = 0; i < ids.Length; i++)
            ids[i] = -1;
        int count = 0;
        Queue<int> queue = new Queue<int>();
        for (int start = 0; start < triangles.Length; start++)
        {
            if (ids[start] != -1)
                continue;
            if (cancel != null && cancel())
                break;
            ids[start] = count;
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                int face = queue.Dequeue();
                for (int k = 0; k < 3; k++)
                {
                    foreach (int next in vertexFaces[triangles[face].VertexIndices[k]])
                    {
                        if (ids[next] == -1)
                        {
                            ids[next] = count;
                            queue.Enqueue(next);
                        }
                    }
                }
            }
            count++;
        }
        return new System.Tuple<int[], int>(ids, count);
    }

    /// <summary>Rebuilds adjacency, triangle links and bounds after a merge (Mesh.Simplify's twin).</summary>
    public void Simplify(int progressStart, int progressRange, bool report) => FinishBuild(progressStart, progressRange, report);

    /// <summary>
    /// The connected pieces of the mesh (faces that share a vertex, as FindHoleIds labels them)
    /// as separate meshes in the mesh's colour, each holding its faces at their placed positions.
    /// </summary>
    public List<MeshModel> SplitParts()
    {
        System.Tuple<int[], int> labels = FindHoleIds(null);
        List<Triangle6>[] faces = new List<Triangle6>[labels.Item2];
        Triangle2[] triangles = GetTriangles();
        for (int i = 0; i < triangles.Length; i++)
        {
            int id = labels.Item1[i];
            if (id < 0)
                continue;
            if (faces[id] == null)
                faces[id] = new List<Triangle6>();
            faces[id].Add(new Triangle6(
                GetTransformedVertex(triangles[i].VertexIndices[0]),
                GetTransformedVertex(triangles[i].VertexIndices[1]),
                GetTransformedVertex(triangles[i].VertexIndices[2])));
        }
        List<MeshModel> parts = new List<MeshModel>();
        foreach (List<Triangle6> part in faces)
        {
            if (part != null)
                parts.Add(new MeshModel(GetColor(), part));
        }
        return parts;
    }
}
