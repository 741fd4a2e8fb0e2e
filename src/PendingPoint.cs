internal sealed partial class PendingPoint
{
    public LongVector Node;
    public TriangleNode Layer;
    /// <summary>
    /// Defaults to -1, and the constructor does not set it.
    /// </summary>
    public int Priority = -1;
    public PendingPoint(LongVector node, TriangleNode layer)
    {
        Node = node;
        Layer = layer;
    }
}
