/// <summary>
/// Three integer indices: the corners of a triangle, or a cell of a 3D grid (X, Y, Z).
/// </summary>
public partial struct TriangleIndices
{
    public int X;
    public int Y;
    public int Z;

    public TriangleIndices(int x, int y, int z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public override string ToString() => $"({X}, {Y}, {Z})";
}
