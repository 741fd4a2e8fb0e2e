/// <summary>
/// Integer cell coordinates in a voxel grid.
/// </summary>
internal struct VoxelIndex
{
    public int X;
    public int Y;
    public int Z;

    public VoxelIndex(int x, int y, int z)
    {
        // Store the parameters passed to the constructor
        X = x;
        Y = y;
        Z = z;
    }
}
