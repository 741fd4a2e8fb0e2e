/*
 * Paints a corner-mark icon. Two stroke-coloured triangles sit in the upper-right and lower-left
 * corners, then a highlight dot near the centre and an arrow between the corners are drawn over
 * them. Each triangle's arguments are staged in locals, and both share the same looked-up name and
 * width 1.
 */
using SkiaSharp;

internal sealed class CornerMarkDrawing : IconDrawer
{

    protected override void OnPaintContent()
    {
        SKPoint[] upperPoints = new SKPoint[] { new SKPoint(0.55f, 0f), new SKPoint(1f, 0f), new SKPoint(1f, 0.45f) };
        SKColor upperColor = ColorPalette.GetStrokePaint();
        bool upperFlag = false;
        string upperName = EncodedStringTable.LookupString(-2032505798);
        float upperWidth = 1f;
        SKPoint[] lowerPoints = new SKPoint[] { new SKPoint(0f, 0.55f), new SKPoint(0f, 1f), new SKPoint(0.45f, 1f) };
        SKColor lowerColor = ColorPalette.GetStrokePaint();
        bool lowerFlag = false;
        string lowerName = EncodedStringTable.LookupString(-2032505798);
        float lowerWidth = 1f;
        DrawPolygon(upperPoints, upperColor, upperFlag, upperName, upperWidth);
        DrawPolygon(lowerPoints, lowerColor, lowerFlag, lowerName, lowerWidth);
        DrawDot(new SKPoint(0.47f, 0.47f), 0.5f, ColorPalette.GetHighlightColor(), false);
        // The arrow runs from (0.75, 0.25) toward (0.25, 0.75), across the gap between the two
        // triangles.
        DrawArrow(ColorPalette.GetHighlightColor(), ColorPalette.GetShadowColor(), new SKPoint(0.75f, 0.25f), new SKPoint(0.25f, 0.75f), 0.3f, 0.3f);
    }

}
