#nullable enable
/// <summary>
/// Manual comes first, so it is the default value.
/// </summary>
internal enum AnchorPosition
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
    /// <summary>
    /// Not anchored: the item is not laid out by its container.
    /// </summary>
    None,
    MidMid,
    /// <summary>
    /// Against the left or right edge of the view, at the top (the tool panel toggle).
    /// </summary>
    EdgeLeft,
    EdgeRight,
    LeftTop = EdgeLeft,
    RightTop = EdgeRight
}
