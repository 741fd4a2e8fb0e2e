/*
 * Wraps a NumericUpDown and a caption Label in a UserControl that edits one float value shown with
 * a unit caption. It exposes get/set method pairs in place of properties. The value-taking
 * constructor sets the range, value, step and decimal places, then resizes the input and caption
 * to fit the length of the unit text. Every write through Ratio is clamped into the input's range,
 * and every read converts the decimal back to float. Entering and leaving the control toggle a
 * flag read by IsReady and raise separately stored focus and blur handler lists. Several accessors
 * map directly onto base control size, position, visibility, enabled state and Tag.
 */
using System;
using SkiaSharp;
using System.Windows.Forms;

public sealed class UnitInputBox : UserControl, IFloatItem, ICaptionedItem, IPropertyBag {
    /// <summary>
    /// Invoked on Leave and Enter. These lists are changed only through the Add/Remove methods
    /// below, which swap them atomically.
    /// </summary>
    private EventHandler blurHandler;
    private EventHandler focusHandler;
    /// <summary>
    /// Set true on Enter and false on Leave, and read by IsReady.
    /// </summary>
    private bool hasFocus;
    /// <summary>
    /// Only stored and returned by IsEnabled. It does not touch the control's Enabled property,
    /// which IsActive handles.
    /// </summary>
    private bool enabledFlag;
    private System.ComponentModel.IContainer components;
    private Label captionLabel;
    private NumericUpDown numericInput;
    private string tagText;
    private int index;
    private int rank;
    public UnitInputBox() {
        InitializeComponent();
    }
    /// <summary>
    /// Minimum and Maximum are set before the value, so Ratio clamps the value to the new range.
    /// With the defaults the range is 0 to 5 and the value 1 is kept.
    /// </summary>
    public UnitInputBox(string name, float value = 1f, float minimum = 0f, float maximum = 5f, float increment = 3f, string unit = "-") {
        InitializeComponent();
        // Label sets the control's Name, not the visible caption. Hint sets the caption below.
        Label(name);
        numericInput.TextAlign = HorizontalAlignment.Right;
        Ceiling(minimum);
        Floor(maximum);
        Ratio(value);
        BackColor = System.Drawing.Color.Transparent;
        Step(increment);
        // Three decimal places is the default. The app setting replaces it only when settings
        // exist and the override flag is on.
        Precision(3);
        if (AppSettings.GetSettings() != null) {
            if (AppSettings.GetSettings().NumericInputDecimalsOverride) {
                Precision(AppSettings.GetSettings().NumericInputDecimals);
            }
        }
        Hint(ResourceStrings.GetString(1582502364) + unit + ResourceStrings.GetString(1582503700));
        // With no unit the caption is emptied, so the input gains 40 pixels and stretches with the
        // right edge. A unit of four or more characters takes 20 pixels from the input. The label
        // then moves 20 left and widens by 20, which keeps its right edge fixed.
        if (string.IsNullOrEmpty(unit)) {
            Hint(string.Empty);
            numericInput.Width += 40;
            numericInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        } else if (unit.Length >= 4) {
            numericInput.Width -= 20;
            captionLabel.Left -= 20;
            captionLabel.Width += 20;
        }
        base.Enter += OnEnter;
        base.Leave += OnLeave;
        // The wheel handler delegate is created on first use, cached in the static field, and
        // reused by later instances.
        numericInput.MouseWheel += MouseWheelCache.WheelHandler ?? (MouseWheelCache.WheelHandler = MouseHandlers.HandleMouseWheel);
        Disposed += OnDisposed;
    }
    public void Flush() {
        Dispose(true);
    }
    private void OnDisposed(object sender, System.EventArgs e) {
    }
    /// <summary>
    /// Only children of the inner input whose runtime type name equals the resource string get the
    /// tooltip. All other children are skipped.
    /// </summary>
    public void SetToolTipOnChildren(System.Windows.Forms.ToolTip toolTip, string text) {
        foreach (object child in numericInput.Controls) {
            if (!child.GetType().Name.Equals(ResourceStrings.GetString(1582302505))) {
                continue;
            }
            toolTip.SetToolTip((Control)child, text);
        }
    }
    public void SetTint(SKColor a) {
        // The color is lightened through BitmapHelpers with factor 0.8 before it is converted to a
        // GDI color.
        numericInput.BackColor = BitmapConverter.ToGdiColor(BitmapHelpers.LightenColor(a, 0.8f));
    }
    /// <summary>
    /// Above 190 the label auto-sizes and stretches while the input keeps a fixed width. At 190 or
    /// below, only Width changes.
    /// </summary>
    public void SetLevel(int a) {
        if (a > 190) {
            captionLabel.AutoSize = true;
            captionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            numericInput.Anchor = AnchorStyles.Top | AnchorStyles.Left;
        }
        Width = a;
    }
    public string Caption() {
        return Ratio().ToString();
    }
    /// <summary>
    /// Text that float.TryParse rejects leaves the value unchanged. Parsed values are still clamped
    /// by Ratio.
    /// </summary>
    public void Caption(string a) {
        float d = 0f;
        if (float.TryParse(a, out d)) {
            Ratio(d);
        }
    }
    public void SetValue(object a) {
        // The argument must be a boxed float. A boxed double or int fails the unboxing cast and
        // throws.
        Ratio((float)a);
    }
    public object GetValue() {
        return Ratio();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Ratio() {
        return (float)numericInput.Value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Ratio(float a) {
        // The value is clamped in decimal because NumericUpDown.Value throws outside
        // Minimum..Maximum. For example, with range 0 to 5, 7.2 becomes 5 and -1 becomes 0. NaN or
        // infinity throws at the decimal cast.
        decimal d = (decimal)a;
        if (d > numericInput.Maximum) {
            d = numericInput.Maximum;
        }
        if (d < numericInput.Minimum) {
            d = numericInput.Minimum;
        }
        numericInput.Value = d;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AddBlurHandler(EventHandler a) {
        EventHandler d = blurHandler;
        EventHandler o;
        do {
            o = d;
            EventHandler t = (EventHandler)System.Delegate.Combine(o, a);
            d = System.Threading.Interlocked.CompareExchange(ref blurHandler, t, o);
        } while ((object)d != o);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveBlurHandler(EventHandler a) {
        EventHandler d = blurHandler;
        EventHandler o;
        do {
            o = d;
            EventHandler t = (EventHandler)System.Delegate.Remove(o, a);
            d = System.Threading.Interlocked.CompareExchange(ref blurHandler, t, o);
        } while ((object)d != o);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AddFocusHandler(EventHandler a) {
        EventHandler d = focusHandler;
        EventHandler o;
        do {
            o = d;
            EventHandler t = (EventHandler)System.Delegate.Combine(o, a);
            d = System.Threading.Interlocked.CompareExchange(ref focusHandler, t, o);
        } while ((object)d != o);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveFocusHandler(EventHandler a) {
        EventHandler d = focusHandler;
        EventHandler o;
        do {
            o = d;
            EventHandler t = (EventHandler)System.Delegate.Remove(o, a);
            d = System.Threading.Interlocked.CompareExchange(ref focusHandler, t, o);
        } while ((object)d != o);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReady() {
        return hasFocus;
    }
    private void OnLeave(object sender, System.EventArgs e) {
        // The flag is cleared before handlers run, so a blur handler calling IsReady sees false.
        hasFocus = false;
        blurHandler?.Invoke(this, System.EventArgs.Empty);
    }
    private void OnEnter(object sender, System.EventArgs e) {
        // The flag is set before handlers run, so a focus handler calling IsReady sees true.
        hasFocus = true;
        focusHandler?.Invoke(this, System.EventArgs.Empty);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Ceiling() {
        return (float)numericInput.Minimum;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Ceiling(float a) {
        numericInput.Minimum = (decimal)a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Floor() {
        return (float)numericInput.Maximum;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Floor(float a) {
        numericInput.Maximum = (decimal)a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float Step() {
        return (float)numericInput.Increment;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Step(float a) {
        numericInput.Increment = (decimal)a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Precision() {
        return numericInput.DecimalPlaces;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Precision(int a) {
        numericInput.DecimalPlaces = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Hint() {
        return captionLabel.Text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Hint(string a) {
        captionLabel.Text = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void AddScaleChangedHandler(EventHandler a) {
        numericInput.ValueChanged += a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveScaleChangedHandler(EventHandler a) {
        numericInput.ValueChanged -= a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled() {
        return enabledFlag;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool a) {
        enabledFlag = a;
    }
    /// <summary>
    /// The designer container is disposed only when disposing. Base Control.Dispose then handles
    /// the child controls.
    /// </summary>
    protected override void Dispose(bool a) {
        if (a && components != null) {
            components.Dispose();
        }
        base.Dispose(a);
    }
    /// <summary>
    /// Default layout: a 144-wide input at x 0 and a right-anchored 38-wide label at x 148, in a
    /// 191 by 25 control. BeginInit/EndInit and Suspend/ResumeLayout bracket the property setup.
    /// </summary>
    private void InitializeComponent() {
        captionLabel = new Label();
        numericInput = new NumericUpDown();
        ((System.ComponentModel.ISupportInitialize)numericInput).BeginInit();
        SuspendLayout();
        captionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        captionLabel.Location = new System.Drawing.Point(148, 5);
        captionLabel.Name = ResourceStrings.GetString(1582302680);
        captionLabel.Size = new System.Drawing.Size(38, 15);
        captionLabel.TabIndex = 0;
        captionLabel.Text = ResourceStrings.GetString(1582302680);
        captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        numericInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        numericInput.BackColor = System.Drawing.SystemColors.Window;
        numericInput.Location = new System.Drawing.Point(0, 1);
        numericInput.Name = ResourceStrings.GetString(1582302671);
        numericInput.Size = new System.Drawing.Size(144, 23);
        numericInput.TabIndex = 1;
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(numericInput);
        Controls.Add(captionLabel);
        Name = ResourceStrings.GetString(1582302714);
        Size = new System.Drawing.Size(191, 25);
        ((System.ComponentModel.ISupportInitialize)numericInput).EndInit();
        ResumeLayout(false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Label() {
        return Name;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string a) {
        Name = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Tag() {
        return tagText;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(string a) {
        tagText = a;
    }
    /// <summary>
    /// IsActive maps to Enabled, IsLocked to Visible, Priority to Height, Order to Width, Depth to
    /// Location.Y and Weight to Location.X.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsActive() {
        return Enabled;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsActive(bool a) {
        Enabled = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Priority() {
        return Height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Priority(int a) {
        Height = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Order() {
        return Width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Order(int a) {
        Width = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked() {
        return Visible;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void IsLocked(bool a) {
        Visible = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Depth() {
        return Location.Y;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Depth(int a) {
        // Location returns a Point struct copy, so a new Point that keeps X is assigned instead of
        // changing Y in place.
        System.Drawing.Point d = Location;
        Location = new System.Drawing.Point(d.X, a);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Weight() {
        return Location.X;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Weight(int a) {
        // Same as Depth, with Y kept and X replaced.
        System.Drawing.Point d = Location;
        Location = new System.Drawing.Point(a, d.Y);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Index() {
        return index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int a) {
        index = a;
    }
    /// <summary>
    /// Data uses the base Control.Tag object, while Tag() above keeps a separate string field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public object Data() {
        return base.Tag;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Data(object a) {
        base.Tag = a;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Rank() {
        return rank;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Rank(int a) {
        rank = a;
    }
    /// <summary>
    /// The wheel handler stays null until the first value-taking constructor fills it, and it is
    /// then shared across instances.
    /// </summary>
    private static class MouseWheelCache {
        public static MouseEventHandler WheelHandler;
    }
}
