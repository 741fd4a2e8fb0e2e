/*
 * A selector control made of a button and a small icon, holding a list of items and a locked flag.
 * Each click depends on the flag. When locked, the button raises Cancelled and the icon raises
 * Unlocked; otherwise the button raises Confirmed and the icon empties the list and raises
 * Cleared. UpdateView sets the button text and icon from the flag first, then from the item count.
 * The remaining members map the IPersistable getters and setters onto the control's size,
 * position, name, tag and plain fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class ItemSelectorControl<T> : UserControl, IItemSelector<T>, IPersistable
{
    private string heading;

    private string subtitle;

    private List<T> items;

    private bool locked;

    private Bitmap clearIcon;

    private Bitmap unlockIcon;

    private Bitmap buttonIcon;

    private Button selectButton;

    private PictureBox actionIcon;

    private string tooltip;

    private int offset;

    private int size;

    public event EventHandler Cancelled;

    public event EventHandler Cleared;

    public event EventHandler Confirmed;

    public event EventHandler Unlocked;

    public ItemSelectorControl(string heading, string subtitle)
    {
        Heading = heading;
        Subtitle = subtitle;
        // Items is assigned before the child controls exist. UpdateView reads both, so it is first
        // called only at the end of the constructor, after the bitmaps are loaded.
        Items = new List<T>();
        InitializeComponent();
        selectButton.Click += delegate(object sender, EventArgs e)
        {
            // Cancelled and Unlocked pass on the clicked control as sender, while Confirmed and
            // Cleared pass this selector.
            if (locked)
            {
                Cancelled?.Invoke(sender, EventArgs.Empty);
                return;
            }

            Confirmed?.Invoke(this, EventArgs.Empty);
        };
        actionIcon.Click += delegate(object sender, EventArgs e)
        {
            if (locked)
            {
                Unlocked?.Invoke(sender, EventArgs.Empty);
                return;
            }

            Items.Clear();
            UpdateView();
            Cleared?.Invoke(this, EventArgs.Empty);
        };
        clearIcon = GraphicsExtensions.ToDrawingBitmap(IconCache.GetIcon(typeof(LineOverlay), null));
        unlockIcon = GraphicsExtensions.ToDrawingBitmap(IconCache.GetIcon(typeof(CrossMarker), null));
        buttonIcon = GraphicsExtensions.ToDrawingBitmap(IconCache.GetIcon(typeof(ShiftIcon), null));
        UpdateView();
    }

    public string Heading
    {
        get { return heading; }
        set { heading = value; }
    }

    public string Subtitle
    {
        get { return subtitle; }
        set { subtitle = value; }
    }

    public List<T> Items
    {
        get { return items; }
        // Replacing or editing the list does not refresh the button text; only SetLocked,
        // ClearItems and the icon click call UpdateView.
        set { items = value; }
    }

    private void UpdateView()
    {
        selectButton.ImageAlign = ContentAlignment.MiddleLeft;
        selectButton.Image = buttonIcon;
        // Locked takes precedence: even with items present, the button shows the locked text and
        // the unlock icon. With no items and not locked, the icon is hidden.
        if (locked)
        {
            selectButton.Text = LocalizedStrings.rbx();
            actionIcon.Image = unlockIcon;
            actionIcon.Visible = true;
        }
        else if (Items.Count > 0)
        {
            // The count is joined to a localized label by a looked-up separator, and the icon
            // switches to the clear bitmap.
            selectButton.Text = Items.Count.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2762();
            actionIcon.Image = clearIcon;
            actionIcon.Visible = true;
        }
        else
        {
            selectButton.Text = LocalizedStrings.LocalizedText2622();
            actionIcon.Visible = false;
        }
    }

    public void SetLocked(bool isLocked)
    {
        locked = isLocked;
        UpdateView();
    }

    public void ClearItems()
    {
        Items.Clear();
        UpdateView();
    }

    /// <summary>
    /// Builds the button at (3,3), 220 wide and anchored to stretch with the control, and the 16 by
    /// 16 icon at (229,7), anchored right so it stays past the button's right edge at 223. Layout
    /// is suspended and the icon's initialization bracketed until both are added.
    /// </summary>
    private void InitializeComponent()
    {
        selectButton = new Button();
        actionIcon = new PictureBox();
        ((ISupportInitialize)actionIcon).BeginInit();
        SuspendLayout();
        selectButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        selectButton.Location = new Point(3, 3);
        selectButton.Name = EncodedStringTable.LookupString(-2032592574);
        selectButton.Size = new Size(220, 26);
        selectButton.TabIndex = 0;
        selectButton.Text = EncodedStringTable.LookupString(-2032592574);
        selectButton.UseVisualStyleBackColor = true;
        actionIcon.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        actionIcon.Location = new Point(229, 7);
        actionIcon.Name = EncodedStringTable.LookupString(-2032592211);
        actionIcon.Size = new Size(16, 16);
        actionIcon.MinimumSize = new Size(16, 16);
        actionIcon.TabIndex = 1;
        actionIcon.TabStop = false;
        actionIcon.SizeMode = PictureBoxSizeMode.AutoSize;
        AutoScaleDimensions = new SizeF(7f, 15f);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(actionIcon);
        Controls.Add(selectButton);
        Name = EncodedStringTable.LookupString(-2032592560);
        Size = new Size(251, 31);
        ((ISupportInitialize)actionIcon).EndInit();
        ResumeLayout(false);
    }

    public bool HasItems()
    {
        return Items.Count > 0;
    }

    public string GetLabel()
    {
        return Name;
    }

    public void SetLabel(string label)
    {
        Name = label;
    }

    public string GetTooltip()
    {
        return tooltip;
    }

    public void SetTooltip(string value)
    {
        tooltip = value;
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

    /// <summary>
    /// Level and indent map to Location.Y and Location.X; each setter keeps the other coordinate.
    /// </summary>
    public int GetLevel()
    {
        return Location.Y;
    }

    public void SetLevel(int value)
    {
        Location = new Point(Location.X, value);
    }

    public int GetIndent()
    {
        return Location.X;
    }

    public void SetIndent(int value)
    {
        Location = new Point(value, Location.Y);
    }

    /// <summary>
    /// Offset, size and tooltip are only stored; no shown code applies them to the layout.
    /// </summary>
    public int GetOffset()
    {
        return offset;
    }

    public void SetOffset(int value)
    {
        offset = value;
    }

    public object GetTag()
    {
        return Tag;
    }

    public void SetTag(object value)
    {
        Tag = value;
    }

    public int GetSize()
    {
        return size;
    }

    public void SetSize(int value)
    {
        size = value;
    }
}
