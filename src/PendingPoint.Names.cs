/// <summary>Caller names: the point, the triangle that holds it and the edge it lies on (-1 none).</summary>
internal sealed partial class PendingPoint
{
    public ref LongVector Position => ref Node;

    public TriangleNode Container { get => Layer; set => Layer = value; }

    public int EdgeIndex { get => Priority; set => Priority = value; }
}
