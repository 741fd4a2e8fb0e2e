public sealed partial class SupportLattice
{
    /// <summary>True when any node, beam or plate of the lattice is selected.</summary>
    public bool HasSelection()
    {
        return GetSelectedNodes().Count > 0 || GetSelectedBeams().Count > 0 || GetSelectedPlates().Count > 0;
    }
}
