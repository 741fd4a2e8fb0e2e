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
    LeftMid
}
