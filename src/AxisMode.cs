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
    // The member standing on the plate whose position is at half its height (StructuralMember: kept at its height when
    // the lattice moves, its box down to the plate) is the base, which the builders set; the others keep their numbers.
    Vertical = Base,
    dje_z3CGA = Top + 2,
    dje_zSZBONQAE,
    dje_zVU9YGOQ9
}
