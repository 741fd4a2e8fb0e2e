/*
 * Shows an icon plus a text label as a layout item, with the icon as the primary image and the
 * label rendered into a secondary image. That image is drawn beside, below or above a point the
 * caller gives. The icon comes from IconCache at title height, and a grayscale copy is shown while
 * IsVisible is false. Constructors cover a plain callback, a single IProjectItem whose events
 * update icon and flags, and groups whose children are built from items or passed in ready-made.
 * Every pointer and key handler declines input, so activation comes only from the Activated event.
 */
using SkiaSharp;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Numerics;

internal sealed class TextLabelView : LayoutItem
{
	private ImageHolder primaryImage;
	private ImageHolder secondaryImage;
	public bool isExpanded;
	public bool isSelectable;
	public string labelText;
	public bool isChecked;
	public EventHandler Activated;
	public Type iconType;
	private SKBitmap bitmap;
	private SKBitmap grayBitmap;
	private bool refreshPending;
	public ZalvaRa.ButtonBar host;

	public TextLabelView(Type type, string label, ModelView view, Action callback) : base(view)
	{
		children = new List<TextLabelView>();
		labelDirty = true;
		TextLabelView.ActionHandler handler = new TextLabelView.ActionHandler();
		handler.callback = callback;
		iconType = type;
		labelText = label;
		labelDirty = true;
		isSelectable = true;
		isExpanded = true;
		isChecked = false;
		Activated += new EventHandler(handler.InvokeCallback);
		RebuildBitmaps();
	}

	public TextLabelView(IProjectItem item, ModelView view) : base(view)
	{
		children = new List<TextLabelView>();
		labelDirty = true;
		TextLabelView.EventForwarder forwarder = new TextLabelView.EventForwarder();
		forwarder.source = item;
		forwarder.owner = this;
		iconType = forwarder.source.GetItemType();
		labelText = forwarder.source.GetTag();
		if (forwarder.source.GetKey() != FCore.fservices.KeyService.FKey.None)
		{
			// When the item has a key, the key text is appended between two looked-up strings.
			labelText += EncodedStringTable.LookupString(-2032513250) + KeyExtensions.ToKeyString(forwarder.source.GetKey()) + EncodedStringTable.LookupString(-2032509569);
		}
		labelDirty = true;
		isSelectable = forwarder.source.IsExpanded();
		// The flags are read once, as shown: isSelectable from IsExpanded, isExpanded from
		// IsHidden, isChecked from IsReadOnly. Later changes arrive through the events registered
		// below.
		isExpanded = forwarder.source.IsHidden();
		isChecked = forwarder.source.IsReadOnly();
		Activated += new EventHandler(forwarder.OnSourceActivated);
		ElementEvents events = new ElementEvents();
		events.ValueTypeChanged = new Action(forwarder.ReloadValueType);
		events.CheckedChanged = new Action<bool>(forwarder.SetChecked);
		events.ExpandedChanged = new Action<bool>(forwarder.SetExpanded);
		events.SelectableChanged = new Action<bool>(forwarder.SetSelectable);
		// Registering the events on the item gives it a reference to the forwarder, and through
		// the forwarder to this view.
		forwarder.source.GetChildren().Add(events);
		RebuildBitmaps();
	}

	private List<TextLabelView> children;
	private bool labelDirty;

