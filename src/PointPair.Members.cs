/// <summary>
/// The other names callers use for a segment's end points: From/p1/Top are Start (the upper point
/// of a support range), To/p2/Bottom are End.
/// </summary>
public partial struct PointPair
{
    public Vector3 From
    {
        get => Start;
        set => Start = value;
    }

    public Vector3 To
    {
        get => End;
        set => End = value;
    }

    public Vector3 p1
    {
        get => Start;
        set => Start = value;
    }

    public Vector3 p2
    {
        get => End;
        set => End = value;
    }

    public Vector3 Top
    {
        get => Start;
        set => Start = value;
    }

    public Vector3 Bottom
    {
        get => End;
        set => End = value;
    }
}
