/*
 * Wraps a WinForms PropertyGrid so it can be driven through the IPersistable and IPropertyBag
 * accessor styles, mostly by forwarding to the control's own Name, Enabled, Height, Width,
 * Location, Visible and Tag. Edits made in the grid surface through one private changed delegate:
 * the constructor hooks PropertyValueChanged to raise it, and callers subscribe through AddChanged
 * or AddChangedHandler. SetData and Attach both just assign SelectedObject, so the displayed
 * object can be replaced at any time.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

public sealed class CustomPropertyGrid : PropertyGrid, IEventSource, IPersistable {
    /// <summary>
    /// Subscriber list for grid edits. It is written only through the compare-exchange loops below,
    /// never by plain assignment.
    /// </summary>
    private EventHandler changed;
    /// <summary>
    /// Backing value for IPropertyBag.Tag, kept apart from the control's own Tag, which
    /// IPropertyBag.Data uses.
    /// </summary>
    private string bagTag;
    private int index;
    private int rank;
    private string tooltip;
    private int offset;
    private int size;

    public CustomPropertyGrid() {
        // A fresh GUID gives every instance a distinct Name until a caller relabels it.
        SetLabel(Guid.NewGuid().ToString());
        SetOffset(1);
        AutoSize = true;
        HelpVisible = false;
        ToolbarVisible = false;
        MinimumSize = new Size(100, 500);
        // Forwards every property edit as a changed event whose sender is this grid and whose args
        // are empty; the PropertyValueChangedEventArgs are not passed on.
        PropertyValueChanged += (sender, e) => {
            changed?.Invoke(this, EventArgs.Empty);
        };
    }

    public void AddChanged(EventHandler handler) {
        // Lock-free subscribe: combine onto a snapshot, then publish only if changed still holds
        // that snapshot. If another thread subscribed in between, CompareExchange returns that
        // newer delegate, which differs from previous, so the loop retries by combining onto it
        // and no handler is lost.
        EventHandler current = changed;
        EventHandler previous;
        do {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref changed, combined, previous);
        } while (current != previous);
    }

    public void RemoveChanged(EventHandler handler) {
        // Same retry loop as AddChanged, using Delegate.Remove. Removing a handler that was never
        // added leaves the delegate unchanged, so the loop ends after one pass.
        EventHandler current = changed;
        EventHandler previous;
        do {
            previous = current;
            EventHandler reduced = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref changed, reduced, previous);
        } while (current != previous);
    }

    public void SetData(object data) {
        SelectedObject = data;
    }

    public void Attach(object target) {
        SetData(target);
    }

    public void AddChangedHandler(EventHandler handler) {
        AddChanged(handler);
    }

    public void RemoveChangedHandler(EventHandler handler) {
        RemoveChanged(handler);
    }

    public string GetLabel() {
        return Name;
    }

    public void SetLabel(string label) {
        Name = label;
    }

    public string GetTooltip() {
        return tooltip;
    }

    public void SetTooltip(string text) {
        tooltip = text;
    }

    public bool IsActive() {
        return Enabled;
    }

    public void SetActive(bool active) {
        Enabled = active;
    }

    public int GetHeight() {
        return Height;
    }

    public void SetHeight(int height) {
        Height = height;
    }

    public int GetWidth() {
        return Width;
    }

    /// <summary>
    /// Writes the control Width in pixels; IPropertyBag.Order writes through here.
    /// </summary>
    public void SetOrder(int width) {
        Width = width;
    }

    public bool IsVisible() {
        return Visible;
    }

    public void SetVisible(bool visible) {
        Visible = visible;
    }

    /// <summary>
    /// Level and Indent are the control's Location Y and X, and each setter keeps the other
    /// coordinate.
    /// </summary>
    public int GetLevel() {
        return Location.Y;
    }

    public void SetLevel(int y) {
        Location = new Point(Location.X, y);
    }

    public int GetIndent() {
        return Location.X;
    }

    public void SetIndent(int x) {
        Location = new Point(x, Location.Y);
    }

    /// <summary>
    /// offset and size are plain stored values, not tied to any control property; the constructor
    /// starts offset at 1.
    /// </summary>
    public int GetOffset() {
        return offset;
    }

    public void SetOffset(int value) {
        offset = value;
    }

    public object GetTag() {
        return Tag;
    }

    public void SetTag(object tag) {
        Tag = tag;
    }

    public int GetSize() {
        return size;
    }

    public void SetSize(int value) {
        size = value;
    }

    // IPropertyBag (the other control family's names), mapped onto the same state as the
    // IPersistable members above: Label is the name, Priority/Order the height/width,
    // IsLocked the visibility, Depth/Weight the Y/X position and Data the control Tag.
    string IPropertyBag.Label() {
        return GetLabel();
    }

    void IPropertyBag.Label(string value) {
        SetLabel(value);
    }

    string IPropertyBag.Tag() {
        return bagTag;
    }

    void IPropertyBag.Tag(string value) {
        bagTag = value;
    }

    void IPropertyBag.IsActive(bool value) {
        SetActive(value);
    }

    int IPropertyBag.Priority() {
        return GetHeight();
    }

    void IPropertyBag.Priority(int value) {
        SetHeight(value);
    }

    int IPropertyBag.Order() {
        return GetWidth();
    }

    void IPropertyBag.Order(int value) {
        SetOrder(value);
    }

    bool IPropertyBag.IsLocked() {
        return IsVisible();
    }

    void IPropertyBag.IsLocked(bool value) {
        SetVisible(value);
    }

    int IPropertyBag.Weight() {
        return GetIndent();
    }

    void IPropertyBag.Weight(int value) {
        SetIndent(value);
    }

    int IPropertyBag.Depth() {
        return GetLevel();
    }

    void IPropertyBag.Depth(int value) {
        SetLevel(value);
    }

    /// <summary>
    /// Index and Rank exist only in these fields, and nothing else in the class reads them.
    /// </summary>
    int IPropertyBag.Index() {
        return index;
    }

    void IPropertyBag.Index(int value) {
        index = value;
    }

    object IPropertyBag.Data() {
        return GetTag();
    }

    void IPropertyBag.Data(object value) {
        SetTag(value);
    }

    int IPropertyBag.Rank() {
        return rank;
    }

    void IPropertyBag.Rank(int value) {
        rank = value;
    }
}
