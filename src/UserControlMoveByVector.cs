using SkiaSharp;

/// <summary>
/// Icon drawn for the transform (move by vector) command: an arrow from a start dot at the lower
/// left to the upper right.
/// </summary>
internal sealed class UserControlMoveByVector : IconDrawer
{
    public UserControlMoveByVector(int size)
        : base(size, nameof(UserControlMoveByVector))
    {
    }

    protected override void OnPaintContent()
    {
        DrawArrow(GetAccentColor(), GetPrimaryColor(), new SKPoint(0.15f, 0.85f), new SKPoint(0.9f, 0.1f), 0.08f, 0.3f);
    }
}
