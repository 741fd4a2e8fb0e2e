/// <summary>
/// Where a generated support point lies on a mesh.
/// </summary>
public enum StrandKind
{
    Surface,
    Edge,
    EdgeAlternate,
    Snap,
}
