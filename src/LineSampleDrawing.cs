using SkiaSharp;

internal sealed class LineSampleDrawing : CanvasBase
{
    protected override void Store()
    {
        SKColor color = GetColor();
        float width = 4f;

        // The outline stays open, because the top edge stops at x 0.4 and the right edge stops at
        // y 0.6.
        DrawLine(0f, 0f, 0.4f, 0f, color, width);
        DrawLine(0f, 0f, 0f, 1f, color, width);
        DrawLine(0f, 1f, 1f, 1f, color, width);
        DrawLine(1f, 1f, 1f, 0.6f, color, width);

        SKPoint[] arrowHead = new SKPoint[]
        {
            new SKPoint(0.3f, 0.3f),
            new SKPoint(0.3f, 0.7f),
            new SKPoint(0.7f, 0.7f)
        };
        DrawTriangle(arrowHead, color, false, ResourceStrings.GetString(1582508818), 1f);

        DrawLine(0.9f, 0.1f, 0.5f, 0.5f, color, 4f);
    }
}
