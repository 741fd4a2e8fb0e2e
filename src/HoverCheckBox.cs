/*
 * Wraps a WinForms check box so other code can drive it through the IImageToggle, ICaptionedItem
 * and IPropertyBag interfaces. The check state can be read and written as a bool, as text through
 * Caption, or as a boxed object through GetValue and SetValue. Mouse enter and leave set a hover
 * flag, which is read back as IsReady, and raise the focus and blur handler lists. Most integer
 * and bool properties forward to the control's size, position, visibility and enabled state.
 * Index, Rank, Tag and IsEnabled are kept only in fields.
 */
#nullable enable
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SkiaSharp;

public sealed class HoverCheckBox : CheckBox, IImageToggle, ICaptionedItem, IPropertyBag
{
	/// <summary>
	/// Kept apart from Control.Enabled. Setting it does not change whether the box accepts input;
	/// IsActive controls that.
	/// </summary>
	private bool isEnabled;

	private EventHandler? changed;

	private EventHandler? blurHandler;

	private EventHandler? focusHandler;

	/// <summary>
	/// True between MouseEnter and MouseLeave, and false until the first enter.
	/// </summary>
	private bool isMouseOver;

	/// <summary>
	/// Hides the inherited object Tag, which is still reachable through Data.
	/// </summary>
	private string? tag;

	private int index;

	private int rank;

	public HoverCheckBox(string name, string text, bool isChecked = false)
	{
		Name = name;
		Text = text;
		// Index starts at 1, not 0, for every new box.
		Index = 1;
		Checked = isChecked;
		BackColor = Color.Transparent;
		// CheckedChanged listeners can only be attached later through AddLoadedHandler, so setting
		// the initial Checked state above reaches none of them.
		base.MouseEnter += HandleMouseEnter;
		base.MouseLeave += HandleMouseLeave;
		base.Disposed += HandleDisposed;
	}

	private void HandleDisposed(object? sender, EventArgs e)
	{
	}

	public void Flush()
	{
		// Calls the protected Dispose overload, which raises Disposed and so reaches
		// HandleDisposed.
		Dispose(disposing: true);
	}

	public void SetImage(SKBitmap image)
	{
		// Layout is set before the image, so the image sits left of the text and is vertically
		// centred.
		TextImageRelation = TextImageRelation.ImageBeforeText;
		ImageAlign = ContentAlignment.MiddleLeft;
		Image = BitmapConverter.ToDrawingImage(image);
	}

	public bool IsChecked
	{
		get
		{
			return Checked;
		}
		set
		{
			Checked = value;
		}
	}

	public void AddLoadedHandler(EventHandler handler)
	{
		// Listeners run on every change of check state, whatever the method name suggests.
		base.CheckedChanged += handler;
	}

	public void RemoveLoadedHandler(EventHandler handler)
	{
		base.CheckedChanged -= handler;
	}

	public IPropertyBag ToBooleanHolder()
	{
		return this;
	}

	public string Caption()
	{
		// Gives "True" or "False", which the setter overload below parses back.
		return IsChecked.ToString();
	}

	public void Caption(string value)
	{
		// bool.TryParse ignores case and surrounding whitespace. Any other text, such as "yes" or
		// null, leaves the state unchanged.
		if (bool.TryParse(value, out var result))
		{
			IsChecked = result;
		}
	}

	public void SetValue(object value)
	{
		// Unboxing throws if value is null or is not a boxed bool.
		IsChecked = (bool)value;
	}

	public object GetValue()
	{
		return IsChecked;
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public void AddChanged(EventHandler handler)
	{
		// Lock-free add: combine onto a snapshot and swap it in only if the field still holds that
		// snapshot. If another thread changed the field meanwhile, retry with the newer list.
		// Combining onto null yields just the handler.
		EventHandler? eventHandler = changed;
		EventHandler? eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler? value = (EventHandler?)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveChanged(EventHandler handler)
	{
		// Same retry loop as AddChanged. Removing a handler that is not in the list leaves the
		// list unchanged, and removing the last one leaves null.
		EventHandler? eventHandler = changed;
		EventHandler? eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler? value = (EventHandler?)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref changed, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same compare-and-swap loop, on the list raised when the mouse leaves.
	/// </summary>
	public void AddBlurHandler(EventHandler handler)
	{
		EventHandler? eventHandler = blurHandler;
		EventHandler? eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler? value = (EventHandler?)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref blurHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveBlurHandler(EventHandler handler)
	{
		EventHandler? eventHandler = blurHandler;
		EventHandler? eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler? value = (EventHandler?)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref blurHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same compare-and-swap loop, on the list raised when the mouse enters.
	/// </summary>
	public void AddFocusHandler(EventHandler handler)
	{
		EventHandler? eventHandler = focusHandler;
		EventHandler? eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler? value = (EventHandler?)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref focusHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveFocusHandler(EventHandler handler)
	{
		EventHandler? eventHandler = focusHandler;
		EventHandler? eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler? value = (EventHandler?)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref focusHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	private void HandleMouseLeave(object? sender, EventArgs e)
	{
		isMouseOver = false;
		// Nothing is raised when no blur handlers are registered. The sender passed on is this
		// box, not the original sender.
		blurHandler?.Invoke(this, EventArgs.Empty);
	}

	private void HandleMouseEnter(object? sender, EventArgs e)
	{
		isMouseOver = true;
		focusHandler?.Invoke(this, EventArgs.Empty);
	}

	public bool IsReady
	{
		get
		{
			// Reports hover, not readiness: true only while the pointer is over the box.
			return isMouseOver;
		}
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

	public new string? Tag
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

	public int Depth
	{
		get
		{
			return base.Location.Y;
		}
		set
		{
			Point location = base.Location;
			// Keeps X and replaces Y; for a Location of (10, 20), setting Depth = 50 gives (10,
			// 50).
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
			// Replaces X only; (10, 20) with Weight = 5 gives (5, 20).
			base.Location = new Point(value, location.Y);
		}
	}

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

	public object? Data
	{
		get
		{
			// The inherited Control.Tag, separate from the string Tag above.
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

	/// <summary>
	/// Maps to the stored flag, not to Control.Enabled.
	/// </summary>
	bool ICaptionedItem.IsEnabled() => IsEnabled;
	void ICaptionedItem.IsEnabled(bool value) => IsEnabled = value;

	// IImageToggle in its method form, onto the properties above.
	bool IImageToggle.IsChecked() => IsChecked;
	void IImageToggle.IsChecked(bool value) => IsChecked = value;
	/// <summary>
	/// The method form of IsReady, so it too reports hover state.
	/// </summary>
	bool IImageToggle.IsReady() => IsReady;
}