	public TextLabelView(Type type, string label, ModelView view, List<IProjectItem> items) : base(view)
	{
		iconType = type;
		labelText = label;
		isExpanded = true;
		isSelectable = true;
		SetChildren(new List<TextLabelView>());
		labelDirty = true;
		// When visible, activation toggles a pending refresh. The first activation closes the
		// host's pending menus and sets the flag, and the next clears it. Unlike OnGroupActivated,
		// host is used here without a null check, so it must be set before activation.
		Activated += new EventHandler((object sender, EventArgs e) => {
			if (!IsVisible)
			{
				return;
			}
			if (IsRefreshPending())
			{
				ClearRefreshPending();
				return;
			}
			host.ClosePendingMenus();
			MarkRefreshPending();
			return;
		});
		using (List<IProjectItem>.Enumerator enumerator = items.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TextLabelView.ItemBinding binding = new TextLabelView.ItemBinding();
				binding.owner = this;
				binding.item = enumerator.Current;
				TextLabelView child = new TextLabelView(binding.item, view);
				GetChildren().Add(child);
				ElementEvents events = new ElementEvents();
				// When any item reports true, the group takes that item's icon type, so the icon
				// follows the last item to report true.
				events.CheckedChanged = new Action<bool>(binding.OnItemChanged);
				binding.item.GetChildren().Add(events);
			}
		}
		RebuildBitmaps();
	}

	public TextLabelView(Type type, string label, List<TextLabelView> items, ModelView view) : base(view)
	{
		iconType = type;
		labelText = label;
		isExpanded = true;
		isSelectable = true;
		SetChildren(new List<TextLabelView>());
		labelDirty = true;
		// Same toggle as the items constructor, but a null host is tolerated.
		Activated += new EventHandler(OnGroupActivated);
		GetChildren().AddRange(items);
		RebuildBitmaps();
	}

	public ImageHolder GetPrimaryImage()
	{
		return primaryImage;
	}

	public void SetPrimaryImage(ImageHolder image)
	{
		primaryImage = image;
	}

	public ImageHolder GetSecondaryImage()
	{
		return secondaryImage;
	}

	public void SetSecondaryImage(ImageHolder image)
	{
		secondaryImage = image;
	}

	public SKBitmap GetBitmap()
	{
		if (IsVisible)
		{
			return bitmap;
		}
		return grayBitmap;
	}

	public List<TextLabelView> GetChildren()
	{
		return children;
	}

	public void SetChildren(List<TextLabelView> list)
	{
		children = list;
	}

	public bool IsRefreshPending()
	{
		return refreshPending;
	}

	public void SetRefreshPending(bool pending)
	{
		refreshPending = pending;
	}

	public void RebuildBitmaps()
	{
		// The icon size follows the title height, so a change in title height takes effect only
		// when this runs again.
		int size = GetTitleHeight();
		bitmap = IconCache.GetIcon(iconType, new int?(size));
		grayBitmap = DrawingHelpers.ToGrayscale(bitmap);
		// After Process, the label is marked dirty so the next Draw call re-renders it.
		Process();
		labelDirty = true;
	}

	public void SetLabelText(string label)
	{
		labelDirty = true;
		labelText = label;
	}

	public void SetLayout(float x, float y, float width, float height, float spacing, SKColor borderColor)
	{
		X = x;
		Y = y;
		Width = width;
		Height = height;
		Spacing = spacing;
		BorderColor = borderColor;
	}

	public override void Begin()
	{
		if (GetPrimaryImage() == null)
		{
			// Created lazily once, named with a looked-up prefix plus GetLabel. Later calls only
			// swap the bitmap, picking the color or gray icon as IsVisible decides.
			SetPrimaryImage(new ImageHolder(EncodedStringTable.LookupString(-2032574803) + GetLabel()));
		}
		GetPrimaryImage().SetBitmap(GetBitmap());
		IsDirty = false;
	}

	public override void Draw()
	{
		if (IsDirty)
		{
			Begin();
		}
		if (GetPrimaryImage() == null)
		{
			return;
		}
		DrawTexture(X, Y, Width, Height, Spacing, FillColor, GetPrimaryImage(), false);
	}

	public void DrawBeside(float x, float y)
	{
		if (!IsVisible)
		{
			return;
		}
		if (labelDirty)
		{
			RenderLabel();
		}
		labelDirty = false;
		if (GetSecondaryImage() == null)
		{
			return;
		}
		// Centers the label vertically on y with its left edge at x. For example, height 30 at
		// y=100 gives top 85.
		float top = y - GetSecondaryImage().GetHeight() / 2;
		DrawTexture(x, top, GetSecondaryImage().GetWidth(), GetSecondaryImage().GetHeight(), Spacing, SKColors.White, GetSecondaryImage(), false);
	}

	public void DrawBelow(float x, float y)
	{
		if (!IsVisible)
		{
			return;
		}
		if (labelDirty)
		{
			RenderLabel();
		}
		labelDirty = false;
		if (GetSecondaryImage() == null)
		{
			return;
		}
		float left = x - GetSecondaryImage().GetWidth() / 2;
		// Centers the label on x, then clamps it to a margin of GetValueFontSize from both view
		// edges. For example, width 800, margin 12, label 100 and x=20 give -30, raised to 12. Min
		// runs last, so a label wider than 776 keeps the right margin and can cross the left one.
		left = Math.Max(GetValueFontSize(), left);
		left = Math.Min(Host.ViewWidth() - GetValueFontSize() - GetSecondaryImage().GetWidth(), left);
		DrawTexture(left, y, GetSecondaryImage().GetWidth(), GetSecondaryImage().GetHeight(), Spacing, SKColors.White, GetSecondaryImage(), false);
	}

	public void DrawAbove(float x, float y)
	{
		if (!IsVisible)
		{
			return;
		}
		if (labelDirty)
		{
			RenderLabel();
		}
		labelDirty = false;
		if (GetSecondaryImage() == null)
		{
			return;
		}
		float left = x - GetSecondaryImage().GetWidth() / 2;
		left = Math.Max(GetValueFontSize(), left);
		left = Math.Min(Host.ViewWidth() - GetValueFontSize() - GetSecondaryImage().GetWidth(), left);
		// Uses the same horizontal clamp as DrawBelow, but places the label's bottom edge at y.
		DrawTexture(left, y - GetSecondaryImage().GetHeight(), GetSecondaryImage().GetWidth(), GetSecondaryImage().GetHeight(), Spacing, SKColors.White, GetSecondaryImage(), false);
	}

	public override void End()
	{
		GetPrimaryImage()?.End();
		GetSecondaryImage()?.End();
		// Only the grayscale copy is disposed here; the color bitmap comes from IconCache and is
		// left alone.
		grayBitmap?.Dispose();
	}

	private void RenderLabel()
	{
		// With no text, the previous secondary image, if any, stays in place.
		if (labelText == null)
		{
			return;
		}
		float scale = GetScale();
		SKFont font = ColorPalette.GetFontFor(labelText);
		// The font object is scaled in place and divided back at the end. For example, size 12 at
		// scale 2 draws at 24 and returns to 12.
		font.Size *= scale;
		// The width is the measured text width plus one title font size of padding, and the height
		// is one title font size.
		SKBitmap label = DrawingHelpers.CreateBlankBitmap(DrawingHelpers.MeasureTextBounds(font, labelText).Width + GetTitleFontSize(), GetTitleFontSize());
		try
		{
			SKCanvas canvas = new SKCanvas(label);
			try
			{
				DrawingHelpers.DrawPaddedLabel(canvas, labelText, label.Width / 2, label.Height / 2, GetLabelFontSize(), font, ColorPalette.GetShadowColor(0.3f), ColorPalette.GetTextColor(), 8f * GetScale());
			}
			finally
			{
				canvas.Dispose();
			}
			// The label bitmap is disposed right after the ImageHolder is built from it, in the
			// finally block below.
			SetSecondaryImage(new ImageHolder(label, EncodedStringTable.LookupString(-2032574791) + GetLabel()));
		}
		finally
		{
			if (label != null)
			{
				label.Dispose();
			}
		}
		font.Size /= scale;
	}

	public void MarkRefreshPending()
	{
		SetRefreshPending(true);
	}

	public void ClearRefreshPending()
	{
		SetRefreshPending(false);
	}

	public override bool HitTest(int x, int y)
	{
		// This and the handlers below all decline input, so the item never takes a click, drag or
		// key.
		return false;
	}

	public override bool OnMouseDown(int x, int y)
	{
		return false;
	}

	public override bool OnDrag(int x, int y, int button, bool moved = true)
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

	public override bool OnKeyDown(FCore.fservices.KeyService.FKey key)
	{
		return false;
	}

	public override void OnFocusLost()
	{
	}

	private void OnGroupActivated(object sender, EventArgs e)
	{
		if (!IsVisible)
		{
			return;
		}
		if (IsRefreshPending())
		{
			ClearRefreshPending();
			return;
		}
		host?.ClosePendingMenus();
		MarkRefreshPending();
	}

	private sealed class ItemBinding
	{
		public IProjectItem item;
		public TextLabelView owner;

		internal void OnItemChanged(bool changed)
		{
			// Only a true value triggers a change: the group's icon type is replaced and its
			// bitmaps are rebuilt.
			if (changed)
			{
				owner.iconType = item.GetItemType();
				owner.RebuildBitmaps();
			}
		}
	}

	private sealed class ActionHandler
	{
		public Action callback;

		internal void InvokeCallback(object sender, EventArgs e)
		{
			// Invoked with no null check, so the callback given to the constructor must be
			// non-null.
			callback.Invoke();
		}
	}

	private sealed class EventForwarder
	{
		public IProjectItem source;
		public TextLabelView owner;

		internal void OnSourceActivated(object sender, EventArgs e)
		{
			// Activation is passed on to the bound item together with the event arguments.
			source.Refresh(e);
		}

		internal void ReloadValueType()
		{
			owner.iconType = source.GetItemType();
			owner.RebuildBitmaps();
		}

		internal void SetChecked(bool value)
		{
			owner.isChecked = value;
			// Only a checked change asks the host to reprocess; the expanded and selectable
			// changes below just set the fields.
			owner.host?.Process();
		}

		internal void SetExpanded(bool value)
		{
			owner.isExpanded = value;
		}

		internal void SetSelectable(bool value)
		{
			owner.isSelectable = value;
		}
	}
}
