/*
 * Adapts a WinForms ProgressBar to accessor pairs. Width and Height read and write the bar's
 * Maximum and Minimum, and Spacing writes Value clamped into that range. The remaining pairs map
 * onto Name, Enabled, pixel size, Visible, Location and base Tag. The constructor names each
 * instance with a fresh GUID and starts it hidden, with range 0 to 100 and value 0. ViewControl is
 * a separate UserControl with Get/Set methods over the same kinds of properties, plus its own
 * title, index and counter fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed partial class ProgressIndicator : System.Windows.Forms.ProgressBar, IIntSettings, IPropertyBag
{
    /// <summary>
    /// Backs the Tag string pair. The inherited object Tag is reached through Data.
    /// </summary>
    private string tag;

    private int index;

    private int rank;

    public ProgressIndicator()
    {
        Guid guid = System.Guid.NewGuid();

        Label(guid.ToString());

        Index(1);

        // Sets the control's pixel height to 20, not a bar value.
        Priority(20);

        this.Visible = false;

        // The range is set before Spacing(0), so the clamp compares against 0 and 100.
        Height(0);
        Width(100);
        Spacing(0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width()
    {
        return this.Maximum;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(int value)
    {
        this.Maximum = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Height()
    {
        return this.Minimum;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Height(int value) // Min
    {
        this.Minimum = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Spacing()
    {
        return this.Value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Spacing(int value)
    {
        // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum, so the
        // value is clamped first. With range 0 to 100, 150 becomes 100 and -5 becomes 0.
        if (value > this.Width()) value = this.Width();
        if (value < this.Height()) value = this.Height();
        this.Value = value;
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
        // base is required here. The Height methods declared in this class hide the inherited
        // property, so this.Height would name the method group.
        return base.Height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Priority(int value)
    {
        base.Height = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Order()
    {
        // base is needed for the same reason as in Priority, because the Width methods hide the
        // property.
        return base.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Order(int value)
    {
        base.Width = value;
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
        Point location = this.Location;
        // Point is a struct, so Location is replaced whole, keeping X.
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
        // base.Tag is needed because the Tag methods hide the inherited object property.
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

/// <summary>
/// Here no method names collide with inherited members, so this.Height, this.Width and this.Tag
/// reach the control properties directly.
/// </summary>
public sealed class ViewControl : UserControl
{
    /// <summary>
    /// title, index and counter are plain fields, touched only by their Get/Set pairs.
    /// </summary>
    private string title;

    private int index;

    private int counter;

    public string GetCaption()
    {
        return this.Name;
    }

    public void SetCaption(string value)
    {
        this.Name = value;
    }

    public string GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string value)
    {
        this.title = value;
    }

    public bool GetActive()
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

    public int GetControlWidth()
    {
        return this.Width;
    }

    public void SetControlWidth(int value)
    {
        this.Width = value;
    }

    public bool IsShown()
    {
        return this.Visible;
    }

    public void SetShown(bool value)
    {
        this.Visible = value;
    }

    public int GetTop()
    {
        return this.Location.Y;
    }

    public void SetTop(int value)
    {
        Point location = this.Location;
        // Location is rebuilt as a new Point with X kept.
        this.Location = new Point(location.X, value);
    }

    public int GetLeft()
    {
        return this.Location.X;
    }

    public void SetLeft(int value)
    {
        Point location = this.Location;
        this.Location = new Point(value, location.Y);
    }

    public int GetIndex()
    {
        return this.index;
    }

    public void SetIndex(int value)
    {
        this.index = value;
    }

    /// <summary>
    /// Returns the inherited object Tag. This class has no separate string tag field.
    /// </summary>
    public object GetAttachedData()
    {
        return this.Tag;
    }

    public void SetAttachedData(object value)
    {
        this.Tag = value;
    }

    public int GetCounter()
    {
        return this.counter;
    }

    public void SetCounter(int value)
    {
        this.counter = value;
    }
}
