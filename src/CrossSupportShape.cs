/// <summary>
/// Paints a fixed light-blue outline (RGB 109, 209, 237) with an open slot at the top, a small
/// block beside that slot, and a text label over a contrasting box. The constructor marks the shape
/// active.
/// </summary>
internal sealed class CrossSupportShape : IconDrawer
{
    public CrossSupportShape(int glropt) : base(glropt, EncodedStringTable.LookupString(-2032481189)) { IsActive = true; }

    protected override void OnPaintContent()
    {

        SkiaSharp.SKPoint[] pts = new SkiaSharp.SKPoint[] {
           new SkiaSharp.SKPoint(0f,0f),
           new SkiaSharp.SKPoint(0f,1f),
           new SkiaSharp.SKPoint(1f,1f),
           new SkiaSharp.SKPoint(1f,0.2f),
           new SkiaSharp.SKPoint(0.8f,0f),
           new SkiaSharp.SKPoint(0.8f,0.35f),
           new SkiaSharp.SKPoint(0.2f,0.35f),
           new SkiaSharp.SKPoint(0.2f,0f),
        };

        // The eight points trace a U. The edge runs down the left, across the bottom and up the
        // right to a cut corner from (1,0.2) to (0.8,0), then in along y 0.35 and back up to
        // (0.2,0). This leaves the top open between x 0.2 and 0.8.
        DrawPolygon(pts, new SkiaSharp.SKColor(109, 209, 237), false, EncodedStringTable.LookupString(-2032505798), 1f);

        DrawRectangle(0.55f, 0, 0.15f, 0.25f, new SkiaSharp.SKColor(109, 209, 237), false, 1f);

        // Drawn before the text so the label, painted next at the same origin (0.2,0.5), lands on
        // top of this box in the paired contrast color.
        DrawRectangle(0.2f, 0.5f, 0.6f, 0.35f, GetInverseContrastColor(), false, 1f);
        DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032481116), 0.2f, 0.5f, 1f, false);
    }
}
