/*
 * Paints a centred dot of size 0.9 in the stroke paint offset by 30, then an asterisk of the same
 * size in the contrast colour.
 */
using SkiaSharp;

internal sealed class CenteredIconOverlay : IconDrawer
{
    /// <inheritdoc />
    protected override void OnPaintContent()
    {
		this.DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, DrawingHelpers.OffsetChannels(ColorPalette.GetStrokePaint(), 30), false);
		this.DrawAsterisk(new SKPoint(0.5f, 0.5f), 0.9f, this.GetContrastColor());
    }
}
