/// <summary>The ElementBase members of a support node, joined to its own methods.</summary>
public sealed partial class StructuralMember
{
    void ElementBase.SelectIn(SupportLattice lattice) => Select(lattice);

    System.Guid ElementBase.GetElementId() => GetId();

    int ElementBase.GetMeshVertexCount() => GetVertexCount();

    int ElementBase.GetMeshTriangleCount() => GetIndexCount();

    void ElementBase.WriteMesh(Triangle2[] triangles, Vector33[] vertices, ref int triangleOffset, ref int vertexOffset)
        => Tessellate(triangles, vertices, ref triangleOffset, ref vertexOffset);
}
