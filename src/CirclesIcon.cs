/*
 * Draws an accent icon: three lines, a dot at (0.3, 0.3) with a smaller transparent dot drawn over
 * it, a foreground text label, and a foreground ring at (0.75, 0.25).
 */
using SkiaSharp;

internal class CirclesIcon : CanvasBase
{
    protected override void DrawIcon()
    {
        var acol = ThemeConfig.GetAccentColor();
        DrawLine(0.4f, 0.4f, 0.9f, 0.9f, acol, 3f);
        DrawLine(0.6f, 0.6f, 0.4f, 0.8f, acol, 3f);
        DrawLine(0.8f, 0.8f, 0.65f, 0.95f, acol, 3f);

        DrawDot(new SKPoint(0.3f, 0.3f), 0.55f, acol, false);
        DrawDot(new SKPoint(0.3f, 0.3f), 0.25f, SKColors.Transparent, false);

        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582530728),
            0.7f, 0.0f, 0.85f, true);

        DrawRing(new SKPoint(0.75f, 0.25f), 0.5f, ForegroundColor(), 1f);

    }
}
