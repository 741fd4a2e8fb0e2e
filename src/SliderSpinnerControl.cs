/*
 * Provides a slider with an optional number spinner beside it, both holding one integer, plus a
 * label with a unit suffix and a warning row hidden at start. The shared updating flag lets one
 * control's handler write to the other without the change echoing back. User edits raise
 * valueChanged for handlers added through AddChangedHandler, while values set through
 * SetFirstIndex raise nothing. The small getter and setter pairs expose control properties under
 * interface member names.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

public sealed class SliderSpinnerControl : UserControl, IPropertyBag2, ICaptionedItem, IPropertyBag
{
	private bool updating;

	private bool enabledFlag;

	private string characters;

	private EventHandler valueChanged;

	private IContainer components;

	private TrackBar trackBar;

	private System.Windows.Forms.Label valueLabel;

	private NumericUpDown numericUpDown;

	private PictureBox warningPictureBox;

	private System.Windows.Forms.Label warningLabel;

	private string tagText;

	private int index;

	private int rank;

	/// <summary>
	/// Minimum and maximum are set before the value so SetFirstIndex clamps against the final
	/// range, e.g. value 7 with max 5 gives 5. Without the spinner the slider grows 60 pixels into
	/// the spinner's width.
	/// </summary>
	public SliderSpinnerControl(string text, int value = 1, int min = 0, int max = 5, int step = 1, string characters = "%", bool button = false)
	{
		InitializeComponent();
		Label(text);
		SetSecondIndex(min);
		SetThirdIndex(max);
		SetFirstIndex(value);
		SetFourthIndex(step);
		SetLabel(characters);
		SetActive(button);
		if (!button)
		{
			trackBar.Width += 60;
		}
		UpdateValueLabel();
		trackBar.ValueChanged += OnTrackBarValueChanged;
		numericUpDown.ValueChanged += OnNumericValueChanged;
		warningPictureBox.Visible = false;
		warningLabel.Visible = false;
		BackColor = Color.Transparent;
		trackBar.MouseWheel += MouseHandlers.HandleMouseWheel;
		numericUpDown.MouseWheel += MouseHandlers.HandleMouseWheel;
	}

	public void SetTooltip(ToolTip ttip, string tip)
	{
		ttip.SetToolTip(trackBar, tip);
		// Only while the spinner shows, the tip also goes to the spinner's inner child controls
		// whose type name equals a resource string.
		if (IsActive2())
		{
			foreach (object current in numericUpDown.Controls)
			{
				if (current.GetType().Name.Equals(ResourceStrings.GetString(1582302505)))
				{
					ttip.SetToolTip((Control)current, tip);
				}
			}
		}
	}

	public void SetPriority(int priority)
	{
		// Shows the warning icon and a text from ResourceStrings2; the priority argument is not
		// read.
		warningPictureBox.Visible = true;
		warningLabel.Visible = true;
		warningLabel.Text = ResourceStrings2.mlh();
		warningPictureBox.Image = BitmapConverter.ToDrawingImage(TypeHelper.GetIcon(typeof(TriangleIcon2), default(int?)));
	}

	/// <summary>
	/// The updating guard stops the slider handler, fired by the assignment below, from writing
	/// back and raising the event twice. The label needs no refresh because the spinner is visible
	/// here, so it shows only the suffix.
	/// </summary>
	private void OnNumericValueChanged(object sender, EventArgs e)
	{
		if (updating)
		{
			return;
		}
		updating = true;
		trackBar.Value = (int)numericUpDown.Value;
		updating = false;
		if (this.valueChanged != null)
		{
			this.valueChanged(this, EventArgs.Empty);
		}
	}

	private void OnTrackBarValueChanged(object sender, EventArgs e)
	{
		if (!updating)
		{
			updating = true;
			numericUpDown.Value = trackBar.Value;
			updating = false;
			UpdateValueLabel();
			if (this.valueChanged != null)
			{
				this.valueChanged(this, EventArgs.Empty);
			}
		}
	}

	private void UpdateValueLabel()
	{
		// With the spinner shown, the label carries only the decorated suffix; otherwise it holds
		// the number, e.g. value 3 with suffix % gives 3, a separator, % and closing text.
		if (IsActive2())
		{
			if (!string.IsNullOrEmpty(GetLabel()))
			{
				valueLabel.Text = ResourceStrings.GetString(1582502364) + GetLabel() + ResourceStrings.GetString(1582503700);
			}
			else
			{
				valueLabel.Text = string.Empty;
			}
			return;
		}
		int value = trackBar.Value;
		string text = value.ToString();
		if (!string.IsNullOrEmpty(GetLabel()))
		{
			text = text + ResourceStrings.GetString(1582503709) + GetLabel() + ResourceStrings.GetString(1582503700);
		}
		else
		{
			text = text ?? string.Empty;
		}
		valueLabel.Text = text;
	}

	public string Caption()
	{
		return GetFirstIndex().ToString();
	}

	public void Caption(string text)
	{
		int value = 0;
		// Text that does not parse as an int is ignored and leaves the value unchanged.
		if (int.TryParse(text, out value))
		{
			SetFirstIndex(value);
			UpdateValueLabel();
		}
	}

	public void SetValue(object value)
	{
		SetFirstIndex(Convert.ToInt32(value));
		UpdateValueLabel();
	}

	public object GetValue()
	{
		return GetFirstIndex();
	}

	public bool IsEnabled()
	{
		return enabledFlag;
	}

	public void IsEnabled(bool value)
	{
		enabledFlag = value;
	}

	public int GetFirstIndex()
	{
		return trackBar.Value;
	}

	/// <summary>
	/// Clamps into Minimum..Maximum, e.g. -3 in 0..5 becomes 0, and sets both controls under
	/// updating, so no handler runs and valueChanged is not raised; callers refresh the label
	/// themselves.
	/// </summary>
	public void SetFirstIndex(int value)
	{
		int valueOut = value;
		if (valueOut > trackBar.Maximum)
		{
			valueOut = trackBar.Maximum;
		}
		if (valueOut < trackBar.Minimum)
		{
			valueOut = trackBar.Minimum;
		}
		updating = true;
		trackBar.Value = valueOut;
		numericUpDown.Value = valueOut;
		updating = false;
	}

	public int GetSecondIndex()
	{
		return trackBar.Minimum;
	}

	public void SetSecondIndex(int value)
	{
		trackBar.Minimum = value;
		numericUpDown.Minimum = value;
	}

	public int GetThirdIndex()
	{
		return trackBar.Maximum;
	}

	public void SetThirdIndex(int value)
	{
		trackBar.Maximum = value;
		numericUpDown.Maximum = value;
	}

	public int GetFourthIndex()
	{
		return trackBar.SmallChange;
	}

	public void SetFourthIndex(int value)
	{
		// A step of 2 gives arrow-key change 2, tick spacing and page change 20, and spinner
		// increment 2.
		trackBar.SmallChange = value;
		trackBar.TickFrequency = value * 10;
		trackBar.LargeChange = value * 10;
		numericUpDown.Increment = value;
	}

	public string GetLabel()
	{
		return characters;
	}

	public void SetLabel(string value)
	{
		characters = value;
	}

	public bool IsActive2()
	{
		return numericUpDown.Visible;
	}

	public void SetActive(bool value)
	{
		numericUpDown.Visible = value;
	}

	public void AddChangedHandler(EventHandler handler)
	{
		// Lock-free add: if another thread replaced the delegate between the read and
		// CompareExchange, the loop retries with the newer value.
		EventHandler current = valueChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref valueChanged, combined, previous);
		}
		while (current != previous);
	}

	public void RemoveChangedHandler(EventHandler handler)
	{
		EventHandler current = valueChanged;
		EventHandler previous;
		do
		{
			previous = current;
			EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref valueChanged, remaining, previous);
		}
		while (current != previous);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		trackBar = new TrackBar();
		valueLabel = new System.Windows.Forms.Label();
		numericUpDown = new NumericUpDown();
		warningPictureBox = new PictureBox();
		warningLabel = new System.Windows.Forms.Label();
		((ISupportInitialize)trackBar).BeginInit();
		((ISupportInitialize)numericUpDown).BeginInit();
		((ISupportInitialize)warningPictureBox).BeginInit();
		SuspendLayout();
		trackBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		trackBar.Location = new Point(0, 0);
		trackBar.Name = ResourceStrings.GetString(1582302644);
		trackBar.Size = new Size(252, 45);
		trackBar.TabIndex = 0;
		valueLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		valueLabel.AutoSize = true;
		valueLabel.Location = new Point(321, 5);
		valueLabel.Name = ResourceStrings.GetString(1582302628);
		valueLabel.Size = new Size(35, 15);
		valueLabel.TabIndex = 1;
		valueLabel.Text = ResourceStrings.GetString(1582302807);
		numericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		numericUpDown.Location = new Point(254, 3);
		numericUpDown.Name = ResourceStrings.GetString(1582302671);
		numericUpDown.Size = new Size(60, 23);
		numericUpDown.TabIndex = 2;
		numericUpDown.TextAlign = HorizontalAlignment.Right;
		warningPictureBox.Location = new Point(5, 30);
		warningPictureBox.Name = ResourceStrings.GetString(1582302792);
		warningPictureBox.Size = new Size(16, 16);
		warningPictureBox.TabIndex = 3;
		warningPictureBox.TabStop = false;
		warningLabel.AutoSize = true;
		warningLabel.Location = new Point(27, 31);
		warningLabel.Name = ResourceStrings.GetString(1582302828);
		warningLabel.Size = new Size(92, 15);
		warningLabel.TabIndex = 4;
		warningLabel.Text = ResourceStrings.GetString(1582440298);
		AutoScaleDimensions = new SizeF(7f, 15f);
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(warningLabel);
		Controls.Add(warningPictureBox);
		Controls.Add(numericUpDown);
		Controls.Add(valueLabel);
		Controls.Add(trackBar);
		Name = ResourceStrings.GetString(1582302741);
		Size = new Size(364, 46);
		((ISupportInitialize)trackBar).EndInit();
		((ISupportInitialize)numericUpDown).EndInit();
		((ISupportInitialize)warningPictureBox).EndInit();
		base.ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// The pairs below map interface members onto control state: Priority is Height, Order is
	/// Width, IsLocked is Visible, Depth and Weight are Location Y and X, Data is the base Tag, and
	/// Tag(string) keeps a separate string.
	/// </summary>
	public string Label()
	{
		return base.Name;
	}

	public void Label(string value)
	{
		base.Name = value;
	}

	public new string Tag()
	{
		return tagText;
	}

	public void Tag(string value)
	{
		tagText = value;
	}

	public bool IsActive()
	{
		return base.Enabled;
	}

	public void IsActive(bool value)
	{
		base.Enabled = value;
	}

	public int Priority()
	{
		return base.Height;
	}

	public void Priority(int value)
	{
		base.Height = value;
	}

	public int Order()
	{
		return base.Width;
	}

	public void Order(int value)
	{
		base.Width = value;
	}

	public bool IsLocked()
	{
		return base.Visible;
	}

	public void IsLocked(bool value)
	{
		base.Visible = value;
	}

	public int Depth()
	{
		return base.Location.Y;
	}

	public void Depth(int value)
	{
		// Location returns a Point struct by copy, so a new Point is built from the current X and
		// the new Y.
		Point location = base.Location;
		base.Location = new Point(location.X, value);
	}

	public int Weight()
	{
		return base.Location.X;
	}

	public void Weight(int value)
	{
		Point location = base.Location;
		base.Location = new Point(value, location.Y);
	}

	public int Index()
	{
		return index;
	}

	public void Index(int value)
	{
		index = value;
	}

	public object Data()
	{
		return base.Tag;
	}

	public void Data(object value)
	{
		base.Tag = value;
	}

	public int Rank()
	{
		return rank;
	}

	public void Rank(int value)
	{
		rank = value;
	}
}
