/// <summary>Name the triangulation's exterior fill (Delaunay) uses.</summary>
internal sealed partial class TriangleNode
{
    /// <summary>
    /// Outside the constrained region: some edge has neither a neighbour nor a constraint cover.
    /// </summary>
    public bool IsExterior() => HasUncoveredEdge();
}
