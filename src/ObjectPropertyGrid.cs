/*
 * A property grid that re-raises its value-changed event as a plain EventArgs event, with the grid
 * as sender. It also exposes the control's name, enabled state, size, position and visibility
 * under generic property names. IPropertyBag reaches those properties through paired methods and
 * IPersistable through Get/Set methods. Both map straight onto the same properties, so a value set
 * by one route is read back by the others.
 */
using System;
using System.Windows.Forms;

public sealed class ObjectPropertyGrid : PropertyGrid, IEventSource, IPropertyBag
{
    private EventHandler? _propertyvalueChanged;

    private string? _name;

    /// <summary>
    /// A fresh GUID gives each grid a distinct Name, which Label returns. The grid starts with no
    /// help pane or toolbar and is at least 100 by 500 pixels.
    /// </summary>
    public ObjectPropertyGrid()
    {
        base.Name = Guid.NewGuid().ToString();
        Index = 1;
        AutoSize = true;
        HelpVisible = false;
        ToolbarVisible = false;
        MinimumSize = new System.Drawing.Size(100, 500);

        // This single subscription is what lets handlers added through AddChangedHandler hear
        // edits made in the grid.
        base.PropertyValueChanged += OnPropertyValueChanged;
    }

    /// <summary>
    /// Raised only when a handler is attached; the original PropertyValueChangedEventArgs are not
    /// passed on.
    /// </summary>
    private void OnPropertyValueChanged(object? sender, PropertyValueChangedEventArgs e)
    {
        if (_propertyvalueChanged is not null)
            _propertyvalueChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Delegate.Combine lets the same handler be added more than once; each Delegate.Remove call
    /// takes off its last added copy.
    /// </summary>
    public void AddChangedHandler(EventHandler value)
    {
        _propertyvalueChanged = (EventHandler?)Delegate.Combine(_propertyvalueChanged, value);
    }

    public void RemoveChangedHandler(EventHandler value)
    {
        _propertyvalueChanged = (EventHandler?)Delegate.Remove(_propertyvalueChanged, value);
    }

    /// <summary>
    /// The grid lists and edits the public properties of value; SetData makes the same call.
    /// </summary>
    public void Attach(object value)
    {
        base.SelectedObject = value;
    }

    public void SetData(object data)
    {
        Attach(data);
    }

    public void AddChanged(EventHandler handler)
    {
        AddChangedHandler(handler);
    }

    public void RemoveChanged(EventHandler handler)
    {
        RemoveChangedHandler(handler);
    }

    public string Label
    {
        get => base.Name;
        set => base.Name = value;
    }

    /// <summary>
    /// Hides Control.Tag with a string kept in _name; the control's own object Tag is reached
    /// through Data.
    /// </summary>
    public new string? Tag
    {
        get => _name;
        set => _name = value;
    }

    public bool IsActive
    {
        get => base.Enabled;
        set => base.Enabled = value;
    }

    public int Priority
    {
        get => base.Height;
        set => base.Height = value;
    }

    public int Order
    {
        get => base.Width;
        set => base.Width = value;
    }

    public bool IsLocked
    {
        get => base.Visible;
        set => base.Visible = value;
    }

    /// <summary>
    /// Location is a struct, so Y is changed by building a new Point that keeps the current X;
    /// Weight changes X the same way.
    /// </summary>
    public int Depth
    {
        get => base.Location.Y;
        set => base.Location = new System.Drawing.Point(base.Location.X, value);
    }

    public int Weight
    {
        get => base.Location.X;
        set => base.Location = new System.Drawing.Point(value, base.Location.Y);
    }

    /// <summary>
    /// Rank and Index are plain stored values with no effect on the control.
    /// </summary>
    public int Rank { get; set; }


    public object Data
    {
        get => base.Tag;
        set => base.Tag = value;
    }

    public int Index { get; set; }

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

    // IPersistable in its Get/Set form, onto the properties above.
    string IPersistable.GetLabel() => Label;
    /// <summary>
    /// GetTooltip and SetTooltip map to Tag, and GetHeight to Priority, which is the control's
    /// Height.
    /// </summary>
    void IPersistable.SetLabel(string label) => Label = label;
    string IPersistable.GetTooltip() => Tag;
    void IPersistable.SetTooltip(string tooltip) => Tag = tooltip;
    bool IPersistable.IsActive() => IsActive;
    void IPersistable.SetActive(bool value) => IsActive = value;
    int IPersistable.GetHeight() => Priority;
    void IPersistable.SetHeight(int value) => Priority = value;
    void IPersistable.SetOrder(int value) => Order = value;
    bool IPersistable.IsVisible() => IsLocked;
    void IPersistable.SetVisible(bool value) => IsLocked = value;
    int IPersistable.GetIndent() => Weight;
    void IPersistable.SetIndent(int value) => Weight = value;
    int IPersistable.GetLevel() => Depth;
    void IPersistable.SetLevel(int value) => Depth = value;
    int IPersistable.GetOffset() => Index;
    void IPersistable.SetOffset(int value) => Index = value;
    object IPersistable.GetTag() => Data;
    void IPersistable.SetTag(object tag) => Data = tag;
    int IPersistable.GetSize() => Rank;
    void IPersistable.SetSize(int value) => Rank = value;

    // IEventSource.cs names for the members above.
}
