/*
 * A large-icon ListView whose items each carry a caption, an optional tooltip, an image and any
 * tag object. Images arrive as SkiaSharp bitmaps and are converted and appended to a private
 * ImageList. Callers get the tags back through the current selection or through a double-click
 * handler. Double-click handlers live in a private delegate updated by a compare-exchange loop,
 * while selection handlers go straight to the base SelectedIndexChanged event. The getters and
 * setters map host properties onto the control's Name, Enabled, Height, Width, Visible, Location
 * and Tag, plus three plain fields, and the explicit IListItemHost members forward to these
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SkiaSharp;

public sealed partial class TileListView : ListView, IListItemHost, IPersistable
{
    /// <summary>
    /// Also assigned to LargeImageList; each AddItem appends one image and points its new item at
    /// that image by index.
    /// </summary>
    private ImageList imageList;
    private EventHandler itemDoubleClick;
    private string tooltip;
    private int offset;
    private int size;
    /// <summary>
    /// The argument is the side of the square image in pixels; ImageList rejects sizes outside 1 to
    /// 256 with an ArgumentException.
    /// </summary>
    public TileListView(int a) : base()
    {
        imageList = new ImageList();
        imageList.ImageSize = new Size(a, a);
        imageList.ColorDepth = ColorDepth.Depth24Bit;
        LargeImageList = imageList;
        Guid guid = Guid.NewGuid();
        // A fresh GUID used as Name gives each instance a distinct label until SetLabel changes
        // it.
        SetLabel(guid.ToString());
        SetOffset(1);
        FullRowSelect = false;
        AutoSize = true;
        SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
        Dock = DockStyle.Fill;
        View = View.LargeIcon;
        ShowItemToolTips = true;
        MultiSelect = true;
        Cursor = Cursors.Hand;
    }
    /// <summary>
    /// Tags are returned in the order of SelectedItems, with null included for items that were
    /// added without a tag.
    /// </summary>
    public List<object> SelectedTags()
    {
        List<object> list = new List<object>();
        foreach (ListViewItem selectedItem in SelectedItems)
        {
            list.Add(selectedItem.Tag);
        }
        return list;
    }
    protected override void OnMouseDoubleClick(MouseEventArgs a)
    {
        // Only a double-click on an item raises the handlers, with that item's tag as sender;
        // double-clicks on empty space still reach the base handler.
        ListViewHitTestInfo subRequest18 = HitTest(a.X, a.Y);
        if (subRequest18.Item != null)
        {
            itemDoubleClick?.Invoke(subRequest18.Item.Tag, EventArgs.Empty);
        }
        base.OnMouseDoubleClick(a);
    }
    public void AddItemDoubleClickHandler(EventHandler a)
    {
        // Subscribes without a lock: if another thread swaps the delegate between the read and
        // CompareExchange, the returned value differs from value and the loop retries with the
        // newer delegate.
        EventHandler eventHandler = itemDoubleClick;
        EventHandler value;
        do
        {
            value = eventHandler;
            EventHandler combine = (EventHandler)Delegate.Combine(value, a);
            eventHandler = Interlocked.CompareExchange(ref itemDoubleClick, combine, value);
        } while (eventHandler != value);
    }
    public void RemoveItemDoubleClickHandler(EventHandler FParams)
    {
        EventHandler eventHandler = itemDoubleClick;
        EventHandler value;
        do
        {
            value = eventHandler;
            // Delegate.Remove drops the last matching registration; removing a handler that was
            // never added leaves the delegate as it was.
            EventHandler combine = (EventHandler)Delegate.Remove(value, FParams);
            eventHandler = Interlocked.CompareExchange(ref itemDoubleClick, combine, value);
        } while (eventHandler != value);
    }
    public void AddSelectionChangedHandler(EventHandler a)
    {
        // Selection handlers use the base event directly, not the compare-exchange pattern above.
        SelectedIndexChanged += a;
    }
    public void RemoveSelectionChangedHandler(EventHandler FParams)
    {
        SelectedIndexChanged -= FParams;
    }
    public void AddItem(string a, SKBitmap ajqa, string acap = null, object ajqf = null)
    {
        // The bitmap is converted and added first, because the new item's ImageIndex relies on it
        // being the last image in the list.
        imageList.Images.Add(GraphicsExtensions.ToDrawingBitmap(ajqa));
        ListViewItem listViewItem = new ListViewItem();
        listViewItem.ImageIndex = imageList.Images.Count - 1;
        listViewItem.Text = a;
        listViewItem.ToolTipText = acap;
        listViewItem.Tag = ajqf;
        Items.Add(listViewItem);
    }
    public void ClearItems()
    {
        // Only the items are removed; images already in imageList remain.
        Items.Clear();
    }
    public string GetLabel()
    {
        return Name;
    }
    public void SetLabel(string a)
    {
        Name = a;
    }
    public string GetTooltip()
    {
        return tooltip;
    }
    public void SetTooltip(string a)
    {
        // Only stored in the field; nothing in this class shows it on the control.
        tooltip = a;
    }
    public bool IsActive()
    {
        return Enabled;
    }
    public void SetActive(bool value)
    {
        Enabled = value;
    }
    public int GetHeight()
    {
        return Height;
    }
    public void SetHeight(int value)
    {
        Height = value;
    }
    public int GetWidth()
    {
        return Width;
    }
    /// <summary>
    /// Sets the control's Width, the counterpart of GetWidth.
    /// </summary>
    public void SetOrder(int value)
    {
        Width = value;
    }
    public bool IsVisible()
    {
        return Visible;
    }
    public void SetVisible(bool value)
    {
        Visible = value;
    }
    public int GetLevel()
    {
        // Level is the control's vertical position and indent its horizontal position; each setter
        // keeps the other coordinate.
        return base.Location.Y;
    }
    public void SetLevel(int value)
    {
        Point location = base.Location;
        base.Location = new Point(location.X, value);
    }
    public int GetIndent()
    {
        return base.Location.X;
    }
    public void SetIndent(int a)
    {
        Point location = base.Location;
        base.Location = new Point(a, location.Y);
    }
    public int GetOffset()
    {
        return offset;
    }
    public void SetOffset(int a)
    {
        // Stored only; the constructor starts it at 1.
        offset = a;
    }
    public object GetTag()
    {
        return Tag;
    }
    public void SetTag(object acpa)
    {
        Tag = acpa;
    }
    public int GetSize()
    {
        return size;
    }
    public void SetSize(int a)
    {
        // Independent of the control's Size and of the ImageList image size.
        size = a;
    }
    void IListItemHost.AddItemActivated(EventHandler handler) => AddItemDoubleClickHandler(handler);

    void IListItemHost.AddSelectionChanged(EventHandler handler) => AddSelectionChangedHandler(handler);

    /// <summary>
    /// Both selection members return tags, not ListViewItems, through SelectedTags.
    /// </summary>
    List<object> IListItemHost.GetSelectedItems() => SelectedTags();

    List<object> IListItemHost.GetSelectedTags() => SelectedTags();

    /// <summary>
    /// Reset clears only the items, through ClearItems.
    /// </summary>
    void IListItemHost.Reset() => ClearItems();
}
