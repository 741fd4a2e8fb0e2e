/*
 * A WinForms user control that pairs a NumericUpDown with a unit label and exposes value, range,
 * step, decimal places, focus and layout through get/set pairs for its settings and persistence
 * interfaces. The constructor sets the range before the value, so the value is clamped to the
 * requested bounds. Enter and Leave update a focus flag and then raise the entered and moved
 * handlers. Several member names don't match what they touch, so check each body before relying on
 * a name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;
using Control = System.Windows.Forms.Control;
// ReSharper disable VirtualMemberHierarchy

public sealed class NumericInputControl : UserControl, IFloatSettings, IBindableControl, IPersistable
    {
        /// <summary>
        /// Raised on Leave (_moved) and on Enter (_entered); filled through AddMoved and
        /// AddEntered.
        /// </summary>
        private EventHandler _moved;
        private EventHandler _entered;

        /// <summary>
        /// True between Enter and Leave; this is what IsEnabled reports.
        /// </summary>
        private bool _FFocus;
        /// <summary>
        /// Only stored and returned by IsReadOnly; nothing here applies it to the input.
        /// </summary>
        private bool _isLinked;
        private IContainer components;
        private Label _Name;
        private NumericUpDown _Numeric;
                
        private string _ToolTipText;
        /// <summary>
        /// _offset and _size are only stored and returned; they don't affect layout.
        /// </summary>
        private int _offset;
        private int _size;
            
        public NumericInputControl()
        {
            InitializeComponent();
        }

        public NumericInputControl(string Name, float Value = 1.0F, float Minimum = 0.0F, float Maximum = 5.0F,
            float Increment = 3.0F,string unit ="-", string toolTip = "")
        {
            InitializeComponent();
            SetName(Name);
            _Numeric.TextAlign = HorizontalAlignment.Right;
            // Range goes in first so SetWidth clamps against it: with Value 7 and Maximum 5 the
            // control shows 5.
            SetMinimum(Minimum);
            SetDepth(Maximum);
            SetWidth(Value);
            BackColor = Color.Transparent;
            SetOpacity(Increment);
            // Three decimal places unless settings exist and their override flag is on.
            SetLayer(3);
            if (SceneState.GetSettings() != null )
            {
                if (SceneState.GetSettings().NumericInputDecimalsOverride)
                {
                    SetLayer(SceneState.GetSettings().NumericInputDecimals);
                }
            }
            
            // A null unit gives three spaces here, then the branch below blanks the label, widens
            // the input by 40 and stretches it.
            SetLabel(" " + unit + "  ");

            if (String.IsNullOrEmpty(unit))
            {
                SetLabel(string.Empty);
                _Numeric.Width += 40;
                _Numeric.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            }
            else if (unit.Length >= 4)
            {
                // The label's left edge moves by the same 20 it widens by, so its right edge stays
                // and the input gives up the space.
                _Numeric.Width -= 20;
                _Name.Left -= 20;
                _Name.Width += 20;
            }
            
            base.Enter += (_, _) =>
            {
                // The flag is set before handlers run, so they already see the new state through
                // IsEnabled.
                _FFocus = true;
                _entered?.Invoke(this, EventArgs.Empty);
            };
            base.Leave += (_, _) =>
            {
                _FFocus = false;
                _moved?.Invoke(this, EventArgs.Empty);
            };
            
           _Numeric.MouseWheel += ToolTipHelper.HandleMouseWheel;
           
            if(!String.IsNullOrEmpty(toolTip))
                SetTooltip(toolTip);
            Disposed += NumericPlus_Disposed;
        }
        
        public new void Refresh()
        {
            Dispose(true);
        }
        private void NumericPlus_Disposed(object? Sender, EventArgs EargS)
        {
        }

        public void ApplyToolTip(ToolTip toolTip, string text)
        {
            {
                foreach (Control control in _Numeric.Controls)
                {
                    // Only children whose runtime type name is exactly "Up-Down" get the tooltip.
                    if (control.GetType().Name.Equals("Up-Down"))
                        toolTip.SetToolTip(control, text);
                }
            }
        }
        public void SetColor(SKColor color)
        {
            // Background is the given colour lightened by 0.8 and converted to a System.Drawing
            // colour.
            _Numeric.BackColor = GraphicsExtensions.ToDrawingColor(DrawingHelpers.Lighten(color, 0.8f));
        }
        
        public void ResizeWidth(int width)
        {
            // Above 190 the label sizes to its text and the input stops stretching; otherwise the
            // designer anchors stay.
            if (width > 190)
            {
                _Name.AutoSize = true;
                _Name.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
                _Numeric.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            }

            Width = width;
        }
        
         public string GetValueText()
        {
                return GetWidth().ToString();
        }
        /// <summary>
        /// Setzt den Wert selber.
        /// </summary>
        /// <param name="strvalue"></param>
        public void SetValueFromText(string strvalue)
        {
            float lval = 0.0F;
            // Unparsable text leaves the value unchanged; parsed values are still clamped by
            // SetWidth.
            if (float.TryParse(strvalue, out lval))
            {
                SetWidth(lval);
            }
        }
        
        /// <summary>
        /// Setzt den Wert selber.
        /// </summary>
        /// <param name="value"></param>
        public void SetValueBoxed(object value)
        {
            // Unboxing needs a boxed float; a boxed double or decimal throws InvalidCastException.
            SetWidth((float)value);
        }

        public object GetValueBoxed()
        {
            return GetWidth();
        }
        public float GetWidth()
        {
            return (float)_Numeric.Value;
        }

        /// <summary>
        /// Sets the displayed value, clamped to [Minimum, Maximum] because NumericUpDown.Value
        /// throws outside that range; with range 0..5, 7.2 becomes 5. Converting NaN or infinity to
        /// decimal throws OverflowException.
        /// </summary>
        public void SetWidth(float value)
        {
            decimal maxValue = (decimal)value;
            if (maxValue > _Numeric.Maximum)
                maxValue = _Numeric.Maximum;
            if (maxValue < _Numeric.Minimum)
                maxValue = _Numeric.Minimum;
            _Numeric.Value = maxValue;
        }
        /// <summary>
        /// Lock-free add: retries until CompareExchange finds the field unchanged since it was
        /// read, so a concurrent add or remove isn't lost.
        /// </summary>
        public void AddMoved(EventHandler value)
        {
            EventHandler eventHandler = _moved;
            EventHandler obj;
            do
            {
                obj = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(obj, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref _moved, value2, obj);
            }
            while (eventHandler != obj);
        }
        /// <summary>
        /// Same retry loop as AddMoved, with Delegate.Remove.
        /// </summary>
        public void RemoveMoved(EventHandler value)
        {
            EventHandler eventHandler = _moved;
            EventHandler obj;
            do
            {
                obj = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(obj, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref _moved, value2, obj);
            }
            while (eventHandler != obj);
        }
        /// <summary>
        /// Same retry loop as AddMoved, on _entered.
        /// </summary>
        public void AddEntered(EventHandler value)
        {
            EventHandler eventHandler = _entered;
            EventHandler obj;
            do
            {
                obj = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(obj, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref _entered, value2, obj);
            }
            while (eventHandler != obj);
        }

        /// <summary>
        /// Same retry loop as RemoveMoved, on _entered.
        /// </summary>
        public void RemoveEntered(EventHandler value)
        {
            EventHandler eventHandler = _entered;
            EventHandler obj;
            do
            {
                obj = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(obj, value);
                eventHandler = System.Threading.Interlocked.CompareExchange(ref _entered, value2, obj);
            }
            while (eventHandler != obj);
        }

        /// <summary>
        /// Reports focus, not the control's Enabled state; IsActive returns Enabled.
        /// </summary>
        public bool IsEnabled()
        {
            return _FFocus;
        }
     
        
        /// <summary>
        /// Returns the minimum.
        /// </summary>
        public float GetHeight()
        {
            return (float)_Numeric.Minimum;
        }

        public void SetMinimum(float minimum)
        {
            _Numeric.Minimum = (decimal)minimum;
        }

        public float GetDepth()
        {
            return (float)_Numeric.Maximum;
        }

        /// <summary>
        /// Sets the maximum.
        /// </summary>
        public void SetDepth(float maximum)
        {
            _Numeric.Maximum = (decimal)maximum;
        }
        public float GetIncrement()
        {
            return (float)_Numeric.Increment;
        }

        /// <summary>
        /// Sets the step used by arrows and mouse wheel.
        /// </summary>
        public void SetOpacity(float increment)
        {
            _Numeric.Increment = (decimal)increment;
        }

        public int GetLayer()
        {
            return _Numeric.DecimalPlaces;
        }

        /// <summary>
        /// Sets decimal places shown.
        /// </summary>
        public void SetLayer(int decimalPlaces)
        {
            _Numeric.DecimalPlaces = decimalPlaces;
        }

        public string GetLabel2()
        {
            return _Name.Text;
        }

        public void SetLabel(string text)
        {
           
            _Name.Text = text;
        }
        public void AddChanged(EventHandler value)
        {
            // Handlers go straight onto ValueChanged, so they also fire when SetWidth changes the
            // value from code.
            _Numeric.ValueChanged += value;
        }
        public void RemoveChanged(EventHandler value)
        {
            _Numeric.ValueChanged -= value;
        }
        
        public bool IsReadOnly()
        {
            return _isLinked;
        }
        public void IsReadOnly(bool value)
        {
            _isLinked = value;
        }
    
      
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            _Name = new System.Windows.Forms.Label();
            _Numeric = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)_Numeric).BeginInit();
            SuspendLayout();

            _Name.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            _Name.Location = new Point(148, 5);
            _Name.Name = "NL_1";
            _Name.Size = new Size(38, 15);
            _Name.TabIndex = 0;
            _Name.Text = "NL_1";
            _Name.TextAlign = ContentAlignment.MiddleLeft;

            _Numeric.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            _Numeric.BackColor = SystemColors.Window;
            _Numeric.Location = new Point(0, 1);
            _Numeric.Name = "NumericPlusModul1";
            _Numeric.Size = new Size(144, 23);
            _Numeric.TabIndex = 1;

            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_Numeric);
            Controls.Add(_Name);
            Name = "NUD";
            Size = new Size(191, 25);
            ((System.ComponentModel.ISupportInitialize)_Numeric).EndInit();
            ResumeLayout(false);

        }
        /// <summary>
        /// Returns the control's Name; GetLabel2 returns the label text.
        /// </summary>
        public string GetLabel()
        {
            return Name;
        }
        public void SetName (string name)
        {
            Name = name;
        }
     public string GetTooltip ()
        {
            return _ToolTipText;
        }
        public void SetTooltip (string toolTipText)
        {
            _ToolTipText = toolTipText;
        }
     public bool IsActive()
    {
        return Enabled;
    }
    public void SetActive(bool enabled)
    {
        Enabled = enabled;
    }
    public int GetControlHeight()
    {
        return Height;
    }
    public void SetControlHeight(int height)
    {
        Height = height;
    }
    public int GetControlWidth()
    {
        return Width;
    }
    /// <summary>
    /// Sets the control width.
    /// </summary>
    public void SetOrder(int width)
    {
        Width = width;
    }
    public bool IsVisible()
    {
        return Visible;
    }
    public void SetVisible(bool visible)
    {
        Visible = visible;
    }
    public int GetLevel()
    {
        return Location.Y;
    }
    /// <summary>
    /// Changes only Y and keeps X; SetIndent does the reverse.
    /// </summary>
    public void SetLevel(int top)
    {
        Point location = Location;
        Point obj = new Point(location.X, top);
        Location = obj;
    }
    public int GetIndent()
    {
        return Location.X;
    }
    public void SetIndent(int left)
    {
        Point location = Location;
        Point obj = new Point(left, location.Y);
        Location = obj;
    }
    public int GetOffset()
    {
        return _offset;
    }
    public void SetOffset(int offset)
    {
        _offset = offset;
    }
    public object GetTag()
    {
        return Tag;
    }
    public void SetTag(object tag)
    {
        Tag = tag;
    }
    public int GetSize()
    {
        return _size;
    }
    public void SetSize(int size)
    {
        _size = size;
    }

    // IFloatSettings and IPersistable names for the members above.
    public void SetHeight(float value) => SetMinimum(value);
    public float GetOpacity() => GetIncrement();
    public void SetPrecision(int value) => SetLayer(value);
    /// <summary>
    /// Click handlers are mapped to the Enter-driven entered handlers.
    /// </summary>
    public void AddClicked(EventHandler handler) => AddEntered(handler);
    public void RemoveClicked(EventHandler handler) => RemoveEntered(handler);
    /// <summary>
    /// Explicit implementations keep the integer control height apart from the float GetHeight,
    /// which returns the minimum.
    /// </summary>
    int IPersistable.GetHeight() => GetControlHeight();
    void IPersistable.SetHeight(int value) => SetControlHeight(value);
}
