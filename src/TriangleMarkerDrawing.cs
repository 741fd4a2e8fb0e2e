/// <summary>
/// Draws four triangles that all point to the centre (0.5, 0.5). Each one has its base on a
/// different side of the square, running from 0.25 to 0.75 along that side: y = 0, then y = 1, then
/// x = 0, then x = 1. Every call passes the same header fill colour, false flag, resource string
/// and width 1.0, so the triangles differ only in position.
/// </summary>
sealed class TriangleMarkerDrawing : CanvasBase
{
    protected override void OnDraw()
    {
        var AP = new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0.25f, 0.0f), new SkiaSharp.SKPoint(0.75f, 0.0f), new SkiaSharp.SKPoint(0.5f, 0.5f) };
        var AB = ThemeConfig.GetHeaderFillColor();
        var AC = false;
        var AD = ResourceStrings.GetString(1582508818);
        var AE = 1.0f;
        DrawPolygon(AP, AB, AC, AD, AE);

        var BP = new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0.25f, 1.0f), new SkiaSharp.SKPoint(0.75f, 1.0f), new SkiaSharp.SKPoint(0.5f, 0.5f) };
        var BB = ThemeConfig.GetHeaderFillColor();
        var BC = false;
        var BD = ResourceStrings.GetString(1582508818);
        var BE = 1.0f;
        DrawPolygon(BP, BB, BC, BD, BE);

        var CP = new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(0.0f, 0.25f), new SkiaSharp.SKPoint(0.0f, 0.75f), new SkiaSharp.SKPoint(0.5f, 0.5f) };
        var CB = ThemeConfig.GetHeaderFillColor();
        var CC = false;
        var CD = ResourceStrings.GetString(1582508818);
        var CE = 1.0f;
        DrawPolygon(CP, CB, CC, CD, CE);

        var DP = new SkiaSharp.SKPoint[] { new SkiaSharp.SKPoint(1.0f, 0.25f), new SkiaSharp.SKPoint(1.0f, 0.75f), new SkiaSharp.SKPoint(0.5f, 0.5f) };
        var DB = ThemeConfig.GetHeaderFillColor();
        var DC = false;
        var DD = ResourceStrings.GetString(1582508818);
        var DE = 1.0f;
        DrawPolygon(DP, DB, DC, DD, DE);

    }
}
