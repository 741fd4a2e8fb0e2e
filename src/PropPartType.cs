using SkiaSharp;

/// <summary>
/// Icon drawn for internal props.
/// </summary>
internal sealed class PropPartType : IconDrawer
{
    public PropPartType(int size)
        : base(size, nameof(PropPartType))
    {
    }

    protected override void OnPaintContent()
    {
        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, GetContrastColor(), 2f);
        DrawDot(new SKPoint(0.5f, 0.1f), 0.2f, GetAccentColor(), false);
    }
}
