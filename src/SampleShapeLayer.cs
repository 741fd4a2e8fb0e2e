/*
 * Paints a fixed red icon from two lines and two rectangles, positioned with values between zero
 * and one.
 */
using SkiaSharp;

internal sealed class SampleShapeLayer : IconDrawer
{
    protected override void OnPaintContent()
    {
        SKColor paint = SKColors.Red;

        DrawLine(0.3f, 0.4f, 0.3f, 0.2f, paint, 2f);
        DrawLine(0.7f, 0.4f, 0.7f, 0.2f, paint, 2f);

        DrawRectangle(0.2f, 0.4f, 0.6f, 0.2f, paint, false, 1f);
        DrawRectangle(0.4f, 0.6f, 0.2f, 0.3f, paint, false, 1f);

    }
}
