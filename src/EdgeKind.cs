/// <summary>
/// Kind of a detected mesh edge, island or point (stored as int in support files).
/// </summary>
public enum EdgeKind
{
    Edge,
    Crease,
    Island,
    Point,
    Outer,
    Inner,
    Floor,
    ZMinima,
    Manual,
    ActivePoint,
    InactivePoint,
    SupportedIsland,
    SupportedCrease,
    vso,
    vsq,
    vss,
}
