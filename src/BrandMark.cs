/*
 * Fills the inherited node data with three nested, successively smaller regions in alternating
 * compact colours, then adds a sky-blue spot.
 */
using SkiaSharp;

#region class BrandMark
internal sealed class BrandMark : CanvasBase
{
	protected override void FillNodeData()
	{
		AddPoint(-0.1f, -0.1f, 1.2f, 1.2f, VectColor4Compact(), false, 1);
		AddPoint(0.1f, 0.1f, 0.75f, 0.75f, RGBColor4Compact(), false, 1);
		AddPoint(0.225f, 0.225f, 0.5f, 0.5f, VectColor4Compact(), false, 1);
		AddSpot(new SKPoint(0.45f, 0.45f), 0.30f, SKColors.SkyBlue, false);
	}
}
#endregion class BrandMark
