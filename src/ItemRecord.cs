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
    public float Weight;

    /// <summary>Number of triangles.</summary>
    public int TriangleCount;

    /// <summary>Transform that puts the reference object onto this one.</summary>
    public Matrix4 MatchTransform;

    /// <summary>Smallest grid distance found (starts at float.MaxValue).</summary>
    public float BestDistance = float.MaxValue;

    /// <summary>Angle (degrees) of the smallest distance.</summary>
    public float BestAngle;

    /// <summary>Bounds of the object (set for selected objects).</summary>
    public BoundingBox Bounds;

    /// <summary>Running minimum and maximum corner of the bounds.</summary>
    public Vector3 BoundsMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    public Vector3 BoundsMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

    /// <summary>Selected for comparison.</summary>
    public bool IsSelected;

    /// <summary>Taken into the result.</summary>
    public bool IsAccepted;

    /// <summary>Forced by the user.</summary>
    public bool IsForced;

    /// <summary>Weight per grid cell (resolution cubed).</summary>
    public float[,,] WeightGrid;

    /// <summary>Corners of the reference box moved onto this object.</summary>
    public Vector3[] MatchedCorners = new Vector3[8];

    public ItemRecord(int index)
    {
        Index = index;
    }

    /// <summary>
    /// Fills the weight grid, as LayerGrid.Accumulate fills its own: each face of this object adds
    /// its weight to the cell of its point, a unit normal whose components in [-1, 1] are mapped to
    /// cells (the upper end clamped); the grid is cleared first, points holding NaN are skipped.
    /// </summary>
    public void FillWeightGrid(int resolution, int[] objectIds, Vector3[] points, float[] weights, float halfSize)
    {
        if (WeightGrid == null)
            WeightGrid = new float[resolution, resolution, resolution];
        else
            Array.Clear(WeightGrid, 0, WeightGrid.Length);
        for (int i = 0; i < objectIds.Length; i++)
        {
            if (objectIds[i] != Index)
                continue;
            Vector3 p = points[i];
            if (float.IsNaN(p.X) || float.IsNaN(p.Y) || float.IsNaN(p.Z))
                continue;
            // With resolution 10 and halfSize 5, 0.3 gives cell 6 and 1 gives 10, clamped to 9.
            int x = Math.Min((int)((p.X + 1f) * halfSize), resolution - 1);
            int y = Math.Min((int)((p.Y + 1f) * halfSize), resolution - 1);
            int z = Math.Min((int)((p.Z + 1f) * halfSize), resolution - 1);
            WeightGrid[x, y, z] += weights[i];
        }
    }
}
