/// <summary>
/// How crease supports follow a chain of edges: from the local minima (the default) or along the
/// edge itself. Orientation2 is an alias of it (CreaseLine/EdgeTreeData name it that way).
/// </summary>
public enum PathMode
{
    Minima = 0,
    Default = Minima,
    Edge = 1,
}
