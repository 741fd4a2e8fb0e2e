namespace FCore.pelleria
{
    /// <summary>How support points are spread over a surface.</summary>
    public enum PointSampling
    {
        Grid = 0,
        Random = 1,
        Hexagonal = 2,
        Circle = 3,
        ContourOffsets = 4,
        Skeleton = 5,
    }
}
