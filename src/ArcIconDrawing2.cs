/*
 * Paints an icon as a full-circle arc stroke above a hollow rectangle, in the contrast color.
 */
using SkiaSharp;

internal sealed class ArcIconDrawing2 : IconDrawer
{
    protected override void OnPaintContent()
    {
        GetContrastColor();
        DrawArcStroke(GetContrastColor(), 0.3f, 0.1f, 0.4f, 0.8f, 0f, 360f, 2f);
        DrawRectangle(0.1f, 0.5f, 0.8f, 0.5f, GetContrastColor(), false, 1f);
    }
}
