/// <summary>
/// Where a floating element is anchored on its host: Manual keeps its own place, the other values
/// name a corner, an edge middle or the centre (MidMid); EdgeLeft and EdgeRight stick to an edge.
/// </summary>
public enum Theme
{
    Manual,
    BottomLeft,
    BottomMid,
    BottomRight,
    TopLeft,
    TopMid,
    TopRight,
    RightMid,
    LeftMid,
    MidMid,
    EdgeLeft,
    EdgeRight,
    None
}
