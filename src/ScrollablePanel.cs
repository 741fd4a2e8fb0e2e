/// <summary>
/// Scrolling WinForms panel that shows one child control at a time and exposes its state through
/// accessor pairs. Adding a child first clears both the tracked children list and the Controls
/// collection, then applies docking rules by child type. Most accessors map directly onto control
/// properties such as Name, Height, Width, Visible, Location and Tag, while Tag(), Index and Rank
/// keep their own fields.
/// </summary>
public sealed class ScrollablePanel : NoAutoScrollPanel, IRootNode, IContainerItem, IPropertyBag
{
	private System.Collections.Generic.List<IPropertyBag> children;

	private System.String tag;

	private System.Int32 index;

	private System.Int32 rank;

	/// <summary>
	/// Names the panel with a new GUID string, sets Index to 1 and starts an empty children list,
	/// then fills the parent with vertical auto-scroll at the given height.
	/// </summary>
	public ScrollablePanel(System.Int32 height)
	{
		System.Guid guid = default(System.Guid);
		Label((guid = System.Guid.NewGuid()).ToString());
		Index(1);
		SetChildren(new System.Collections.Generic.List<IPropertyBag>());
		base.AutoSize = false;
		base.Dock = System.Windows.Forms.DockStyle.Fill;
		base.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
		base.Height = height;
		base.AutoScroll = true;
		base.VerticalScroll.Enabled = true;
		base.VScroll = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.List<IPropertyBag> GetChildren()
	{
		return children;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetChildren(System.Collections.Generic.List<IPropertyBag> value)
	{
		children = value;
	}

	public void Reset()
	{
		base.VerticalScroll.Value = 0;
	}

	/// <summary>
	/// Empties the tracked list and the controls together so the two stay in step; Controls.Clear
	/// does not dispose the removed controls.
	/// </summary>
	public void Clear()
	{
		GetChildren().Clear();
		Controls.Clear();
	}

	/// <summary>
	/// Replaces any current content, so item is the only child afterwards; item must also be a
	/// Control, or the cast throws InvalidCastException.
	/// </summary>
	public void AddChild(IPropertyBag item)
	{
		ImageItemPanel r_control;
		Clear();
		SetAutoScrollMargin(0, base.Height);
		// A SelectableItem gets FillEmptyCells and docks to the top across the full width; an
		// ImageItemPanel is undocked and keeps its own bounds.
		if (item is SelectableItem)
		{
			SelectableItem r_input_control = (SelectableItem)(object)item;
			r_input_control.FillEmptyCells();
			((System.Windows.Forms.Control)r_input_control).Dock = System.Windows.Forms.DockStyle.Top;
		}
		if ((object)(r_control = item as ImageItemPanel) != null)
		{
			((System.Windows.Forms.Control)r_control).Dock = System.Windows.Forms.DockStyle.None;
		}
		Controls.Add((System.Windows.Forms.Control)(object)item);
		GetChildren().Add(item);
	}

	/// <summary>
	/// Shows the node in place of current content without adding it to the children list, which
	/// stays empty after Clear.
	/// </summary>
	public void AddChild(ISceneNode message)
	{
		Clear();
		Controls.Add((System.Windows.Forms.Control)(object)message);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.String Label()
	{
		return Name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Label(System.String value)
	{
		Name = value;
	}

	/// <summary>
	/// Reads a private string field that is separate from Control.Tag, which Data() exposes.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public System.String Tag()
	{
		return tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Tag(System.String value)
	{
		tag = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Boolean IsActive()
	{
		return Enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsActive(System.Boolean value)
	{
		Enabled = value;
	}

	/// <summary>
	/// Priority and Order are the panel's Height and Width.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 Priority()
	{
		return base.Height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Priority(System.Int32 value)
	{
		base.Height = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 Order()
	{
		return base.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Order(System.Int32 value)
	{
		base.Width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Boolean IsLocked()
	{
		return Visible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsLocked(System.Boolean value)
	{
		Visible = value;
	}

	/// <summary>
	/// Depth is the top edge, Location.Y, and Weight is the left edge, Location.X.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 Depth()
	{
		return Location.Y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Depth(System.Int32 value)
	{
		// Location returns a copy of the Point struct, so a new point keeping the old X is
		// assigned whole.
		System.Drawing.Point location = base.Location;
		System.Drawing.Point point = new System.Drawing.Point(location.X, value);
		base.Location = point;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 Weight()
	{
		return Location.X;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Weight(System.Int32 value)
	{
		System.Int32 x = value;
		System.Drawing.Point location = base.Location;
		System.Drawing.Point point = new System.Drawing.Point(x, location.Y);
		base.Location = point;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 Index()
	{
		return index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Index(System.Int32 value)
	{
		index = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Object Data()
	{
		return base.Tag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Data(System.Object value)
	{
		base.Tag = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Int32 Rank()
	{
		return rank;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Rank(System.Int32 value)
	{
		rank = value;
	}

	/// <summary>
	/// The explicit IContainerItem members forward to the same children list that AddChild and
	/// Clear use.
	/// </summary>
	System.Collections.Generic.List<IPropertyBag?>? IContainerItem.Items() => GetChildren();
	void IContainerItem.Items(System.Collections.Generic.List<IPropertyBag?>? value) => SetChildren(value);
}
