/// <summary>
/// Names used by the lattice splitter for the existing accessors.
/// </summary>
public sealed partial class BraceLink
{
}
