/*
 * A layout item that shows text on a rounded rectangle rendered to a bitmap and drawn as a
 * texture. Constructors set the anchor, text and colors, then size the item from the host view and
 * call Process. Draw rebuilds the bitmap through Begin whenever IsDirty is set; Begin releases the
 * previous image, renders the text and clears the flag. Mouse input only tracks hover, and drag,
 * key and mouse-up events are ignored.
 */
using FCore.fservices.KeyService;
using SkiaSharp;
using System;

internal sealed partial class TextLabel3 : LayoutItem
{
	private ImageHolder image;

	public string Text;
	public float Scale;

	public TextLabel3(string text, ModelView view, SKColor borderColor, SKColor fillColor, Theme theme)
		: base(view)
	{
		SetAnchor(theme);
		Text = text;
		BorderColor = borderColor;
		FillColor = fillColor;
		UpdateSize();
		Process();
	}

	public TextLabel3(string text, ModelView view, MessageButtons buttons, Theme theme)
		: base(view)
	{
		SetAnchor(theme);
		Text = text;
		BorderColor = ColorPalette.GetButtonColor(buttons);
		FillColor = SKColors.White;
		UpdateSize();
		Process();
	}

	private void UpdateSize()
	{
		if (!(Host == null))
		{
			// Width is the larger of a third of the view width and 400 scaled units, so a
			// 1500-wide view at scale 1 gives 500; nothing changes while Host is null.
			Width = (float)Math.Round(Math.Max(Host.ViewWidth() / 3f, 400f * GetScale()), 0);
			Height = (float)(GetScale() * Math.Round(24.0, 0));
			UpdateLayout();
		}
	}

	public override void Begin()
	{
		image?.End();
		SKBitmap sKBitmap = RenderText();
		string a = EncodedStringTable.LookupString(-2032575221);
		Theme theme = GetAnchor();
		image = new ImageHolder(sKBitmap, a + theme.ToString());
		IsDirty = false;
	}

	public override void Draw()
	{
		if (IsDirty)
		{
			Begin();
		}
		DrawTexture(X, Y, Width, Height, Spacing + 0.8f, FillColor, image, true);
	}

	public SKBitmap RenderText()
	{
		float num = GetScale();
		SKFont fontType = ColorPalette.GetFont(Text);
		// The font from GetFont is scaled here and divided back before returning, so it ends at
		// its prior size.
		fontType.Size *= num;
		SKColor tileTextColor = FillColor;
		SKRect bounds = default(SKRect);
		using (SKPaint sKPaint = new SKPaint(fontType))
		{
			sKPaint.Color = tileTextColor;
			sKPaint.MeasureText(Text, ref bounds);
			// The bitmap width replaces the Width from UpdateSize: measured text plus 40, rounded
			// up to even, so 123.6 gives 164.
			int num2 = (int)bounds.Width + 40;
			if (num2 % 2 != 0)
			{
				num2++;
			}
			Width = num2;
		}
		UpdateLayout();
		SKBitmap sKBitmap = DrawingHelpers.CreateBlankBitmap(Width, Height);
		using SKCanvas canvas = new SKCanvas(sKBitmap);
		using (SKPaint sKPaint2 = new SKPaint())
		{
			sKPaint2.Color = BorderColor;
			sKPaint2.Style = SKPaintStyle.Fill;
			sKPaint2.IsAntialias = true;
			// BorderColor fills the whole rounded rectangle with the label font size as corner
			// radius; FillColor is used for the text.
			canvas.DrawRoundRect(0f, 0f, sKBitmap.Width, sKBitmap.Height, GetLabelFontSize(), GetLabelFontSize(), sKPaint2);
		}
		using SKPaint sKPaint3 = new SKPaint(fontType);
		sKPaint3.Color = tileTextColor;
		sKPaint3.Style = SKPaintStyle.Fill;
		sKPaint3.TextAlign = SKTextAlign.Center;
		sKPaint3.SubpixelText = true;
		sKPaint3.IsAntialias = true;
		// Subtracting the measured bounds' MidY centers the glyphs vertically rather than their
		// baseline.
		canvas.DrawText(Text, (float)Width / 2f, Height / 2f - bounds.MidY, sKPaint3);
		fontType.Size /= num;
		return sKBitmap;
	}

	public override void End()
	{
		if (image != null)
		{
			image.End();
		}
	}

	public override bool HitTest(int x, int y)
	{
		float num = x;
		// Points on the edges count as inside.
		if (num <= X + Width && x >= X)
		{
			return y <= Y + Height && y >= Y;
		}
		return false;
	}

	public override bool OnMouseDown(int x, int y)
	{
		bool result = false;
		bool flag = HitTest(x, y);

		// Returns true only when the hover state changes.
		if (flag != IsHovered)
		{
			IsHovered = flag;
			result = true;
		}
		return result;
	}

	public override bool OnDrag(int x, int y, int delta, bool notify = true)
	{
		return false;
	}

	public override void OnMouseMove(int x, int y)
	{
	}

	public override bool OnMouseUp(int x, int y)
	{
		return false;
	}

	public override bool OnKeyDown(FKey key)
	{
		return false;
	}

	public override void OnFocusLost()
	{
		UpdateSize();
		Process();
	}
}
