/*
 * Wraps a bitmap in a compressed bitmap brush, builds the panel buttons and adds the brush to the
 * machine's items; the shown and hidden handlers do nothing.
 */
using SkiaSharp;
using System;

internal sealed class BitmapPreview : PanelBase
{
	private ColorBrush preview;

	public BitmapPreview(IPrintMachine machine, SKBitmap bitmap, string title)
		: base(machine, title, true, true, false)
	{
		// Each side is capped on its own, so aspect ratio can change: 2000x500 becomes 1000x500.
		int num = bitmap.Width;
		if (num > 1000)
		{
			num = 1000;
		}
		int num2 = bitmap.Height;
		if (num2 > 800)
		{
			num2 = 800;
		}
		preview = AppStartup.notifier.CreateBitmapBrush(num, num2, bitmap, null, null);
		preview.SetCompressed(true);
		BuildButtons(true);
		((IToolItem)machine).AddItems(new IPersistable[1] { preview });
	}

	protected override void HandleShown(object sender, EventArgs e)
	{
	}

	protected override void HandleHidden(object sender, EventArgs e)
	{
	}
}
