/// <summary>
/// Holds an edge id, its quadric, a coordinate key and the quadric evaluated at that coordinate,
/// computed once at construction.
/// </summary>
internal struct EdgeRecord
{
    public int id;

    public VertexQuadric source;

    public Coordinate3D key;

    public double result;

    public EdgeRecord(int edgeId, ref VertexQuadric quadric, ref Coordinate3D coordinate)
    {
        id = edgeId;
        source = quadric;
        result = quadric.Evaluate(ref coordinate);
        key = coordinate;
    }
}
