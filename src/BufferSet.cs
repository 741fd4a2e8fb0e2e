/// <summary>
/// Holds five Vector3 values as public mutable fields; the constructor assigns them in order, first
/// through fifth, with no checks or copies beyond the struct values themselves.
/// </summary>
internal sealed class BufferSet
{
    public BufferSet(Vector3 firstVertex, Vector3 secondVertex, Vector3 thirdVertex, Vector3 fourthVertex, Vector3 fifthVertex)
    {
        this.FirstVertex = firstVertex;
        this.SecondVertex = secondVertex;
        this.ThirdVertex = thirdVertex;
        this.FourthVertex = fourthVertex;
        this.FifthVertex = fifthVertex;
    }

    public Vector3 FirstVertex;

    public Vector3 SecondVertex;

    public Vector3 ThirdVertex;

    public Vector3 FourthVertex;

    public Vector3 FifthVertex;
}
