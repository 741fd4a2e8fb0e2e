/// <summary>
/// Pairs a column with a row as two public ints, with no range checks.
/// </summary>
internal struct CellIndex
{
    public int Column;

    public int Row;

    public CellIndex(int column, int row)
    {
        Column = column;
        Row = row;
    }
}
