/// <summary>The ElementBase members of a beam, joined to its own methods.</summary>
public sealed partial class NodeLine
{
    void ElementBase.SelectIn(SupportLattice lattice) => OnAttach(lattice);

    System.Guid ElementBase.GetElementId() => GetId();

    /// <summary>Vertex count of the beam's mesh (GetStrokeWidth counts the vertices).</summary>
    int ElementBase.GetMeshVertexCount() => GetStrokeWidth();

    /// <summary>Triangle count of the beam's mesh (GetHandleSize counts the triangles).</summary>
    int ElementBase.GetMeshTriangleCount() => GetHandleSize();

    void ElementBase.WriteMesh(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset)
        => Draw(triangles, vertices, ref triangleOffset, ref vertexOffset);
}
