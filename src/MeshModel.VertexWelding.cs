using System.Collections.Generic;

/// <summary>
/// Building a mesh from a triangle soup under the names the build-platform loader
/// (SceneState) uses; the same steps as Mesh.BuildFromTriangleSoup and Mesh.FinishBuild.
/// </summary>
public partial class MeshModel
{
    /// <summary>
    /// Builds the indexed mesh from three corner positions per triangle: equal corners (by
    /// <paramref name="comparer"/>, exact equality when null) become one vertex. Normals already
    /// stored for the same triangle count are kept, otherwise they are computed from the winding.
    /// The progress range is accepted for the callers' progress reporting.
    /// </summary>
    public void BuildFromTriangleSoup(Vector33[] corners, int progressStart, int progressRange, bool report, IEqualityComparer<Vector33> comparer)
    {
        int triangleCount = corners.Length / 3;
        Dictionary<Vector33, int> lookup = comparer != null ? new Dictionary<Vector33, int>(comparer) : new Dictionary<Vector33, int>();
        List<Vector33> vertices = new List<Vector33>();
        Triangle2[] old = Triangles;
        bool keepNormals = old != null && old.Length == triangleCount;
        Triangle2[] triangles = new Triangle2[triangleCount];
        for (int t = 0; t < triangleCount; t++)
        {
            int[] ids = new int[3];
            for (int k = 0; k < 3; k++)
            {
                Vector33 corner = corners[t * 3 + k];
                if (!lookup.TryGetValue(corner, out int id))
                {
                    id = vertices.Count;
                    vertices.Add(corner);
                    lookup.Add(corner, id);
                }
                ids[k] = id;
            }
            triangles[t] = new Triangle2(ids[0], ids[1], ids[2], keepNormals ? old[t].Normal : default(Vector33));
        }
        SetVertices(vertices.ToArray());
        SetTriangles(triangles);
        if (!keepNormals)
        {
            RecalcTriangleNormals();
        }
        ClearAdjacency();
    }

    /// <summary>
    /// Finishes a mesh after its vertices and triangles are filled in: rebuilds the vertex/face
    /// adjacency, links every triangle to its edge neighbours and recomputes the bounds.
    /// </summary>
    public void FinishBuild(int progressStart, int progressRange, bool report)
    {
        BuildAdjacency();
        RelinkTriangles();
        RecalcBounds();
    }

    /// <summary>
    /// One mesh holding every given mesh's triangles at their placed positions (each mesh's
    /// transform is applied to its vertices), in the given colour, with normals, adjacency and
    /// bounds rebuilt.
    /// </summary>
    public static MeshModel Combine(List<MeshModel> meshes, SkiaSharp.SKColor color)
    {
        List<Vector33> vertices = new List<Vector33>();
        List<Triangle2> triangles = new List<Triangle2>();
        foreach (MeshModel mesh in meshes)
        {
            int offset = vertices.Count;
            vertices.AddRange(mesh.GetTransformedVertices());
            foreach (Triangle2 triangle in mesh.GetTriangles())
            {
                triangles.Add(new Triangle2(triangle.Indices[0] + offset, triangle.Indices[1] + offset, triangle.Indices[2] + offset, triangle.Normal));
            }
        }
        MeshModel result = new MeshModel(color);
        result.SetVertices(vertices.ToArray());
        result.SetTriangles(triangles.ToArray());
        result.RecalcTriangleNormals();
        result.FinishBuild(0, 0, false);
        return result;
    }
}
