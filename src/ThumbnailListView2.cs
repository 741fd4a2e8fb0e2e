/*
 * Shows typed data items as rows of an owner-drawn WinForms ListView in details view, each row a
 * ListEntry holding data, thumbnail, caption and badge texts. Column 0 paints the thumbnail,
 * column 1 the caption, and each later column one stack of rounded badges. Double-click raises
 * ItemActivated with the row's data as sender, and SelectedData casts selected rows back to T. The
 * remaining properties expose control members such as name, size, location, visibility and Tag
 * under IPropertyBag names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

public sealed class ThumbnailListView2<T> : ListView, CommandListView<T>, IPropertyBag
{
	private ImageList imageList;

	public int ThumbnailSize = 60;

	private int thumbnailPadding = 5;

	private bool showThumbnailBorder;

	private string tag;

	private int index;

	private int rank;

	/// <summary>
	/// Example: rowHeight 60 keeps padding 5 and gives ThumbnailSize 60 - 2*5 = 50; rowHeight 16
	/// drops padding to 0, so ThumbnailSize is 16.
	/// </summary>
	public ThumbnailListView2(int rowHeight)
	{
		Guid guid = Guid.NewGuid();
		// Label is the control's Name, so each instance gets a unique GUID name.
		Label = guid.ToString();
		Index = 1;
		base.FullRowSelect = true;
		AutoSize = true;
		SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		Dock = DockStyle.Fill;
		base.ShowItemToolTips = false;
		base.OwnerDraw = true;
		base.MultiSelect = true;
		base.View = View.Details;
		NativeWindowStyle.SetFlagsPreset(this);
		if (rowHeight == 16)
		{
			thumbnailPadding = 0;
		}
		imageList = new ImageList();
		ThumbnailSize = rowHeight - 2 * thumbnailPadding;
		// Details view sizes rows from SmallImageList, so a 1-pixel-wide image size with height
		// rowHeight sets the row height; this class adds no images to it.
		imageList.ImageSize = new Size(1, rowHeight);
		base.SmallImageList = imageList;
	}

	public event EventHandler ItemActivated;

	public bool ShowThumbnailBorder
	{
		get
		{
			return showThumbnailBorder;
		}
		set
		{
			showThumbnailBorder = value;
		}
	}

	/// <summary>
	/// Width -2 makes the last column stretch to the remaining width after each resize.
	/// </summary>
	protected override void OnResize(EventArgs e)
	{
		if (base.Columns.Count > 0)
		{
			base.Columns[base.Columns.Count - 1].Width = -2;
		}
		base.OnResize(e);
	}

	public void AddColumn(int width, string text, bool fill = false)
	{
		base.View = View.Details;
		if (fill)
		{
			width = -2;
		}
		base.Columns.Add(text, width);
	}

	public void SelectItem(int itemIndex)
	{
		base.Items[itemIndex].Selected = true;
	}

	public bool AllowMultiSelect
	{
		get
		{
			return base.MultiSelect;
		}
		set
		{
			base.MultiSelect = value;
		}
	}

	public void ClearItems()
	{
		base.Items.Clear();
	}

	protected override void OnMouseDoubleClick(MouseEventArgs e)
	{
		ListViewHitTestInfo listViewHitTestInfo = HitTest(e.X, e.Y);
		if (listViewHitTestInfo.Item != null)
		{
			// Every row is assumed to be a ListEntry; any other item type fails this cast.
			ListEntry entry = (ListEntry)listViewHitTestInfo.Item;
			// The sender is the row's data object, not this control.
			ItemActivated?.Invoke(entry.GetData(), EventArgs.Empty);
		}
		base.OnMouseDoubleClick(e);
	}

	public event EventHandler SelectionChanged
	{
		add
		{
			base.SelectedIndexChanged += value;
		}
		remove
		{
			base.SelectedIndexChanged -= value;
		}
	}

	public event EventHandler VisibilityChanged
	{
		add
		{
			base.VisibleChanged += value;
		}
		remove
		{
			base.VisibleChanged -= value;
		}
	}

	public void AddItem(T data, SKBitmap thumbnail, string caption, params string[] badges)
	{
		// At least one column must exist before the first AddItem, since the last column is
		// indexed here.
		if (base.Items.Count == 0)
		{
			base.Columns[base.Columns.Count - 1].Width = -2;
		}
		// Badges are read later by column index minus 2, so one badge text is expected for each
		// column after the caption.
		ListEntry value = new ListEntry(data, BitmapConverter.ToDrawingImage(thumbnail), caption, badges.ToArray());
		base.Items.Add(value);
	}

	public List<T> SelectedData()
	{
		List<T> list = new List<T>();
		foreach (ListViewItem selectedItem in base.SelectedItems)
		{
			ListEntry entry = (ListEntry)selectedItem;
			list.Add((T)entry.GetData());
		}
		return list;
	}

	protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
	{
		base.OnDrawColumnHeader(e);
		// Left is the StringFormat default, so only Center and Right need mapping.
		StringFormat stringFormat = new StringFormat();
		try
		{
			switch (e.Header.TextAlign)
			{
			case HorizontalAlignment.Center:
				stringFormat.Alignment = StringAlignment.Center;
				break;
			case HorizontalAlignment.Right:
				stringFormat.Alignment = StringAlignment.Far;
				break;
			}
			stringFormat.LineAlignment = StringAlignment.Center;
			e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(245, 245, 245, 245)), e.Bounds);
			e.Graphics.DrawLine(new Pen(Color.Gainsboro), e.Bounds.X, e.Bounds.Y + e.Bounds.Height - 1, e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height - 1);
			e.Graphics.DrawString(e.Header.Text, SystemFonts.DefaultFont, Brushes.Black, e.Bounds, stringFormat);
		}
		finally
		{
			((IDisposable)stringFormat)?.Dispose();
		}
	}

	/// <summary>
	/// Invalidates a row once while the pointer is over it; the row's own Tag marks it so later
	/// moves over it do nothing.
	/// </summary>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		ListViewItem itemAt = GetItemAt(e.X, e.Y);
		if (itemAt != null && itemAt.Tag == null)
		{
			Invalidate(itemAt.Bounds);
			itemAt.Tag = ResourceStrings.GetString(1582302522);
		}
	}

	/// <summary>
	/// Any invalidation clears every row's mark, letting the next mouse move repaint its row again;
	/// a null item ends the loop.
	/// </summary>
	protected override void OnInvalidated(InvalidateEventArgs e)
	{
		base.OnInvalidated(e);
		foreach (ListViewItem item in base.Items)
		{
			if (item == null)
			{
				break;
			}
			item.Tag = null;
		}
	}

	/// <summary>
	/// Colors are set on the item before DrawBackground so selected rows paint in the highlight
	/// color.
	/// </summary>
	protected override void OnDrawItem(DrawListViewItemEventArgs e)
	{
		base.OnDrawItem(e);
		ListViewItem item = e.Item;
		if (base.SelectedIndices.Contains(item.Index))
		{
			item.BackColor = SystemColors.Highlight;
			item.ForeColor = Color.White;
		}
		else
		{
			item.BackColor = SystemColors.Window;
			item.ForeColor = SystemColors.ControlText;
		}
		e.DrawBackground();
		e.Graphics.DrawLine(new Pen(Color.Gainsboro), e.Bounds.X, e.Bounds.Y + e.Bounds.Height - 1, e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height - 1);
		// The focused row gets a dotted brown outline over the gray separator line.
		if ((e.State & ListViewItemStates.Focused) != 0)
		{
			Pen pen = new Pen(Color.Brown);
			pen.DashStyle = DashStyle.Dot;
			e.Graphics.DrawRectangle(pen, e.Bounds);
		}
	}

	protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
	{
		base.OnDrawSubItem(e);
		SKColor foreColor = ThemeConfig.GetFocusColor();
		SKColor backColor = ThemeConfig.GetContrastTextColor();
		ListEntry entry = (ListEntry)e.Item;
		if (e.ColumnIndex == 0)
		{
			if (entry.Thumbnail != null)
			{
				int offset = 0;
				int size = ThumbnailSize;
				// A thumbnail narrower than ThumbnailSize is drawn at its own width and centered
				// by the same offset on both axes; example: ThumbnailSize 50, width 30 gives
				// offset 10, size 30. Wider images are scaled to a ThumbnailSize square.
				if (entry.Thumbnail.Width < size)
				{
					offset = (ThumbnailSize - entry.Thumbnail.Width) / 2;
					size = entry.Thumbnail.Width;
				}
				e.Graphics.DrawImage(entry.Thumbnail, e.Bounds.X + thumbnailPadding + offset, e.Bounds.Y + thumbnailPadding + offset, size, size);
				if (ShowThumbnailBorder)
				{
					e.Graphics.DrawRectangle(new Pen(Color.Gray), e.Bounds.X + thumbnailPadding + offset, e.Bounds.Y + thumbnailPadding + offset, size, size);
				}
			}
		}
		else if (e.ColumnIndex == 1)
		{
			// The caption is inset 5 pixels at top and bottom.
			Rectangle bounds = new Rectangle(e.Bounds.X, e.Bounds.Y + 5, e.Bounds.Width, e.Bounds.Height - 10);
			e.Graphics.DrawString(entry.Caption, SystemFonts.DefaultFont, new SolidBrush(entry.ForeColor), bounds);
		}
		else
		{
			// Fill shifts the focus color by 60 - 20 * column: +20 for column 2, 0 for column 3,
			// -20 for column 4.
			DrawBadges(e, entry.Badges[e.ColumnIndex - 2], BitmapHelpers.OffsetColor(foreColor, -e.ColumnIndex * 20 + 60), backColor);
		}
	}

	/// <summary>
	/// Each non-blank line becomes a rounded box padded 2 pixels, stacked downward from 5 pixels
	/// below the row top with 3-pixel gaps; example: a line measuring 40x12 gives a 44x16 box, and
	/// the next starts at top 5 + 16 + 3 = 24.
	/// </summary>
	private void DrawBadges(DrawListViewSubItemEventArgs e, string text, SKColor fillColor, SKColor textColor)
	{
		int padding = 2;
		int top = 5;
		int left = 3;
		SolidBrush fillBrush = new SolidBrush(BitmapConverter.ToGdiColor(fillColor));
		SolidBrush textBrush = new SolidBrush(BitmapConverter.ToGdiColor(textColor));
		using Font font = new Font(new FontFamily(ResourceStrings.GetString(1582505178)), 7f);
		string[] separator = new string[1] { Environment.NewLine };
		foreach (string line in text.Split(separator, StringSplitOptions.RemoveEmptyEntries))
		{
			if (!string.IsNullOrEmpty(line.Trim()))
			{
				SizeF sizeF = e.Graphics.MeasureString(line, font);
				sizeF.Height += 2 * padding;
				sizeF.Width += 2 * padding;
				RectangleF rect = new RectangleF(e.Bounds.X + left, e.Bounds.Y + top, sizeF.Width, sizeF.Height);
				top += (int)sizeF.Height + 3;
				BitmapConverter.FillRoundRect(e.Graphics, fillBrush, rect.X, rect.Y, rect.Width, rect.Height, 2f);
				e.Graphics.DrawString(line, font, textBrush, rect.X + (float)padding, rect.Y + (float)padding);
			}
		}
		fillBrush.Dispose();
		textBrush.Dispose();
	}

	public string Label
	{
		get
		{
			return base.Name;
		}
		set
		{
			base.Name = value;
		}
	}

	/// <summary>
	/// Hides Control.Tag behind a separate string field; the control's own Tag is reached through
	/// Data.
	/// </summary>
	public new string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public bool IsActive
	{
		get
		{
			return base.Enabled;
		}
		set
		{
			base.Enabled = value;
		}
	}

	/// <summary>
	/// Priority and Order read and write the control's Height and Width.
	/// </summary>
	public int Priority
	{
		get
		{
			return base.Height;
		}
		set
		{
			base.Height = value;
		}
	}

	public int Order
	{
		get
		{
			return base.Width;
		}
		set
		{
			base.Width = value;
		}
	}

	/// <summary>
	/// IsLocked reads and writes the control's Visible flag.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			return base.Visible;
		}
		set
		{
			base.Visible = value;
		}
	}

	/// <summary>
	/// Depth and Weight move the control along Y and X, keeping the other coordinate.
	/// </summary>
	public int Depth
	{
		get
		{
			return base.Location.Y;
		}
		set
		{
			Point location = base.Location;
			base.Location = new Point(location.X, value);
		}
	}

	public int Weight
	{
		get
		{
			return base.Location.X;
		}
		set
		{
			Point location = base.Location;
			base.Location = new Point(value, location.Y);
		}
	}

	/// <summary>
	/// Index and Rank are plain stored values; the constructor sets Index to 1.
	/// </summary>
	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public object Data
	{
		get
		{
			return base.Tag;
		}
		set
		{
			base.Tag = value;
		}
	}

	public int Rank
	{
		get
		{
			return rank;
		}
		set
		{
			rank = value;
		}
	}

	// IPropertyBag in its method form, onto the properties above.
	string? IPropertyBag.Label() => Label;
	void IPropertyBag.Label(string? value) => Label = value;
	string? IPropertyBag.Tag() => Tag;
	void IPropertyBag.Tag(string? value) => Tag = value;
	bool IPropertyBag.IsActive() => IsActive;
	void IPropertyBag.IsActive(bool value) => IsActive = value;
	int IPropertyBag.Priority() => Priority;
	void IPropertyBag.Priority(int value) => Priority = value;
	int IPropertyBag.Order() => Order;
	void IPropertyBag.Order(int value) => Order = value;
	bool IPropertyBag.IsLocked() => IsLocked;
	void IPropertyBag.IsLocked(bool value) => IsLocked = value;
	int IPropertyBag.Weight() => Weight;
	void IPropertyBag.Weight(int value) => Weight = value;
	int IPropertyBag.Depth() => Depth;
	void IPropertyBag.Depth(int value) => Depth = value;
	int IPropertyBag.Index() => Index;
	void IPropertyBag.Index(int value) => Index = value;
	object? IPropertyBag.Data() => Data;
	void IPropertyBag.Data(object? value) => Data = value;
	int IPropertyBag.Rank() => Rank;
	void IPropertyBag.Rank(int value) => Rank = value;
}
