/*
 * Paints an icon on fractional coordinates: three theme-accent strokes, two dots sharing the
 * centre (0.3, 0.3), then a red cross of two width-2 lines in the upper right.
 */
using SkiaSharp;

internal sealed class ArtworkPainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = ColorPalette.GetThemeAccentColor();
        DrawLine(0.4f, 0.4f, 0.9f, 0.9f, color, 3f);
        DrawLine(0.6f, 0.6f, 0.4f, 0.8f, color, 3f);
        DrawLine(0.8f, 0.8f, 0.65f, 0.95f, color, 3f);
        DrawDot(new SKPoint(0.3f, 0.3f), 0.55f, color, false);
        DrawDot(new SKPoint(0.3f, 0.3f), 0.25f, SKColors.Transparent, false);
        DrawLine(0.55f, 0.05f, 0.95f, 0.45000002f, SKColors.Red, 2f);
        DrawLine(0.95f, 0.05f, 0.55f, 0.45000002f, SKColors.Red, 2f);
    }
}
