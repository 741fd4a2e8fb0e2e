/*
 * A vertical slider that picks one layer index, or a lower and upper pair in range mode, out of
 * itemCount items. Mouse, wheel and key handlers all pass through SetLowerIndexClamped and
 * SetUpperIndexClamped, which keep the thumbs in range and apart and raise ValueChanged. The lower
 * index uses int.MinValue and the upper uses int.MaxValue as a "parked" value, which puts the
 * thumb in its own slot above or below the track. Handlers only set the dirty flags, and
 * DrawContent rebuilds the needed bitmaps before it draws the track, icons, thumbs and labels.
 */
using SkiaSharp;
using System;
using FKey = FCore.fservices.KeyService.FKey;

internal sealed class RangeSlider : LayoutItem {
	/// <summary>
	/// Number of selectable items; with the default 1000 valid indices run from 0 to 999.
	/// </summary>
	private int itemCount;

	/// <summary>
	/// Upper thumb index, or int.MaxValue when it is parked in the bottom slot.
	/// </summary>
	private int upperIndex;

	/// <summary>
	/// Lower thumb index, or int.MinValue when it is parked in the top slot.
	/// </summary>
	private int lowerIndex;

	public event EventHandler ValueChanged;

	public event EventHandler ThumbReleased;

	public event EventHandler Tapped;

	private bool rangeMode = false;

	private bool lowerHeld = false;

	private bool upperHeld = false;

	/// <summary>
	/// Index of the grabbed thumb at press time; drag offsets in OnMouseDown are added to it.
	/// </summary>
	private int dragStartIndex = -1;

	private ImageHolder lowerThumbImage;

	private ImageHolder upperThumbImage;

	private ImageHolder lowerLabelImage;

	private ImageHolder upperLabelImage;

	private ImageHolder trackImage;

	private ImageHolder stopIcon;

	private ImageHolder rotateIcon;

	private int labelWidth;

	private int labelHeight;


	public bool ShowOneBased = true;


	/// <summary>
	/// Dirty flags read by DrawContent; each makes it rebuild one group of images on the next draw.
	/// </summary>
	private bool labelsDirty;

	private bool thumbsDirty;

	private bool iconsDirty;

	private bool trackDirty;

	/// <summary>
	/// Set on every pointer move by OnMouseDown and used when the thumb bitmaps are rebuilt.
	/// </summary>
	private bool lowerThumbHovered;

	private bool upperThumbHovered;

	public RangeSlider(ModelView view, bool isRangeMode, Theme anchor)
		: base(view)
	{
		// Starts with 1000 items and both thumbs parked, so no selection is active; Process then
		// marks every image dirty for the first draw.
		SetAnchor(anchor);
		SetRangeMode(isRangeMode);
		
		SetItemCount(1000);
		SetLowerIndex(int.MinValue);
		SetUpperIndex(int.MaxValue);
		
		FillColor = ColorPalette.GetFocusColor();
		ResetLayout();
		Process();
		// The handler is removed again in End.
		MessageBus.GetInstance().Subscribe<LayersLoadedEvent>(OnLayersLoaded, default(Guid));
	}

	public int GetItemCount()
	{
		return itemCount;
	}

	public void SetItemCount(int count)
	{
		itemCount = count;
	}

	private int GetUpperIndex()
	{
		return upperIndex;
	}

	private void SetUpperIndex(int index)
	{
		upperIndex = index;
	}

	private int GetLowerIndex()
	{
		return lowerIndex;
	}

	private void SetLowerIndex(int index)
	{
		lowerIndex = index;
	}

	public bool IsRangeMode()
	{
		return rangeMode;
	}

	public void SetRangeMode(bool value)
	{
		rangeMode = value;
	}

	private int GetBottomMargin()
	{
		int margin = 0;
		// The extra 16 pixels cover the icon that DrawContent draws just below the slider while
		// the slicer is current.
		if (SceneState.GetSlicer() != null && !SceneState.GetSlicer().GetOutdated())
		{
			margin = 16;
		}
		return margin;
	}

