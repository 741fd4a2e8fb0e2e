/// <summary>
/// Shape of a lattice element (NodeLine, BraceElement, StructuralMember); stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum ElementKind
{
    Base,
    B2,
    B3,
    BOTTOM_CIRCLE,
    Cone,
    // A foot is a cone standing on the plate (its bottom and top diameters); the kinds after it keep their numbers.
    Foot = Cone,
    Lattice = 6,
    Marked,
    Pyramid,
    Sphere
}
