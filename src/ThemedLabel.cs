/*
 * A WinForms label that exposes its control state under other names for the IPropertyBag and
 * IColorItem interfaces. Most properties forward straight to control members: Priority and Order
 * are Height and Width, IsLocked is Visible, and Depth and Weight are the Y and X of Location.
 * Only Tag, Index and Rank keep their own fields. The explicit interface methods call these
 * properties, so a change through either interface resizes, moves or restyles the real control.
 * Text longer than 50 characters gets extra padding, top-left alignment and a fixed preferred
 * height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

public sealed class ThemedLabel : System.Windows.Forms.Label, IColorItem, IPropertyBag
{
    /// <summary>
    /// Static, so every instance shares one bold font, created the first time any label is
    /// highlighted.
    /// </summary>
    private static Font boldFont;
    private bool isHighlighted;
    /// <summary>
    /// Backs the hiding Tag property, separate from Control.Tag, which Data uses instead.
    /// </summary>
    private string tag;
    private int index;
    private int rank;

    public ThemedLabel(string text)
    {
        // A fresh GUID string becomes Name, so each label gets a distinct Name unless Label is set
        // later.
        Guid id = Guid.NewGuid();
        string name = id.ToString();
        Label = name;
        this.Text = text;
        Index = 1;
        this.TextAlign = ContentAlignment.MiddleLeft;
        this.AutoSize = true;
        SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
        // Null or empty text skips this. Text of 51 or more characters gets 3/6 padding and
        // top-left alignment, matching GetPreferredSize.
        if (!string.IsNullOrEmpty(text))
        {
            if (text.Length > 50)
            {
                Padding = new Padding(3, 6, 3, 6);
                this.TextAlign = ContentAlignment.TopLeft;
            }
        }
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
        Size ceg = base.GetPreferredSize(proposedSize);
        // For long text the height is fixed at 60 and the width gains one pixel, so a base size of
        // 300x20 becomes 301x60.
        if (this.Text.Length > 50)
        {
            return new Size(ceg.Width + 1, 60);
        }

        return ceg;
    }

    public string Heading
    {
        get { return this.Text; }
        set { this.Text = value; }
    }

    public bool IsHighlighted
    {
        get { return isHighlighted; }
        set
        {
            if (value)
            {
                // The shared font is built lazily from DefaultFont on the first true assignment.
                if (boldFont == null)
                {
                    boldFont = new Font(DefaultFont, FontStyle.Bold);
                }

                this.Font = boldFont;
            }
            else
            {
                // Turning the highlight off restores DefaultFont, not whatever font was set
                // before.
                this.Font = DefaultFont;
            }

            isHighlighted = value;
        }
    }

    public SKColor Color
    {
        get { return BitmapConverter.ToSKColor(this.ForeColor); }
        set { this.ForeColor = BitmapConverter.ToDrawingColor(value); }
    }

    public void SetCategory(ItemKind kind)
    {
        // Applied for every kind. Kinds other than the four below change only margin and padding,
        // and keep their current colors and border.
        this.Margin = new Padding(3, 6, 3, 6);
        if (kind == ItemKind.Info)
        {
            this.BackColor = BitmapConverter.ToDrawingColor(ThemeConfig.GetSliderFillColor());
            this.ForeColor = BitmapConverter.ToDrawingColor(SKColors.White);
            this.BorderStyle = BorderStyle.FixedSingle;
        }
        else if (kind == ItemKind.Message)
        {
            this.BackColor = BitmapConverter.ToDrawingColor(ThemeConfig.GetSliderThumbColor());
            this.ForeColor = BitmapConverter.ToDrawingColor(SKColors.White);
            this.BorderStyle = BorderStyle.FixedSingle;
        }
        else if (kind == ItemKind.Warning)
        {
            // Warning and Error both use the slider color, so they look the same.
            this.BackColor = BitmapConverter.ToDrawingColor(ThemeConfig.GetSliderColor());
            this.ForeColor = BitmapConverter.ToDrawingColor(SKColors.White);
            this.BorderStyle = BorderStyle.FixedSingle;
        }
        else if (kind == ItemKind.Error)
        {
            this.BackColor = BitmapConverter.ToDrawingColor(ThemeConfig.GetSliderColor());
            this.ForeColor = BitmapConverter.ToDrawingColor(SKColors.White);
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        // Overrides any padding set in the constructor for long text.
        this.Padding = new Padding(5, 5, 5, 5);
    }

    public string Label
    {
        get { return this.Name; }
        set { this.Name = value; }
    }

    /// <summary>
    /// Because this uses new, the string field is seen only through a ThemedLabel reference.
    /// Through a Control reference, Tag returns the object that Data holds.
    /// </summary>
    public new string Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public bool IsActive
    {
        get { return this.Enabled; }
        set { this.Enabled = value; }
    }

    public int Priority
    {
        // Setting Priority resizes the control's height, and Order below sets its width.
        get { return this.Height; }
        set { this.Height = value; }
    }

    public int Order
    {
        get { return this.Width; }
        set { this.Width = value; }
    }

    public bool IsLocked
    {
        // Setting IsLocked to false hides the label.
        get { return this.Visible; }
        set { this.Visible = value; }
    }

    public int Depth
    {
        get { return this.Location.Y; }
        // Location is replaced as a whole Point, keeping X; Weight keeps Y the same way.
        set { this.Location = new Point(this.Location.X, value); }
    }

    public int Weight
    {
        get { return this.Location.X; }
        set { this.Location = new Point(value, this.Location.Y); }
    }

    public int Index
    {
        // Starts at 1 from the constructor and does not affect layout.
        get { return index; }
        set { index = value; }
    }

    public object Data
    {
        get { return base.Tag; }
        set { base.Tag = value; }
    }

    public int Rank
    {
        get { return rank; }
        set { rank = value; }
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
    /// Setting IsHighlighted through the interface also swaps the font, since it calls the
    /// property.
    /// </summary>
    string? IColorItem.Heading() => Heading;
    void IColorItem.Heading(string? value) => Heading = value;
    bool IColorItem.IsHighlighted() => IsHighlighted;
    void IColorItem.IsHighlighted(bool value) => IsHighlighted = value;
    SKColor IColorItem.Color() => Color;
    void IColorItem.Color(SKColor value) => Color = value;
}
