using System.Collections.Generic;

/// <summary>
/// The clean-up steps the welding and neighbour passes call, under their names.
/// </summary>
public partial class FaceMesh
{
    /// <summary>
    /// Drops every vertex no triangle uses (after degenerate faces were removed) and renumbers the
    /// triangles' corners to match.
    /// </summary>
    public void RemoveUnusedVertices()
    {
        // The welding pass calls this while it holds the mesh busy, and Mesh's getters (and RemoveVertices through them)
        // wait until it is not: the fields are used.
        Vector3[] vertexArray = vertices;
        Triangle2[] triangles = faces;
        if (vertexArray == null || triangles == null)
        {
            return;
        }

        bool[] used = new bool[vertexArray.Length];
        for (int i = 0; i < triangles.Length; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                int vertex = triangles[i].VertexIndices[j];
                if (vertex >= 0 && vertex < used.Length)
                {
                    used[vertex] = true;
                }
            }
        }

        // The kept vertices in order, each old index mapped to its place among them.
        int[] remap = new int[vertexArray.Length];
        List<Vector3> kept = new List<Vector3>(vertexArray.Length);
        for (int i = 0; i < vertexArray.Length; i++)
        {
            remap[i] = kept.Count;
            if (used[i])
            {
                kept.Add(vertexArray[i]);
            }
        }
        if (kept.Count == vertexArray.Length)
        {
            return;
        }
        vertices = kept.ToArray();
        for (int i = 0; i < triangles.Length; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                triangles[i].VertexIndices[j] = remap[triangles[i].VertexIndices[j]];
            }
        }
    }

    /// <summary>
    /// After the triangle or vertex count changed: the vertex adjacency is dropped (rebuilt on
    /// demand), area and volume are measured again, and the buffers are uploaded again.
    /// </summary>
    public void UpdateCounts()
    {
        ClearAdjacency();
        areaDirty = true;
        volumeDirty = true;
        Finish();
    }

    /// <summary>Drops the vertex adjacency before the triangle links are worked out again.</summary>
    public void ResetTopology() => ClearAdjacency();

    /// <summary>For each vertex, the triangles that use it.</summary>
    public List<int>[] GetVertexFaceLists() => GetVertexFaces();

    /// <summary>A normal in model space turned by the object transform (unit length).</summary>
    public Vector3 TransformNormal(Vector3 normal) => TransformVertex(normal);

    /// <summary>Stores the crease (sharp) edges found by the neighbour pass.</summary>
    public void SetCreaseEdges(BoundsRect[] edges) => SetEdges(edges);
}
