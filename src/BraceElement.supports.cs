using System;

/// <summary>The lattice element members of <see cref="BraceElement"/> under the interface's names.</summary>
public sealed partial class BraceElement
{
    void ElementBase.__n8fae29cc7ed3650fd0ad1d80(SupportLattice lattice) => OnAdded(lattice);

    Guid ElementBase.__nf6c5e57e0e1abd2a4f72e4ec() => GetInstanceId();

    /// <summary>Vertices of the brace mesh (cone or cube).</summary>
    int ElementBase.__nf82b42ddb3b829e4a240d7f8() => GetSnapRadius();

    /// <summary>Triangles of the brace mesh (cone or cube).</summary>
    int ElementBase.__ncc5aa4f56df594a380339257() => GetHitRadius();

    void ElementBase.__nac0564f0a4c4838039c18f04(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset)
        => AppendMesh(triangles, vertices, ref triangleOffset, ref vertexOffset);
}
