/// <summary>
/// Maps indices in [start, start + length) onto positions counted from baseIndex; Translate skips
/// that range check, so test with Contains first.
/// </summary>
sealed class IndexRange
{
    public uint start;
    public uint length;
    public uint baseIndex;

    public bool Contains(uint index)
    {
        if (index < start)
            return false;
        return index < start + length;
    }

    public uint Translate(uint index)
    {
        uint offset = index - start;
        return baseIndex + offset;
    }
}
