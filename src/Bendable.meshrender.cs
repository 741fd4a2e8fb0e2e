/// <summary>The obfuscated names callers use on a support tree.</summary>
internal partial class Bendable
{
    /// <summary>Puts the normal line colour back on beams still coloured as intersecting.</summary>
    public bool adtm() => ClearIntersectionColors();

    /// <summary>Moves every node onto its shape's transformed centre (after a mirror or scale of the copy).</summary>
    public void adum() => RefreshNodeLoads();
}
