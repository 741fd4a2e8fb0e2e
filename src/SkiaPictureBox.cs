/*
 * Wraps a WinForms PictureBox so it can be driven through the method-style IPropertyBag and
 * IImageStyle interfaces, whose explicit members forward to same-named properties. Most properties
 * keep no state and read or write base Control members directly: Priority is Height, Order is
 * Width, Weight and Depth are Location X and Y, and Data is the base Control.Tag. Images and
 * colors are converted between SkiaSharp and GDI+ through BitmapConverter on each get and set, so
 * only the GDI image is stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

public sealed class SkiaPictureBox : System.Windows.Forms.PictureBox, IImageStyle, IPropertyBag
{
  /// <summary>
  /// Backs the string Tag, which hides Control.Tag; the base Tag holds Data instead, so the two
  /// never share a value.
  /// </summary>
  private string tagText;
  /// <summary>
  /// index and rank are only stored and returned; the constructor sets Index to 1 and leaves Rank
  /// at 0.
  /// </summary>
  private int index;
  private int rank;

  /// <summary>
  /// Example: new SkiaPictureBox() gives a 16 by 16 white box with a single-line border, no image,
  /// Data null and a GUID string as its Name. A non-null click handler is subscribed and switches
  /// the cursor to Hand.
  /// </summary>
  public SkiaPictureBox(
    int width = 16,
    int height = 16,
    SkiaSharp.SKBitmap image = null,
    System.EventHandler clickHandler = null,
    object data = null)
  {
    // empty is overwritten at once, so name is always the new GUID's text.
    System.Guid empty = System.Guid.Empty;
    System.Guid newGuid = System.Guid.NewGuid();
    empty = newGuid;
    string name = empty.ToString();
    System.Windows.Forms.Control pictureBox1 = (System.Windows.Forms.Control) this;
    this.Label = name;
    this.Index = 1;
    this.Priority = height;
    this.Order = width;
    this.Data = data;
    if (clickHandler != null)
    {
      this.Click += clickHandler;
      pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
    }
    // Goes through the hiding Image property: null clears the image, and any other bitmap is
    // converted to GDI form first.
    this.Image = image;
    pictureBox1.BackColor = System.Drawing.Color.White;
    this.IsChecked = true;
  }

  /// <summary>
  /// True draws FixedSingle, false removes the border, and a Fixed3D border set elsewhere reads
  /// back as false.
  /// </summary>
  public bool IsChecked
  {
    get { return this.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle; }
    set { this.BorderStyle = value ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None; }
  }

  public SkiaSharp.SKColor Tint
  {
    get { return BitmapConverter.ToSkiaColor(((System.Windows.Forms.Control) this).BackColor); }
    set { ((System.Windows.Forms.Control) this).BackColor = BitmapConverter.ToGdiColor(value); }
  }

  /// <summary>
  /// Hides PictureBox.Image; each get converts the stored GDI image anew and gives null when none
  /// is set.
  /// </summary>
  public new SkiaSharp.SKBitmap Image
  {
    get { return ((System.Windows.Forms.PictureBox) this).Image is System.Drawing.Image image ? BitmapConverter.ToSKBitmap(image, false) : (SkiaSharp.SKBitmap) null; }
    set { ((System.Windows.Forms.PictureBox) this).Image = value != null ? BitmapConverter.ToDrawingImage(value) : (System.Drawing.Image) null; }
  }

  /// <summary>
  /// Setting true also docks the control to fill its parent; false returns early and leaves Dock
  /// and SizeMode as they are, so it does not undo an earlier true.
  /// </summary>
  public bool IsPinned
  {
    get { return this.SizeMode == System.Windows.Forms.PictureBoxSizeMode.StretchImage; }
    set
    {
      if (!value)
        return;
      ((System.Windows.Forms.Control) this).Dock = System.Windows.Forms.DockStyle.Fill;
      this.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
    }
  }

  public void AddClickedHandler(System.EventHandler handler)
  {
    this.Click += handler;
    ((System.Windows.Forms.Control) this).Cursor = System.Windows.Forms.Cursors.Hand;
  }

  /// <summary>
  /// Only unsubscribes; the Hand cursor set by AddClickedHandler or the constructor stays.
  /// </summary>
  public void RemoveClickedHandler(System.EventHandler handler)
  {
    this.Click -= handler;
  }

  public void AddHoverHandler(System.EventHandler handler)
  {
    ((System.Windows.Forms.Control) this).MouseEnter += handler;
  }

  public void RemoveHoverHandler(System.EventHandler handler)
  {
    ((System.Windows.Forms.Control) this).MouseEnter -= handler;
  }

  /// <summary>
  /// Pressed handlers run on MouseLeave and released handlers on Resize, not on mouse-button
  /// events.
  /// </summary>
  public void AddPressedHandler(System.EventHandler handler)
  {
    ((System.Windows.Forms.Control) this).MouseLeave += handler;
  }

  public void RemovePressedHandler(System.EventHandler handler)
  {
    ((System.Windows.Forms.Control) this).MouseLeave -= handler;
  }

  public void AddReleasedHandler(System.EventHandler handler)
  {
    ((System.Windows.Forms.Control) this).Resize += handler;
  }

  public void RemoveReleasedHandler(System.EventHandler handler)
  {
    ((System.Windows.Forms.Control) this).Resize -= handler;
  }

  public string Label
  {
    get { return ((System.Windows.Forms.Control) this).Name; }
    set { ((System.Windows.Forms.Control) this).Name = value; }
  }

  public new string Tag
  {
    get => this.tagText;
    set => this.tagText = value;
  }

  public bool IsActive
  {
    get { return ((System.Windows.Forms.Control) this).Enabled; }
    set { ((System.Windows.Forms.Control) this).Enabled = value; }
  }

  /// <summary>
  /// Setting Priority or Order resizes the control, which raises Resize and so runs any released
  /// handlers.
  /// </summary>
  public int Priority
  {
    get { return ((System.Windows.Forms.Control) this).Height; }
    set { ((System.Windows.Forms.Control) this).Height = value; }
  }

  public int Order
  {
    get { return ((System.Windows.Forms.Control) this).Width; }
    set { ((System.Windows.Forms.Control) this).Width = value; }
  }

  public bool IsLocked
  {
    get { return ((System.Windows.Forms.Control) this).Visible; }
    set { ((System.Windows.Forms.Control) this).Visible = value; }
  }

  /// <summary>
  /// Each setter keeps the other coordinate; at (5, 8), Depth = 20 moves the control to (5, 20).
  /// </summary>
  public int Depth
  {
    get { return ((System.Windows.Forms.Control) this).Location.Y; }
    set
    {
      System.Drawing.Point location = ((System.Windows.Forms.Control) this).Location;
      ((System.Windows.Forms.Control) this).Location = new System.Drawing.Point(location.X, value);
    }
  }

  public int Weight
  {
    get { return ((System.Windows.Forms.Control) this).Location.X; }
    set
    {
      System.Drawing.Point location = ((System.Windows.Forms.Control) this).Location;
      ((System.Windows.Forms.Control) this).Location = new System.Drawing.Point(value, location.Y);
    }
  }

  public int Index
  {
    get => this.index;
    set => this.index = value;
  }

  public object Data
  {
    get { return ((System.Windows.Forms.Control) this).Tag; }
    set { ((System.Windows.Forms.Control) this).Tag = value; }
  }

  public int Rank
  {
    get => this.rank;
    set => this.rank = value;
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

    // IImageStyle in its method form, onto the properties above.
    SkiaSharp.SKBitmap? IImageStyle.Image() => Image;
    /// <summary>
    /// Image and Tint go through the converting properties, so each call here converts between
    /// SkiaSharp and GDI+.
    /// </summary>
    void IImageStyle.Image(SkiaSharp.SKBitmap? value) => Image = value;
    bool IImageStyle.IsChecked() => IsChecked;
    void IImageStyle.IsChecked(bool value) => IsChecked = value;
    bool IImageStyle.IsPinned() => IsPinned;
    void IImageStyle.IsPinned(bool value) => IsPinned = value;
    SkiaSharp.SKColor IImageStyle.Tint() => Tint;
    void IImageStyle.Tint(SkiaSharp.SKColor value) => Tint = value;
}
