/*
 * A WinForms grid panel that places property-bag controls row by row and answers the IPropertyBag,
 * IContainerItem and IDisplaySettings members through its own control properties. Columns must be
 * set up first with ConfigureLight or SetPalette, because SetOptions reads ColumnCount and the
 * ColumnStyles entry of each column it fills. Each SetOptions call adds one auto-sized row,
 * appends its items to the shared items list and advances currentRow; FillEmptyCells then fills
 * that row without advancing it. Many interface members map onto layout properties, for example
 * Priority to Height, Depth to Location.Y and Index to the stored column span.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public sealed class SelectableItem : TableLayoutPanel, IDisplaySettings, IContainerItem, IPropertyBag
{
    /// <summary>
    /// The list SetOptions appends to; it is shared with the caller when one was passed to the
    /// constructor.
    /// </summary>
    private List<IPropertyBag> items;

    /// <summary>
    /// Row that SetOptions fills next; it starts at 0 and rises by one per call.
    /// </summary>
    private int currentRow;

    private string? tag;
    /// <summary>
    /// Column span and left indent this panel reports through Index() and Rank() when another
    /// panel's SetOptions places it.
    /// </summary>
    private int columnSpan;
    private int indent;

    #region Constructor

    public SelectableItem(List<IPropertyBag>? items = null)
    {
        // A fresh GUID gives each panel a distinct Name, which Label() returns.
        this.Name = Guid.NewGuid().ToString();

        if (items != null)
        {
            this.items = items;
        }
        else
        {
            this.items = new List<IPropertyBag>();
        }

        // The panel fills its parent and grows or shrinks to fit its rows.
        this.Dock = DockStyle.Fill;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.BackColor = Color.Transparent;
    }
    #endregion
    #region Getters and Setters
    public List<IPropertyBag> GetItems()
    {
        return this.items;
    }
    public void SetItems(List<IPropertyBag> value)
    {
        this.items = value;
    }

    #endregion
    #region Methods
    /// <summary>
    /// Sets ColumnCount but appends only one ColumnStyle per call, at the next style index.
    /// </summary>
    public void ConfigureLight(int columnCount, bool isAutoSize, float size)
    {
        this.ColumnCount = columnCount;

        if (isAutoSize)
        {
            // The auto-size branch takes size as an absolute width and skips the 0 to 100 check.
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, size));
        }
        else
        {
            if (size > 100 || size < 0)
            { // Invalid value, throw exception. 
                throw new ArgumentOutOfRangeException();
            }

            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, size));
        }
    }
    public void SetPalette(params float[] sizes)
    {
        // ColumnCount is set before the sizes are checked, so a throw on an out-of-range value
        // leaves it changed, with the earlier styles already added. Example: SetPalette(30, 70)
        // gives two columns of 30 and 70 percent.
        this.ColumnCount = sizes.Length;
        foreach (var size in sizes)
        {
            if (size > 100 || size < 0)
            { // Invalid value, throw exception. 
                throw new ArgumentOutOfRangeException();
            }

            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, size));
        }
    }
    public void SetOptions(params object[] items)
    {
        int currentColumnIndex = 0, totalColumnspan = 0;

        foreach (object item in items)
        {
            IPropertyBag actualItem = null;
            // A null entry leaves its cell empty but still counts as one column toward the span
            // total.
            if (item == null)
            {
                currentColumnIndex++;
                totalColumnspan++;
            }
            else
            {
                if (item is string)
                    actualItem = new ThemedLabel((string)item);
                else
                    actualItem = (IPropertyBag)item;

                // A span of 0 is treated as 1.
                if (actualItem.Index() == 0)
                    actualItem.Index(1);

                // Stretches the last item over the columns the earlier items and gaps leave. For
                // example, with 4 columns and 2 one-column items it spans 4 - 1 = 3.
                if (currentColumnIndex == items.Length - 1 && totalColumnspan < this.ColumnCount - 1)
                    actualItem.Index(this.ColumnCount - totalColumnspan);

                this.GetItems().Add(actualItem);
                var control = (Control)actualItem;
                // A style must exist for each column index reached, or this lookup throws;
                // absolute columns keep the control's own size instead of filling the cell.
                if (this.ColumnStyles[currentColumnIndex].SizeType != SizeType.Absolute)
                {
                    control.Dock = DockStyle.Fill;
                }

                this.Controls.Add(control, currentColumnIndex, this.currentRow);
                currentColumnIndex++;
                totalColumnspan += actualItem.Index();
                if (actualItem.Index() > 1)
                {
                    // Items wider than one column get a column span, and labels among them cut
                    // overflowing text with an ellipsis.
                    this.SetColumnSpan(control, actualItem.Index());
                    if (control is ThemedLabel label) label.AutoEllipsis = true;
                }
                // Rank() becomes the left padding, and the other three sides are kept.
                if (actualItem.Rank() > 0)
                    control.Padding = new Padding(actualItem.Rank(), control.Padding.Top, control.Padding.Right, control.Padding.Bottom);
            }
        }
        // Adds one auto-sized row style per call.
        this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.currentRow++;
    }

    /// <summary>
    /// Puts one label in each column of currentRow without adding a row style or advancing
    /// currentRow.
    /// </summary>
    public void FillEmptyCells()
    {
        for (int i = 0; i < this.ColumnCount; i++)
        {
            var emptyLabel = new ThemedLabel(ResourceStrings.GetString(1582503020));
            this.Controls.Add(emptyLabel, i, this.currentRow);
        }
    }

    /// <summary>
    /// Colours convert between the GDI+ BackColor and SkiaSharp's SKColor through BitmapConverter.
    /// </summary>
    public SKColor GetBackgroundColor()
    {
        return BitmapConverter.ToSkiaColor(this.BackColor);
    }

    public void SetBackgroundColor(SKColor value)
    {
        this.BackColor = BitmapConverter.ToGdiColor(value);
    }

    /// <summary>
    /// Applies the same padding on all four sides.
    /// </summary>
    public void SetIndex(int value)
    {
        this.Padding = new Padding(value);
    }

    public bool IsEnabled()
    {
        return this.AutoScroll;
    }

    /// <summary>
    /// Whatever the argument, ends with AutoScroll on and the horizontal scroll bar hidden and
    /// disabled. AutoScroll is switched off first so those scroll bar settings take effect before
    /// it is turned back on.
    /// </summary>
    public void SetEnabled(bool value)
    {
        AutoScroll = false;
        HorizontalScroll.Visible = false;
        HorizontalScroll.Enabled = false;
        this.AutoScroll = true;
    }

    /// <summary>
    /// Reports MaximumSize.Height; SetLevel changes it and keeps the width.
    /// </summary>
    public int GetIndex()
    {
        return this.MaximumSize.Height;
    }

    public void SetLevel(int value)
    {
        var tempSize = this.MaximumSize;
        this.MaximumSize = new Size(tempSize.Width, value);
    }

    public void Clear()
    {
        this.items.Clear();
        this.Controls.Clear();
        this.RowStyles.Clear();
        this.ColumnStyles.Clear();
    }

    public string Label()
    {
        return this.Name;
    }

    public void Label(string value)
    {
        this.Name = value;
    }

    /// <summary>
    /// Hides Control.Tag with a method over a private string; Data() reaches the inherited Tag
    /// object.
    /// </summary>
    public new string Tag()
    {
        return this.tag;
    }

    public new void Tag(string value)
    {
        this.tag = value;
    }

    public bool IsActive()
    {
        return this.Enabled;
    }

    public void IsActive(bool value)
    {
        this.Enabled = value;
    }

    public int Priority()
    {
        return this.Height;
    }

    public void Priority(int value)
    {
        this.Height = value;
    }

    public int Order()
    {
        return this.Width;
    }

    public void Order(int value)
    {
        this.Width = value;
    }

    public bool IsLocked()
    {
        return this.Visible;
    }

    public void IsLocked(bool value)
    {
        this.Visible = value;
    }

    /// <summary>
    /// Depth and Weight read and move the Y and X of Location, each keeping the other coordinate.
    /// </summary>
    public int Depth()
    {
        return this.Location.Y;
    }

    public void Depth(int value)
    {
        var tempPoints = this.Location;
        this.Location = new Point(tempPoints.X, value);
    }

    public int Weight()
    {
        return this.Location.X;
    }

    public void Weight(int value)
    {
        var tempPoints = this.Location;
        this.Location = new Point(value, tempPoints.Y);
    }

    public int Index()
    {
        return this.columnSpan;
    }

    public void Index(int value)
    {
        this.columnSpan = value;
    }

    public object Data()
    {
        return base.Tag;
    }

    public void Data(object value)
    {
        base.Tag = value;
    }

    public int Rank()
    {
        return this.indent;
    }

    public void Rank(int value)
    {
        this.indent = value;
    }
    #endregion

    /// <summary>
    /// IContainerItem access returns and replaces the same list that SetOptions fills.
    /// </summary>
    List<IPropertyBag?>? IContainerItem.Items() => GetItems();
    void IContainerItem.Items(List<IPropertyBag?>? value) => SetItems(value);

    // IDisplaySettings names for the background colour members above.
    public SKColor GetColor() => GetBackgroundColor();
    public void SetColor(SKColor color) => SetBackgroundColor(color);
}
