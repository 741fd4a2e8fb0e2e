/*
 * Draws a small icon in unit coordinates. It fills a side face and a top face in the primary and
 * secondary colors, then draws a circle at 0.6, 0.4 with two lines from its center in the
 * foreground color.
 */
using SkiaSharp;

internal sealed class CurvesDemoPage : CanvasBase
{
    protected override void DrawIcon()
    {
        SKPoint[] side = new SKPoint[] { new SKPoint(0f, 0.2f), new SKPoint(0f, 1f), new SKPoint(0.8f, 1f), new SKPoint(0.8f, 0.2f) };
        SKPoint[] top = new SKPoint[] { new SKPoint(0f, 1f), new SKPoint(0.8f, 1f), new SKPoint(1f, 0.6f), new SKPoint(0.2f, 0.6f) };

        DrawPolygon(side, PrimaryColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawPolygon(top, SecondaryColor(), false, ResourceStrings.GetString(1582508818), 1f);

        SKPoint center = new SKPoint(0.6f, 0.4f);
        DrawCircle(center, 0.7f, ForegroundColor(), 1.5f);
        DrawLine(center.X, center.Y, center.X, center.Y - 0.25f, ForegroundColor(), 1.5f);
        DrawLine(center.X, center.Y, center.X + 0.2f, center.Y + 0.1f, ForegroundColor(), 1.5f);
    }
}
