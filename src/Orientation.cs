/// <summary>Turn direction of three points, or the orientation of a polygon.</summary>
public enum Orientation
{
    Collinear = 0,
    Any = Collinear,
    Identity = Collinear,
    Clockwise = 1,
    Right = Clockwise,
    CounterClockwise = 2,
    Left = CounterClockwise,
    /// <summary>The TIFF writers' orientation tag under this enum's name (the files name it unqualified): TIFF's top-left, 1.</summary>
    TOPLEFT = 1,
}
