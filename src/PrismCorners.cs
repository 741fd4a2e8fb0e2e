/// <summary>
/// Holds up to sixteen 3D corners of a square prism centred on a grid cell, filled in by SetCorners
/// from the cell's column, row and level. Points 5-8 are the square at the level height, 9-12 that
/// square raised by size plus gap, and 1-4 it lowered by the same amount. At level 0, points 1-4
/// instead form a footprint at z 0 widened by half of baseWidth, and 13-16 a ring at the level
/// height widened by half of topWidth, with PointCount 16 instead of 12.
/// </summary>
struct PrismCorners
{
    public Vector33 Point01;
    public Vector33 Point02;
    public Vector33 Point03;
    public Vector33 Point04;
    public Vector33 Point05;
    public Vector33 Point06;
    public Vector33 Point07;
    public Vector33 Point08;
    public Vector33 Point09;
    public Vector33 Point10;
    public Vector33 Point11;
    public Vector33 Point12;
    public Vector33 Point13;
    public Vector33 Point14;
    public Vector33 Point15;
    public Vector33 Point16;
    private int ownerId;
    public int PointCount;
    public int Layer;

    public PrismCorners()
    {
        Point01 = Vector33.Zero;
        Point02 = Vector33.Zero;
        Point03 = Vector33.Zero;
        Point04 = Vector33.Zero;
        Point05 = Vector33.Zero;
        Point06 = Vector33.Zero;
        Point07 = Vector33.Zero;
        Point08 = Vector33.Zero;
        Point09 = Vector33.Zero;
        Point10 = Vector33.Zero;
        Point11 = Vector33.Zero;
        Point12 = Vector33.Zero;
        Point13 = Vector33.Zero;
        Point14 = Vector33.Zero;
        Point15 = Vector33.Zero;
        Point16 = Vector33.Zero;
        ownerId = -1;
        // Twelve is the count for every level except 0; SetCorners raises it to 16 only at level
        // 0.
        PointCount = 12;
        Layer = 0;
    }

    public void SetCorners(int id, int layer, int column, int row, int level, float cellSize, float levelHeight, float size, float gap, float baseWidth, float topWidth, ref Vector33 origin)
    {
        ownerId = id;
        Layer = layer;
        // Reset to 12 before the level test, so a struct reused after a level-0 call does not keep
        // reporting 16 points.
        PointCount = 12;

        // Corners sit half the size either side of the cell centre: cellSize 10, column 2, size 4
        // and origin X 0 give x0 18 and x1 22.
        float half = size / 2f;
        float x0 = origin.X + cellSize * column - half;
        float x1 = x0 + size;
        float y0 = origin.Y + cellSize * row - half;
        float y1 = y0 + size;
        float z = origin.Z + levelHeight * level;
        // With z 15, size 4 and gap 1, zLow is 10 and zHigh is 20.
        float zLow = z - size - gap;
        float zHigh = z + size + gap;
        float basePad = baseWidth / 2f;
        float topPad = topWidth / 2f;

        // Points 13-16 are written only in this branch; at other levels they keep earlier values
        // and lie outside the 12 counted points.
        if (level == 0)
        {
            PointCount = 16;
            Point01 = new Vector33(x0 - basePad, y0 - basePad, 0f);
            Point02 = new Vector33(x1 + basePad, y0 - basePad, 0f);
            Point03 = new Vector33(x1 + basePad, y1 + basePad, 0f);
            Point04 = new Vector33(x0 - basePad, y1 + basePad, 0f);
            Point13 = new Vector33(x0 - topPad, y0 - topPad, z);
            Point14 = new Vector33(x1 + topPad, y0 - topPad, z);
            Point15 = new Vector33(x1 + topPad, y1 + topPad, z);
            Point16 = new Vector33(x0 - topPad, y1 + topPad, z);
        }
        else
        {
            Point01 = new Vector33(x0, y0, zLow);
            Point02 = new Vector33(x1, y0, zLow);
            Point03 = new Vector33(x1, y1, zLow);
            Point04 = new Vector33(x0, y1, zLow);
        }

        Point05 = new Vector33(x0, y0, z);
        Point06 = new Vector33(x1, y0, z);
        Point07 = new Vector33(x1, y1, z);
        Point08 = new Vector33(x0, y1, z);
        Point09 = new Vector33(x0, y0, zHigh);
        Point10 = new Vector33(x1, y0, zHigh);
        Point11 = new Vector33(x1, y1, zHigh);
        Point12 = new Vector33(x0, y1, zHigh);
    }
}
