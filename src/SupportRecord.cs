sealed partial class SupportRecord
{
    public global::Vector3 Start;
    public global::Vector3 End;
    public int Index;
    public int Column;
    public int Row;

    /// <summary>
    /// Assigns the five arguments to the fields unchanged, without checking index, column or row
    /// ranges.
    /// </summary>
    public SupportRecord(int index, int column, int row, global::Vector3 start, global::Vector3 end)
    {
        Index = index;
        Column = column;
        Row = row;
        Start = start;
        End = end;
    }
}
