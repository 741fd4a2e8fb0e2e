using SkiaSharp;

/// <summary>
/// Icon of the "place imported parts top left" option.
/// </summary>
internal sealed class AutoArrangeTopLeftPlacement : CanvasBase
{
    public AutoArrangeTopLeftPlacement(int size)
        : base(size, nameof(AutoArrangeTopLeftPlacement))
    {
    }

    protected override void OnDraw()
    {
        DrawRectangle(0f, 0f, 0.9f, 0.9f, ForegroundColor(), true, 1f);
        // In SkiaSharp y grows downward, so (0.2, 0.2) is the top-left.
        DrawDot(new SKPoint(0.2f, 0.2f), 0.2f, SKColors.Red, false);
    }
}
