using SkiaSharp;

/// <summary>
/// Icon of the islands view (shown while islands are displayed): a part over three loose islands.
/// </summary>
internal sealed class IslandsIcon : CanvasBase
{
    public IslandsIcon(int size) : base(size, null)
    {
    }

    protected override void Draw()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.35f, ThemeConfig.GetAccentFillColor(), false, 1f);
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.35f, ForegroundColor(), true, 1f);
        // The islands: parts of the model that start in mid-air below the main body.
        DrawDot(new SKPoint(0.2f, 0.75f), 0.16f, SKColors.Red, true);
        DrawDot(new SKPoint(0.5f, 0.85f), 0.16f, SKColors.Red, true);
        DrawDot(new SKPoint(0.8f, 0.7f), 0.16f, SKColors.Red, true);
    }
}

/// <summary>
/// Icon of the islands view while islands are hidden: the islands icon, its islands greyed and
/// struck through.
/// </summary>
internal sealed class IslandsHiddenIcon : CanvasBase
{
    public IslandsHiddenIcon(int size) : base(size, null)
    {
    }

    protected override void Draw()
    {
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.35f, ThemeConfig.GetAccentFillColor(), false, 1f);
        DrawRectangle(0.1f, 0.1f, 0.8f, 0.35f, ForegroundColor(), true, 1f);
        DrawDot(new SKPoint(0.2f, 0.75f), 0.16f, SKColors.Gray, true);
        DrawDot(new SKPoint(0.5f, 0.85f), 0.16f, SKColors.Gray, true);
        DrawDot(new SKPoint(0.8f, 0.7f), 0.16f, SKColors.Gray, true);
        DrawLine(0.05f, 0.95f, 0.95f, 0.55f, ForegroundColor(), 1.5f);
    }
}
