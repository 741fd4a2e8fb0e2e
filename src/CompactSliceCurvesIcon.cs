using SkiaSharp;

/// <summary>
/// Icon of the compact slice curves command: three stacked slice outlines pushed close together,
/// with an arrow pressing down on them.
/// </summary>
internal sealed class CompactSliceCurvesIcon : CanvasBase
{
    protected override void OnDraw()
    {
        SKColor line = ForegroundColor();
        DrawLine(0.1f, 0.55f, 0.9f, 0.55f, line, 2f);
        DrawLine(0.1f, 0.7f, 0.9f, 0.7f, line, 2f);
        DrawLine(0.1f, 0.85f, 0.9f, 0.85f, line, 2f);
        DrawLine(0.5f, 0.05f, 0.5f, 0.4f, SKColors.Red, 2f);
        DrawLine(0.35f, 0.25f, 0.5f, 0.4f, SKColors.Red, 2f);
        DrawLine(0.65f, 0.25f, 0.5f, 0.4f, SKColors.Red, 2f);
    }
}
