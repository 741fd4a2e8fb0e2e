/// <summary>
/// An element of a support lattice (node, beam, plate) that the lattice can pick, select and
/// tessellate by id.
/// </summary>
public interface ElementBase
{
    /// <summary>
    /// Selects the element in the given lattice.
    /// </summary>
    void __n8fae29cc7ed3650fd0ad1d80(SupportLattice lattice);

    /// <summary>
    /// Id of the element.
    /// </summary>
    System.Guid __nf6c5e57e0e1abd2a4f72e4ec();

    /// <summary>
    /// Number of vertices the element's mesh needs.
    /// </summary>
    int __nf82b42ddb3b829e4a240d7f8();

    /// <summary>
    /// Number of triangles the element's mesh needs.
    /// </summary>
    int __ncc5aa4f56df594a380339257();

    /// <summary>
    /// Writes the element's triangles and vertices from the given offsets on, advancing them.
    /// </summary>
    void __nac0564f0a4c4838039c18f04(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset);
}
