/*
 * Pairs a row and column index with a random light color chosen at construction.
 */
using SkiaSharp;

public struct PairIndex
{
    public int Row;
    public int Column;
    public SKColor Color;

    public PairIndex(int row, int column)
    {
        Row = row;
        Column = column;
        Color = BitmapHelpers.RandomLightColor();
    }
}
