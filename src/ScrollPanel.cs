/*
 * A fill-docked, auto-scrolling panel that hosts one item at a time, because each AddItem call
 * first empties both the tracked children list and the hosted controls. Its getters and setters
 * map interface properties onto control state: label is Name, active is Enabled, level is
 * Location.Y and indent is Location.X, while tooltip, offset and size are plain fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public sealed class ScrollPanel : NonScrollingPanel, ToolbarService, IChildrenHolder, IPersistable
{
	private List<IPersistable> children;

	private string tooltip;

	private int offset;

	private int size;

	public ScrollPanel(int height)
	{
		// Each instance gets a fresh GUID string as its Name, so labels differ between panels.
		Guid guid = Guid.NewGuid();
		string text = guid.ToString();
		this.SetLabel(text);
		this.SetOffset(1);
		this.SetChildren(new List<IPersistable>());
		base.AutoSize = false;
		base.Dock = DockStyle.Fill;
		base.BackgroundImageLayout = ImageLayout.Stretch;
		base.Height = height;
		base.AutoScroll = true;
		base.VerticalScroll.Enabled = true;
		base.VScroll = true;
	}

	public List<IPersistable> GetChildren()
	{
		return this.children;
	}

	public void SetChildren(List<IPersistable> value)
	{
		this.children = value;
	}

	public void ResetScrollPosition()
	{
		base.VerticalScroll.Value = 0;
	}

	public void ClearItems()
	{
		// Both the tracked list and Controls are cleared so the two stay in step.
		this.GetChildren().Clear();
		this.Controls.Clear();
	}

	public void AddItem(IPersistable item)
	{
		this.ClearItems();
		// The vertical margin equals the panel's height, so the scrollable extent goes one full
		// panel height past the content.
		base.SetAutoScrollMargin(0, base.Height);
		if (item is FormRowPanel)
		{
			FormRowPanel row = (FormRowPanel)(object)item;
			row.AddEmptyCells();
			((Control)row).Dock = DockStyle.Top;
		}
		// Container panels are undocked so they keep their own bounds instead of being stretched.
		ContainerPanel container = item as ContainerPanel;
		if (container != null)
		{
			((Control)container).Dock = DockStyle.None;
		}
		this.Controls.Add((Control)(object)item);
		this.GetChildren().Add(item);
	}

	public void AddItem(IToolItem item)
	{
		this.ClearItems();
		// Tool items become controls but are not added to the children list, so GetChildren stays
		// empty after this overload.
		this.Controls.Add((Control)(object)item);
	}

	public string GetLabel()
	{
		return base.Name;
	}

	public void SetLabel(string value)
	{
		base.Name = value;
	}

	public string GetTooltip()
	{
		return this.tooltip;
	}

	public void SetTooltip(string value)
	{
		this.tooltip = value;
	}

	public bool IsActive()
	{
		return base.Enabled;
	}

	public void SetActive(bool value)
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

	/// <summary>
	/// SetOrder writes Width, the value GetWidth reads.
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

	public int GetLevel()
	{
		return base.Location.Y;
	}

	public void SetLevel(int value)
	{
		Point point = base.Location;
		base.Location = new Point(point.X, value);
	}

	public int GetIndent()
	{
		return base.Location.X;
	}

	public void SetIndent(int value)
	{
		Point point = base.Location;
		base.Location = new Point(value, point.Y);
	}

	public int GetOffset()
	{
		return this.offset;
	}

	public void SetOffset(int value)
	{
		this.offset = value;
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
		return this.size;
	}

	public void SetSize(int value)
	{
		this.size = value;
	}
}
