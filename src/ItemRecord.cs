using System;

/// <summary>
/// One connected object of a part while the orientation optimizer compares objects: its weight
/// and triangle count, its bounds, whether it is selected, its weight grid, and the best angle and
/// transform found to match the reference object.
/// </summary>
public sealed class ItemRecord
{
    /// <summary>Index of the object.</summary>
    public readonly int Index;

    /// <summary>Summed triangle weight.</summary>
    public float acps;

    /// <summary>Number of triangles.</summary>
    public int acpt;

    /// <summary>Transform that puts the reference object onto this one.</summary>
    public Matrix4 acpu;

    /// <summary>Smallest grid distance found (starts at float.MaxValue).</summary>
    public float acpv = float.MaxValue;

    /// <summary>Angle (degrees) of the smallest distance.</summary>
    public float acpw;

    /// <summary>Bounds of the object (set for selected objects).</summary>
    public BoundingBox acpx;

    /// <summary>Running minimum and maximum corner of the bounds.</summary>
    public Vector3 acpy = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    public Vector3 acpz = new Vector3(float.MinValue, float.MinValue, float.MinValue);

    /// <summary>Selected for comparison.</summary>
    public bool acqa;

    /// <summary>Taken into the result.</summary>
    public bool acqb;

    /// <summary>Forced by the user.</summary>
    public bool acqc;

    /// <summary>Weight per grid cell (resolution cubed).</summary>
    public float[,,] acqd;

    /// <summary>Corners of the reference box moved onto this object.</summary>
    public Vector3[] acqe = new Vector3[8];

    public ItemRecord(int index)
    {
        Index = index;
    }

    /// <summary>
    /// Fills the weight grid: each triangle of this object adds its weight to the cell holding
    /// its point, taken relative to the centre of the object's bounds. Points outside the grid go
    /// to the nearest border cell.
    /// </summary>
    public void acqh(int resolution, int[] objectIds, Vector3[] points, float[] weights, float cellSize)
    {
        acqd = new float[resolution, resolution, resolution];
        float cx = (acpy.X + acpz.X) / 2f;
        float cy = (acpy.Y + acpz.Y) / 2f;
        float cz = (acpy.Z + acpz.Z) / 2f;
        float half = resolution / 2f;
        for (int i = 0; i < objectIds.Length && i < points.Length; i++)
        {
            if (objectIds[i] != Index)
                continue;
            int x = Cell(points[i].X - cx, cellSize, half, resolution);
            int y = Cell(points[i].Y - cy, cellSize, half, resolution);
            int z = Cell(points[i].Z - cz, cellSize, half, resolution);
            acqd[x, y, z] += weights[i];
        }
    }

    private static int Cell(float offset, float cellSize, float half, int resolution)
    {
        int cell = (int)Math.Floor(offset / cellSize + half);
        if (cell < 0)
            return 0;
        if (cell >= resolution)
            return resolution - 1;
        return cell;
    }
}
