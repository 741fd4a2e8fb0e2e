using SkiaSharp;

/// <summary>
/// Icon drawn for transparent view.
/// </summary>
internal sealed class ShapeScene : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawCube(GetAccentColor(), 1f);
        DrawDotGrid(GetContrastColor(), 1f);
    }
}
