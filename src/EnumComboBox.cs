/*
 * Provides a drop-down list filled from the descriptors of enum T, with an icon drawn beside each
 * entry when any descriptor has one, plus a small painter that draws a diamond icon. LoadEnumItems
 * fills Items and, in the icon case, the parallel names and bitmaps lists that OnDrawItem reads by
 * index. One list of disabled indexes is shared by drawing, user selection and the index setters.
 * The setters replace a disabled index with fallbackIndex, while a disabled choice made by the
 * user is reset to the first item. The remaining Get/Set pairs expose control properties or stored
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SkiaSharp;
using Colors = System.Drawing.Color;

public sealed class EnumComboBox<T> : ComboBox, EnumSelector<T>, IBindableControl, IPersistable where T : Enum
{
    /// <summary>
    /// Icons parallel to Items, filled only when at least one descriptor has an icon, so an index
    /// lines up with Items only in that case.
    /// </summary>
    private List<SKBitmap> bitmaps = new List<SKBitmap>();
    private List<string> names = new List<string>();
    private int iconSize = 16; // icon height/width
    /// <summary>
    /// Indexes drawn struck out in gray and refused by selection and the setters; AddDisabledIndex
    /// adds each index at most once.
    /// </summary>
    private List<int> disabledIndexes = new List<int>();
    /// <summary>
    /// Stays -1 until AddDisabledIndex first runs; after that it is the first non-disabled index,
    /// or 0 if every index is disabled.
    /// </summary>
    private int fallbackIndex = -1;
    private string suffixText;
    private bool showExtras;
    private string tooltip;
    private int offset;
    private int size;

    /// <summary>
    /// Drop menu list from enum type
    /// </summary>
    public EnumComboBox(string name, string tooltip = "")
    {
        Name = name;
        SetOffset(1);
        DropDownStyle = ComboBoxStyle.DropDownList;
        // Items are filled at construction, so selection starts at index 0 whenever T has members.
        LoadEnumItems(typeof(T));
        MouseWheel += new MouseEventHandler(ToolTipHelper.HandleMouseWheel);
        // An empty tooltip leaves the field null.
        if (!string.IsNullOrEmpty(tooltip)) SetTooltip(tooltip);
        // SelectionChangeCommitted is raised only for user choices, so programmatic SelectedIndex
        // changes skip the disabled check below.
        SelectionChangeCommitted += new EventHandler(OnSelectionChanged);
    }

    private void OnSelectionChanged(object sender, EventArgs e)
    {

        // A disabled pick is refused and index 0 selected, not fallbackIndex.
        if (disabledIndexes.Contains(this.SelectedIndex))
        {
            MessageBox.Show("Unable to select color header");
            this.SelectedIndex = 0;
        }

    }

    /// <summary>
    /// Runs only in owner-draw mode, which LoadEnumItems turns on when some descriptor has an icon.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        e.DrawBackground();
        e.DrawFocusRectangle();

        // Prevent -1 index
        if (e.Index == -1) return;

        SKBitmap bitmap;
        // Either list may be shorter than Items, for example empty when no icons exist, so drawing
        // stops after the background for indexes outside them.
        if (!ListExtensions.IsValidIndex(bitmaps, e.Index)) return;

        string name;
        if (!ListExtensions.IsValidIndex(names, e.Index)) return;

        var color = e.ForeColor;

        name = names[e.Index];
        // Disabled entries turn gray and get the suffix appended, so "Red" with suffix "(n/a)" is
        // drawn as "Red (n/a)".
        if (disabledIndexes.Contains(e.Index))
        {

            color = Colors.Gray;

            if (!string.IsNullOrEmpty(GetSuffixText()))
            {
                name = name + " " + GetSuffixText();
            }
        }

        bitmap = bitmaps[e.Index];
        // The SKBitmap is converted on every draw, and the converted copy is disposed as soon as
        // it has been drawn.
        using (Bitmap bmp = GraphicsExtensions.ToDrawingBitmap(bitmap))
        {
            e.Graphics.DrawImage(bmp, e.Bounds.Left, e.Bounds.Top);
        }

        if (e.Font != null)
        {
            if (disabledIndexes.Contains(e.Index))
            {
                // Draw
                using (var font = new Font(e.Font, FontStyle.Strikeout))
                {
                    using (var textBrush = new SolidBrush(color))
                    {
                        // Text starts to the right of the icon, offset by the bitmap width, and 2
                        // pixels below the item top.
                        e.Graphics.DrawString(name, font, textBrush, e.Bounds.Left + bitmap.Width, e.Bounds.Top + 2);
                    }
                }
            }
            else
            {
                using (var textBrush = new SolidBrush(color))
                {
                    e.Graphics.DrawString(name, e.Font, textBrush, e.Bounds.Left + bitmap.Width, e.Bounds.Top + 2);
                }
            }
        }

        base.OnDrawItem(e);
    }



    [SpecialName]
    public void AddSelectedIndexChanged(EventHandler value) => this.SelectedIndexChanged += value;

    [SpecialName]

    public void RemoveSelectedIndexChanged(EventHandler value) => this.SelectedIndexChanged -= value;

    [SpecialName]
    public T GetSelectedEnum() => (T)Enum.ToObject(typeof(T), this.SelectedIndex);

    [SpecialName] // Set value 
    public void SetSelectedEnum(T value)
    {
        // The unbox to int succeeds only when T's underlying type is int; the numeric value is
        // then used directly as the list index.
        var convertToInt = (int)(object)value;

        if (disabledIndexes.Contains(convertToInt))
        {
            convertToInt = fallbackIndex;
        }

        this.SelectedIndex = convertToInt;
    }

    [SpecialName]
    public void LoadEnumItems(Type type)
    {
        var list = EnumHelper.GetEnumDescriptors(type);
        Items.Clear();
        bitmaps.Clear();
        names.Clear();
        disabledIndexes.Clear();
        if (list.Count > 0)
        {
            var imageEnabled = list.Count(x => x.Icon != null) > 0;
            if (imageEnabled)
            {
                // With no icons, owner-draw stays off, names and bitmaps stay empty, and the
                // default drawing shows Items.
                DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            }
            foreach (var li in list)
            {
                Items.Add(li.GetDisplayName());
                if (imageEnabled)
                {
                    names.Add(li.GetDisplayName());
                    if (li.Icon != null)
                    {
                        bitmaps.Add(li.Icon);
                    }
                    else
                    {
                        // The placeholder keeps bitmaps aligned with names for entries without an
                        // icon.
                        bitmaps.Add(new SKBitmap(iconSize, iconSize)); // empty bitmap
                    }

                }
            }
            // Setting the selection here does not raise SelectionChangeCommitted.
            this.SelectedIndex = 0;
        }
    }

    public string GetSelectedIndexText() => this.SelectedIndex.ToString();
    public void SetSelectedIndexText(string value)
    {
        int result = 0;
        // Text that is not a number leaves the selection unchanged.
        if (int.TryParse(value, out result))
        {
            if (disabledIndexes.Contains(result))
            {
                result = fallbackIndex;
            }

            this.SelectedIndex = result;
        }
    }

    public void SetSelectedObject(object value)
    {
        // The value is taken as an index, with the same swap of a disabled index for fallbackIndex
        // as the other setters.
        int val = (int)value;
        if (disabledIndexes.Contains(val))
        {
            val = fallbackIndex;
        }

        this.SelectedIndex = val;
    }
    public object GetSelectedObject() => GetSelectedEnum();

    public void AddDisabledIndex(int index)
    {
        // Example: with four items, disabling 0 and then 1 gives fallbackIndex 2, and disabling
        // all four gives 0.
        ListUtil.AddUnique(disabledIndexes, index);
        fallbackIndex = -1;
        for (int i = 0; i < Items.Count; i++)
        {
            if (!disabledIndexes.Contains(i))
            {
                fallbackIndex = i;
                break;
            }
        }
        if (fallbackIndex == -1) fallbackIndex = 0; // just incase
    }

    public void RemoveDisabledIndex(int index)
    {
        // fallbackIndex keeps the value last computed by AddDisabledIndex.
        disabledIndexes.Remove(index);
    }

    [SpecialName]
    public string GetSuffixText() => suffixText;

    [SpecialName]
    public void SetSuffixText(string value) => suffixText = value;

    [SpecialName]
    public bool GetShowExtras() => showExtras;

    [SpecialName]
    public void SetShowExtras(bool value) => showExtras = value;

    [SpecialName]
    public string GetLabel() => base.Name;

    [SpecialName]
    public void SetLabel(string value) => base.Name = value;

    [SpecialName]
    public string GetTooltip() => tooltip;

    [SpecialName]
    public void SetTooltip(string value) => tooltip = value;

    [SpecialName]
    public bool IsActive() => base.Enabled;

    [SpecialName]
    public void SetActive(bool value) => base.Enabled = value;

    [SpecialName]
    public int GetHeight() => base.Height;

    [SpecialName]
    public void SetHeight(int value) => base.Height = value;

    [SpecialName]
    public int GetWidth() => base.Width;

    [SpecialName]
    public void SetOrder(int value) => base.Width = value;

    [SpecialName]
    public bool IsVisible() => base.Visible;

    [SpecialName]
    public void SetVisible(bool value) => base.Visible = value;

    [SpecialName]
    public int GetLevel() => base.Location.Y;

    [SpecialName]
    public void SetLevel(int value) => base.Location = new Point(base.Location.X, value);


    [SpecialName]
    public int GetIndent() => base.Location.X;

    [SpecialName]
    public void SetIndent(int value) => base.Location = new Point(value, base.Location.Y);

    [SpecialName]
    public int GetOffset() => offset;

    [SpecialName]
    public void SetOffset(int value) => offset = value;

    [SpecialName]
    public object GetTag() => base.Tag;


    [SpecialName]
    public void SetTag(object value) => base.Tag = value;

    [SpecialName]
    public int GetSize() => size;

    [SpecialName]
    public void SetSize(int value) => size = value;
}
/// <summary>
/// Paints a light-gray diamond crossed by two gray horizontal lines.
/// </summary>
internal sealed class DiamondSymbolPainter : IconDrawer
{
    protected override void OnPaintContent()
    {



        // Vertices are given as fractions (top center, right, bottom center, left), which makes a
        // diamond 0.8 wide and 1 tall.
        DrawPolygon(new SKPoint[]{
                new SKPoint(0.5f,0),
                new SKPoint(0.9f,0.5f),
                new SKPoint(0.5f,1f),
                new SKPoint(0.1f,0.5f),
            },
        SKColors.LightGray, false, "*", 1f);

        // The lines span the full width at 0.4 and 0.6 of the height, are 1.5 wide, and are drawn
        // after the polygon so they lie on top of it.
        DrawLine(0, 0.4f, 1, 0.4f, SKColors.Gray, 1.5f);
        DrawLine(0, 0.6f, 1, 0.6f, SKColors.Gray, 1.5f);

    }
}
