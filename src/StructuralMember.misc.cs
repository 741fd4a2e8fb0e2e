/// <summary>The ElementBase members of a support node, joined to its own methods.</summary>
public sealed partial class StructuralMember
{
    void ElementBase.__n8fae29cc7ed3650fd0ad1d80(SupportLattice lattice) => Select(lattice);

    System.Guid ElementBase.__nf6c5e57e0e1abd2a4f72e4ec() => GetId();

    int ElementBase.__nf82b42ddb3b829e4a240d7f8() => GetVertexCount();

    int ElementBase.__ncc5aa4f56df594a380339257() => GetIndexCount();

    void ElementBase.__nac0564f0a4c4838039c18f04(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset)
        => Tessellate(triangles, vertices, ref triangleOffset, ref vertexOffset);
}
