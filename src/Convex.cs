using SkiaSharp;

/// <summary>
/// Icon of the split-slice-curves command: a stack of slice outlines cut into two parts by a
/// dashed line.
/// </summary>
internal sealed class Convex : CanvasBase
{
    protected override void DrawIcon()
    {
        // Two outlines side by side in the unit square, the left one in the primary colour and the
        // right one in the secondary colour, with the cut between them.
        SKPoint[] left = new SKPoint[] { new SKPoint(0.05f, 0.3f), new SKPoint(0.25f, 0.1f), new SKPoint(0.45f, 0.2f), new SKPoint(0.45f, 0.8f), new SKPoint(0.25f, 0.9f), new SKPoint(0.05f, 0.7f) };
        SKPoint[] right = new SKPoint[] { new SKPoint(0.55f, 0.2f), new SKPoint(0.75f, 0.1f), new SKPoint(0.95f, 0.3f), new SKPoint(0.95f, 0.7f), new SKPoint(0.75f, 0.9f), new SKPoint(0.55f, 0.8f) };

        DrawPolygon(left, BaseColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawPolygon(right, SecondaryColor(), false, ResourceStrings.GetString(1582508818), 1f);
        DrawDashedLine(0.5f, 0f, 0.5f, 1f, ForegroundColor(), 1.5f);
    }
}
