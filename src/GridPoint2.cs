/// <summary>
/// A plain pair of integer X and Y coordinates with no behavior.
/// </summary>
internal struct GridPoint2
{
    public int X;
    public int Y;
}
