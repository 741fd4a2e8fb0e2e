/// <summary>
/// Holds one cell record of six ints, with read-only aliases for the cell fields plus reset, copy
/// and comparison helpers.
/// </summary>
internal struct RunEntry
{
    public int x;
    public int y;
    public int blockStartPosition;
    public int blockLength;
    public int old_valueTextStartUntil;
    public int old_valueTextLength;
    // Cell names of the rasterizer (x, cover, area; Lyrn is the x the row sort orders by).
    public int X => x;
    public int Lyrn => x;
    public int Cover => blockStartPosition;
    public int Area => blockLength;
    public void Reset()
    {
        // int.MaxValue in x and y, and -1 in the last two fields, mark an unused entry.
        x = int.MaxValue;
        y = int.MaxValue;
        blockStartPosition = 0;
        blockLength = 0;
        old_valueTextStartUntil = -1;
        old_valueTextLength = -1;
    }
    public void CopyFrom(RunEntry other)
    {
        x = other.x;
        y = other.y;
        blockStartPosition = other.blockStartPosition;
        blockLength = other.blockLength;
        old_valueTextStartUntil = other.old_valueTextStartUntil;
        old_valueTextLength = other.old_valueTextLength;
    }
    public void CopyLast(RunEntry other)
    {
        old_valueTextStartUntil = other.old_valueTextStartUntil;
        old_valueTextLength = other.old_valueTextLength;
    }
    public bool Differs(int X, int Y, RunEntry other)
    {
        // Returns true when any of the four pairs differs. In unchecked arithmetic a wrapping
        // subtraction is zero only for equal values, so the test stays exact even against
        // int.MaxValue.
        return (X - x | (Y - y) | (old_valueTextStartUntil - other.old_valueTextStartUntil) | (old_valueTextLength - other.old_valueTextLength)) != 0;
    }
}
