/*
 * WinForms control that stacks one radio button per item, optionally with a 16x16 image converted
 * from an SKBitmap. A click reads the button's Tag index, stores it through SetSelectedIndex and
 * raises SelectionChanged. Most of the remaining interface methods map straight onto properties of
 * the base control: Location for level and indent, Width and Height for sizes.
 */
using SkiaSharp;
using SDraw = System.Drawing;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


public sealed class RadioChoiceGroup : UserControl, ExportModeSource, IBindableControl, IPersistable
{
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Holds the selected index; it starts at 0, matching the first button, which the constructor
    /// checks.
    /// </summary>
    int onclickindex { get; set; }

    bool enabledFlag;
    string tooltip;
    int offset;
    int size;


    public RadioChoiceGroup(string name, EventHandler onclick, List<string> items, List<SKBitmap> image = null)
    {
        SetLabel(name);
        SetOffset(1);

        if (onclick != null)
        {
            SelectionChanged += onclick;
        }

        // Buttons start at (2, 2) and move down 25 pixels each, so the third one sits at y = 52.
        int firstrowX = 2;
        int firstrowY = 2;
        int spacing = 25;

        // An empty list exists even without images, but it is only given to buttons when images
        // are passed.
        ImageList imageList = new ImageList();
        if (image != null)
        {
            imageList = new ImageList();
            imageList.ImageSize = new SDraw.Size(16, 16);
            foreach (SKBitmap img in image)
            {
                imageList.Images.Add(GraphicsExtensions.ToDrawingBitmap(img));
            }
        }

        for (int i = 0; i < items.Count; i++)
        {
            var radiobutton = new RadioButton();

            radiobutton.Text = items[i];
            radiobutton.Location = new SDraw.Point(firstrowX, firstrowY);
            radiobutton.Click += OnRadioButtonClick;
            // The Tag holds the item's position, which the click handler reads back as the
            // selection index.
            radiobutton.Tag = i;
            radiobutton.AutoSize = true;
            radiobutton.TextAlign = SDraw.ContentAlignment.MiddleLeft;

            if (image != null)
            {
                radiobutton.ImageList = imageList;
                // Images pair with items by position, so item i shows image i.
                radiobutton.ImageIndex = i;
                radiobutton.ImageAlign = SDraw.ContentAlignment.TopLeft;
                radiobutton.TextImageRelation = TextImageRelation.ImageBeforeText;
            }

            if (i == 0)
            {
                radiobutton.Checked = true;
            }

            firstrowY += spacing;

            Controls.Add(radiobutton);
        }

        // The height is the item count times the spacing: four items give 100 pixels, and the
        // 2-pixel top margin is not added.
        SetHeight(items.Count * spacing);
    }

    private void OnRadioButtonClick(object? sender, EventArgs e)
    {
        // Sender must be one of the radio buttons, whose Tag unboxes to its index.
        SetSelectedIndex((int)((RadioButton)sender).Tag);
        SelectionChanged?.Invoke(sender, e);
    }

    public void SetToolTips(ToolTip t, string message)
    {
        // Every child button receives the same tooltip text; the tooltip field is not touched.
        foreach (Control cbtn in Controls)
        {
            t.SetToolTip(cbtn, message);
        }
    }

    #region Interface

    public int GetSelectedIndex()
    {
        return onclickindex;
    }

    public void SetSelectedIndex(int A_0)
    {
        // Controls[A_0] is the button with Tag A_0 because the constructor adds only buttons, in
        // item order; an index outside the list throws.
        onclickindex = A_0;
        ((RadioButton)Controls[A_0]).Checked = (true);
    }

    public string GetValueText()
    {
        return GetSelectedIndex().ToString();
    }

    public void SetSelectedFromText(string a)
    {
        int value = 0;
        // Text that does not parse as an integer leaves the selection unchanged.
        if (int.TryParse(a, out value))
        {
            SetSelectedIndex(value);
        }
    }

    public void SetValue(object a)
    {
        // The value must be a boxed int, otherwise the unboxing cast throws.
        SetSelectedIndex((int)a);
    }

    public object GetSelectedValue()
    {
        return GetSelectedIndex();
    }

    public bool GetEnabledFlag()
    {
        return enabledFlag;
    }

    public void SetEnabledFlag(bool A_0)
    {
        enabledFlag = A_0;
    }

    public string GetLabel()
    {
        return base.Name;
    }

    public void SetLabel(string A_0)
    {
        base.Name = (A_0);
    }

    public string GetTooltip()
    {
        return tooltip;
    }

    public void SetTooltip(string A_0)
    {
        tooltip = A_0;
    }

    public bool IsActive()
    {
        return base.Enabled;
    }

    public void SetActive(bool A_0)
    {
        base.Enabled = (A_0);
    }

    public int GetHeight()
    {
        return base.Height;
    }

    public void SetHeight(int A_0)
    {
        base.Height = (A_0);
    }

    public int GetWidth()
    {
        return base.Width;
    }

    /// <summary>
    /// Despite its name, this sets the control's Width.
    /// </summary>
    public void SetOrder(int A_0)
    {
        base.Width = (A_0);
    }

    public bool IsVisible()
    {
        return base.Visible;
    }

    public void SetVisible(bool A_0)
    {
        base.Visible = (A_0);
    }

    public int GetLevel()
    {
        return base.Location.Y;
    }

    public void SetLevel(int A_0)
    {
        System.Drawing.Point location = base.Location;
        base.Location = new System.Drawing.Point(location.X, A_0);
    }

    public int GetIndent()
    {
        return base.Location.X;
    }

    public void SetIndent(int A_0)
    {
        System.Drawing.Point location = base.Location;
        base.Location = new System.Drawing.Point(A_0, location.Y);
    }

    public int GetOffset()
    {
        return offset;
    }

    public void SetOffset(int A_0)
    {
        offset = A_0;
    }

    public object GetTag()
    {
        return base.Tag;
    }

    public void SetTag(object A_0)
    {
        base.Tag = (A_0);
    }

    public int GetSize()
    {
        return size;
    }

    public void SetSize(int A_0)
    {
        size = A_0;
    }

    #endregion
}
