/*
 * Draws an icon of a 4-by-4 grid shaded by the diagonal, outlines each cell in gray, then adds a
 * triangle and a two-tone line on top.
 */
using SkiaSharp;

internal sealed class PatternPreview : IconDrawer
{
	protected override void OnPaintContent()
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				SKColor sKColor = GetInverseContrastColor();
				// A cell below the diagonal (i > j) is gray, a diagonal cell is light gray, and
				// any other cell uses the inverse contrast colour. For example, (2,1) is gray,
				// (1,1) is light gray and (1,2) is the contrast colour.
				if (i > j)
				{
					sKColor = SKColors.Gray;
				}
				if (i == j)
				{
					sKColor = SKColors.LightGray;
				}
				DrawRectangle(i * 0.25f, j * 0.25f, 0.25f, 0.25f, sKColor, false, 1f);
			}
		}
		// The second pass runs after every fill, so the gray cell borders are drawn over the
		// fills.
		for (int k = 0; k < 4; k++)
		{
			for (int l = 0; l < 4; l++)
			{
				DrawRectangle(k * 0.25f, l * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
			}
		}
		SKPoint[] points = new SKPoint[3]
		{
			new SKPoint(0.4f, 0.4f),
			new SKPoint(0.9f, 0.6f),
			new SKPoint(0.6f, 0.9f)
		};
		// The wider gray line is drawn before the narrower contrast line along the same path,
		// leaving a gray edge around it.
		DrawLine(0.7f, 0.7f, 1f, 1f, SKColors.Gray, 3f);
		DrawPolygon(points, GetInverseContrastColor(), true, EncodedStringTable.LookupString(-2032477356), 1f);
		DrawLine(0.7f, 0.7f, 0.95f, 0.95f, GetInverseContrastColor(), 2f);
	}
}
