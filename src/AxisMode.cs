/// <summary>
/// Role of a structural member of a lattice/tree support; stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum AxisMode
{
    NONE,
    // The end a beam rests on the part by (NodeLine: a split keeps the half at it a tip beam, the contacts-only view
    // draws stubs from it) is the tip, which the builders set; the other members keep their numbers.
    Anchored = Tip,
    Attached = NONE + 2,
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
