/*
 * A narrow clickable tab that paints a rounded bar with a triangle into a cached bitmap and flips
 * the triangle's direction each time it is clicked, calling the handler passed to the constructor.
 * Draw rebuilds the bitmap through Begin whenever IsDirty is set, and OnMouseUp sets IsDirty after
 * toggling _expanded. OnMouseDown tracks entering and leaving the bounds, tinting the bar and
 * switching the cursor. OnMouseMove records the last pointer position, which OnMouseUp checks as
 * well. End releases the cached image.
 */
using System;
using SkiaSharp;
using FCore.fservices.KeyService;

internal sealed class ArrowToggle : LayoutItem
{
	private ImageHolder _btnAddState;

	private EventHandler _OnBlowerClick;

	/// <summary>
	/// Flipped on each accepted click; together with the anchor it picks which triangle RenderArrow
	/// draws.
	/// </summary>
	private Boolean _expanded = true;

	public ArrowToggle(EventHandler e, ModelView view, SkiaSharp.SKColor color, SkiaSharp.SKColor color2, Theme anchor) : base(view)
	{
		SetAnchor(anchor);
		BorderColor = color;
		FillColor = color2;
		_OnBlowerClick = e;
		SetValueFontSize(0f);
		RecalculateSize();
		Process();
	}
	public void RecalculateSize()
	{
		if (Host == null)
			return;
		// The base size is 15 by 40 times the scale, so a scale of 2 gives 30 by 80; with no Host
		// the size is left unchanged.
		Width = 15f * GetScale();
		Height = 40f * GetScale();
		UpdateLayout();
	}
	public override void Begin()
	{
		SkiaSharp.SKBitmap btmSel = RenderArrow();
		// The old holder is disposed before it is replaced, so repeated rebuilds do not keep
		// earlier images alive.
		if (_btnAddState != null)
			_btnAddState.Dispose();
		_btnAddState = new ImageHolder(btmSel, "ButtonName blower");
		IsDirty = false;
	}
	public override void Draw()
	{
		if (IsDirty)
			Begin();
		DrawTexture(X, Y, Width, Height, Spacing + 0.9f, FillColor, _btnAddState, true);
	}

	public SkiaSharp.SKBitmap RenderArrow()
	{
		SkiaSharp.SKBitmap bm = DrawingHelpers.CreateBlankBitmap(Width, Height);
		float scf = GetScale();
		using (SkiaSharp.SKCanvas gX = new SkiaSharp.SKCanvas(bm))
		{
			using (SkiaSharp.SKPaint pbrush2 = new SkiaSharp.SKPaint())
			{
				pbrush2.Color = BorderColor;
				pbrush2.Style = SkiaSharp.SKPaintStyle.Fill;
				pbrush2.IsAntialias = true;
				// The bar is twice the bitmap width, so one side runs off the bitmap and only the
				// other side's rounded corners show: at x 1 the left corners are visible, at minus
				// the width the right ones are. The corner radius is the label font size.
				if (GetAnchor() == Theme.RightMid)
					gX.DrawRoundRect(1, 1, bm.Width * 2, bm.Height - 2, GetLabelFontSize(), GetLabelFontSize(), pbrush2);
				else
					gX.DrawRoundRect(-bm.Width, 1, bm.Width * 2, bm.Height - 2, GetLabelFontSize(), GetLabelFontSize(), pbrush2);
			}
			// draw arrow
			using (SkiaSharp.SKPaint pbrush2 = new SkiaSharp.SKPaint())
			{
				pbrush2.Color = FillColor;
				pbrush2.Style = SkiaSharp.SKPaintStyle.Fill;
				pbrush2.IsAntialias = true;


				// With width 15 and height 40, d is 5 and a3 is 10, so the tips sit at y 15, 20
				// and 25; points has its apex at a3 and points right, and points2 points left.
				float d = Width / 3f;
				float a3 = d * 2;
				float h = Height / 2 - d;
				float h2 = Height / 2;
				float h3 = Height / 2 + d;

				SkiaSharp.SKPoint[] points, points2;
				points = new SkiaSharp.SKPoint[]
				{
					new SkiaSharp.SKPoint(d, h),
					new SkiaSharp.SKPoint(a3, h2),
					new SkiaSharp.SKPoint(d, h3)
				};
				points2 = new SkiaSharp.SKPoint[]
				{
					new SkiaSharp.SKPoint(a3, h),
					new SkiaSharp.SKPoint(d, h2),
					new SkiaSharp.SKPoint(a3, h3)
				};

				SkiaSharp.SKPath skPath = new SkiaSharp.SKPath();
				skPath.AddPoly(points, true);
				SkiaSharp.SKPath skPath2 = new SkiaSharp.SKPath();
				skPath2.AddPoly(points2, true);
				// Which triangle matches which state is mirrored between RightMid and the other
				// anchors.
				if (GetAnchor() == Theme.RightMid)
				{
					if (_expanded)
					{
						gX.DrawPath(skPath, pbrush2);
					}
					else
					{
						gX.DrawPath(skPath2, pbrush2);
					}
				}
				else
				{
					if (_expanded)
					{
						gX.DrawPath(skPath2, pbrush2);
					}
					else
					{
						gX.DrawPath(skPath, pbrush2);
					}
				}
			}
		}
		return bm;
	}
	public override void End()
	{
		if (_btnAddState == null)
			return;
		_btnAddState.Dispose();
	}
	public override Boolean HitTest(int x, int y)
	{
		if (	x <= X + Width 
			&&	x >= X
			&&	y <= Y + Height 
			&&  y >= Y)
			return true;

		return false;
	}
	public override Boolean OnMouseDown(int x, int y)
	{
		Boolean redraw = false;
		Boolean isIn = HitTest(x, y);
		// The code acts only when the inside or outside state changes, adding 15 to the channels
		// on entering and subtracting 15 on leaving, so repeated calls with the same state do not
		// drift the color.
		if (IsHovered != isIn)
		{
			IsHovered = isIn;
			redraw = true;
			BorderColor = DrawingHelpers.OffsetChannels(BorderColor, IsHovered == true ? 15 : -15);
			Process();
			Host.SetMode(IsHovered == true ? CursorShape.Hand : CursorShape.Arrow);
		}
		return redraw;
	}
	// No drag &drop for this control
	public override Boolean OnDrag(int x, int y, int button, Boolean down = true)
	{
		return false;
	}
	public override void OnMouseMove(int x, int y)
	{

		// The last pointer position is kept in Row and Column for OnMouseUp to test.
		Row = x;
		Column = y;
	}
	public override Boolean OnMouseUp(int x, int y)
	{
		Boolean reDraw = false;

		// A click counts only when both the release point and the last move point lie inside the
		// bounds.
		if (HitTest(x, y) && HitTest(Row, Column))
		{
			_expanded = !_expanded;
			IsDirty = true;
			// IsDirty is already set, so the next Draw repaints with the new arrow.
			_OnBlowerClick?.Invoke(this, new EventArgs());
			reDraw = true;
		}
		return reDraw;
	}
	public override Boolean OnKeyDown(FKey e)
	{
		return false;
	}
	public override void OnFocusLost()
	{
		RecalculateSize();
		Process();
	}
}
