/// <summary>Names the open-edge repair panel (PathRoutingView) uses for mesh operations.</summary>
public partial class FaceMesh
{
    /// <summary>
    /// Drops the vertices no triangle uses and renumbers the triangle corners to match.
    /// </summary>
    public void Compact()
    {
        int vertexCount = GetVertices().Length;
        bool[] unused = new bool[vertexCount];
        for (int i = 0; i < vertexCount; i++)
        {
            unused[i] = true;
        }
        foreach (Triangle2 triangle in GetTriangles())
        {
            for (int j = 0; j < 3; j++)
            {
                unused[triangle.VertexIndices[j]] = false;
            }
        }
        int removedCount = 0;
        for (int i = 0; i < vertexCount; i++)
        {
            if (unused[i])
            {
                removedCount++;
            }
        }
        if (removedCount > 0)
        {
            RemoveVertices(unused, removedCount);
        }
    }

    /// <summary>Ring distance of each vertex from the open edges (0 on an edge, -1 beyond depth).</summary>
    public int[] ComputeBorderDistances(int depth) => GetFoldLabels(depth);

    /// <summary>Moves the listed vertices to the average of their neighbours.</summary>
    public void SmoothVertices(System.Collections.Generic.List<int> vertices) => SmoothVertexSet(vertices);
}
