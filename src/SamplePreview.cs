/// <summary>
/// Draws a fixed preview in the DrawCanvas override: a rectangle in the header fill colour, an arc,
/// a filled triangle and a label, all at constant float positions, with no state read except theme
/// and foreground colours.
/// </summary>
internal sealed class SamplePreview : CanvasBase
{
    // build gui
    protected override void DrawCanvas()
    {
        DrawRectangle(0.5f, 0.5f, 0.5f, 0.5f, ThemeConfig.GetHeaderFillColor(), false, 1f);
        
        // plate
        DrawArc(ForegroundColor(), 0.1f, 0.15f, 0.8f, 0.8f, 200.0f, 90f, 2f);
        
        //arrow middle
        DrawPolygon(new SkiaSharp.SKPoint[] {
            new SkiaSharp.SKPoint(0.4f, -0.1f),
            new SkiaSharp.SKPoint(0.7f, 0.2f),
            new SkiaSharp.SKPoint(0.4f, 0.4f)
        }, ThemeConfig.GetHeaderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
		
        // gizmo
        DrawLabel(ForegroundColor(), ResourceStrings.GetString(1582506282), 0f, 0.5f, 1f, false);
    }
}
