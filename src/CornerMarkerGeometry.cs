/*
 * Draws a two-band icon: vertical lines at both side edges, horizontal lines at 0.05 and 0.45, and
 * four triangles. One triangle sits at each top corner of each band, all in the contrast color.
 */
using SkiaSharp;

internal sealed class CornerMarkerGeometry : IconDrawer
{
    protected override void OnPaintContent()
    {
        // All coordinates stay between 0.05 and 0.95, keeping every stroke off the outer edge.
        DrawLine(0.05f, 0.05f, 0.05f, 0.95f, GetContrastColor(), 2f);
        DrawLine(0.95f, 0.05f, 0.95f, 0.95f, GetContrastColor(), 2f);
        DrawLine(0.05f, 0.05f, 0.95f, 0.05f, GetContrastColor(), 2f);
        DrawLine(0.05f, 0.45f, 0.95f, 0.45f, GetContrastColor(), 2f);
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.05f, 0.05f),
            new SKPoint(0.5f, 0.05f),
            new SKPoint(0.05f, 0.25f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // Repeats the first triangle shifted down by 0.4, so its corner lands on the 0.45 line.
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.05f, 0.45f),
            new SKPoint(0.5f, 0.45f),
            new SKPoint(0.05f, 0.65f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        // Mirrors the left triangle onto the right edge, with its right angle at x 0.95.
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.5f, 0.05f),
            new SKPoint(0.95f, 0.05f),
            new SKPoint(0.95f, 0.25f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
        DrawPolygon(new SKPoint[3]
        {
            new SKPoint(0.5f, 0.45f),
            new SKPoint(0.95f, 0.45f),
            new SKPoint(0.95f, 0.65f)
        }, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
    }
}
