/// <summary>
/// How a sprue or support line (NodeLine2) is built: plain, solid, with a fixed diameter or width,
/// not yielding to neighbours, and the two special shapes (G0 smoothing patch, triangle-to-STL).
/// </summary>
[Flags]
public enum ConnectionFlags
{
    None = 0,
    Solid = 1,
    Fixed = 2,
    FixedDiameter = 4,
    FixedWidth = 8,
    NonYielding = 16,
    SMOOTHING_PATCH_G0 = 32,
    TRIANGLE_TO_STL = 64,
}