	public override void Process()
	{
		labelsDirty = true;
		thumbsDirty = true;
		iconsDirty = true;
		trackDirty = true;
	}

	private void OnLayersLoaded(LayersLoadedEvent layersLoaded)
	{
		// The event may arrive off the UI thread, so the flag change and the publish are
		// marshalled onto it.
		SelectionHelper.InvokeOnUiThread(delegate
		{
			trackDirty = true;
			MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, false, false, false));
		});
	}

	public override void OnFocusLost()
	{
		ResetLayout();
	}

	public bool IsSelectionActive()
	{
		// A parked lower thumb, and outside range mode the upper one, count as "no selection".
		return GetLowerIndex() != int.MinValue || (IsRangeMode() && GetUpperIndex() != int.MaxValue);
	}

	private void ResetLayout()
	{
		// Example at scale 1: Width is 16, so each label is 80 by 48 pixels.
		Height = Host.ViewHeight() * 2 / 3;
		Width = 16f * GetScale();
		labelWidth = (int)(Width * 5f);
		labelHeight = (int)(Width * 3f);
		UpdateLayout();
		trackDirty = true;
	}

	public override void UpdateLayout()
	{
		base.UpdateLayout();
		// Moves the slider inward from its anchored edge by four value-font sizes.
		if (GetAnchor() == Theme.RightMid)
		{
			X -= 4f * GetValueFontSize();
		}
		else if (GetAnchor() == Theme.LeftMid)
		{
			X += 4f * GetValueFontSize();
		}
	}

	protected void OnValueChanged(EventArgs e)
	{
		if (ValueChanged != null)
		{
			ValueChanged(this, e);
		}
	}

	protected void OnThumbReleased(EventArgs e)
	{
		if (ThumbReleased != null)
		{
			ThumbReleased(this, e);
		}
	}

	/// <summary>
	/// Example with Y 0, Width 16, Height 300 and 1000 items: the track length is 252, index 999
	/// maps to y 268, and the parked upper thumb sits at 284. The parked lower thumb is at y 0.
	/// </summary>
	private Vector2 GetThumbPosition(int index)
	{
		if (index == int.MaxValue)
		{
			return new Vector2(X, Y + Height - Width);
		}
		if (index == int.MinValue)
		{
			return new Vector2(X, Y);
		}
		float x = X;
		// Item indices start one thumb below the top, leaving the top slot for the parked lower
		// thumb.
		float y = Y + Width + GetTrackLength() * (float)index / (float)(GetItemCount() - 1);
		Vector2 position = new Vector2(x, y);
		return position;
	}

	private bool IsOverThumb(int x, int y, bool upper)
	{
		Vector2 position = GetThumbPosition(upper ? GetUpperIndex() : GetLowerIndex());
		// Hit box is a Width by Width square at the thumb's top-left position.
		return (float)x <= position.X + Width && (float)x >= position.X && (float)y <= position.Y + Width && (float)y >= position.Y;
	}

	public override bool HitTest(int x, int y)
	{
		if ((float)x <= X + Width && x >= X)
		{
			// The hit area includes the icon margin under the slider.
			return y <= Y + Height + (float)GetBottomMargin() && y >= Y;
		}
		return false;
	}

	/// <summary>
	/// Treats delta as wheel units of 120 per step and moves only the lower thumb. For example, 240
	/// gives two StepLowerUp calls and 100 gives none, so it returns false. When checkHit is set, a
	/// held thumb blocks the scroll.
	/// </summary>
	public override bool OnDrag(int x, int y, int delta, bool checkHit = true)
	{
		if (checkHit && !HitTest(x, y))
		{
			return false;
		}
		if (checkHit && (lowerHeld || upperHeld))
		{
			return false;
		}
		int steps = delta / 120;
		if (steps == 0)
		{
			return false;
		}
		for (int i = 0; i < Math.Abs(steps); i++)
		{
			if (steps < 0)
			{
				StepLowerDown();
			}
			else
			{
				StepLowerUp();
			}
		}
		return true;
	}

	private float GetStepSize()
	{
		return GetTrackLength() / (float)(GetItemCount() - 1);
	}

	private float GetTrackLength()
	{
		// Three thumb heights are left out: the top slot, the bottom slot, and the height of the
		// last thumb.
		return Height - 3f * Width;
	}

	/// <summary>
	/// Up, PageUp and Home raise the index, which moves the thumb down the screen. In range mode
	/// Up, Down and the page keys move the upper thumb and Home and End move the lower one;
	/// otherwise all six move the lower thumb.
	/// </summary>
	public override bool OnKeyDown(FKey key)
	{
		int direction = 0;
		if (key == FKey.PageUp || key == FKey.Home || key == FKey.Up)
		{
			direction = 1;
		}
		else if (key == FKey.PageDown || key == FKey.End || key == FKey.Down)
		{
			direction = -1;
		}
		if (direction == 0)
		{
			return false;
		}
		if (!IsRangeMode())
		{
			if (direction < 0)
			{
				StepLowerDown();
			}
			else
			{
				StepLowerUp();
			}
		}
		else if (key == FKey.PageDown || key == FKey.PageUp || key == FKey.Down || key == FKey.Up)
		{
			if (direction < 0)
			{
				StepUpperDown();
			}
			else
			{
				StepUpperUp();
			}
		}
		else if (direction < 0)
		{
			StepLowerDown();
		}
		else
		{
			StepLowerUp();
		}
		return true;
	}

	/// <summary>
	/// Acts as the press handler: it stores the press point in Row and Column and grabs any thumb
	/// under it. If the point is over both thumbs, both held flags are set and dragStartIndex comes
	/// from the upper one.
	/// </summary>
	public override void OnMouseMove(int x, int y)
	{
		if (HitTest(x, y))
		{
			DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032574988) + y);
			Row = x;
			Column = y;
			// ThumbReleased is raised on every press inside the slider, before any thumb is
			// grabbed.
			OnThumbReleased(EventArgs.Empty);
			IsPressed = true;
			if (IsOverThumb(x, y, upper: false))
			{
				dragStartIndex = GetLowerIndex();
				MinSize = GetThumbPosition(GetLowerIndex()).Y;
				lowerHeld = true;
				thumbsDirty = true;
			}
			if (IsRangeMode() && IsOverThumb(x, y, upper: true))
			{
				dragStartIndex = GetUpperIndex();
				MinSize = GetThumbPosition(GetUpperIndex()).Y;
				upperHeld = true;
				thumbsDirty = true;
			}
		}
	}

	/// <summary>
	/// Re-clamps both thumbs to the new count without notifying, then raises a single ValueChanged.
	/// Labels are always redrawn, but the track is rebuilt only when the slicer is a LayerSource.
	/// </summary>
	public void ResizeRange(int count)
	{
		if (count != GetItemCount())
		{
			SetItemCount(count);
			SetUpperIndexClamped(GetUpperIndex(), notify: false);
			SetLowerIndexClamped(GetLowerIndex(), notify: false);
		}
		labelsDirty = true;
		if (SceneState.GetSlicer() is LayerSource)
		{
			trackDirty = true;
		}
		OnValueChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Negative input parks the thumb. In range mode it keeps the thumb at least GetMinGap below
	/// the upper one. For example, upper 100, gap 64 and a request of 50 gives 36, and a result
	/// below 0 parks the thumb instead. Finally the index is capped at count minus one.
	/// </summary>
	public void SetLowerIndexClamped(int index, bool notify)
	{
		if (index < 0)
		{
			index = int.MinValue;
		}
		if (IsRangeMode() && GetUpperIndex() != int.MaxValue && index != int.MinValue)
		{
			int minGap = GetMinGap();
			if (GetUpperIndex() - index < minGap)
			{
				index = GetUpperIndex() - minGap;
				if (index < 0)
				{
					index = int.MinValue;
				}
			}
		}
		// int.MinValue is below this cap, so a parked value passes through unchanged.
		if (index > GetItemCount() - 1)
		{
			index = GetItemCount() - 1;
		}
		SetLowerIndex(index);
		if (notify)
		{
			labelsDirty = true;
			OnValueChanged(EventArgs.Empty);
		}
	}

	/// <summary>
	/// Mirror of the lower clamp: input past the last item parks the thumb at int.MaxValue, the gap
	/// pushes it above the lower thumb, and negatives become 0.
	/// </summary>
	public void SetUpperIndexClamped(int index, bool notify)
	{
		if (index > GetItemCount() - 1)
		{
			index = int.MaxValue;
		}
		if (IsRangeMode() && GetLowerIndex() != int.MinValue && index != int.MaxValue)
		{
			int minGap = GetMinGap();
			if (index - GetLowerIndex() < minGap)
			{
				index = GetLowerIndex() + minGap;
				if (index > GetItemCount() - 1)
				{
					index = int.MaxValue;
				}
			}
		}
		if (index < 0)
		{
			index = 0;
		}
		SetUpperIndex(index);
		if (notify)
		{
			labelsDirty = true;
			OnValueChanged(EventArgs.Empty);
		}
	}

	private bool IsValidIndex(int index)
	{
		if (index >= 0)
		{
			return index < GetItemCount();
		}
		return false;
	}

	private int GetMinGap()
	{
		float thumbSize = Width;
		float stepSize = GetStepSize();
		// The gap is one index more than a thumb height in steps, so the thumbs end up more than a
		// thumb height apart. With a step of about 0.252 and Width 16, 16/0.252 truncates to 63
		// and the gap is 64.
		return (int)(thumbSize / stepSize) + 1;
	}

	private void StepLowerUp()
	{
		// Stepping up from the parked slot lands on index 0.
		if (GetLowerIndex() == int.MinValue)
		{
			SetLowerIndexClamped(0, notify: true);
		}
		else
		{
			SetLowerIndexClamped(GetLowerIndex() + 1, notify: true);
		}
	}

	private void StepLowerDown()
	{
		// Stepping down from 0 parks the lower thumb again.
		if (GetLowerIndex() <= 0)
		{
			SetLowerIndexClamped(int.MinValue, notify: true);
		}
		else
		{
			SetLowerIndexClamped(GetLowerIndex() - 1, notify: true);
		}
	}

	private void StepUpperDown()
	{
		// Leaving the bottom slot lands on the last item.
		if (GetUpperIndex() == int.MaxValue)
		{
			SetUpperIndexClamped(GetItemCount() - 1, notify: true);
		}
		else
		{
			SetUpperIndexClamped(GetUpperIndex() - 1, notify: true);
		}
	}

	private void StepUpperUp()
	{
		// Stepping past the last item parks the upper thumb.
		if (GetUpperIndex() >= GetItemCount() - 1)
		{
			SetUpperIndexClamped(int.MaxValue, notify: true);
		}
		else
		{
			SetUpperIndexClamped(GetUpperIndex() + 1, notify: true);
		}
	}

	/// <summary>
	/// Acts as the move handler: it updates the hover state and cursor, and while a thumb is held
	/// it drags it. Each drag is measured from the press y in Column, not from the last move.
	/// </summary>
	public override bool OnMouseDown(int x, int y)
	{
		bool result = false;
		bool hovered = HitTest(x, y);
		lowerThumbHovered = IsOverThumb(x, y, upper: false);
		upperThumbHovered = IsOverThumb(x, y, upper: true);
		if (hovered != IsHovered)
		{
			result = true;
			if (hovered)
			{
				Host.SetMode(CursorShape.Hand);
			}
			else
			{
				Host.SetMode(CursorShape.Default);
			}
			thumbsDirty = true;
		}
		IsHovered = hovered;
		if (IsPressed && (lowerHeld || (upperHeld && IsRangeMode())))
		{
			float thumbSize = Width;
			float offset = (float)y - Column;
			if (lowerHeld)
			{
				if (dragStartIndex == int.MinValue)
				{
					// A drag from the top slot must first cross the slot's height. For example, 20
					// pixels down gives offset 4, and 4/0.252 truncates to index 15.
					offset -= thumbSize;
					if (offset < 0f)
					{
						SetLowerIndexClamped(int.MinValue, notify: true);
					}
					else
					{
						// Truncation means a partial step does not move the thumb.
						SetLowerIndexClamped((int)(offset / GetStepSize()), notify: true);
					}
				}
				else
				{
					int newLower = dragStartIndex + (int)(offset / GetStepSize());
					if (newLower < 0)
					{
						SetLowerIndexClamped(int.MinValue, notify: true);
					}
					else
					{
						SetLowerIndexClamped(newLower, notify: true);
					}
				}
			}
			if (upperHeld)
			{
				if (dragStartIndex == int.MaxValue)
				{
					// A drag from the bottom slot stays parked until it has moved up more than one
					// thumb height; past that, the remaining offset counts back from the last
					// item.
					offset += thumbSize;
					if (offset > 0f)
					{
						SetUpperIndexClamped(int.MaxValue, notify: true);
					}
					else
					{
						SetUpperIndexClamped(GetItemCount() - 1 + (int)(offset / GetStepSize()), notify: true);
					}
				}
				else
				{
					int newUpper = dragStartIndex + (int)(offset / GetStepSize());
					if (newUpper > GetItemCount() - 1)
					{
						SetUpperIndexClamped(int.MaxValue, notify: true);
					}
					else
					{
						SetUpperIndexClamped(newUpper, notify: true);
					}
				}
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// A click that grabbed no thumb and lands between the two slot lines moves the lower thumb to
	/// that point. A click elsewhere raises Tapped only if both press and release points hit the
	/// slider and the slicer has layers and is current. Releasing always clears the held flags and
	/// IsPressed.
	/// </summary>
	public override bool OnMouseUp(int x, int y)
	{
		bool result = false;
		if (!lowerHeld && !upperHeld && IsPressed)
		{
			if (y > Y + Width && (float)y < Y + Height - Width)
			{
				// Converts y to an index measured from the top slot line; y at Width plus 50
				// pixels with a step of 0.252 gives index 198.
				int index = (int)(((float)y - Y - Width) / GetStepSize());
				SetLowerIndexClamped(index, notify: true);
				result = true;
			}
			else if (HitTest(x, y) && HitTest(Row, Column) && SceneState.GetSlicer().HasLayers() && !SceneState.GetSlicer().GetOutdated())
			{
				Tapped?.Invoke(this, new EventArgs());
				result = true;
			}
		}
		if (lowerHeld)
		{
			lowerHeld = false;
			thumbsDirty = true;
			result = true;
		}
		if (upperHeld)
		{
			upperHeld = false;
			thumbsDirty = true;
			result = true;
		}
		IsPressed = false;
		return result;
	}

	/// <summary>
	/// Returns true when either thumb is held.
	/// </summary>
	public bool IsUpperHeld()
	{
		if (!lowerHeld)
		{
			return upperHeld;
		}
		return true;
	}

	public int GetSelectedUpper()
	{
		return GetUpperIndex();
	}

	public int GetSelectedLower()
	{
		return GetLowerIndex();
	}

	public override void Begin()
	{
	}

	/// <summary>
	/// Images are rebuilt lazily from the dirty flags; labelsDirty and trackDirty are cleared
	/// inside their update methods.
	/// </summary>
	public override void DrawContent()
	{
		if (labelsDirty)
		{
			UpdateLabelImages();
		}
		if (iconsDirty)
		{
			UpdateThumbImages();
			iconsDirty = false;
		}
		if (trackDirty)
		{
			UpdateTrackImage();
		}
		if (thumbsDirty)
		{
			BuildThumbImage(upper: false, hovered: lowerThumbHovered);
			BuildThumbImage(upper: true, hovered: upperThumbHovered);
			thumbsDirty = false;
		}

		float thumbSize = Width;
		float trackWidth = 4f * GetScale();
		float trackX = X + Width / 2f - trackWidth / 2f;
		float trackY = Y + thumbSize / 2f;
		float trackDrawWidth = trackWidth;
		float trackHeight = Height - thumbSize;
		// The icon chosen by HasLayers is drawn just below the slider, inside the bottom margin
		// used by HitTest.
		if (SceneState.GetSlicer() != null && !SceneState.GetSlicer().GetOutdated())
		{
			float iconSize = GetTitleHeight();
			if (SceneState.GetSlicer().HasLayers())
			{
				DrawTexture(X + Width / 2f - iconSize / 2f, Y + Height, iconSize, iconSize, Spacing - 0.8f, SKColors.White, rotateIcon, false);
			}
			else
			{
				DrawTexture(X + Width / 2f - iconSize / 2f, Y + Height, iconSize, iconSize, Spacing - 0.8f, SKColors.White, stopIcon, false);
			}
		}

		SKColor trackColor = SKColors.DarkGray;
		if (IsSelectionActive())
		{
			// An active selection lightens the track colour by 35 per channel.
			trackColor = DrawingHelpers.OffsetChannels(FillColor, 35);
		}
		if (IsHovered)
		{
			// When hovered, a copy one pixel larger is drawn behind the track at a lower depth and
			// shows as an outline.
			DrawTexture(trackX - 0.5f, trackY - 0.5f, trackDrawWidth + 1f, trackHeight + 1f, Spacing - 0.9f, trackColor, trackImage, false);
		}
		DrawTexture(trackX, trackY, trackDrawWidth, trackHeight, Spacing - 0.8f, trackColor, trackImage, false);
		// These two lines mark the edges of the top and bottom parking slots.
		DrawLine(X, Y + Width, X + Width, Y + Width, Spacing, SKColors.Gray, 1f);
		DrawLine(X, Y + Height - Width, X + Width, Y + Height - Width, Spacing, SKColors.Gray, 1f);

		// Display lower and upper thumbs with their labels:
		Vector2 lowerPosition = GetThumbPosition(GetLowerIndex());
		DrawTexture(lowerPosition.X, lowerPosition.Y, Width, Width, Spacing + 0.9f, FillColor, lowerThumbImage, false);
		if (lowerHeld || IsSelectionActive())
		{
			if (GetLowerIndex() != int.MinValue)
			{
				// Labels sit to the left of their thumb and are centred on it vertically.
				float labelY = lowerPosition.Y + Width / 2f - (float)(labelHeight / 2);
				DrawTexture(lowerPosition.X - (float)labelWidth - Width / 2f, labelY, labelWidth, labelHeight, Spacing + 0.9f, FillColor, lowerLabelImage, false);
			}
		}
		// The upper thumb is drawn only in range mode or while it is held.
		if (IsRangeMode() || upperHeld)
		{
			Vector2 upperPosition = GetThumbPosition(GetUpperIndex());
			DrawTexture(upperPosition.X, upperPosition.Y, Width, thumbSize, Spacing + 0.9f, FillColor, upperThumbImage, false);
			if (upperHeld || IsSelectionActive())
			{
				if (GetUpperIndex() != int.MaxValue)
				{
					float labelY2 = upperPosition.Y + Width / 2f - (float)(labelHeight / 2);
					DrawTexture(upperPosition.X - (float)labelWidth - Width / 2f, labelY2, labelWidth, labelHeight, Spacing + 0.9f, FillColor, upperLabelImage, false);
				}
			}
		}
	}

	/// <summary>
	/// Makes a Width-square bitmap with a filled circle. Holding the thumb overrides the hover
	/// colour with dark orange, and hovering adds 20 per channel and makes the circle slightly
	/// larger. The previous image is suspended before it is replaced.
	/// </summary>
	public void BuildThumbImage(bool upper, bool hovered)
	{
		int size = (int)Width;
		int width = (int)Width;
		int height = size;
		SKBitmap sKBitmap = DrawingHelpers.CreateBlankBitmap(width, height);
		using (SKCanvas sKCanvas = new SKCanvas(sKBitmap))
		{
			SKColor sKColor = FillColor;
			if (hovered)
			{
				sKColor = DrawingHelpers.OffsetChannels(sKColor, 20);
			}
			if (lowerHeld && !upper)
			{
				sKColor = SKColors.DarkOrange;
			}
			if (upperHeld && upper)
			{
				sKColor = SKColors.DarkOrange;
			}
			using (SKPaint sKPaint = new SKPaint())
			{
				sKPaint.Style = SKPaintStyle.Fill;
				sKPaint.IsAntialias = true;
				sKPaint.FilterQuality = SKFilterQuality.High;
				sKPaint.Color = sKColor;
				if (hovered)
				{
					sKCanvas.DrawCircle(size / 2, height / 2, (float)(size - 2) / 2f, sKPaint);
				}
				else
				{
					sKCanvas.DrawCircle(size / 2, height / 2, (float)(size - 3) / 2f, sKPaint);
				}
			}
		}
		ImageHolder image = new ImageHolder(sKBitmap, EncodedStringTable.LookupString(-2032575034));
		if (upper)
		{
			if (upperThumbImage != null)
			{
				upperThumbImage.Suspend();
			}
			upperThumbImage = image;
		}
		else
		{
			if (lowerThumbImage != null)
			{
				lowerThumbImage.Suspend();
			}
			lowerThumbImage = image;
		}
	}

	/// <summary>
	/// Draws three centred rows on a rounded background: the index shown from 1 or 0 according to
	/// ShowOneBased, the layer's top value, and its thickness from ToMicrons. A parked thumb shows
	/// only the default first-row text with the other two rows empty.
	/// </summary>
	public SKBitmap RenderLabel(bool upper)
	{
		SKBitmap sKBitmap = DrawingHelpers.CreateBlankBitmap(labelWidth, labelHeight);
		using (SKCanvas sKCanvas = new SKCanvas(sKBitmap))
		{
			using (SKPaint sKPaint = new SKPaint())
			{
				sKPaint.Color = FillColor;
				sKPaint.Style = SKPaintStyle.Fill;
				sKPaint.IsAntialias = true;
				sKCanvas.DrawRoundRect(1f, 1f, sKBitmap.Width - 2, sKBitmap.Height - 2, GetLabelFontSize(), GetLabelFontSize(), sKPaint);
			}
			// Four pixels of the height are kept as padding, 2 above and 2 below the rows.
			float rowHeight = ((float)sKBitmap.Height - 4f) / 3f;
			SKColor color = ColorPalette.GetContrastTextColor(0.3f);
			SKFont font = ColorPalette.ResolveFont(EncodedStringTable.LookupString(-2032651073));
			// Scaled here and divided back after drawing, so the font object from ResolveFont ends
			// with its earlier size.
			font.Size *= GetScale();
			using (SKPaint sKPaint2 = new SKPaint(font))
			{
				sKPaint2.Color = color;
				sKPaint2.TextAlign = SKTextAlign.Center;
				SKRect bounds = default(SKRect);
				sKPaint2.MeasureText(EncodedStringTable.LookupString(-2032651073), ref bounds);
				float x = labelWidth / 2;
				string text = EncodedStringTable.LookupString(-2032450303);
				int offset = (ShowOneBased ? 1 : 0);
				if (upper && GetUpperIndex() != int.MaxValue)
				{
					int number = offset + GetUpperIndex();
					text = number.ToString();
				}
				else if (!upper && GetLowerIndex() != int.MinValue)
				{
					int number = offset + GetLowerIndex();
					text = number.ToString();
				}
				string text2 = string.Empty;
				string text3 = string.Empty;
				// IsValidIndex skips layer lookups for indices at or past itemCount.
				if (!upper && GetLowerIndex() != int.MinValue && IsValidIndex(GetLowerIndex()))
				{
					Segment2 segment = SceneState.GetSlicer().GetLayerAt(GetLowerIndex());
					if (segment != null)
					{
						float area = segment.GetTop();
						text2 = area.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032614195);
						int number = segment.ToMicrons();
						text3 = number.ToString() + EncodedStringTable.LookupString(-2032575021);
					}
				}
				if (upper && GetUpperIndex() != int.MaxValue && IsValidIndex(GetUpperIndex()))
				{
					Segment2 segment2 = SceneState.GetSlicer().GetLayerAt(GetUpperIndex());
					if (segment2 != null)
					{
						float area = segment2.GetTop();
						text2 = area.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032614195);
						int number = segment2.ToMicrons();
						text3 = number.ToString() + EncodedStringTable.LookupString(-2032575021);
					}
				}
				sKCanvas.DrawText(text, x, 2f + rowHeight / 2f - bounds.MidY, sKPaint2);
				sKCanvas.DrawText(text2, x, 2f + rowHeight + rowHeight / 2f - bounds.MidY, sKPaint2);
				sKCanvas.DrawText(text3, x, 2f + 2f * rowHeight + rowHeight / 2f - bounds.MidY, sKPaint2);
			}
			font.Size /= GetScale();
		}
		return sKBitmap;
	}

	public void UpdateTrackImage()
	{
		// With no slicer it returns early and trackDirty stays set, so the next draw tries again.
		if (SceneState.GetSlicer() == null)
		{
			return;
		}
		float thumbSize = Width;
		float trackWidth = 4f * GetScale();
		// The bitmap is at least 100 pixels tall even when the slider is shorter.
		float trackHeight = Math.Max(100f, Height - thumbSize);
		SKBitmap image = SceneState.GetSlicer().CreateThicknessBitmap((int)trackWidth, (int)trackHeight, SKColors.LightGray);
		if (trackImage != null)
		{
			trackImage.LoadBitmap(image);
		}
		else
		{
			trackImage = new ImageHolder(image, EncodedStringTable.LookupString(-2032575456));
		}
		trackDirty = false;
	}

	/// <summary>
	/// Loads the two icons drawn below the slider, at title height, and reuses the holders when
	/// they already exist.
	/// </summary>
	public void UpdateThumbImages()
	{
		if (rotateIcon != null)
		{
			SKBitmap image = IconCache.GetIcon(typeof(TriangleMarkerPainter), GetTitleHeight());
			rotateIcon.LoadBitmap(image);
		}
		else
		{
			SKBitmap image2 = IconCache.GetIcon(typeof(TriangleMarkerPainter), (int?)GetTitleHeight());
			rotateIcon = new ImageHolder(image2, EncodedStringTable.LookupString(-2032575439));
		}
		if (stopIcon != null)
		{
			stopIcon.LoadBitmap(IconCache.GetIcon(typeof(FigureRenderer), GetTitleHeight()));
			return;
		}
		SKBitmap image3 = IconCache.GetIcon(typeof(FigureRenderer), (int?)GetTitleHeight());
		stopIcon = new ImageHolder(image3, EncodedStringTable.LookupString(-2032575468));
	}

	/// <summary>
	/// Re-renders both label bitmaps into existing holders, or creates the holders on first use.
	/// </summary>
	public void UpdateLabelImages()
	{
		if (lowerLabelImage != null)
		{
			lowerLabelImage.LoadBitmap(RenderLabel(upper: false));
		}
		else
		{
			SKBitmap image = RenderLabel(upper: false);
			lowerLabelImage = new ImageHolder(image, EncodedStringTable.LookupString(-2032575361));
		}
		if (upperLabelImage != null)
		{
			upperLabelImage.LoadBitmap(RenderLabel(upper: true));
		}
		else
		{
			SKBitmap image2 = RenderLabel(upper: true);
			upperLabelImage = new ImageHolder(image2, EncodedStringTable.LookupString(-2032575420));
		}
		labelsDirty = false;
	}

	/// <summary>
	/// Suspends the thumb and label images and removes the subscription added in the constructor.
	/// </summary>
	public override void End()
	{
		if (lowerThumbImage != null)
		{
			lowerThumbImage.Suspend();
		}
		if (upperThumbImage != null)
		{
			upperThumbImage.Suspend();
		}
		if (lowerLabelImage != null)
		{
			lowerLabelImage.Suspend();
		}
		if (upperLabelImage != null)
		{
			upperLabelImage.Suspend();
		}
		MessageBus.GetInstance().Unsubscribe<LayersLoadedEvent>(OnLayersLoaded);
	}
}
