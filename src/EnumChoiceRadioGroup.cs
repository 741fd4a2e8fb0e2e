/*
 * Builds a vertical column of radio buttons, one for each item that ChoiceItemFactory.GetEnumItems
 * returns for TRadioType, and keeps the chosen one as an int in _selectedValue. That int serves as
 * both the button position and the enum's numeric value, so SelectedValue simply converts it with
 * Enum.ToObject. A user click stores the clicked button's Tag position and then raises the
 * handlers that were added. Caption(string) and SetValue set the int and check the matching
 * button. Most property-bag members reuse base control state: Height, Width, Location, Visible and
 * Enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// Radio Button List from enum data
/// </summary>
public sealed class EnumChoiceRadioGroup<TRadioType> : UserControl, IChoiceSetting<TRadioType>, ICaptionedItem, IPropertyBag where TRadioType : Enum
{
    /// <summary>
    /// Buttons in the order they were built; a button's position here equals the int stored in its
    /// Tag.
    /// </summary>
    private List<RadioButton> _radioButtons = new List<RadioButton>();
    private EventHandler _valueChangedEvent;
    /// <summary>
    /// Caption(string) can store a value outside 0..Count-1; Initialize resets that to 0.
    /// </summary>
    private int _selectedValue = 0;
    private bool _isDirty = false;
    /// <summary>
    /// Backs the new Tag property; base Control.Tag is exposed separately through Data.
    /// </summary>
    private string _configKey;
    private int _Index = 0;

    public EnumChoiceRadioGroup(string configKey, EventHandler valueChangedEvent)
    {
        this.Label = configKey;
        this.Index = 1;
        // Setting Checked in code does not raise Click, so the initial selection fires no change
        // event.
        this.Initialize(typeof(TRadioType));
        if (valueChangedEvent != null)
        {
            this.AddChangedHandler(valueChangedEvent);
        }
    }

    private void Initialize(Type inType)
    {
        // Clearing both the controls and the list lets SetEnumType rebuild from scratch, picture
        // boxes included.
        Controls.Clear();
        _radioButtons.Clear();

        List<ChoiceItem> values = ChoiceItemFactory.GetEnumItems(inType);
        int top = 2;
        int left = 2;
        int height = 25;
        int index = 0;
        // An earlier selection is kept only when it lies between 1 and Count-1; any other value
        // falls back to 0. For example, 3 with two items gives 0.
        if (_selectedValue > 0)
        {
            if (_selectedValue < values.Count)
            {
                index = _selectedValue;
            }
        }

        for (int i = 0; i < values.Count; i++)
        {
            RadioButton button = new RadioButton();
            button.Text = values[i].GetDescription();
            button.Location = new System.Drawing.Point(left, top);
            button.Click += new EventHandler(this.ChangeEventSelectedItem);
            button.Tag = i;
            button.AutoSize = true;
            button.TextAlign = ContentAlignment.MiddleLeft;

            // The image sits at the left edge and the button moves 25 px right; rows stay 25 px
            // apart whatever the image height.
            if(values[i].OptionImage != null)
            {
                SKBitmap img = values[i].OptionImage;
                PictureBox thumbImage = new PictureBox();
                thumbImage.Image = BitmapConverter.ToImage(img);
                thumbImage.Size = new Size(img.Width, img.Height);
                thumbImage.Location = new Point(left, top);
                this.Controls.Add(thumbImage);
                button.Location = new Point(left+25, top);
            }
            
            // Each non-empty tooltip overwrites the previous one, so the last such item's tooltip
            // is what remains.
            if (!string.IsNullOrEmpty(values[i].GetToolTip()))
            {
                this.Tag = values[i].GetToolTip();
            }

            if (i == index)
            {
                this._selectedValue = index;
                button.Checked = true;
            }
            top = top + height;
            this.Controls.Add(button);
            _radioButtons.Add(button);
        }
        // Priority writes Height, so four items make the control 100 px tall.
        this.Priority = values.Count * height;
    }

    public void SetToolTips(ToolTip controlTip, string tipValue)
    {
        foreach (RadioButton radio in _radioButtons)
        {
            controlTip.SetToolTip(radio, tipValue);
        }
    }

    /// <summary>
    /// Handlers receive the clicked RadioButton as sender, not this control.
    /// </summary>
    private void ChangeEventSelectedItem(object sender, EventArgs args)
    {
        _selectedValue = (int)((RadioButton)sender).Tag;
        _valueChangedEvent?.Invoke(sender, args);
    }

    public void AddChangedHandler(EventHandler value)
    {
        _valueChangedEvent += value;
    }

    public void RemoveChangedHandler(EventHandler value)
    {
        _valueChangedEvent -= value;
    }

    public string Caption()
    {
        return _selectedValue.ToString();
    }

    /// <summary>
    /// Text that is not a number changes nothing. A number is stored even when out of range but
    /// only checks a button when it is in range. For example, "7" with three buttons stores 7 and
    /// leaves the check marks as they are.
    /// </summary>
    public void Caption(string inValue)
    {
        int i = 0;
        if (int.TryParse(inValue, out i))
        {
            _selectedValue = i;
            if (i >= 0)
            {
                if (i < _radioButtons.Count)
                {
                    // With AutoCheck on, checking one RadioButton unchecks its siblings in the
                    // same container.
                    _radioButtons[i].Checked = true;
                }
            }
        }
    }

    public bool IsEnabled
    {
        get { return _isDirty; }
        set { _isDirty = value; }
    }

    /// <summary>
    /// The value must be a boxed int. An out-of-range value throws from the list indexer after
    /// _selectedValue has already been set.
    /// </summary>
    public void SetValue(object value)
    {
        this._selectedValue = (int)value;
        _radioButtons[_selectedValue].Checked = true;
    }

    public object GetValue()
    {
        return SelectedValue;
    }

    public TRadioType SelectedValue => (TRadioType)Enum.ToObject(typeof(TRadioType), this._selectedValue);

    TRadioType IChoiceSetting<TRadioType>.GetValue() => SelectedValue;


    public void SetValue(TRadioType inValue)
    {
        // The enum's underlying number is used directly as the button position.
        this._selectedValue = Convert.ToInt32(inValue);
        _radioButtons[this._selectedValue].Checked = true;
    }

    public void SetEnumType(Type selectedValue)
    {
        // Always rebuilds for TRadioType, whatever type is passed in; the current selection
        // survives only under Initialize's range rule.
        Initialize(typeof(TRadioType));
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

    /// <summary>
    /// This hides Control.Tag, so code that holds this object as a Control reads the base Tag
    /// (Data) instead.
    /// </summary>
    public new string Tag
    {
        get
        {
            return _configKey;
        }
        set
        {
            _configKey = value;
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

    /// <summary>
    /// Changing Depth moves only Y and keeps X; Weight does the reverse.
    /// </summary>
    public int Depth
    {
        get
        {
            return this.Location.Y;
        }
        set
        {
            this.Location = new System.Drawing.Point(this.Location.X, value);
        }
    }

    public int Weight
    {
        get
        {
            return this.Location.X;
        }
        set
        {
            this.Location = new System.Drawing.Point(value, this.Location.Y);
        }
    }

    public int Index
    {
        get { return _Index; }
        set { _Index = value; }
    }

    public object Data { get => base.Tag; set => base.Tag = value; }

    /// <summary>
    /// Stored in a private field, not in the control's TabIndex.
    /// </summary>
    public int Rank { get => _TabIndex; set => _TabIndex = value; }

    private int _TabIndex;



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

    bool ICaptionedItem.IsEnabled() => IsEnabled;
    void ICaptionedItem.IsEnabled(bool value) => IsEnabled = value;
}
