using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// The names other parts of the program use for the fields and methods of <see cref="Triangle2"/>.
/// The index and normal names return the stored field by reference, so callers can write through
/// them (<c>triangles[i].Neighbors.A = ...</c>) as they would through the field itself.
/// </summary>
public partial struct Triangle2 {
    // Vertex indices A, B, C.
    [UnscopedRef] public ref GridIndex Indices => ref VertexIndices;
    [UnscopedRef] public ref GridIndex VertexIds => ref VertexIndices;
    [UnscopedRef] public ref GridIndex Vertices => ref VertexIndices;
    [UnscopedRef] public ref GridIndex CornerIndices => ref VertexIndices;
    [UnscopedRef] public ref GridIndex points => ref VertexIndices;

    // Neighbour triangle across edge 0 (A-B), 1 (B-C) and 2 (C-A).
    [UnscopedRef] public ref GridIndex Neighbors => ref NeighborIndices;
    [UnscopedRef] public ref GridIndex NeighborIds => ref NeighborIndices;
    [UnscopedRef] public ref GridIndex EdgeIndices => ref NeighborIndices;
    [UnscopedRef] public ref GridIndex NormalIndices => ref NeighborIndices;
    [UnscopedRef] public ref GridIndex AdjacentIndices => ref NeighborIndices;
    [UnscopedRef] public ref GridIndex Adjacent => ref NeighborIndices;

    // Face normal.
    [UnscopedRef] public ref Vector3 FaceNormal => ref Normal;
    [UnscopedRef] public ref Vector3 NormalVector => ref Normal;
    [UnscopedRef] public ref Vector3 normal => ref Normal;
    [UnscopedRef] public ref Vector3 uniforms => ref Normal;

    public bool IsDegenerate() => HasDuplicateVertices();
    public Vector3 GetNormal(Vector3[] points) => ComputeNormal(points);
    /// <summary>Area of the face seen along <paramref name="normal"/> (its true area for its own unit normal).</summary>
    public float GetArea(Vector3[] points, Vector3 normal) => ComputeSolidAngle(points, normal);
    public float GetArea(Vector3 a, Vector3 b, Vector3 c, Vector3 normal) => ComputeSolidAngle(a, b, c, normal);
    public float GetProjectedArea(ref Vector3 a, ref Vector3 b, ref Vector3 c) => ComputeProjectedArea(ref a, ref b, ref c);
    public Vector3 GetClosestPoint(Vector3 a, Vector3 b, Vector3 c, Vector3 point, Vector3 normal) => ClosestPoint(a, b, c, point, normal);
    public bool IsOverhang(Vector3 normal, float maxAngle) => IsFacingDownWithinAngle(normal, maxAngle);
    public bool IsAboveAngle(Vector3 normal, float maxAngle) => IsFacingDownWithinAngle(normal, maxAngle);
    public GridPosition GetEdgePosition(int edge) => GetEdgeForVertex(edge);
    public IndexPair GetEdge(int edge) => GetTraversalEdge(edge);
    public int GetEdgeIndex(int first, int second) => FindEdgeIndex(first, second);
    public int FindEdge(int first, int second) => FindEdgeIndex(first, second);
    public IEnumerable<int> GetAdjacent() => GetNeighborIndices();

    /// <summary>A face is hidden when it has no surface to show: two corners share an index or it has no normal.</summary>
    public bool IsHidden() => HasDuplicateVertices() || (Normal.X == 0f && Normal.Y == 0f && Normal.Z == 0f);

    /// <summary>The two corners other than <paramref name="vertex"/>, in winding order after it.</summary>
    public void GetOtherVertices(int vertex, out int first, out int second) {
        if (VertexIndices[0] == vertex) {
            first = VertexIndices[1];
            second = VertexIndices[2];
        }
        else if (VertexIndices[1] == vertex) {
            first = VertexIndices[2];
            second = VertexIndices[0];
        }
        else {
            first = VertexIndices[0];
            second = VertexIndices[1];
        }
    }

    [UnscopedRef] public ref GridIndex AdjacentTriangles => ref NeighborIndices;

    // The names the binary serializer uses; it writes the same 36-byte record the resource reader
    // reads back: three vertex indices, three neighbour indices, then the normal.
    [UnscopedRef] public ref GridIndex m_Min => ref VertexIndices;
    [UnscopedRef] public ref GridIndex m_Max => ref NeighborIndices;
    [UnscopedRef] public ref Vector3 m_CutPoint => ref Normal;
}
