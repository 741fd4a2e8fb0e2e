/// <summary>
/// The names other parts of the program use for members of <see cref="FaceMesh"/>.
/// </summary>
public partial class FaceMesh
{
    public void SetFaces(Triangle2[] triangles) => SetTriangles(triangles);
    public void AssignTriangles(Triangle2[] triangles) => SetTriangles(triangles);
    public Vector3 GetVertex(int index) => GetVertices()[index];

    /// <summary>First pick id of the triangles (the base index).</summary>
    public void SetFirstId(uint id) => AssignBaseIndex(id);
    public void SetFaceCount(uint id) => AssignBaseIndex(id);

    public void InitializeFaces() => ResetTriangleIndices();
    public void PrepareTriangles() => ResetTriangleIndices();
    public void Allocate() => ResetTriangleIndices();

    public void SetProcessing(bool value) => SetBusy(value);
    /// <summary>Bounds of the built geometry (MergeMeshes' callers read them at once) and its upload on the next draw.</summary>
    public void UpdateBuffers() { RecalculateBounds(); Finish(); }
    public void UpdateGeometry() => RecomputeNormals();
    public void UpdateIndices() => ReserveIndices();

    /// <summary>Normals, bounds and a fresh upload once the triangles and neighbours are in place.</summary>
    public void FinalizeMesh()
    {
        RecomputeNormals();
        RecalculateBounds();
        Finish();
    }

    /// <summary>Vertex/face adjacency and triangle neighbour links rebuilt from the current triangles.</summary>
    public void RebuildTopology()
    {
        BuildAdjacency();
        LinkTriangles();
    }
}
