using System;
using SkiaSharp;

internal sealed class ContentIconLabel:ContentItem {
	private string text;

	private SKBitmap icon;

	public ContentIconLabel(string text, SKBitmap icon = null) {
		SetText(text);
		SetIcon(icon);
	}

	public string GetText() {
		return text;
	}

	public void SetText(string value) {
		text = value;
	}

	public SKBitmap GetIcon() {
		return icon;
	}

	public void SetIcon(SKBitmap value) {
		icon = value;
	}

	public override void Draw(ContentPanel panel, SKCanvas canvas, SKRect bounds) {
		panel.IsVisible();
		if (GetIcon() != null) {
			canvas.DrawBitmap(GetIcon(), new SKPoint(bounds.Left, bounds.Top));
			// Text starts to the right of the icon plus spacing. SKRect is a struct, so the
			// caller's bounds stay unchanged.
			bounds.Left += GetIcon().Width + panel.GetSpacing();
		}
		SKFont font = ColorPalette.GetFont(GetText());
		using (SKPaint paint = new SKPaint()) {
			paint.TextAlign = SKTextAlign.Left;
			paint.IsAntialias = true;
			DrawingHelpers.DrawWrappedText(canvas, font, GetText(), bounds, panel.GetForeground(), SKTextAlign.Left);
		}
	}

	public override SKSize Measure(ContentPanel panel) {
		// The first measured size is reused. SetText and SetIcon do not clear it.
		if (cachedSize != SKSize.Empty) {
			return cachedSize;
		}
		float iconWidth = 0f;
		if (GetIcon() != null) {
			iconWidth = panel.GetSpacing() + GetIcon().Width;
		}
		panel.IsVisible();
		using (SKPaint paint = new SKPaint(ColorPalette.GetFont(GetText()))) {
			// The wrap width leaves out the icon column. For example, content width 200 with icon
			// 16 and spacing 4 leaves 180.
			cachedSize = DrawingHelpers.MeasureWrappedText(ColorPalette.GetFont(GetText()), GetText(), panel.GetContentWidth() - iconWidth);
		}
		if (GetIcon() != null) {
			cachedSize.Width += iconWidth;
			// The row is as tall as the taller of the icon and the wrapped text.
			cachedSize.Height = Math.Max(GetIcon().Height, cachedSize.Height);
		}
		return cachedSize;
	}
}
