/// <summary>
/// Where a designed column starts: at the top centre (sized by the column size) or from the tip
/// (with tip offsets and width).
/// </summary>
public enum EyewearColumnStart
{
    TopCenter,
    FromTip
}
