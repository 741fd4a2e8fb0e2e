/*
 * Min and max bounds, column and row counts, an index array and a visibility flag.
 */
#nullable enable
public struct Tile
{
    public Vector3 Min;
    public Vector3 Max;
    public int Columns;
    public int Rows;
    public int[] Indices;
    public bool IsVisible;
}
