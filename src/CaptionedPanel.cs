using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Wraps UserControl properties in Get/Set method pairs; caption, row index and sort order live
/// only in fields here.
/// </summary>
public sealed class CaptionedPanel : UserControl
{
	/// <summary>
	/// Only GetCaption reads this; nothing in this class paints from it.
	/// </summary>
	private string caption;

	/// <summary>
	/// Stored as given, with no range check.
	/// </summary>
	private int rowIndex;

	private int sortOrder;

	public string GetName()
	{
		return base.Name;
	}

	public void SetName(string value)
	{
		base.Name = value;
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption(string value)
	{
		caption = value;
	}

	public bool GetEnabled()
	{
		return base.Enabled;
	}

	public void SetEnabled(bool value)
	{
		base.Enabled = value;
	}

	public int GetHeight()
	{
		return base.Height;
	}

	public void SetHeight(int value)
	{
		base.Height = value;
	}

	public int GetWidth()
	{
		return base.Width;
	}

	public void SetWidth(int value)
	{
		base.Width = value;
	}

	public bool GetVisible()
	{
		return base.Visible;
	}

	public void SetVisible(bool value)
	{
		base.Visible = value;
	}

	public int GetLocationY()
	{
		return base.Location.Y;
	}

	public void SetLocationY(int value)
	{
		// Point is a struct, so Y can't be set in place; with location (10, 5) and value 40 the
		// control moves to (10, 40).
		Point location = base.Location;
		int x = location.X;
		base.Location = new Point(x, value);
	}

	public int GetLocationX()
	{
		return base.Location.X;
	}

	public void SetLocationX(int value)
	{
		// Rebuilt like SetLocationY, keeping Y and replacing X.
		Point location = base.Location;
		int y = location.Y;
		base.Location = new Point(value, y);
	}

	public int GetRowIndex()
	{
		return rowIndex;
	}

	public void SetRowIndex(int value)
	{
		rowIndex = value;
	}

	public object GetTag()
	{
		return base.Tag;
	}

	public void SetTag(object value)
	{
		base.Tag = value;
	}

	public int GetSortOrder()
	{
		return sortOrder;
	}

	/// <summary>
	/// Stored only; setting it reorders nothing here.
	/// </summary>
	public void SetSortOrder(int value)
	{
		sortOrder = value;
	}
}
