using SkiaSharp;

/// <summary>
/// Icon of a DLP/LCD machine: the light engine at the bottom throwing its image up onto the vat.
/// </summary>
internal sealed class DlpMachineImage : CanvasBase
{
    protected override void DrawCanvas()
    {
        SKColor color = ForegroundColor();

        // Vat with the build plate above it.
        DrawRectangle(0.15f, 0.15f, 0.7f, 0.25f, color, true, 2f);
        DrawLine(0.3f, 0.08f, 0.7f, 0.08f, color, 2f);

        // Light engine and its beam widening up to the vat floor.
        DrawRectangle(0.4f, 0.75f, 0.2f, 0.12f, color, false, 1f);
        DrawPolygon(new SKPoint[]
        {
            new SKPoint(0.45f, 0.75f),
            new SKPoint(0.55f, 0.75f),
            new SKPoint(0.8f, 0.42f),
            new SKPoint(0.2f, 0.42f)
        }, GetAccentColor(), false, null, 0f);
    }
}
