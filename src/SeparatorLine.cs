/*
 * A Windows Forms control that draws a one-pixel horizontal line across its full width at half its
 * height. Its colour can be given either as a System.Drawing Color or as a SkiaSharp SKColor;
 * either way it ends up in SetLineColor, which builds the pen used by OnPaint and repaints. The
 * remaining accessors expose the control's name, enabled state, height, width, visibility and
 * location, along with a stored tooltip, offset and size, under the names ILineElement and
 * IPersistable use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SkiaSharp;

public sealed partial class SeparatorLine : Control, ILineElement, IPersistable
{
	private Color lineColor;

	private Pen linePen;

	private string tooltip;

	private int offset;

	private int size;

	public SeparatorLine()
	{
		SetLineColor(Color.FromArgb(220, 220, 220));
		SetStyle(ControlStyles.SupportsTransparentBackColor, value: true);
	}

	/// <summary>
	/// Height is set to 10 and then to 15 by SetControlHeight, so the control ends up 15 pixels
	/// tall and 100 wide, stretching horizontally through its left and right anchors.
	/// </summary>
	public SeparatorLine(SKColor color, int offset = 1)
	{
		SetName(Guid.NewGuid().ToString());
		StoreOffset(offset);
		SetSkColor(color);
		Anchor = AnchorStyles.Left | AnchorStyles.Right;
		Height = 10;
		base.Width = 100;
		SetControlHeight(15);
		SetStyle(ControlStyles.SupportsTransparentBackColor, value: true);
	}

	public Color GetLineColor()
	{
		return lineColor;
	}

	/// <summary>
	/// Builds a new 1-pixel inset pen for the colour and repaints straight away.
	/// </summary>
	public void SetLineColor(Color color)
	{
		lineColor = color;
		linePen = new Pen(lineColor, 1f);
		linePen.Alignment = PenAlignment.Inset;
		Refresh();
	}

	public SKColor GetSkColor()
	{
		return GraphicsExtensions.ToSkColor(GetLineColor());
	}

	public void SetSkColor(SKColor color)
	{
		SetLineColor(GraphicsExtensions.ToDrawingColor(color));
	}

	/// <summary>
	/// The pen is disposed only on an explicit dispose, and the field is set to null so the pen is
	/// not released twice.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && linePen != null)
		{
			linePen.Dispose();
			linePen = null;
		}
		base.Dispose(disposing);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// Height / 2 uses integer division, so a 15-pixel control draws its line at y = 7.
		e.Graphics.DrawLine(linePen, 0, base.Height / 2, base.Width, base.Height / 2);
		base.OnPaint(e);
	}

	public string GetLabel()
	{
		return base.Name;
	}

	public void SetName(string value)
	{
		base.Name = value;
	}

	public string GetTooltip()
	{
		return tooltip;
	}

	public void SetTooltip(string value)
	{
		tooltip = value;
	}

	public bool IsActive()
	{
		return base.Enabled;
	}

	public void SetActive(bool value)
	{
		base.Enabled = value;
	}

	public int GetControlHeight()
	{
		return base.Height;
	}

	public void SetControlHeight(int value)
	{
		base.Height = value;
	}

	public int GetControlWidth()
	{
		return base.Width;
	}

	/// <summary>
	/// Writes the control's Width, not an ordering value.
	/// </summary>
	public void SetOrder(int value)
	{
		base.Width = value;
	}

	public bool IsVisible()
	{
		return base.Visible;
	}

	public void SetVisible(bool value)
	{
		base.Visible = value;
	}

	/// <summary>
	/// Level is the control's top edge (Location.Y), and SetLevel keeps X unchanged.
	/// </summary>
	public int GetLevel()
	{
		return base.Location.Y;
	}

	public void SetLevel(int value)
	{
		Point location = base.Location;
		base.Location = new Point(location.X, value);
	}

	/// <summary>
	/// Indent is the left edge (Location.X), and SetIndent keeps Y unchanged.
	/// </summary>
	public int GetIndent()
	{
		return base.Location.X;
	}

	public void SetIndent(int value)
	{
		Point location = base.Location;
		base.Location = new Point(value, location.Y);
	}

	public int GetOffset()
	{
		return offset;
	}

	/// <summary>
	/// The offset and size fields are only stored and returned; painting does not use them.
	/// </summary>
	public void StoreOffset(int value)
	{
		offset = value;
	}

	public object GetTag()
	{
		return base.Tag;
	}

	public void SetTag(object value)
	{
		base.Tag = value;
	}

	public int GetSize()
	{
		return size;
	}

	public void SetSize(int value)
	{
		size = value;
	}

	// IPersistable names for the members above.
	public void SetLabel(string label) => SetName(label);
	public int GetHeight() => GetControlHeight();
	public void SetHeight(int value) => SetControlHeight(value);
	public void SetOffset(int value) => StoreOffset(value);
}
