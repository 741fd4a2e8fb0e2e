using System.Text;
using SkiaSharp;

internal sealed class ArrowGlyph : CanvasBase
{
    protected override void DrawShape()
    {
        // Five lines spaced 0.18 apart, running from y = 1 down to y = 0.28. They are drawn first
        // so the triangle is painted over them.
        for (int x = 0; x < 5; x++)
        {
            DrawLine(0.15f, 1 - x * 0.18f, 1, 1 - x * 0.18f, ThemeConfig.GetAccentFillColor(), 2);
        }
        DrawPolygon(new SKPoint[] { new SKPoint(0, 0), new SKPoint(0.6f, 0.3f), new SKPoint(0, 0.6f) }, ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1);
    }
}
