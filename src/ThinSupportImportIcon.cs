using SkiaSharp;

/// <summary>
/// Icon of the thin support import: an arrow into a support column.
/// </summary>
internal sealed class ThinSupportImportIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.7f, 0.1f, 0.7f, 0.9f, GetContrastColor(), 2f);
        DrawArrow(GetContrastColor(), GetContrastColor(), new SKPoint(0.1f, 0.5f), new SKPoint(0.6f, 0.5f), 0.05f, 0.1f);
        DrawLine(0f, 0.95f, 1f, 0.95f, GetAccentColor(), 3f);
    }
}
