/// <summary>Whether only part of the lattice is picked (the delete command then removes just that part).</summary>
public sealed partial class SupportLattice
{
    public bool HasPartialSelection() => GetSelectedNodes().Count + GetSelectedBeams().Count + GetSelectedPlates().Count > 0;
}
