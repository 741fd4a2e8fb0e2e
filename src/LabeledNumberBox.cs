/*
 * Combines a NumericUpDown and a unit label into one integer input that other code drives through
 * get and set methods. The full constructor sets the range before the value, so the value is
 * clamped into it. It shows the unit in brackets and hooks the focus events to a private flag and
 * to observer delegates added through the Add and Remove methods. Values pass in and out as int,
 * while the inner control stores decimals. Several setters (tooltip, offset, size, suppressed)
 * only store a field that the class reads back only through the matching getter.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Size = System.Drawing.Size;

#pragma warning disable IDE1006 // Naming Styles

/// <summary>
/// Labeled numeric input with an optional unit
/// </summary>
#pragma warning disable CAC001 // Class name should be TitleCase.
public sealed class LabeledNumberBox : UserControl, DecimalBox, IBindableControl, IPersistable {
#pragma warning restore CAC001 // Class name should be TitleCase.

    public LabeledNumberBox() {
        InitializeComponent();
    }

    public LabeledNumberBox(string name, int value = 1, int min = 0, int max = 5, int increment = 3, string unit = "-", string tooltip = "") {
        InitializeComponent();

        SetLabel(name);

        numericUpDown1.TextAlign = HorizontalAlignment.Right;

        // Minimum and maximum are set before the value, so WriteValue clamps against the requested
        // range. For example, value 9 with max 5 is stored as 5.
        SetMin(min);
        WriteMaximum(max);
        WriteValue(value);

        BackColor = Color.Transparent;

        WriteIncrement(increment);
        WriteDecimalPlaces(0);

        WriteLabelText(@"[" + unit + @"]");

        // A null or empty unit would show "[]". The label is cleared instead, and the number box
        // is widened by 40 pixels and anchored right to take its place.
        if (string.IsNullOrEmpty(unit)) {
            WriteLabelText(string.Empty);
            numericUpDown1.Width += 40;
            numericUpDown1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        // The delegate fields are read when the event fires, so observers added after construction
        // are still called.
        Enter += (o, e) => {
            _focus = true;
            _enterHandlers?.Invoke(this, EventArgs.Empty);
        };

        Leave += (o, e) => {
            _focus = false;
            _leaveHandlers?.Invoke(this, EventArgs.Empty);
        };

        numericUpDown1.MouseWheel += (o, e) => {
        };

        // This only stores the text. Attaching it to a ToolTip is done separately through
        // SetTooltipOnChildren with a ToolTip the caller supplies.
        if (!string.IsNullOrEmpty(tooltip)) {
            SetTooltip(tooltip);
        }

        numericUpDown1.MouseWheel += ToolTipHelper.HandleMouseWheel;
    }

    #region Events (5) 

    public void DisposeSelf() {
        Dispose(true);
    }

    public void AddLeaveObserver(EventHandler handler) {
        _leaveHandlers += handler;
    }

    public void RemoveLeaveObserver(EventHandler handler) {
        _leaveHandlers -= handler;
    }

    public void AddEnterObserver(EventHandler handler) {
        _enterHandlers += handler;
    }

    public void RemoveEnterObserver(EventHandler handler) {
        _enterHandlers -= handler;
    }

    #endregion Events 

    #region Methods (23) 

    // Public Methods (22) 

    public bool IsFocused() {
        return _focus;
    }

    public void SetTooltipOnChildren(ToolTip tooltip, string text) {
        foreach (object ctr in numericUpDown1.Controls) {
            // This compares the exact runtime type name, so a child whose type is derived under
            // another name is not matched.
            if (ctr.GetType().Name.Equals("TextBox")) {
                tooltip.SetToolTip((Control)ctr, text);
            }
        }
    }

    public void SetIncWidth(int value) {
        // Widths over 190 make the label size to its text and follow the right edge, and the
        // number box stops stretching. Narrower widths keep the existing anchoring.
        if (value > 190) {
            label1.AutoSize = true;
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            numericUpDown1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        }

        this.Width = value;
    }

    public string ReadValueText() {
        return ReadValue().ToString();
    }

    public void SetValueFromText(string value) {
        // Text that is not a valid int is ignored, and the current value stays.
        if (int.TryParse(value, out int a)) {
            WriteValue(a);
        }
    }

    public void UpdateValue(object value) {
        // Throws InvalidCastException unless the value is a boxed int.
        WriteValue((int)value);
    }

    public object GetValueObject() {
        return ReadValue();
    }

    public int ReadValue() {
        // The cast to int drops any fraction if decimal places were raised above zero.
        return (int)numericUpDown1.Value;
    }

    /// <summary>
    /// Clamps into the current Minimum..Maximum before assigning, since NumericUpDown.Value rejects
    /// values outside that range. With a range of 0–5, writing 8 stores 5 and writing -2 stores 0.
    /// </summary>
    public void WriteValue(int maxValue) {
        decimal max = maxValue;
        if (max > numericUpDown1.Maximum) {
            max = numericUpDown1.Maximum;
        }
        if (max < numericUpDown1.Minimum) {
            max = numericUpDown1.Minimum;
        }
        numericUpDown1.Value = max;
    }

    public int ReadMinimum() {
        return (int)numericUpDown1.Minimum;
    }

    public void SetMin(int minValue) {
        // NumericUpDown raises Maximum to match a Minimum set above it and moves the current Value
        // into the new range.
        numericUpDown1.Minimum = minValue;
    }

    public int ReadMaximum() {
        return (int)numericUpDown1.Maximum;
    }

    public void WriteMaximum(int maxValue) {
        numericUpDown1.Maximum = maxValue;
    }

    public int ReadIncrement() {
        return (int)numericUpDown1.Increment;
    }

    public void WriteIncrement(int Increment) {
        numericUpDown1.Increment = Increment;
    }

    public int ReadDecimalPlaces() {
        return numericUpDown1.DecimalPlaces;
    }

    public void WriteDecimalPlaces(int DecimalPlaces) {
        numericUpDown1.DecimalPlaces = DecimalPlaces;
    }

    public string ReadLabelText() {
        return label1.Text;
    }

    public void WriteLabelText(string text) {
        label1.Text = text;
    }

    public void AddValueChangedObserver(EventHandler handler) {
        numericUpDown1.ValueChanged += handler;
    }

    public void RemoveValueChangedObserver(EventHandler handler) {
        numericUpDown1.ValueChanged -= handler;
    }

    public bool IsSuppressed() {
        return _suppressed;
    }

    public void SetSuppressed(bool value) {
        _suppressed = value;
    }

    /// <summary>
    /// Releases the components container when one exists, then lets the base class dispose the
    /// child controls.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion Methods 

    #region Fields (10) 

    private EventHandler _leaveHandlers;
    private EventHandler _enterHandlers;
    private bool _focus;
    private bool _suppressed;
    private IContainer components;

    private Label label1;

    private NumericUpDown numericUpDown1;

    private string _tooltip;
    private int _offset;
    private int _size;

    #endregion Fields 

    #region Methods (22) 

    // Public Methods (21) 

    public string GetLabel() {
        // The visible text is label1's; these two methods read and write the control's Name
        // instead.
        return base.Name;
    }

    public void SetLabel(string value) {
        base.Name = value;
    }

    public string GetTooltip() {
        return _tooltip;
    }

    public void SetTooltip(string value) {
        _tooltip = value;
    }

    public bool IsActive() {
        return base.Enabled;
    }

    public void SetActive(bool value) {
        base.Enabled = value;
    }

    public int GetHeight() {
        return base.Height;
    }

    public void SetHeight(int value) {
        base.Height = value;
    }

    public int GetWidth() {
        return base.Width;
    }

    /// <summary>
    /// Assigns the control's Width, the same as the Width used by SetIncWidth.
    /// </summary>
    public void SetOrder(int value) {
        base.Width = value;
    }

    public bool IsVisible() {
        return base.Visible;
    }

    public void SetVisible(bool value) {
        base.Visible = value;
    }

    public int GetLevel() {
        // The level is the Y position in the parent and the indent is the X position. Each setter
        // keeps the other coordinate unchanged.
        return base.Location.Y;
    }

    public void SetLevel(int value) {
        base.Location = new Point(base.Location.X, value);
    }

    public int GetIndent() {
        return base.Location.X;
    }

    public void SetIndent(int value) {
        base.Location = new Point(value, base.Location.Y);
    }

    public int GetOffset() {
        return _offset;
    }

    public void SetOffset(int v) {
        _offset = v;
    }

    public object GetTag() {
        return base.Tag;
    }

    public void SetTag(object value) {
        base.Tag = value;
    }

    public int GetSize() {
        return _size;
    }

    public void SetSize(int v) {
        _size = v;
    }

    // Private Methods (1) 

    private void InitializeComponent() {
        label1 = new Label();
        numericUpDown1 = new NumericUpDown();
        this.numericUpDown1.BeginInit();
       
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
       
        this.label1.Location = new Point(148, 5);
        this.label1.Name = "label1";
        this.label1.Size = new Size(38, 15);
        this.label1.TabIndex = 0;
        this.label1.Text = "label1";
        this.label1.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // numericUpDown1
        // 
        this.numericUpDown1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
       
        this.numericUpDown1.Location = new Point(0, 1);
        this.numericUpDown1.Name = "numericUpDown1";
        this.numericUpDown1.Size = new Size(144, 23);
        this.numericUpDown1.TabIndex = 1;
        // 
        // CustomRadio
        // 
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
       
        this.Controls.Add(this.numericUpDown1);
        this.Controls.Add(this.label1);
        this.Name = "CustomRadio";
        this.Size = new Size(191, 25);
        this.numericUpDown1.EndInit();
        this.ResumeLayout(false);
    }

    #endregion Methods 
}
