/// <summary>
/// Shape of a lattice element (NodeLine, BraceElement, StructuralMember); stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum ElementKind
{
    Base,
    B2,
    B3,
    Cone = 4,
    // A foot is a cone standing on the plate (its bottom and top diameters), as is the pole footing's (BOTTOM_CIRCLE); the kinds after it keep their numbers.
    Foot = Cone,
    BOTTOM_CIRCLE = Cone,
    Lattice = 6,
    Marked,
    Pyramid,
    Sphere
}
