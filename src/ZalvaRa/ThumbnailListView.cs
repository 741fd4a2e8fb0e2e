/*
 * Shows a list of items as owner-drawn detail rows. Each row has a thumbnail in the first column,
 * a caption in the second, and rounded keyword tags in every further column. Callers must add
 * columns with Configure before filling rows with Apply. Double-click hands the row's tag value to
 * the expanded handlers, and GetList returns the tag values of the selected rows cast to T. The
 * ctrl region maps generic getters and setters onto control properties or plain fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

namespace ZalvaRa;

public sealed class ThumbnailListView<T> : ListView, IListHolder<T>, IPersistable
{


    private readonly ImageList imageList;
    private EventHandler expanded;
    private bool ready;
    private string tooltip;
    private int offset;
    private int size;
    /// <summary>
    /// Set in the constructor to imageSize minus twice the padding, so it is the drawable square
    /// inside each row.
    /// </summary>
    public int ThumbnailSize = 60; //imageSize
    private int padding = 5;
    public ThumbnailListView(int imageSize)
    {
       

        // A fresh GUID keeps each instance's Name distinct until SetLabel replaces it.
        Name = Guid.NewGuid().ToString();
        SetOffset(1);
        Dock = DockStyle.Fill;
        FullRowSelect = true;
        AutoSize=true;
        SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
        ShowItemToolTips = false;
        OwnerDraw = true;
        MultiSelect = true;
        View = View.Details;
        WindowMessaging.SetDoubleBuffered(this);
        // With 16-pixel rows there is no room for a margin, so the thumbnail fills the row.
        if (imageSize==16)
            padding = 0;
        imageList = new ImageList(); //every item has image
        // For example, imageSize 60 keeps padding at 5, giving ThumbnailSize 60 - 10 = 50.
        ThumbnailSize = imageSize-2 * padding;
        // The image list exists only to set the row height: a ListView sizes Details rows from its
        // small image list. A width of 1 keeps it from taking horizontal space.
        imageList.ImageSize = new(1, imageSize);
        SmallImageList = imageList;
    }

    public void AddExpanded(EventHandler a)
    {
        expanded += a;
    }

    public void RemoveExpanded(EventHandler a)
    {
        expanded -= a;
    }

    public bool IsReady()
    {
        return ready;
    }

    public void SetReady(bool a)
    {
        ready = a;
    }

    protected override void OnResize(EventArgs e)
    {
        // Adjust the last column to fill the entire width
        if (Columns.Count > 0)
        {
            // Resizing the last column on every resize keeps it stretched to the control's new
            // width.
            Columns[Columns.Count - 1].Width = -2; // -2 adjusts the last column to fill remaining space
        }

        base.OnResize(e);
    }


    public void Configure(int v, string text1, bool autosize = false)
    {
        this.View = System.Windows.Forms.View.Details;

        if (autosize)
        {
            // A width of -2 makes the ListView size the column to fill the remaining space.
            v = -2;
        }


        Columns.Add(text1, v, HorizontalAlignment.Left);
    }



    public void SetCount(int selectedIndex)
    {
        // Adds to the selection rather than replacing it while MultiSelect is on. An index outside
        // Items throws.
        Items[selectedIndex].Selected = true;
    }

    public bool IsLoaded()
    {
        // The loaded flag is stored in MultiSelect, so SetLoaded(false) also limits selection to
        // one row.
        return MultiSelect;
    }

    public void SetLoaded(bool b)
    {
        this.MultiSelect = b;
    }

    public void Reset()
    {
        Items.Clear();
    }


    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        var ht = HitTest(e.X, e.Y);
        if (ht.Item != null)
        {
            // Every row added through Apply is a ThumbnailListItem, so the cast holds for rows
            // this class created.
            var b2 = (ThumbnailListItem)ht.Item;
            // The tag value, not this control, is passed as the sender, so handlers read the row's
            // object from their first argument.
            expanded?.Invoke(b2.GetTagValue(), EventArgs.Empty);
        }
        base.OnMouseDoubleClick(e);
    }


    public void AddStarted(EventHandler listView1_DoubleClick)
    {
        // The "started" handlers are attached to SelectedIndexChanged, so they run on every
        // selection change.
        SelectedIndexChanged += listView1_DoubleClick;
    }

    public void RemoveStarted(EventHandler listView1_DoubleClick)
    {
        SelectedIndexChanged -= listView1_DoubleClick;
    }


    public void AddStopped(EventHandler listView1_DoubleClick)
    {
        // The "stopped" handlers are attached to VisibleChanged.
        VisibleChanged += listView1_DoubleClick;
    }

    public void RemoveStopped(EventHandler listView1_DoubleClick)
    {
        VisibleChanged -= listView1_DoubleClick;
    }





    public void Apply(T node, SKBitmap image, string text, params string[] details)
    {

        if (Items.Count == 0)
        {
            // Columns[Count - 1] needs at least one column, so Configure must run before the first
            // Apply or this line throws.
            Columns[Columns.Count - 1].Width = -2; // Adjust the last column to fill remaining space
        }
        var lvi = new ThumbnailListItem(node, GraphicsExtensions.ToDrawingBitmap(image), text, details.ToArray());
        this.Items.Add(lvi);
    }

    public List<T> GetList()
    {
 
        List<T> output = new List<T>();
        foreach (var item in SelectedItems)
        {
            var ite = (ThumbnailListItem)item;
            // Follows SelectedItems order. An empty selection gives an empty list.
            output.Add((T)ite.GetTagValue());
        }
        return output;
    }



    protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
    {
        base.OnDrawColumnHeader(e);

        // Determine the text alignment


        using StringFormat stringFormat = new StringFormat();

        // Set text alignment
        var alignment = e.Header.TextAlign;
        // Left keeps the StringFormat default of Near, so only Right and Center need a change.
        switch (alignment)
        {
            case HorizontalAlignment.Left:
                break;
            case HorizontalAlignment.Right:
                stringFormat.Alignment = StringAlignment.Far;
                break;
            case HorizontalAlignment.Center:
                stringFormat.Alignment = StringAlignment.Center;
                break;
        }
        stringFormat.LineAlignment = StringAlignment.Center;

        // Set background color
        using Brush backgroundBrush = new SolidBrush(Color.FromArgb(245, 245, 245, 245)); // Light gray background
        e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

        // Draw horizontal line below the header
        using Pen borderPen = new Pen(Color.Gainsboro);
        // Drawn on the last pixel row of the header so it reads as a separator below it.
        e.Graphics.DrawLine(borderPen, e.Bounds.X, e.Bounds.Y + e.Bounds.Height - 1, e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height - 1);
        // Draw text
        e.Graphics.DrawString(e.Header.Text, SystemFonts.DefaultFont, Brushes.Black, e.Bounds, stringFormat);
    }


    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        // Determine the item under the mouse
        var itemUnderMouse = GetItemAt(e.X, e.Y);

        if (itemUnderMouse != null)
        {
            // The Tag marks a row already repainted under the pointer, so moving within the same
            // row does not invalidate it again.
            if (itemUnderMouse.Tag == null)
            {
                // Invalidate the item under the mouse to repaint it
                Invalidate(itemUnderMouse.Bounds);
                // Invalidate raises OnInvalidated, which clears every row's Tag. The marker is
                // therefore set after that call so it survives.
                itemUnderMouse.Tag = EncodedStringTable.LookupString(-2032592589);
            }
        }

    }

    protected override void OnInvalidated(InvalidateEventArgs e)
    {
        base.OnInvalidated(e);

        // Clears every row's Tag on each invalidation. This resets the hover markers, and any
        // other Tag stored on a row is lost here too.
        foreach (ListViewItem item in Items)
        {
            if (item == null)
                return;
            item.Tag = null;
        }


    }


    protected override void OnDrawItem(DrawListViewItemEventArgs e)
    {
        base.OnDrawItem(e);

        var item = e.Item;

        // Setting the item colours here lets the caption in column 1 pick up the selected or
        // normal ForeColor.
        // Set only on a change: under Mono each set repaints the list, so setting them while drawing never ends.
        bool selected = SelectedIndices.Contains(item.Index);
        if (item.BackColor != (selected ? SystemColors.Highlight : SystemColors.Window))
        {
            item.BackColor = selected ? SystemColors.Highlight : SystemColors.Window;
            item.ForeColor = selected ? Color.White : SystemColors.ControlText;
        }

        e.DrawBackground();

        // A one-pixel Gainsboro line at the bottom of each row separates the rows.
        e.Graphics.DrawLine(new Pen(Color.Gainsboro), e.Bounds.X, e.Bounds.Y + e.Bounds.Height - 1, e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height - 1);



        // The focused row gets a dotted brown outline around its full bounds.
        if ((e.State & ListViewItemStates.Focused) != 0)
        {
            var dashedPen = new Pen(Color.Brown);
            dashedPen.DashStyle = DashStyle.Dot;
            e.Graphics.DrawRectangle(dashedPen, e.Bounds);
        }
    }

    protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
    {
        base.OnDrawSubItem(e);


        var fw = ColorPalette.GetFocusColor();
        var alt = ColorPalette.GetContrastTextColor(0.3f);
        var item = (ThumbnailListItem)e.Item;

        if (e.ColumnIndex == 0)
        {
            // Draw image for the first column
            if (item.Thumbnail != null)
            {
                // Ensure the image is not larger than the cell

                int offsetx = 0;
                int imageSize = ThumbnailSize;
                if (item.Thumbnail.Width < imageSize)
                {
                    // Smaller thumbnails are centred using the same offset on both axes. For
                    // example, ThumbnailSize 50 and width 30 give offsetx 10, drawing a 30×30
                    // square at X+15, Y+15. Wider images are scaled into a ThumbnailSize square,
                    // and the height is never read.
                    offsetx = (ThumbnailSize-item.Thumbnail.Width )/ 2;
                    imageSize = item.Thumbnail.Width;
                }
                // Draw the image
                e.Graphics.DrawImage(item.Thumbnail, e.Bounds.X + padding + offsetx, e.Bounds.Y + padding+offsetx, imageSize, imageSize);
                // The gray frame around the thumbnail is drawn only while the ready flag is set.
                if (IsReady())
                {

                    e.Graphics.DrawRectangle(new Pen(Color.Gray), e.Bounds.X + padding + offsetx, e.Bounds.Y + padding + offsetx, imageSize, imageSize);
                }

            }
        }
        else if (e.ColumnIndex == 1)
        {
            // Draw text for the second column

            Rectangle textBounds = new Rectangle(e.Bounds.X, e.Bounds.Y + (5), e.Bounds.Width, e.Bounds.Height - (10));
            // Uses the ForeColor that OnDrawItem just set, so the caption turns white on selected
            // rows. The text is inset 5 pixels top and bottom.
            e.Graphics.DrawString(item.Caption, SystemFonts.DefaultFont, new SolidBrush(item.ForeColor), textBounds);
        }
        else
        {
            // The rest of the columns are drawn as keyword tags
            drawKeywords(e, item.SubItemTexts[e.ColumnIndex - 2],
                      DrawingHelpers.OffsetChannels(fw, -e.ColumnIndex * 20 + 60),
                      alt);
        }


    }

    /// <summary>
    /// Draws each non-blank line of keywords as a rounded box, stacked downward inside the cell.
    /// </summary>
    private void drawKeywords(DrawListViewSubItemEventArgs e, string keywords, SKColor bg, SKColor fg)
    {
        // j is the running top offset: the first box starts 5 pixels below the cell top.
        int j = 5;
        int offsetX = 3;
        int offsetY = 2;

        SolidBrush brush = new SolidBrush(GraphicsExtensions.ToDrawingColor(bg));
        SolidBrush fgbrush = new SolidBrush(GraphicsExtensions.ToDrawingColor(fg));
        using (Font f = new Font(new FontFamily(EncodedStringTable.LookupString(-2032516328)), 7))
        {
            // Lines are split on Environment.NewLine. Lines holding only spaces survive the split,
            // and the Trim check below skips them.
            string[] array = keywords.Split(new string[1] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            int i = 0;
            while (i < array.Length)
            {
                string text = array[i];
                if (!string.IsNullOrEmpty(text.Trim()))
                {
                    SizeF size = e.Graphics.MeasureString(text, f);
                    // Both dimensions are padded by 2 * offsetY. For example, a 40×11 measured
                    // line gives a 44×15 box at X+3, Y+5, and the next box starts at Y+5+15+3 =
                    // Y+23.
                    size.Height += 2 * offsetY;
                    size.Width += 2 * offsetY;
                    RectangleF rectangleF = new RectangleF(e.Bounds.X + offsetX, e.Bounds.Y + j, size.Width * 1, size.Height);
                    j += (int)size.Height + 3;

                    GraphicsExtensions.FillRoundedRectangle(e.Graphics, brush, (float)rectangleF.X, (float)rectangleF.Y, (float)rectangleF.Width, (float)rectangleF.Height, 2f);
                    // The text is inset offsetY pixels from the box corner, matching the padding
                    // added above.
                    e.Graphics.DrawString(text, f, fgbrush, rectangleF.X + offsetY, rectangleF.Y + offsetY);
                }
                int num = i + 1;
                i = num;
            }
        }

        brush.Dispose();

        fgbrush.Dispose();
    }
    #region ctrl


    public string GetLabel()
    {
        return this.Name;
    }

    public void SetLabel(string selectedGenerator)
    {
        // The label is the control's Name, so it replaces the GUID set in the constructor.
        this.Name = selectedGenerator;
    }



    public string GetTooltip()
    {
        // Only stored and returned here. ShowItemToolTips is off, so nothing here displays it.
        return tooltip;
    }

    public void SetTooltip(string v)
    {
        tooltip = v;
    }

    public bool IsActive()
    {
        return this.Enabled;
    }

    public void SetActive(bool v)
    {
        this.Enabled = v;
    }



    public int GetHeight()
    {
        return this.Height;
    }

    public void SetHeight(int paneBottomHeight)
    {
        this.Height = paneBottomHeight;
    }

    public int GetWidth()
    {
        return this.Width;
    }

    public void SetOrder(int v)
    {
        // The value is applied to Width.
        this.Width = v;
    }

    public bool IsVisible()
    {
        return this.Visible;
    }

    public void SetVisible(bool v)
    {
        this.Visible = v;
    }

    public int GetLevel()
    {
        // Level and indent are the control's Y and X positions; each setter keeps the other
        // coordinate.
        return Location.Y;
    }

    public void SetLevel(int v)
    {
        this.Location = new Point(this.Location.X, v);
    }



    public int GetIndent()
    {
        return Location.X;
    }

    public void SetIndent(int v)
    {
        this.Location = new Point(v, this.Location.Y);
    }

    public int GetOffset()
    {
        // Starts at 1 from the constructor and is otherwise only stored and returned.
        return offset;
    }

    public void SetOffset(int v)
    {
        offset = v;
    }

    public object GetTag()
    {
        return Tag;
    }

    public void SetTag(object v)
    {
        Tag = v;
    }

    public int GetSize()
    {
        // A plain field, separate from the control's Size and Width.
        return size;
    }

    public void SetSize(int v)
    {
        size = v;
    }

  
    #endregion
}
