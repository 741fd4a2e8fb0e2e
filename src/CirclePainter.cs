using SkiaSharp;

/// <summary>
/// Tekent een grote cirkel met een ring van zeven kleine cirkels erin.
/// </summary>
internal sealed class CirclePainter : IconDrawer
{
    protected override void OnPaintContent()
    {
        var darkRed = SKColors.Red;

        DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, ColorPalette.GetStrokePaint(), false);

        // The centre is (0.5, 0.5), and the seven small dots sit on radius 0.35 around it.
        foreach (var fPoint in GeometryHelpers2.GenerateCirclePoints(new PointF2D(0.5f, 0.5f), 0.35f, 7, true))
        {
            DrawDot(new SKPoint(fPoint.X, fPoint.Y), 0.2f, darkRed, false);
        }
    }
}
