/// <summary>
/// Role of a structural member of a lattice/tree support; stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum AxisMode
{
    NONE,
    Anchored,
    Attached,
    Base,
    Bottom,
    Column,
    ContactTip,
    Fixed,
    Foot,
    Free,
    Ground,
    Inflated,
    InternalHole,
    Joint,
    Middle,
    PointA,
    PointB,
    TOP_CIRCLE,
    Tip,
    Top,
    Vertical,
    dje_z3CGA,
    dje_zSZBONQAE,
    dje_zVU9YGOQ9
}
