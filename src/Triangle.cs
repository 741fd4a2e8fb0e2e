/// <summary>
/// A plain value holding three 3D vertices in the order they were given.
/// </summary>
internal struct Triangle
{
    public Vector33 First;
    public Vector33 Second;
    public Vector33 Third;

    public Triangle(Vector33 first, Vector33 second, Vector33 third)
    {
        First = first;
        Second = second;
        Third = third;
    }
}
