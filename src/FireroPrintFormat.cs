/*
 * Three small icons drawn in grays, in coordinates from 0 to 1 centred on (0.5, 0.5); only
 * TargetGlyph takes a colour from GetAccentColor, for its middle circle.
 */
using SkiaSharp;

internal sealed class ReticleGlyph : CanvasBase
{
    protected override void Draw()
    {
        DrawCircle(new SKPoint(0.5f, 0.5f), 0.8f, SKColors.LightGray, false);
        DrawSector(SKColors.Gray, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
    }
}

internal sealed class CrossGlyph : CanvasBase
{
    protected override void Draw()
    {
        DrawRing(new SKPoint(0.5f, 0.5f), 0.7f, SKColors.Gray, 2f);
        DrawLine(0.7f, 0.7f, 1f, 1f, SKColors.Gray, 4f);
    }
}

internal sealed class TargetGlyph : CanvasBase
{
    protected override void Draw()
    {
        DrawRectangle(0f, 0.15f, 1f, 0.7f, SKColors.Gray, false, 1f);
        DrawCircle(new SKPoint(0.5f, 0.5f), 0.55f, GetAccentColor(), false);
        DrawCircle(new SKPoint(0.5f, 0.5f), 0.35f, SKColors.Gray, false);
    }
}
