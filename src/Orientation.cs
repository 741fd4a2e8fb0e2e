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
    TOPLEFT = 3,
}
