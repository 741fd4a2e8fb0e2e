/// <summary>
/// Value type that holds a triangle's three corner points in the order given to the constructor.
/// </summary>
internal struct TriangleVertices
{
    public Vector3 First;
    public Vector3 Second;
    public Vector3 Third;

    public TriangleVertices(Vector3 first, Vector3 second, Vector3 third)
    {
        First = first;
        Second = second;
        Third = third;
    }
}
