/// <summary>
/// Draws a dial icon. The first layer is a circle at (0.5, 0.5) with radius 0.9, in the accent
/// colour offset by 90. Over it go two parallel border-coloured lines and a third line at right
/// angles to them through the centre. Last, a ring at the same centre and radius, in the line
/// colour, sits on top.
/// </summary>
sealed class DialGraphicDrawing : CanvasBase
{
    protected override void OnDraw()
    {
        var AC = new SkiaSharp.SKPoint(0.5f, 0.5f);
        var AR = 0.9f;
        var AL = BitmapHelpers.OffsetColor(ThemeConfig.GetAccentFillColor(), 90);
        var AB = false;
        DrawCircle(AC, AR, AL, AB);

        DrawLine(0.05f, 0.55f, 0.55f, 0.05f, ThemeConfig.GetBorderFillColor(), 2.0f);
        DrawLine(0.95f, 0.45f, 0.45f, 0.95f, ThemeConfig.GetBorderFillColor(), 2.0f);
        DrawLine(0.3f, 0.3f, 0.7f, 0.7f, ThemeConfig.GetBorderFillColor(), 2.0f);

        var AG = new SkiaSharp.SKPoint(0.5f, 0.5f);
        var AS = 0.9f;
        var paint = GetLineColor();
        DrawRing(AG, AS, paint, LineWidth);
    }
}
