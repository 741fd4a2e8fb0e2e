using SkiaSharp;

/// <summary>
/// Icon of the mirror supports command: a support on each side of a dashed mirror line.
/// </summary>
internal sealed class MirrorSupportsIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.5f, 0f, 0.5f, 1f, GetAccentColor(), 1f);
        DrawLine(0.2f, 0.2f, 0.2f, 0.9f, GetContrastColor(), 2f);
        DrawLine(0.8f, 0.2f, 0.8f, 0.9f, GetContrastColor(), 2f);
        DrawArrow(GetContrastColor(), GetContrastColor(), new SKPoint(0.3f, 0.5f), new SKPoint(0.7f, 0.5f), 0.05f, 0.1f);
    }
}
