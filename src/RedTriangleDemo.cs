using SkiaSharp;

using FCore.fcode;
using FCore.fcode.whitelabel_settings.axtra;


/// <summary>
///     Draws a red rounded rectangle with a triangle on it.
/// </summary>
sealed class RedTriangleDemo : CanvasBase
{
    /// <summary>
    ///     Draws the control's contents.
    /// </summary>
    protected override void Draw()
    {
        // The rectangle is drawn first so that the triangle drawn after it lies on top. The
        // triangle uses the color from InverseColor.
        DrawRoundedRectangle(
            0.1f, 0.2f,
            0.8f, 0.6f, 0.1f, SKColors.Red);

        DrawPolygon(
            new SKPoint[]
            {
                new SKPoint(0.4f, 0.3f),
                new SKPoint(0.6f, 0.5f),
                new SKPoint(0.4f, 0.7f)
            }, InverseColor(),
            false, ResourceStrings.GetString(1582508818), 1.0f);
    }
}
