/*
 * Pairs a TrackBar with an optional NumericUpDown and keeps both showing the same integer, with a
 * caption label and a hidden indicator row. Each control's change handler copies its value into
 * the other while the updating flag is set, so the echoed event returns early instead of looping,
 * and only these user-driven changes raise ValueChanged. The Value setter clamps the value and
 * writes both controls under the same flag, so programmatic sets raise nothing and callers refresh
 * the caption themselves. The remaining accessors map label, enabled state, size and position onto
 * the control's own properties or onto stored fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

// A title track bar control with spinner
public sealed class NumericSlider : System.Windows.Forms.UserControl, ComboControl, IBindableControl, IPersistable
{
    private bool updating;

    private bool isLocked;

    private string suffixText;

    private IContainer components = null;

    private TrackBar trackBar;

    private Label captionLabel;

    private NumericUpDown numericUpDown;

    private PictureBox indicatorPicture;

    private Label indicatorLabel;

    private string tooltipText;

    private int storedOffset;

    private int storedSize;

    public event EventHandler ValueChanged;

    /// <summary>
    /// Minimum and Maximum are set before Value, so the initial value is clamped against the new
    /// range. The change handlers are attached only afterwards, so construction raises no
    /// ValueChanged.
    /// </summary>
    public NumericSlider(string name, int initialValue = 1, int minimum = 0, int maximum = 5, int step = 1, string suffix = "%", bool showNumericInput = false, string tooltip = "")
    {
        this.InitializeComponent();
        SetLabel(name);
        Minimum = minimum;
        Maximum = maximum;
        Value = initialValue;
        Step = step;
        ShowNumericInput = showNumericInput;
        Suffix = suffix;
        if (!showNumericInput)
        {
            // Without the spinner, the track bar takes over the spinner's 60-pixel width.
            trackBar.Width += 60;
        }
        this.UpdateCaption();
        trackBar.ValueChanged += new EventHandler(this.OnTrackBarValueChanged);
        numericUpDown.ValueChanged += new EventHandler(this.OnNumericValueChanged);
        indicatorPicture.Visible = false;
        indicatorLabel.Visible = false;
        BackColor = Color.Transparent;
        trackBar.MouseWheel += ToolTipHelper.HandleMouseWheel;
        numericUpDown.MouseWheel += ToolTipHelper.HandleMouseWheel;
        if (!string.IsNullOrEmpty(tooltip))
        {
            SetTooltip(tooltip);
        }
    }

    public void SetTooltip(ToolTip toolTip, string text)
    {
        toolTip.SetToolTip(trackBar, text);
        if (ShowNumericInput)
        {
            // Only child controls whose runtime type name matches the looked-up name receive the
            // tooltip.
            foreach (object child in numericUpDown.Controls)
            {
                if (child.GetType().Name.Equals(EncodedStringTable.LookupString(-2032592640)))
                {
                    toolTip.SetToolTip((Control)child, text);
                }
            }
        }
    }

    public void ShowIndicator(int level)
    {
        indicatorPicture.Visible = true;
        indicatorLabel.Visible = true;
        indicatorLabel.Text = LocalizedStrings.LocalizedText1442();
        indicatorPicture.Image = GraphicsExtensions.ToDrawingBitmap(IconCache.GetIcon(typeof(CenteredTrianglePainter), null));
    }

    private void OnNumericValueChanged(object sender, EventArgs e)
    {
        if (updating)
        {
            return;
        }
        updating = true;
        // The cast truncates the decimal spinner value. The caption is not refreshed here because,
        // with the spinner shown, it holds only the suffix.
        trackBar.Value = (int)numericUpDown.Value;
        updating = false;
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnTrackBarValueChanged(object sender, EventArgs e)
    {
        if (updating)
        {
            return;
        }
        updating = true;
        // Writing the spinner fires OnNumericValueChanged, which returns at once because updating
        // is set.
        numericUpDown.Value = (decimal)trackBar.Value;
        updating = false;
        this.UpdateCaption();
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateCaption()
    {
        // With the spinner visible the number already appears there, so the caption carries only
        // the suffix between two looked-up strings, or is empty when there is no suffix.
        if (ShowNumericInput)
        {
            if (!string.IsNullOrEmpty(Suffix))
            {
                captionLabel.Text = EncodedStringTable.LookupString(-2032514448) + Suffix + EncodedStringTable.LookupString(-2032504274);
                return;
            }
            captionLabel.Text = string.Empty;
            return;
        }
        // Otherwise the caption is the track bar value followed by the suffix. Value 40 with
        // suffix "%" gives "40", a looked-up separator, "%", then a closing string.
        int value = trackBar.Value;
        string text = value.ToString();
        if (!string.IsNullOrEmpty(Suffix))
        {
            text = text + EncodedStringTable.LookupString(-2032504282) + Suffix + EncodedStringTable.LookupString(-2032504274);
        }
        else
        {
            text = text ?? string.Empty;
        }
        captionLabel.Text = text;
    }

    public string GetValueText()
    {
        return this.Value.ToString();
    }

    public void SetValueFromText(string text)
    {
        int num = 0;
        // Unparsable text is ignored and the current value is kept; parsed values are clamped by
        // the Value setter.
        if (int.TryParse(text, out num))
        {
            this.Value = num;
            this.UpdateCaption();
        }
    }

    public void SetValue(object value)
    {
        value.ToString();
        // Convert.ToInt32 rounds non-integer numbers. The caption is updated explicitly because
        // the Value setter suppresses the handler that would otherwise refresh it.
        this.Value = Convert.ToInt32(value);
        this.UpdateCaption();
    }

    public object GetValue()
    {
        return this.Value;
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    public int Value
    {
        get { return trackBar.Value; }
        set
        {
            int num = value;
            // Clamps to the track bar range: with Minimum 0 and Maximum 5, 9 becomes 5 and -2
            // becomes 0.
            if (num > trackBar.Maximum)
            {
                num = trackBar.Maximum;
            }
            if (num < trackBar.Minimum)
            {
                num = trackBar.Minimum;
            }
            // Both controls are written under the guard, so neither handler runs and no
            // ValueChanged is raised.
            updating = true;
            trackBar.Value = num;
            numericUpDown.Value = (decimal)num;
            updating = false;
        }
    }

    public int Minimum
    {
        get { return trackBar.Minimum; }
        set
        {
            trackBar.Minimum = value;
            numericUpDown.Minimum = (decimal)value;
        }
    }

    public int Maximum
    {
        get { return trackBar.Maximum; }
        set
        {
            trackBar.Maximum = value;
            numericUpDown.Maximum = (decimal)value;
        }
    }

    public int Step
    {
        get { return trackBar.SmallChange; }
        set
        {
            trackBar.SmallChange = value;
            // Ticks and page steps are ten small steps: Step 2 gives SmallChange 2, TickFrequency
            // 20 and LargeChange 20, and the spinner increments by 2.
            trackBar.TickFrequency = value * 10;
            trackBar.LargeChange = value * 10;
            numericUpDown.Increment = (decimal)value;
        }
    }

    public string Suffix
    {
        get { return suffixText; }
        set { suffixText = value; }
    }

    public bool ShowNumericInput
    {
        get { return numericUpDown.Visible; }
        set { numericUpDown.Visible = value; }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Places the track bar at the left edge, 252 wide, the spinner just right of it at x 254, and
    /// the caption at x 321. The indicator icon and label sit on a second row, which the
    /// constructor hides.
    /// </summary>
    private void InitializeComponent()
    {
        trackBar = new TrackBar();
        captionLabel = new Label();
        numericUpDown = new NumericUpDown();
        indicatorPicture = new PictureBox();
        indicatorLabel = new Label();
        trackBar.BeginInit();
        numericUpDown.BeginInit();
        ((ISupportInitialize)indicatorPicture).BeginInit();
        base.SuspendLayout();
        trackBar.Anchor = (AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top);
        trackBar.Location = new Point(0, 0);
        trackBar.Name = EncodedStringTable.LookupString(-2032592483);
        trackBar.Size = new Size(252, 45);
        trackBar.TabIndex = 0;
        captionLabel.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
        captionLabel.AutoSize = true;
        captionLabel.Location = new Point(321, 5);
        captionLabel.Name = EncodedStringTable.LookupString(-2032592403);
        captionLabel.Size = new Size(35, 15);
        captionLabel.TabIndex = 1;
        captionLabel.Text = EncodedStringTable.LookupString(-2032592386);
        numericUpDown.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
        numericUpDown.Location = new Point(254, 3);
        numericUpDown.Name = EncodedStringTable.LookupString(-2032592538);
        numericUpDown.Size = new Size(60, 23);
        numericUpDown.TabIndex = 2;
        numericUpDown.TextAlign = HorizontalAlignment.Right;
        indicatorPicture.Location = new Point(5, 30);
        indicatorPicture.Name = EncodedStringTable.LookupString(-2032592399);
        indicatorPicture.Size = new Size(16, 16);
        indicatorPicture.TabIndex = 3;
        indicatorPicture.TabStop = false;
        indicatorLabel.AutoSize = true;
        indicatorLabel.Location = new Point(27, 31);
        indicatorLabel.Name = EncodedStringTable.LookupString(-2032592427);
        indicatorLabel.Size = new Size(92, 15);
        indicatorLabel.TabIndex = 4;
        indicatorLabel.Text = EncodedStringTable.LookupString(-2032437789);
        base.AutoScaleDimensions = new SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(indicatorLabel);
        base.Controls.Add(indicatorPicture);
        base.Controls.Add(numericUpDown);
        base.Controls.Add(captionLabel);
        base.Controls.Add(trackBar);
        base.Name = EncodedStringTable.LookupString(-2032592836);
        base.Size = new Size(364, 46);
        trackBar.EndInit();
        numericUpDown.EndInit();
        ((ISupportInitialize)indicatorPicture).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    public string GetLabel()
    {
        return base.Name;
    }

    public void SetLabel(string label)
    {
        base.Name = label;
    }

    public string GetTooltip()
    {
        return tooltipText;
    }

    public void SetTooltip(string tooltip)
    {
        tooltipText = tooltip;
    }

    public bool IsActive()
    {
        return base.Enabled;
    }

    public void SetActive(bool active)
    {
        base.Enabled = active;
    }

    public int GetHeight()
    {
        return base.Height;
    }

    public void SetHeight(int height)
    {
        base.Height = height;
    }

    public int GetWidth()
    {
        return base.Width;
    }

    public void SetOrder(int width)
    {
        base.Width = width;
    }

    public bool IsVisible()
    {
        return base.Visible;
    }

    public void SetVisible(bool visible)
    {
        base.Visible = visible;
    }

    public int GetLevel()
    {
        return base.Location.Y;
    }

    public void SetLevel(int level)
    {
        // Location returns a Point value, so a new Point is built and assigned back to move the
        // control vertically only.
        Point point = base.Location;
        point = new Point(point.X, level);
        base.Location = point;
    }

    public int GetIndent()
    {
        return base.Location.X;
    }

    public void SetIndent(int indent)
    {
        Point point = base.Location;
        point = new Point(indent, point.Y);
        base.Location = point;
    }

    /// <summary>
    /// Offset and size are only stored and returned; nothing in this control applies them to
    /// layout.
    /// </summary>
    public int GetOffset()
    {
        return storedOffset;
    }

    public void SetOffset(int offset)
    {
        storedOffset = offset;
    }

    public object GetTag()
    {
        return base.Tag;
    }

    public void SetTag(object tag)
    {
        base.Tag = tag;
    }

    public int GetSize()
    {
        return storedSize;
    }

    public void SetSize(int size)
    {
        storedSize = size;
    }
}
