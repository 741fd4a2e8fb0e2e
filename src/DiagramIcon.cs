/*
 * Draws two arcs and two triangles in the foreground colour, using coordinates given as fractions
 * of the canvas from 0 to 1.
 */
using SkiaSharp;

internal sealed class DiagramIcon : CanvasBase
{
    protected override void DrawCanvas()
    {

        SKColor color = ForegroundColor();

        // The two arcs use the same box values and differ only in their first angle, 75 versus
        // 255, which are 180 degrees apart.
        DrawArc(color, 0.2f, 0.2f, 0.6f, 0.6f, 75f, 105f, 2f);
        DrawArc(color, 0.2f, 0.2f, 0.6f, 0.6f, 255f, 105f, 2f);

        DrawPolygon(new SKPoint[] {
            new SKPoint(0f, 0.5f),
            new SKPoint(0.4f, 0.5f),
            new SKPoint(0.2f, 0.2f) },

        color, false, ResourceStrings.GetString(1582508818), 1f);


        DrawPolygon(new SKPoint[] {
            new SKPoint(0.6f, 0.5f),
            new SKPoint(1f, 0.5f),
            new SKPoint(0.8f, 0.8f)},
        color,
        false,
        ResourceStrings.GetString(1582508818),
        1f);
    }
}
