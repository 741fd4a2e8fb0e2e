using SkiaSharp;

/// <summary>Icon of the slice job import: a half arc over a base line.</summary>
internal sealed class ArcPattern : IconDrawer
{
    protected override void OnPaintContent()
    {
        DrawLine(0.1f, 0.9f, 0.9f, 0.9f, ColorPalette.GetLineColor(), 2f);
        // The arc starts at 180 degrees and sweeps 180, so it opens towards the base line.
        DrawArc(SKColors.Green, 0.2f, 0.3f, 0.6f, 0.6f, 180f, 180f, false, 1f);
    }
}
