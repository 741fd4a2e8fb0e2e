/*
 * A user control that pairs a NumericUpDown with a unit label and exposes the value, minimum,
 * maximum and step as int properties. Its layout and state properties (Name, Height, Width,
 * Visible, Location, Enabled, Tag) are given the generic names that IPropertyBag, ICaptionedItem
 * and IScalableItem reach through explicit method pairs. Enter and Leave keep a focus flag and
 * raise the handlers registered through the Add/Remove methods. The constructor sets the bounds
 * before the value, so that the value is clamped against the new range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class NumericUpDownControl : System.Windows.Forms.UserControl, IScalableItem, ICaptionedItem, IPropertyBag
{
	/// <summary>
	/// Multicast delegates that HandleLeave and HandleEnter invoke with this control as the sender.
	/// </summary>
	private System.EventHandler blurHandler;
	private System.EventHandler focusHandler;
	/// <summary>
	/// Set true on Enter and false on Leave, and read back through IsReady.
	/// </summary>
	private bool isFocused;
	/// <summary>
	/// Only stored: it has no effect on base.Enabled, which IsActive controls.
	/// </summary>
	private bool isEnabled;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Label lblUnit;
	private System.Windows.Forms.NumericUpDown numValue;
	/// <summary>
	/// A separate string, apart from the inherited object Tag, which Data reaches.
	/// </summary>
	private string tag;
	private int index;
	private int rank;
	public NumericUpDownControl()
	{
		InitializeComponent();
	}
	/// <summary>
	/// With the defaults the range is 0 to 5 and the value is 1. Passing value 9 stores 5, because
	/// Level clamps against the bounds set just before it.
	/// </summary>
	public NumericUpDownControl(string name, int value = 1, int minimum = 0, int maximum = 5, int increment = 3, string unit = "-")
	{
		InitializeComponent();
		this.Label = name;
		this.numValue.TextAlign = HorizontalAlignment.Right;
		this.Offset = minimum;
		this.Scale = maximum;
		this.Level = value;
		this.BackColor = System.Drawing.Color.Transparent;
		this.Increment = increment;
		this.SetDecimalPlaces(0);
		this.Hint = "(" + unit + ")";
		// A null or empty unit would otherwise give the hint "()". In that case the label is
		// cleared and the box is widened by 40 and anchored right, so it takes the label's space.
		if (System.String.IsNullOrEmpty(unit))
		{
			this.Hint = System.String.Empty;
			this.numValue.Width = this.numValue.Width + 40;
			this.numValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		}
		this.Enter += new System.EventHandler(this.HandleEnter);
		this.Leave += new System.EventHandler(this.HandleLeave);
		this.numValue.MouseWheel += (object sender, System.Windows.Forms.MouseEventArgs e) => 
		{
		};
		this.numValue.MouseWheel += MouseHandlers.HandleMouseWheel;
	}
	/// <summary>
	/// Disposes the control and its children through Dispose(true).
	/// </summary>
	public void Flush()
	{
		this.Dispose(true);
	}
	public void AddBlurHandler(System.EventHandler value)
	{
		this.blurHandler += value;
	}
	public void RemoveBlurHandler(System.EventHandler value)
	{
		this.blurHandler -= value;
	}
	public void AddFocusHandler(System.EventHandler value)
	{
		this.focusHandler += value;
	}
	public void RemoveFocusHandler(System.EventHandler value)
	{
		this.focusHandler -= value;
	}
	public bool IsReady
	{
		get
		{
			return this.isFocused;
		}
	}
	private void HandleLeave(object sender, System.EventArgs be)
	{
		// The flag is cleared before the handlers run, so a handler that reads IsReady sees the
		// new state.
		this.isFocused = false;
		if (this.blurHandler != null)
		{
			this.blurHandler(this, System.EventArgs.Empty);
		}
	}
	private void HandleEnter(object sender, System.EventArgs be)
	{
		this.isFocused = true;
		if (this.focusHandler != null)
		{
			this.focusHandler(this, System.EventArgs.Empty);
		}
	}
	/// <summary>
	/// Only children whose runtime type name is exactly "TextBoxCt" get the tooltip, and any other
	/// child of the inner box is left without one.
	/// </summary>
	public void SetToolTipOnChildren(System.Windows.Forms.ToolTip toolTip, string text)
	{
		foreach (System.Windows.Forms.Control control in this.numValue.Controls)
		{
			if (control.GetType().Name.Equals("TextBoxCt"))
			{
				toolTip.SetToolTip(control, text);
			}
		}
	}
	/// <summary>
	/// Widths above 190 (the design width is 191) let the label autosize and stretch while the box
	/// stays anchored left. Smaller widths only change Width.
	/// </summary>
	public void SetLevel(int w)
	{
		if (w > 190)
		{
			this.lblUnit.AutoSize = true;
			this.lblUnit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.numValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
		}
		base.Width = w;
	}
	public string Caption()
	{
		return this.Level.ToString();
	}
	/// <summary>
	/// Unparsable text such as "abc" or "2.5" is ignored and leaves the value unchanged. "12" with
	/// a maximum of 5 stores 5 through the clamp in Level.
	/// </summary>
	public void Caption(string text)
	{
		int parsed = 0;
		if (System.Int32.TryParse(text, out parsed))
		{
			this.Level = parsed;
		}
	}
	public void SetValue(object value)
	{
		// Unboxing needs a boxed int: a boxed long or decimal throws InvalidCastException, and
		// null throws NullReferenceException.
		this.Level = (int)value;
	}
	public object GetValue()
	{
		return this.Level;
	}
	public int Level
	{
		get
		{
			// The decimal is truncated toward zero, so 2.7 reads as 2 if decimal places have been
			// enabled.
			return (int)this.numValue.Value;
		}
		set
		{
			// NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
			// the value is pinned first. With a range of 0..5, -3 becomes 0 and 8 becomes 5.
			decimal clamped = (decimal)value;
			if (clamped > this.numValue.Maximum)
			{
				clamped = this.numValue.Maximum;
			}
			if (clamped < this.numValue.Minimum)
			{
				clamped = this.numValue.Minimum;
			}
			this.numValue.Value = clamped;
		}
	}
	public int Offset
	{
		get
		{
			return (int)this.numValue.Minimum;
		}
		set
		{
			this.numValue.Minimum = (decimal)value;
		}
	}
	/// <summary>
	/// The new keyword hides the inherited Scale member. Code that holds this control as a Control
	/// still reaches the base member, not Maximum.
	/// </summary>
	public new int Scale
	{
		get
		{
			return (int)this.numValue.Maximum;
		}
		set
		{
			this.numValue.Maximum = (decimal)value;
		}
	}
	public int Increment
	{
		get
		{
			return (int)this.numValue.Increment;
		}
		set
		{
			this.numValue.Increment = (decimal)value;
		}
	}
	public int GetDecimalPlaces()
	{
		return this.numValue.DecimalPlaces;
	}
	public void SetDecimalPlaces(int value)
	{
		this.numValue.DecimalPlaces = value;
	}
	public string Hint
	{
		get
		{
			return this.lblUnit.Text;
		}
		set
		{
			this.lblUnit.Text = value;
		}
	}
	public void AddScaleChangedHandler(System.EventHandler value)
	{
		// Subscribes straight to the inner box's ValueChanged, so handlers receive the
		// NumericUpDown as sender. They fire on value changes, not on changes to Maximum.
		this.numValue.ValueChanged += value;
	}
	public void RemoveScaleChangedHandler(System.EventHandler value)
	{
		this.numValue.ValueChanged -= value;
	}
	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
	protected override void Dispose(bool li)
	{
		if (li)
		{
			// components is disposed only if it was assigned.
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose(li);
	}
	/// <summary>
	/// Lays out the box at the left (144 wide) and the unit label at x 148, in a 191 by 25 control.
	/// It sets the control's Name to "NumCt", which Label later replaces.
	/// </summary>
	private void InitializeComponent()
	{
		this.lblUnit = new System.Windows.Forms.Label();
		this.numValue = new System.Windows.Forms.NumericUpDown();
		((System.ComponentModel.ISupportInitialize)(this.numValue)).BeginInit();
		this.SuspendLayout();
		this.lblUnit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.lblUnit.Location = new System.Drawing.Point(148, 5);
		this.lblUnit.Name = "lblUnit";
		this.lblUnit.Size = new System.Drawing.Size(38, 15);
		this.lblUnit.TabIndex = 0;
		this.lblUnit.Text = "lblUnit";
		this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.numValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.numValue.Location = new System.Drawing.Point(0, 1);
		this.numValue.Name = "numValue";
		this.numValue.Size = new System.Drawing.Size(144, 23);
		this.numValue.TabIndex = 1;
		this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.numValue);
		this.Controls.Add(this.lblUnit);
		this.Name = "NumCt";
		this.Size = new System.Drawing.Size(191, 25);
		((System.ComponentModel.ISupportInitialize)(this.numValue)).EndInit();
		this.ResumeLayout(false);
	}
	/// <summary>
	/// Maps to Control.Name, so the constructor's name overwrites "NumCt".
	/// </summary>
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
	public new string Tag
	{
		get
		{
			return this.tag;
		}
		set
		{
			this.tag = value;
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
	/// Priority is Height, Order is Width, IsLocked is Visible, Depth is Location.Y and Weight is
	/// Location.X. Depth and Weight each keep the other coordinate.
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
			base.Location = new System.Drawing.Point(base.Location.X, value);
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
			base.Location = new System.Drawing.Point(value, base.Location.Y);
		}
	}
	public int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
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
			return this.rank;
		}
		set
		{
			this.rank = value;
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
	/// Maps to the stored flag, not to Enabled.
	/// </summary>
	bool ICaptionedItem.IsEnabled() => IsEnabled;
	void ICaptionedItem.IsEnabled(bool value) => IsEnabled = value;

	// IScalableItem in its method form, onto the properties above.
	int IScalableItem.Level() => Level;
	void IScalableItem.Level(int value) => Level = value;
	int IScalableItem.Offset() => Offset;
	void IScalableItem.Offset(int value) => Offset = value;
	int IScalableItem.Scale() => Scale;
	void IScalableItem.Scale(int value) => Scale = value;
	/// <summary>
	/// Step is backed by the inner box's Increment.
	/// </summary>
	int IScalableItem.Step() => Increment;
	void IScalableItem.Step(int value) => Increment = value;
	string? IScalableItem.Hint() => Hint;
	void IScalableItem.Hint(string? value) => Hint = value;
	/// <summary>
	/// Getter only. It reports the focus state kept by HandleEnter and HandleLeave.
	/// </summary>
	bool IScalableItem.IsReady() => IsReady;
}
