using System.Collections.Generic;

/// <summary>
/// A run of neighbouring slice layers turned into a signed distance field band by band
/// (SurfaceBuilder): the layers' heights and outlines, and per grid cell the distance of the
/// current, previous and one-before layers and the outline crossings used for inside tests.
/// </summary>
internal sealed class SliceBand
{
    private readonly List<float> heights = new List<float>();
    private readonly List<List<Vector2[]>> contours = new List<List<Vector2[]>>();
    private readonly float[][] distances;
    private readonly float[][] shiftX;
    private readonly float[][] shiftY;
    private readonly short[][] crossings;
    private bool isFirst;
    private bool isLast;
    private bool isMiddle;

    /// <summary>A band over a countX by countY grid; distances start at maxDistance.</summary>
    public SliceBand(int countX, int countY, float maxDistance)
    {
        distances = NewGrid<float>(countX, countY, maxDistance);
        shiftX = NewGrid<float>(countX, countY, maxDistance);
        shiftY = NewGrid<float>(countX, countY, maxDistance);
        crossings = NewGrid<short>(countX, countY, 0);
    }

    private static T[][] NewGrid<T>(int countX, int countY, T value)
    {
        T[][] grid = new T[countX][];
        for (int x = 0; x < countX; x++)
        {
            grid[x] = new T[countY];
            for (int y = 0; y < countY; y++)
            {
                grid[x][y] = value;
            }
        }
        return grid;
    }

    /// <summary>Z of each layer of the band.</summary>
    public List<float> GetHeights() => heights;

    /// <summary>The outlines of each layer of the band.</summary>
    public List<List<Vector2[]>> GetContours() => contours;

    /// <summary>Distance to the nearest outline per cell for the layer being processed (negative inside).</summary>
    public float[][] GetDistances() => distances;

    /// <summary>Distances of the layer two back.</summary>
    public float[][] GetShiftX() => shiftX;

    /// <summary>Distances of the previous layer.</summary>
    public float[][] GetShiftY() => shiftY;

    /// <summary>Outline crossings per cell (winding counts) of the current layer.</summary>
    public short[][] GetCrossings() => crossings;

    public bool IsFirst() => isFirst;
    public void SetIsFirst(bool value) => isFirst = value;
    public bool IsLast() => isLast;
    public void SetIsLast(bool value) => isLast = value;
    public bool IsMiddle() => isMiddle;
    public void SetIsMiddle(bool value) => isMiddle = value;
}
