using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// Radio Button Panel built from an enumeration, with optional icons
/// </summary>
/// <typeparam name="T"></typeparam>
public sealed class EnumRadioGroup<T>: UserControl ,IEnumSetting<T>, IBindableControl, IPersistable where T:Enum
{
    private List<RadioButton>       radios = new List<RadioButton>();
    private EventHandler            _click;
    private int                     _selectedIndex = 0;
    private bool                    _enableEvent = false;
    private string                  _additionalTag;
    private int                     _intTag = 0;
    private int                     _yPosition = 0;

    /// <summary>
    /// Default Constructor
    /// </summary>
    /// <param name="a_name"></param>
    /// <param name="a_event"></param>
    public EnumRadioGroup(string a_name, EventHandler a_event)
    {
        Name = a_name;
        SetOffset(1);
        // The buttons are built before any handler is attached.
        CreateFromTypeEnum(typeof(T));
        if (a_event != null)
        {
            AddStarted(a_event);
        }
    }

    /// <summary>
    /// Displays an enum to attached, as radio button
    /// </summary>
    /// <param name="a_type"></param>
    private void CreateFromTypeEnum(Type a_type)
    {
        // Both collections are cleared so a rebuild does not stack new buttons on the old ones.
        Controls.Clear();
        radios.Clear();

        int iX = 2;
        int iY = 2;

        int selectedIndex = 0;
        var enums = EnumHelper.GetEnumDescriptors(a_type);

        // A stored index survives a rebuild only when it lies in 1..Count-1. A zero, negative or
        // too-large index falls back to the first entry.
        if (_selectedIndex > 0)
        {
            if (_selectedIndex < enums.Count)
            {
                selectedIndex = _selectedIndex;
            }
        }

        // 25 px is both the row step and the shift that makes room for an icon. The control height
        // is entries × 25, so 4 entries give 100 px.
        var vrightOfset = 25;
        for (int i = 0; i < enums.Count; i++)
        {
            var radio = new RadioButton();
            radio.Text = enums[i].QGetDescription();
            radio.Location = new Point(iX, iY);
            radio.Click += new EventHandler(RadiobuttonClicked);
            // The position in the descriptor list becomes the selection index. RadiobuttonClicked
            // reads it back through this Tag.
            radio.Tag = i;
            radio.AutoSize = true;
            radio.TextAlign = ContentAlignment.MiddleLeft;

            if (enums[i].ImageEmbed != null)
            {
                var bitmap = enums[i].ImageEmbed;

                var picturebox = new PictureBox();
                picturebox.Image = GraphicsExtensions.ToDrawingBitmap(bitmap);
                picturebox.Size = new Size(bitmap.Width, bitmap.Height);
                // The icon sits at the row origin and the radio moves right of it. The row height
                // stays 25 px whatever the bitmap size.
                picturebox.Location = new Point(iX, iY);
                this.Controls.Add(picturebox);

                radio.Location = new Point(iX + vrightOfset, iY);
            }

            if (!string.IsNullOrEmpty(enums[i].QGetAdditionalData()))
            {
                // Each entry with extra data overwrites the tag, so only the last non-empty one
                // remains.
                SetTooltip(enums[i].QGetAdditionalData());
            }

            if (i == selectedIndex)
            {
                // This writes back the clamped index, so an out-of-range stored value is replaced
                // by 0.
                _selectedIndex = selectedIndex;

                radio.Checked = true;
            }

            iY += vrightOfset;
            this.Controls.Add(radio);
            radios.Add(radio);
        }
        SetHeight(enums.Count * vrightOfset);
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Assigns tool tip on all labels
    /// </summary>
    /// <param name="toolTip"></param>
    /// <param name="value"></param>
    public void SetToolTips(ToolTip toolTip, string value)
    {
        foreach (var radio in radios)
        {
            // Only radio buttons get the tooltip, not the icon picture boxes.
            Control control = radio;
            toolTip.SetToolTip(control, value);
        }
    }

    //===================================================================================
    /// <summary>
    /// Radiobutton clicked
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RadiobuttonClicked(object sender, EventArgs e)
    {
        _selectedIndex = (int)((RadioButton)sender).Tag;
        // The index is updated before handlers run, so they read the new GetOption.
        _click?.Invoke(sender, e);
    }

    //-------------------------------------------------------------
    /// <summary>
    /// Adds a handler called when a radio button is clicked
    /// </summary>
    /// <param name="a_event"></param>
    public void AddStarted(EventHandler a_event)
    {
        _click += a_event;
    }

    //-------------------------------------------------------------
    /// <summary>
    /// Removes a handler called when a radio button is clicked
    /// </summary>
    /// <param name="a_event"></param>
    public void RemoveStarted(EventHandler a_event)
    {
        _click -= a_event;
    }

    //---------------------------------------------------
    /// <summary>
    /// Value converted to string
    /// </summary>
    public string GetValueText()
    {
        return _selectedIndex.ToString();
    }

    //---------------------------------------------------------------
    /// <summary>
    /// Assigns value from string
    /// </summary>
    /// <param name="a_value"></param>
    public void SelectFromText(string a_value)
    {
        if (int.TryParse(a_value, out int intValue))
        {
            // The parsed value is stored even when out of range, so GetValueText returns it
            // unchanged. A radio is checked only for 0..Count-1.
            _selectedIndex = intValue;
            if (intValue >= 0)
            {
                if (intValue < radios.Count)
                {
                    radios[intValue].Checked = true;
                }
            }
        }
    }

    //---------------------------------------------------
    /// <summary>
    /// Enable event
    /// </summary>
    public bool GetLocked()
    {
        return _enableEvent;
    }

    //---------------------------------------------------
    /// <summary>
    /// Enable event
    /// </summary>
    /// <param name="a_value"></param>
    public void SetLocked(bool a_value)
    {
        _enableEvent = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns object value
    /// </summary>
    /// <param name="a_value"></param>
    public void SetValue(object a_value)
    {
        _selectedIndex = (int)a_value;

        // The index must be 0..Count-1, otherwise the list indexer throws after _selectedIndex has
        // already changed.
        radios[_selectedIndex].Checked = true;
    }

    //----------------------------------------------------------------
    /// <summary>
    /// Gets the selected enumeration value as object
    /// </summary>
    public object GetSelectedValue()
    {
        return GetOption();
    }

    //------------------------------------------
    /// <summary>
    /// Gets enumeration value or default
    /// </summary>
    /// <returns></returns>
    public T GetOption()
    {
        Type temp = typeof(T);

        // The position index is passed as the enum's underlying value. The result matches the
        // checked entry only when the enum values run 0, 1, 2… in descriptor order.
        var res = (T)Enum.ToObject(temp, this._selectedIndex);
        
        return res;
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Assigns enumeration value
    /// </summary>
    /// <param name="a_value">Enum value</param>
    public void SetOption(T a_value)
    {
        // Unboxing to int succeeds only when T's underlying type is int, and the value must be a
        // valid radio position.
        _selectedIndex = (int)(object)a_value;
        radios[_selectedIndex].Checked = true;
    }

    //-----------------------------------------------------
    /// <summary>
    /// Refreshes control
    /// </summary>
    /// <param name="a_type"></param>
    public void SetType(Type a_type)
    {
        // Rebuilding keeps the current selection when it is still in range.
        CreateFromTypeEnum(typeof(T));
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets name associated to control
    /// </summary>
    public string GetLabel()
    {
        return Name;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns name associated to control
    /// </summary>
    /// <param name="a_value"></param>
    public void SetLabel(string a_value)
    {
        Name = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets additional tag (for string)
    /// </summary>
    public string GetTooltip()
    {
        return _additionalTag;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns additional tag (for string)
    /// </summary>
    /// <param name="a_value"></param>
    public void SetTooltip(string a_value)
    {
        _additionalTag = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets enabled state
    /// </summary>
    public bool IsActive()
    {
        return Enabled;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns enabled state
    /// </summary>
    /// <param name="a_value"></param>
    public void SetActive(bool a_value)
    {
        Enabled = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets height of control
    /// </summary>
    public int GetHeight()
    {
        return Height;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns height of control
    /// </summary>
    /// <param name="a_value"></param>
    public void SetHeight(int a_value)
    {
        Height = a_value;
    }

    //------------------------------------------------------
    /// <summary>
    /// Gets width of control
    /// </summary>
    public int GetWidth()
    {
        return Width;
    }

    //------------------------------------------------------
    /// <summary>
    /// Assigns width of control
    /// </summary>
    /// <param name="a_value"></param>
    public void SetOrder(int a_value)
    {
        Width = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets visibility
    /// </summary>
    public bool IsVisible()
    {
        return Visible;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns visibility
    /// </summary>
    /// <param name="a_value"></param>
    public void SetVisible(bool a_value)
    {
        Visible = a_value;
    }

    //------------------------------------------------------------
    /// <summary>
    /// Gets Y location
    /// </summary>
    public int GetLevel()
    {
        return Location.Y;
    }

    //------------------------------------------------------------
    /// <summary>
    /// Assigns Y location
    /// </summary>
    /// <param name="a_value"></param>
    public void SetLevel(int a_value)
    {
        Location = new Point(this.Location.X, a_value);
    }

    //------------------------------------------------------------
    /// <summary>
    /// Gets X location
    /// </summary>
    public int GetIndent()
    {
        return Location.X;
    }

    //------------------------------------------------------------
    /// <summary>
    /// Assigns X location
    /// </summary>
    /// <param name="a_value"></param>
    public void SetIndent(int a_value)
    {
        Location = new Point(a_value, this.Location.Y);
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets y position
    /// </summary>
    public int GetOffset()
    {
        return _yPosition;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns y position
    /// </summary>
    /// <param name="a_value"></param>
    public void SetOffset(int a_value)
    {
        _yPosition = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets tag
    /// </summary>
    public object GetTag()
    {
        return Tag;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns tag
    /// </summary>
    /// <param name="a_value"></param>
    public void SetTag(object a_value)
    {
        Tag = a_value;
    }

    //---------------------------------------------------
    /// <summary>
    /// Gets integer tag
    /// </summary>
    public int GetSize()
    {
        return _intTag;
    }

    //---------------------------------------------------
    /// <summary>
    /// Assigns integer tag
    /// </summary>
    /// <param name="a_value"></param>
    public void SetSize(int a_value)
    {
        _intTag = a_value;
    }
}
