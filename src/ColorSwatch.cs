/*
 * A WinForms user control shows a color as an image in a single PictureBox. A click passes the
 * current color to a call reached through AppHost.Locator; a result other than SKColor.Empty is
 * stored, and the changed handlers are invoked. Hovering redraws with an offset color, and leaving
 * redraws the stored one. GetValue and SetValue exchange either a hex string or an SKColor,
 * depending on a constructor flag. The other accessor pairs map interface members onto control
 * properties such as Name, Enabled, size, Visible, Location and base Tag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using SkiaSharp;

public sealed class ColorSwatch : UserControl, IColorProperty, ICaptionedItem, IPropertyBag
{
    /// <summary>
    /// Comes from the constructor's colorNames argument. It decides whether GetValue and SetValue
    /// use hex text through BitmapHelpers or a raw SKColor.
    /// </summary>
    private bool useHexValues;

    /// <summary>
    /// Changed only through AddChangedHandler and RemoveChangedHandler, and invoked only after a
    /// click yields a non-empty color.
    /// </summary>
    private EventHandler changed;

    /// <summary>
    /// The stored color. While the pointer hovers, the image shows an offset version of it instead.
    /// </summary>
    private SKColor color;

    /// <summary>
    /// Read and written only by the IsEnabled pair. Unlike IsActive, it does not touch the
    /// control's Enabled property.
    /// </summary>
    private bool isEnabled;

    private IContainer components;

    private System.Windows.Forms.PictureBox pictureBox;

    /// <summary>
    /// Backs the Tag string pair. This is separate from base.Tag, which the Data pair uses.
    /// </summary>
    private string tag;

    private int index;

    private int rank;

    public ColorSwatch(
   string name,
   SKColor bg,
   bool colorNames = false)
    {
        // Must run first so pictureBox exists before Click is wired and SetColor draws into it.
        InitializeComponent();

        this.Label(name);
        this.BackColor = Color.Transparent;
        this.pictureBox.Click += new EventHandler(this.OnPictureClick);
        this.SetColor(bg);
        this.Cursor = Cursors.Hand;
        this.useHexValues = colorNames;
        // Hover draws the stored color offset by 20, but leaves the field untouched. MouseLeave
        // then redraws from the field.
        this.pictureBox.MouseEnter += (object sender, EventArgs e) =>
        {
            UpdateImage(BitmapHelpers.OffsetColorBy(this.color, 20));
        };
        this.pictureBox.MouseLeave += new EventHandler(this.OnPictureMouseLeave);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void AddChangedHandler(EventHandler value)
    {
        EventHandler handler2;
        EventHandler possVirtual;
        // Compare-and-swap loop: read the list, combine, and publish only if no other thread
        // replaced it meanwhile. If the list was replaced, the loop retries with the fresh value.
        do
        {
            handler2 = this.changed;
            possVirtual = (EventHandler)Delegate.Combine(handler2, value);
        }
        while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.changed, possVirtual, handler2) != handler2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void RemoveChangedHandler(EventHandler value)
    {
        EventHandler handler2;
        EventHandler possVirtual;
        // Same loop as AddChangedHandler. Removing a handler that is not in the list leaves the
        // list unchanged.
        do
        {
            handler2 = this.changed;
            possVirtual = (EventHandler)Delegate.Remove(handler2, value);
        }
        while (System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.changed, possVirtual, handler2) != handler2);
    }

    public void AttachTooltip(ToolTip toolTip, string infoStr)
    {
        toolTip.SetToolTip(this.pictureBox, infoStr);
    }

    private void OnPictureMouseLeave(object sender, EventArgs e)
    {
        UpdateImage(this.color);
    }

    private void OnPictureClick(object sender, EventArgs e)
    {
        SKColor picked = AppHost.Locator.__n1a3cf21b33dc3af9a0f58bff().__na237b08343d77cf55d1a1ba0(this.GetColor());
        // An SKColor.Empty result is ignored: nothing is stored and no handler runs.
        if (picked != SKColor.Empty)
        {
            SetColor(picked);
            // This is the only place handlers are raised, so changes through SetColor, Caption or
            // SetValue notify no one.
            this.changed?.Invoke(this, EventArgs.Empty);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SKColor GetColor()
    {
        return this.color;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColor(SKColor value)
    {
        UpdateImage(value);
        this.color = value;
    }

    /// <summary>
    /// Each redraw builds a new bitmap at the PictureBox's current size and frees the previous
    /// image first. This applies to set, hover and leave alike.
    /// </summary>
    private void UpdateImage(SKColor value)
    {
        // Dispose the old image if it exists
        if (this.pictureBox.Image != null)
        {
            this.pictureBox.Image.Dispose();
        }

        // Update the button image
        this.pictureBox.Image =
         BitmapConverter.ToDrawingImage(
            BitmapHelpers.CreateShapeIcon(
         value,
         this.pictureBox.Width,
         this.pictureBox.Height,
         false));
    }

    /// <summary>
    /// Reads and writes the color as hex text regardless of useHexValues.
    /// </summary>
    public string Caption()
    {
        return BitmapHelpers.ToHexString(this.color);
    }

    public void Caption(string value)
    {
        SKColor colorFunc = BitmapHelpers.ParseColor(value);

        this.SetColor(colorFunc);
    }

    /// <summary>
    /// In hex mode, any object whose ToString parses is accepted. Otherwise the unboxing cast
    /// throws InvalidCastException for non-SKColor values. A null value throws in both branches.
    /// </summary>
    public void SetValue(object value)
    {
        if (this.useHexValues)
        {
            this.SetColor(BitmapHelpers.ParseColor(value.ToString()));
        }
        else
        {
            this.SetColor((SKColor)value);
        }
    }

    /// <summary>
    /// Mirrors SetValue, returning a hex string or the boxed SKColor.
    /// </summary>
    public object GetValue()
    {
        if (this.useHexValues)
        {
            return BitmapHelpers.ToHexString(this.color);
        }
        else
        {
            return this.GetColor();
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The 23 by 23 PictureBox is anchored top, bottom and left. It therefore stretches with the
    /// control's height but keeps its width.
    /// </summary>
    private void InitializeComponent()
    {
        this.pictureBox = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
        this.SuspendLayout();
        // 
        // btnImageButton
        // 
        this.pictureBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
        | AnchorStyles.Left)));
        this.pictureBox.Location = new System.Drawing.Point(0, 0);
        this.pictureBox.Name = "btnImageButton";
        this.pictureBox.Size = new System.Drawing.Size(23, 23);
        this.pictureBox.TabIndex = 0;
        this.pictureBox.TabStop = false;
        // 
        // ImageButton
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.pictureBox);
        this.Name = "ImageButton";
        this.Size = new System.Drawing.Size(23, 23);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
        this.ResumeLayout(false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return this.Name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value)
    {
        this.Name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Tag()
    {
        return this.tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(string value)
    {
        this.tag = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsActive()
    {
        return this.Enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsActive(bool value)
    {
        this.Enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Priority()
    {
        return this.Height;
    }

    /// <summary>
    /// A new height stretches the PictureBox through its anchor. The bitmap keeps its old size
    /// until the next redraw.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Priority(int value)
    {
        this.Height = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Order()
    {
        return this.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Order(int value)
    {
        this.Width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked()
    {
        return this.Visible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsLocked(bool value)
    {
        this.Visible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Depth()
    {
        return this.Location.Y;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Depth(int value)
    {
        // Point is a struct, so a new Point keeping X replaces the whole Location.
        Point location = this.Location;
        this.Location = new Point(location.X, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Weight()
    {
        return this.Location.X;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Weight(int value)
    {
        Point location = this.Location;
        this.Location = new Point(value, location.Y);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int value)
    {
        this.index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Data()
    {
        return base.Tag;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(object value)
    {
        base.Tag = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Rank()
    {
        return this.rank;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rank(int value)
    {
        this.rank = value;
    }
}
