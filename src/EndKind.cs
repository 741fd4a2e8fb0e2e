/// <summary>
/// Kind of a sprue/support node (SupportNode); stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum EndKind
{
    None,
    Base,
    Begin,
    Bottom,
    Closed,
    Cone,
    Crack,
    Cylinder,
    Doppel,
    End,
    Flat,
    Hollow,
    Joined,
    Joint,
    Junction,
    LINE_POINT_BASE,
    LINE_POINT_RADIUS,
    Middle,
    ModelTip,
    Object,
    Open,
    Prism,
    Round,
    Single,
    Sprue,
    Square,
    TerrainDeepen,
    Tip
}
