using SkiaSharp;

/// <summary>
/// Icon of the exact support/part collision toggle while it is on: the support steps of
/// <see cref="GridDemoPage"/> with a red cross where a support meets the part.
/// </summary>
internal sealed class ToggleCalculatePartInterfaceCheck : CanvasBase
{
    protected override void DrawIcon()
    {
        DrawLine(0.2f, 0.7f, 0.5f, 0.7f, SKColors.Gray, 2f);
        DrawLine(0.3f, 0.5f, 0.6f, 0.5f, SKColors.Gray, 2f);
        DrawLine(0.4f, 0.3f, 0.7f, 0.3f, SKColors.Gray, 2f);
        DrawLine(0f, 0.95f, 0.7f, 0.95f, ForegroundColor(), 3f);
        DrawLine(0.6f, 0.05f, 0.95f, 0.4f, SKColors.Red, 3f);
        DrawLine(0.6f, 0.4f, 0.95f, 0.05f, SKColors.Red, 3f);
    }
}
