using SkiaSharp;

/// <summary>
/// Icon of the diagnostics command: a report sheet with a pulse line across it.
/// </summary>
internal sealed class DiagnosticsIcon : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = ForegroundColor();

        // The sheet outline.
        DrawRectangle(0.2f, 0.1f, 0.6f, 0.8f, color, true, 2f);

        // The pulse: flat, a sharp peak and dip, flat again.
        DrawLine(0.25f, 0.5f, 0.4f, 0.5f, GetAccentColor(), 2f);
        DrawLine(0.4f, 0.5f, 0.47f, 0.3f, GetAccentColor(), 2f);
        DrawLine(0.47f, 0.3f, 0.55f, 0.7f, GetAccentColor(), 2f);
        DrawLine(0.55f, 0.7f, 0.6f, 0.5f, GetAccentColor(), 2f);
        DrawLine(0.6f, 0.5f, 0.75f, 0.5f, GetAccentColor(), 2f);
    }
}
