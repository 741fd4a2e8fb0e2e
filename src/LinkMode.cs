/// <summary>
/// Cross-section / build mode of a support connection. New values go at the end: the numbers are written to files.
/// </summary>
public enum LinkMode
{
    Default,
    Arc,
    Auto,
    Closed,
    Cylinder,
    Fixed,
    Flange3,
    Flange4,
    Flange5,
    Flange6,
    Hexagonal,
    Manual,
    NormalNode,
    Once,
    Pentagonal,
    SprueRing,
    Square,
    Straight,
    Taper,
    Triangular
}
