/*
 * A drawable label made of an optional bitmap followed by wrapped text. Draw puts the icon at the
 * rectangle's top-left and the text to its right, and MeasureSize computes the matching size once
 * into cachedSize.
 */
using System;
using SkiaSharp;

#region class IconLabel
internal sealed class IconLabel : DrawableBase
{
	private string _text;
	private SKBitmap _icon;

	public IconLabel(string text, SKBitmap icon = null)
	{
		SetText(text);
		SetIcon(icon);
	}

	public string GetText()
	{
		return this._text;
	}

	public void SetText(string text)
	{
		this._text = text;
	}

	public SKBitmap GetIcon()
	{
		return this._icon;
	}

	public void SetIcon(SKBitmap icon)
	{
		this._icon = icon;
	}

	public override void Draw(PreviewRenderer renderer, SKCanvas canvas, SKRect rect)
	{
		renderer.GetShowBorder();
		if (GetIcon() != null)
		{
			canvas.DrawBitmap(GetIcon(), new SKPoint(rect.Left, rect.Top), null);
			// rect is a struct copy, so shifting its left edge past the icon and the row spacing
			// affects only this call.
			rect.Left += GetIcon().Width + renderer.GetRowSpacing();
		}
		SKFont font = ThemeConfig.ResolveFont(GetText());
		using (SKPaint paint = new SKPaint())
		{
			paint.TextAlign = SKTextAlign.Left;
			paint.IsAntialias = true;
			BitmapHelpers.DrawWrappedText(canvas, font, GetText(), rect, renderer.GetSecondaryColor());
		}
	}

	public override SKSize MeasureSize(PreviewRenderer renderer)
	{
		// A cached non-empty size is returned as is, and SetText and SetIcon do not clear it.
		if (cachedSize != SKSize.Empty)
		{
			return cachedSize;
		}
		float iconWidth = 0f;
		if (GetIcon() != null)
		{
			iconWidth = renderer.GetRowSpacing() + GetIcon().Width;
		}
		renderer.GetShowBorder();
		using (SKPaint paint = new SKPaint(ThemeConfig.ResolveFont(GetText())))
		{
			cachedSize = BitmapHelpers.MeasureWrappedText(ThemeConfig.ResolveFont(GetText()), GetText(), renderer.GetContentWidth() - iconWidth);
		}
		if (GetIcon() != null)
		{
			cachedSize.Width += iconWidth;
			// With a 16x16 icon and a row spacing of 4, the text wraps within the content width
			// minus 20, the width grows by 20 and the height is at least 16.
			cachedSize.Height = Math.Max((float)GetIcon().Height, cachedSize.Height);
		}
		return cachedSize;
	}
}
#endregion class IconLabel
