/// <summary>The ElementBase members of a beam, joined to its own methods.</summary>
public sealed partial class NodeLine
{
    void ElementBase.__n8fae29cc7ed3650fd0ad1d80(SupportLattice lattice) => OnAttach(lattice);

    System.Guid ElementBase.__nf6c5e57e0e1abd2a4f72e4ec() => GetId();

    /// <summary>Vertex count of the beam's mesh (GetStrokeWidth counts the vertices).</summary>
    int ElementBase.__nf82b42ddb3b829e4a240d7f8() => GetStrokeWidth();

    /// <summary>Triangle count of the beam's mesh (GetHandleSize counts the triangles).</summary>
    int ElementBase.__ncc5aa4f56df594a380339257() => GetHandleSize();

    void ElementBase.__nac0564f0a4c4838039c18f04(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset)
        => Draw(triangles, vertices, ref triangleOffset, ref vertexOffset);
}
