/*
 * Draws three stacked diamonds on the canvas, each with four corners given as fractions between 0
 * and 1 and shifted up by 0.2 per layer. Each layer passes a different OffsetColor amount of the
 * foreground color, and the lowest layer is drawn first so later ones paint over it.
 */
using SkiaSharp;

internal sealed class DiamondShapePainter : CanvasBase
{
    protected override void CreateGraphicContent()
    {
        SKColor colorWhite = ForegroundColor();

        SKPoint[] PointList = new SKPoint[4]
        {
            new SKPoint(0.5f,0.4f),
            new SKPoint(0.05f,0.65f),
            new SKPoint(0.5f,0.9f),
            new SKPoint(0.95f,0.65f)
        };
        DrawPolygon(PointList, BitmapHelpers.OffsetColor(colorWhite, 130), false, ResourceStrings.GetString(1582508818), 1);

        SKPoint[] PointList0 = new SKPoint[4]
        {
            new SKPoint(0.5f,0.2f),
            new SKPoint(0.05f,0.45f),
            new SKPoint(0.5f,0.7f),
            new SKPoint(0.95f,0.45f)
        };
        DrawPolygon(PointList0, BitmapHelpers.OffsetColor(colorWhite, 65), false, ResourceStrings.GetString(1582508818), 1);

        SKPoint[] PointList1 = new SKPoint[4]
        {
            new SKPoint(0.5f,0),
            new SKPoint(0.05f,0.25f),
            new SKPoint(0.5f,0.5f),
            new SKPoint(0.95f,0.25f)
        };
        // The top layer uses the foreground color unchanged, with no offset applied.
        DrawPolygon(PointList1, colorWhite, false, ResourceStrings.GetString(1582508818), 1);
    }
}
