/*
 * Paints a grey five-point polygon whose middle vertex (0.5, 0.3) dips in between two legs, then a
 * 0.2-sized square at the end of each leg.
 */
using SkiaSharp;

internal sealed class StarOverlay : IconDrawer
{
    /// <inheritdoc />
    protected override void OnPaintContent()
    {
		this.DrawPolygon(new SKPoint[5]
		{
			new SKPoint(0f, 0f),
			new SKPoint(1f, 0f),
			new SKPoint(0.75f, 0.8f),
			new SKPoint(0.5f, 0.3f),
			new SKPoint(0.25f, 0.8f)
		}, SKColors.Gray, false, EncodedStringTable.LookupString(-2032505798), 1f);
		// Each square is drawn twice: first in the inverse contrast colour at width 1, then in the
		// contrast colour with the flag set and OutlineWidth.
		this.DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, this.GetInverseContrastColor(), false, 1f);
		this.DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, this.GetInverseContrastColor(), false, 1f);
		this.DrawRectangle(0.15f, 0.7f, 0.2f, 0.2f, this.GetContrastColor(), true, this.OutlineWidth);
		this.DrawRectangle(0.65f, 0.7f, 0.2f, 0.2f, this.GetContrastColor(), true, this.OutlineWidth);
    }
}
