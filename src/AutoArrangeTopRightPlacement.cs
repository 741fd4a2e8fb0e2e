using SkiaSharp;

/// <summary>
/// Icon of the "place imported parts top right" option.
/// </summary>
internal sealed class AutoArrangeTopRightPlacement : CanvasBase
{
    protected override void OnDraw()
    {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, ForegroundColor(), true, 1f);
        // In SkiaSharp y grows downward, so (0.7, 0.2) is the top-right.
        DrawDot(new SKPoint(0.7f, 0.2f), 0.2f, SKColors.Red, false);
    }
}
