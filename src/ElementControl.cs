/*
 * Gives a WinForms UserControl get/set method pairs. Most of them read or write inherited
 * properties (Name, Enabled, Height, Width, Visible, Location, Tag). Title, slot and rank are kept
 * in private fields that nothing else in this class reads.
 */
using System.Drawing;
using System.Windows.Forms;

public sealed class ElementControl : UserControl
{
	private string title;

	private int slot;

	private int rank;

	public string GetElementName()
	{
		return base.Name;
	}

	public void SetElementName(string name)
	{
		base.Name = name;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public bool GetActive()
	{
		return base.Enabled;
	}

	public void SetActive(bool value)
	{
		base.Enabled = value;
	}

	public int GetBoxHeight()
	{
		return base.Height;
	}

	public void SetBoxHeight(int value)
	{
		base.Height = value;
	}

	public int GetBoxWidth()
	{
		return base.Width;
	}

	public void SetBoxWidth(int value)
	{
		base.Width = value;
	}

	public bool GetIsShown()
	{
		return base.Visible;
	}

	public void SetIsShown(bool value)
	{
		base.Visible = value;
	}

	public int GetTopOffset()
	{
		return base.Location.Y;
	}

	/// <summary>
	/// Location is a Point struct, so its Y cannot be assigned in place; the current X is kept and
	/// a new Point is written back.
	/// </summary>
	public void SetTopOffset(int value)
	{
		Point location = base.Location;
		base.Location = new Point(location.X, value);
	}

	public int GetLeftOffset()
	{
		return base.Location.X;
	}

	/// <summary>
	/// Rebuilds the Point in the same way as SetTopOffset, keeping the current Y.
	/// </summary>
	public void SetLeftOffset(int value)
	{
		Point location = base.Location;
		base.Location = new Point(value, location.Y);
	}

	public int GetSlot()
	{
		return slot;
	}

	public void SetSlot(int value)
	{
		slot = value;
	}

	public object GetPayload()
	{
		return base.Tag;
	}

	public void SetPayload(object value)
	{
		base.Tag = value;
	}

	public int GetRank()
	{
		return rank;
	}

	public void SetRank(int value)
	{
		rank = value;
	}
}
