using SkiaSharp;

/// <summary>
/// Icon of the sprue ring tool: a ring with struts to its centre.
/// </summary>
internal sealed class SprueRingItem : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.8f, GetContrastColor(), 2f);
        DrawLine(0.5f, 0.1f, 0.5f, 0.9f, GetContrastColor(), 1f);
        DrawLine(0.1f, 0.5f, 0.9f, 0.5f, GetContrastColor(), 1f);
    }
}
