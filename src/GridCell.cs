/*
 * A column and row pair that names one cell of a grid.
 */
#nullable enable
internal struct GridCell
{
    public int Column;
    public int Row;
}
