/// <summary>
/// End style of a lattice brace (BraceElement.EndStyle); stored as an int. New values go at the end: the numbers are written to files.
/// </summary>
public enum ConnectionKind
{
    None,
    Default,
    Bridge,
    Circle,
    Diagonal,
    Inserted
}
