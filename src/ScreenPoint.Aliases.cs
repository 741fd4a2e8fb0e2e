/// <summary>
/// The point's coordinates under the names the view and the cursor code use: the first
/// constructor value is X, the second Y (screen pixels).
/// </summary>
public partial struct ScreenPoint
{
    public int X => TriangleRef;

    public int Y => PointRef;

    public int PixelX => TriangleRef;

    public int PixelY => PointRef;
}
