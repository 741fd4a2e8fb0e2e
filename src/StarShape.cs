/*
 * Draws a ten-vertex star polygon in the contrast color; its points are laid out on a 0 to 14 grid
 * and divided by 14 to fit the unit square.
 */
using SkiaSharp;

internal sealed class StarShape : IconDrawer
{
	protected override void OnPaintContent()
	{
		SKPoint[] array = new SKPoint[10]
		{
			new SKPoint(0f, 5.5f),
			new SKPoint(3.5f, 9f),
			new SKPoint(2f, 14f),
			new SKPoint(6.5f, 11.5f),
			new SKPoint(12f, 14f),
			new SKPoint(10.5f, 9f),
			new SKPoint(14f, 5.5f),
			new SKPoint(9f, 5f),
			new SKPoint(6.5f, 0f),
			new SKPoint(5f, 5f)
		};
		for (int i = 0; i < array.Length; i++)
		{
			array[i].X = array[i].X / 14f;
			array[i].Y = array[i].Y / 14f;
		}
		this.DrawPolygon(array, this.GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
	}
}
