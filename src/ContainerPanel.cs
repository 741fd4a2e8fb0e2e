/*
 * Wraps a Windows Forms panel behind getter and setter methods so it can serve as a persistable
 * container. It keeps its own list of persistable children alongside the panel's Controls
 * collection. AddChild for a persistable item updates both, while the tool-item overload adds only
 * a control, and ClearChildren empties both. SkiaSharp colours and bitmaps are converted to and
 * from their System.Drawing forms on each get and set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public sealed class ContainerPanel : Panel, ChartSeries, IChildrenHolder, IPersistable
{
    private List<IPersistable> _controls;
    private string _name;
    private int _typeIndex;
    private int _index;
    /// <summary>
    /// The constructor sets the child list, so AddChild and ClearChildren can be used right away;
    /// the panel starts auto-sized, with height 500 and type index 1.
    /// </summary>
    public ContainerPanel()
    {
        // A new GUID gives each panel a unique Name until SetName replaces it.
        string name = Guid.NewGuid().ToString();
        this.Name = name;
        this.SetTypeIndex(1);
        this.SetChildren(new List<IPersistable>());

        this.AutoSize = true;
        this.BackgroundImageLayout = ImageLayout.Stretch;
        this.Height = 500;
    }

    public SkiaSharp.SKSizeI GetSize2()
    {
        return new SkiaSharp.SKSizeI(this.Bounds.Width, this.Bounds.Height);
    }
    public List<IPersistable> GetChildren()
    {
        return this._controls;
    }

    public void SetChildren(List<IPersistable> controls)
    {
        this._controls = controls;
    }

    public void ClearChildren()
    {
        this.GetChildren().Clear();
        this.Controls.Clear();
    }

    public void AddChild(IPersistable control)
    {
        // Row panels have AddEmptyCells called on them before they join the panel and the child
        // list.
        if (control is FormRowPanel)
        {
            ((FormRowPanel)control).AddEmptyCells();
        }

        this.Controls.Add((Control)control);
        this.GetChildren().Add(control);
    }

    public void AddChild(IToolItem control)
    {
        // Tool items are added only as controls and stay out of GetChildren, but ClearChildren
        // still removes them through Controls.Clear.
        this.Controls.Add((Control)control);
    }

    public SkiaSharp.SKBitmap GetBackgroundImage()
    {
        return GraphicsExtensions.ImageToSkBitmap(this.BackgroundImage, false);
    }

    public void SetBackgroundImage(SkiaSharp.SKBitmap value)
    {
        // A null bitmap clears the background image instead of being converted.
        this.BackgroundImage = value == null ? null : GraphicsExtensions.ToDrawingBitmap(value);
    }

    public SkiaSharp.SKColor GetBackColor()
    {
        return GraphicsExtensions.ToSkColor(this.BackColor);
    }

    public void SetBackColor(SkiaSharp.SKColor value)
    {
        this.BackColor = GraphicsExtensions.ToDrawingColor(value);
    }

    public bool GetAutoScroll()
    {
        return this.AutoScroll;
    }

    /// <summary>
    /// Scrolling is switched on or off together with the vertical scroll bar's Enabled and VScroll
    /// flags.
    /// </summary>
    public void SetAutoScroll(bool value)
    {
        this.AutoScroll = value;
        this.VerticalScroll.Enabled = value;
        this.VScroll = value;
    }

    public void AddClickHandler(EventHandler eventHandler)
    {
        this.Click += eventHandler;
    }

    public void RemoveClickHandler(EventHandler eventHandler)
    {
        this.Click -= eventHandler;
    }

    public string GetLabel()
    {
        return this.Name;
    }

    public void SetName(string Designer_Name)
    {
        this.Name = Designer_Name;
    }

    /// <summary>
    /// The tooltip is kept in its own field and is separate from the control Name that GetLabel
    /// returns.
    /// </summary>
    public string GetTooltip()
    {
        return this._name;
    }

    public void SetTooltip(string _name)
    {
        this._name = _name;
    }

    public bool IsActive()
    {
        return this.Enabled;
    }

    public void SetActive(bool value)
    {
        this.Enabled = value;
    }

    public int GetControlHeight()
    {
        return this.Height;
    }

    public void SetControlHeight(int value)
    {
        this.Height = value;
    }

    public int GetWidth()
    {
        return this.Width;
    }

    public void SetOrder(int value)
    {
        this.Width = value;
    }

    public bool IsVisible()
    {
        return this.Visible;
    }

    public void SetVisible(bool value)
    {
        this.Visible = value;
    }

    public int GetLevel()
    {
        return this.Location.Y;
    }

    /// <summary>
    /// Level is the Y coordinate of Location; the X coordinate is kept.
    /// </summary>
    public void SetLevel(int value)
    {
        var p = this.Location;
        this.Location = new System.Drawing.Point(p.X, value);
    }

    public int GetIndent()
    {
        return this.Location.X;
    }

    /// <summary>
    /// Indent is the X coordinate of Location; the Y coordinate is kept.
    /// </summary>
    public void SetIndent(int value)
    {
        var p = this.Location;
        this.Location = new System.Drawing.Point(value, p.Y);
    }

    /// <summary>
    /// Offset reads the type index field, which the constructor sets to 1.
    /// </summary>
    public int GetOffset()
    {
        return this._typeIndex;
    }

    public void SetTypeIndex(int value)
    {
        this._typeIndex = value;
    }

    public object GetTag()
    {
        return this.Tag;
    }

    public void SetTag(object value)
    {
        this.Tag = value;
    }

    public int GetSize()
    {
        return this._index;
    }

    public void SetSize(int value)
    {
        this._index = value;
    }

    // IPersistable names for the members above.
    public void SetLabel(string label) => SetName(label);
    public int GetHeight() => GetControlHeight();
    public void SetHeight(int value) => SetControlHeight(value);
    public void SetOffset(int value) => SetTypeIndex(value);
}
