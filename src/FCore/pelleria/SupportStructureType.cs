namespace FCore.pelleria
{
    /// <summary>
    /// Structure a support profile builds. LatticeSplit is another name of SplitScaffolding (same
    /// settings, title and icon). Stored in profiles, so new values go at the end.
    /// </summary>
    public enum SupportStructureType
    {
        Default,
        SplitScaffolding,
        SinglePoles,
        Lattice,
        CrossSupport,
        LargeLattice,
        LatticeSplit = SplitScaffolding
    }
}
