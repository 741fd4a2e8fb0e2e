/*
 * Draws a foreground band, then two concentric circles of radius 0.55 and 0.35 centred at (0.5,
 * 0.5).
 */
using SkiaSharp;

internal sealed class ArcGaugeDrawing : CanvasBase
{
    protected override void Render()
    {
        DrawRectangle(GetForegroundColor(), 0f, 0.15f, 1f, 0.7f);
        DrawCircle(new SKPoint(0.5f, 0.5f), 0.55f, GetBackgroundColor(), false);
        DrawCircle(new SKPoint(0.5f, 0.5f), 0.35f, GetForegroundColor(), false);
    }
}
