using System;

/// <summary>The lattice element members of <see cref="BraceElement"/> under the interface's names.</summary>
public sealed partial class BraceElement
{
    void ElementBase.SelectIn(SupportLattice lattice) => OnAdded(lattice);

    Guid ElementBase.GetElementId() => GetInstanceId();

    /// <summary>Vertices of the brace mesh (cone or cube).</summary>
    int ElementBase.GetMeshVertexCount() => GetSnapRadius();

    /// <summary>Triangles of the brace mesh (cone or cube).</summary>
    int ElementBase.GetMeshTriangleCount() => GetHitRadius();

    void ElementBase.WriteMesh(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset)
        => AppendMesh(triangles, vertices, ref triangleOffset, ref vertexOffset);
}
