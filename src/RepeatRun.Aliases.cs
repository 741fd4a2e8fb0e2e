/// <summary>
/// The names LayerCache uses for a run: Id is the first position, Kind the length, Level the value.
/// </summary>
internal partial struct RepeatRun
{
    public int Start => Id;

    public byte Value => Level;

    public int End() => ComputeOffset();

    /// <summary>Bytes one run takes on disk.</summary>
    public static long Size() => GetVersion();
}
