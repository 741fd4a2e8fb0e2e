/// <summary>
/// Paints a 4 by 4 grid of quarter-size cells: contrast color where column exceeds row, inverse
/// contrast below, gray on the diagonal, then redraws all 16 cells in gray with the flag true.
/// </summary>
internal sealed class CheckerboardPainter : IconDrawer {
    protected override void OnPaintContent() {
		int d, e, x, y;
		d = 0;
		while(d < 4) {
			e = 0;
			while(e < 4) {
				var c = GetInverseContrastColor();

				if(d > e) {
					c = GetContrastColor();
				}

				if(d == e) {
					c = SkiaSharp.SKColors.Gray;
				}

				DrawRectangle(d * 0.25f, e * 0.25f, 0.25f, 0.25f, c, false, 1f);
				e++;
			}
			d++;
		}
		x = 0;
		while(x < 4) {
			y = 0;
			while(y < 4) {
				DrawRectangle(x * 0.25f, y * 0.25f, 0.25f, 0.25f, SkiaSharp.SKColors.Gray, true, 1f);
				y++;
			}
			x++;
		}
	}
}
