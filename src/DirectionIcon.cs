/*
 * Paints a short stem on the left that forks into two branches, each ending at a triangular head
 * on the right edge, all in the contrast color.
 */
using SkiaSharp;

internal sealed class DirectionIcon : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor color = GetContrastColor();
        float width = 2f;
        DrawLine(0f, 0.6f, 0.2f, 0.6f, color, width);
        DrawLine(0.2f, 0.6f, 0.7f, 0.2f, color, width);
        DrawLine(0.4f, 0.6f, 0.7f, 0.8f, color, width);
        // The head's base runs from y 0 to 0.4 at x 0.7, so its midpoint (0.7, 0.2) is where the
        // upper branch ends.
        SKPoint[] upperHead = new SKPoint[]{new SKPoint(0.7f, 0f), new SKPoint(0.7f, 0.4f), new SKPoint(1f, 0.2f)};
        DrawPolygon(upperHead, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
        // Mirrors the upper head downward: its base midpoint (0.7, 0.8) is where the lower branch
        // ends.
        SKPoint[] lowerHead = new SKPoint[]{new SKPoint(0.7f, 0.6f), new SKPoint(0.7f, 1f), new SKPoint(1f, 0.8f)};
        DrawPolygon(lowerHead, color, false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}
