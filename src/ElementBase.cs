/// <summary>
/// An element of a support lattice (node, beam, plate) that the lattice can pick, select and
/// tessellate by id.
/// </summary>
public interface ElementBase
{
    /// <summary>
    /// Selects the element in the given lattice.
    /// </summary>
    void SelectIn(SupportLattice lattice);

    /// <summary>
    /// Id of the element.
    /// </summary>
    System.Guid GetElementId();

    /// <summary>
    /// Number of vertices the element's mesh needs.
    /// </summary>
    int GetMeshVertexCount();

    /// <summary>
    /// Number of triangles the element's mesh needs.
    /// </summary>
    int GetMeshTriangleCount();

    /// <summary>
    /// Writes the element's triangles and vertices from the given offsets on, advancing them.
    /// </summary>
    void WriteMesh(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset);
}
