/*
 * Drop-down-list combo box whose setting value is the selected index, filled either from
 * ChoiceItemFactory titles for an enum type or from a string list. Enter and Leave update a focus
 * flag and then call handler lists held in two private delegate fields, which are edited with
 * compare-and-swap loops. Most interface accessors map onto base control properties: Priority is
 * Height, Order is Width, IsLocked is Visible, Depth and Weight are the Y and X of Location, and
 * Data is the base Tag object, kept apart from the string returned by Tag().
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;


public sealed class EnumComboBox2 : ComboBox, IIntSetting, ICaptionedItem, IPropertyBag
{
	/// <summary>
	/// Invoked when the combobox loses focus
	/// </summary>
	private EventHandler leaveHandler;
	/// <summary>
	/// Called from HandleEnter after focused is set, and edited through AddEnabledHandler and
	/// RemoveEnabledHandler.
	/// </summary>
	private EventHandler enterHandler;

	/// <summary>
	/// focused is read by IsEnabled(). itemEnabled is only written by IsEnabled(bool) and read by
	/// IsItemEnabled.
	/// </summary>
	bool focused, itemEnabled;

	string tag;
	int index, rank;

	/// <summary>
	/// The flag changes before the handlers run, so a handler that calls IsEnabled sees the new
	/// state. Handlers receive this control as sender.
	/// </summary>
	void HandleLeave (object sender, EventArgs e)
	{
		focused = false;
		if (leaveHandler != null)
			leaveHandler (this, EventArgs.Empty);
	}

	void HandleEnter (object sender, EventArgs e)
	{
		focused = true;
		if (enterHandler != null)
			enterHandler (this, EventArgs.Empty);
	}

	/// <summary>
	/// The changed handler is attached after the first selection is made, so filling the box does
	/// not call it.
	/// </summary>
	public EnumComboBox2 (string name, EventHandler changed, Type enumType) : base ()
	{
		Name = name;
		Index (1);
		base.DropDownStyle = ComboBoxStyle.DropDownList;
		List<ChoiceItem> list = ChoiceItemFactory.GetEnumItems (enumType);
		SetItems (
			(from item in list
			 select item.GetTitle ()).ToList<string> ());
		SelectedIndex = 0;
		if (changed != null)
			AddChangedHandler (changed);
		base.Enter += new EventHandler (this.HandleEnter);
		base.Leave += new EventHandler (this.HandleLeave);
		base.MouseWheel += new MouseEventHandler (MouseHandlers.HandleMouseWheel);
	}

	/// <summary>
	/// With items null, the box starts empty and no index is selected.
	/// </summary>
	public EnumComboBox2 (string name, EventHandler changed, List<string> items = null) : base ()
	{
		Name = name;
		Index (1);
		base.DropDownStyle = ComboBoxStyle.DropDownList;
		if (items != null)
		{
			SetItems (items);
		}
		if (changed != null)
			AddChangedHandler (changed);
		base.Enter += new EventHandler (this.HandleEnter);
		base.Leave += new EventHandler (this.HandleLeave);
		base.MouseWheel += new MouseEventHandler (MouseHandlers.HandleMouseWheel);
	}

	public void AddChangedHandler (EventHandler handler)
	{
		base.SelectedIndexChanged += handler;
	}

	public void RemoveChangedHandler (EventHandler handler)
	{
		base.SelectedIndexChanged -= handler;
	}

	public int GetValue2 ()
	{
		return base.SelectedIndex;
	}

	public void SetValue (int value)
	{
		base.SelectedIndex = value;
	}

	/// <summary>
	/// Clears and refills the list, then selects the first entry if there is one. Once changed
	/// handlers are attached, this can raise SelectedIndexChanged.
	/// </summary>
	public void SetItems (List<string> items)
	{
		Items.Clear ();
		foreach (string text in items)
		{
			base.Items.Add (text);
		}
		if (items.Count > 0)
		{
			SelectedIndex = 0;
		}
	}

	/// <summary>
	/// Lock-free add: reads the current delegate, builds the combined one and stores it only if the
	/// field still holds what was read, retrying otherwise, so concurrent adds are not lost. The
	/// other three handler methods use the same loop.
	/// </summary>
	public void AddSelectedHandler (EventHandler handler)
	{
		EventHandler eventHandler = this.leaveHandler;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine (eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler> (ref this.leaveHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	/// <summary>
	/// Delegate.Remove drops the last matching entry, and a handler that was never added leaves the
	/// list as it was.
	/// </summary>
	public void RemoveSelectedHandler (EventHandler handler)
	{
		EventHandler eventHandler = leaveHandler;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove (eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler> (ref this.leaveHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);

	}

	public void AddEnabledHandler (EventHandler handler)
	{
		EventHandler eventHandler = this.enterHandler;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Combine (eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler> (ref this.enterHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public void RemoveEnabledHandler (EventHandler handler)
	{
		EventHandler eventHandler = this.enterHandler;
		EventHandler eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler value = (EventHandler)Delegate.Remove (eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange<EventHandler> (ref this.enterHandler, value, eventHandler2);
		}
		while (eventHandler != eventHandler2);
	}

	public bool IsEnabled ()
	{
		return focused;
	}

	/// <summary>
	/// Returns the index as decimal text, so -1 when nothing is selected.
	/// </summary>
	public string Caption ()
	{
		return GetValue2 ().ToString ();
	}

	/// <summary>
	/// Non-numeric text is ignored; "2" selects the third entry.
	/// </summary>
	public void Caption (string v)
	{
		int index = 0;
		if (int.TryParse (v, out index))
			SetValue (index);
	}

	/// <summary>
	/// The unboxing cast throws InvalidCastException for anything but a boxed int.
	/// </summary>
	public void SetValue (object v)
	{
		SelectedIndex = (int)v;
	}

	public object GetValue ()
	{
		return SelectedIndex;
	}

	public bool IsItemEnabled ()
	{
		return itemEnabled;
	}

	public void IsEnabled (bool value)
	{
		itemEnabled = value;
	}

	public new void Refresh ()
	{
		base.Dispose (true);
	}

	public string Label ()
	{
		return base.Name;
	}

	public void Label (string value)
	{
		base.Name = value;
	}

	public new string Tag ()
	{
		return tag;
	}

	public void Tag (string value)
	{
		tag = value;
	}

	public bool IsActive ()
	{
		return base.Enabled;
	}

	public void IsActive (bool value)
	{
		base.Enabled = value;
	}

	public int Priority ()
	{
		return base.Height;
	}

	public void Priority (int value)
	{
		base.Height = value;
	}

	public int Order ()
	{
		return base.Width;
	}

	public void Order (int value)
	{
		base.Width = value;
	}

	public bool IsLocked ()
	{
		return base.Visible;
	}

	public void IsLocked (bool value)
	{
		base.Visible = value;
	}

	public int Depth ()
	{
		return base.Location.Y;
	}

	public void Depth (int value)
	{
		// Point is a struct, so Location is copied, rebuilt with the new Y and assigned back
		// whole, which keeps X.
		Point location = base.Location;
		base.Location = new Point (location.X, value);
	}

	public int Weight ()
	{
		return base.Location.X;
	}

	public void Weight (int value)
	{
		Point location = base.Location;
		base.Location = new Point (value, location.Y);
	}

	public int Index ()
	{
		return index;
	}

	/// <summary>
	/// Only stored here; both constructors start it at 1.
	/// </summary>
	public void Index (int value)
	{
		index = value;
	}

	public object Data ()
	{
		return base.Tag;
	}

	public void Data (object value)
	{
		base.Tag = value;
	}

	public int Rank ()
	{
		return rank;
	}

	public void Rank (int value)
	{
		rank = value;
	}
}
