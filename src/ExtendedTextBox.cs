/*
 * Extends a WinForms TextBox so it can be driven through the IToggleItem, ICaptionedItem and
 * IPropertyBag interfaces. The getter and setter methods at the end all forward to the properties
 * declared here. Most of those properties are renamed views of existing control state, such as
 * height, width, location, visibility, multiline mode and password masking, so setting one changes
 * the control directly. Apart from the key-release handler list, only the isEnabled, tag, index
 * and rank fields hold extra state. Key releases become FKey values sent to handlers from
 * AddChangedHandler, while ValueChanged and the toggle handlers follow TextChanged.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using FCore.fservices.KeyService;
using SkiaSharp;

public sealed partial class ExtendedTextBox : TextBox, IToggleItem, ICaptionedItem, IPropertyBag
{
    /// <summary>
    /// Backs IsEnabled and its ICaptionedItem methods; it is separate from the control's Enabled,
    /// which IsActive exposes.
    /// </summary>
    private bool isEnabled;
    /// <summary>
    /// Handlers for key releases, changed only by the compare-exchange loops in AddChangedHandler
    /// and RemoveChangedHandler and raised in OnKeyUp.
    /// </summary>
    private EventHandler keyReleased;
    /// <summary>
    /// Backs the string Tag that hides Control.Tag; the control's own object Tag stays reachable
    /// through Data.
    /// </summary>
    private string tag;
    private int index;
    private int rank;

    public ExtendedTextBox(string controlName, string labelText)
    {
        Name = controlName;
        Index = 1;
        TextAlign = HorizontalAlignment.Left;
        Height = 30;

        Text = labelText;
    }


    public void SetSubtitle(string textToAppend)
    {
        // Inserts at the caret rather than appending. The start is saved first because assigning
        // Text can move the caret, and the caret is then placed just after the inserted text. With
        // Text "abcd", caret at 2 and "XY", the result is "abXYcd" with the caret at 4. A selected
        // range is not replaced, and a null argument throws from string.Insert.
        var num = SelectionStart;
        Text = Text.Insert(SelectionStart, textToAppend);
        Select(num + textToAppend.Length, 0);
    }

    public void Reset()
    {
        // Disables the control and tints it, yet sets the separate IsEnabled flag to true;
        // IsEnabled does not follow Enabled.
        Enabled = false;
        BackColor = System.Drawing.Color.LightYellow;
        IsEnabled = true;
    }

    public bool IsExpanded
    {
        get { return UseSystemPasswordChar; }
        set { UseSystemPasswordChar = value; }
    }

    public SKColor BackgroundColor
    {
        // Converts between SkiaSharp and GDI colors on each access; nothing is cached.
        get { return BitmapConverter.ToSkiaColor(BackColor); }
        set { BackColor = BitmapConverter.ToGdiColor(value); }
    }

    public string Caption()
    {
        if (Text == null)
        {
            return string.Empty;
        }

        return Text;
    }

    public void Caption(string u)
    {
        // Null and empty captions both store an empty Text.
        if (!string.IsNullOrEmpty(u))
        {
            Text = u;
        }
        else
        {
            Text = string.Empty;
        }
    }

    public void SetValue(object value)
    {
        Text = GeometryExtensions.ToStringOrEmpty(value);
    }

    public object GetValue()
    {
        return Text;
    }

    public bool IsOn
    {
        // Maps to Multiline; the setter sets Height to 100 whether multiline is being turned on or
        // off.
        get { return Multiline; }
        set
        {
            Multiline = value;
            this.Height = 100;
        }
    }

    public bool IsPinned
    {
        // True only for exactly vertical scroll bars, so Horizontal or Both read as false; setting
        // false removes every scroll bar.
        get { return ScrollBars == ScrollBars.Vertical; }
        set
        {
            if (value)
            {
                ScrollBars = ScrollBars.Vertical;
            }
            else
            {
                ScrollBars = ScrollBars.None;
            }
        }
    }

    public string Heading
    {
        get { return Text; }
        set { Text = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { this.isEnabled = value; }
    }

    protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
        // Splits KeyData into the key code and the modifier bits; for a Ctrl+S release, keys is S
        // and keys2 is Control.
        System.Windows.Forms.Keys keys = System.Windows.Forms.Keys.KeyCode & e
            .KeyData;
        System.Windows.Forms.Keys keys2 = System.Windows.Forms.Keys.Modifiers &
                                          e.KeyData;
        // Releases of the listed Control, Shift and Alt codes are dropped entirely: neither
        // keyReleased nor base.OnKeyUp runs, so KeyUp subscribers never see them.
        if (e.KeyCode != System.Windows.Forms.Keys.ControlKey &&
            System.Windows.Forms.Keys.LShiftKey != e.KeyCode &&
            System.Windows.Forms.Keys.RShiftKey != e.KeyCode &&
            System.Windows.Forms.Keys.RControlKey != e.KeyCode &&
            System.Windows.Forms.Keys.LControlKey != e.KeyCode &&
            System.Windows.Forms.Keys.ShiftKey != e.KeyCode &&
            System.Windows.Forms.Keys.Alt != e.KeyCode)
        {
            bool control = (keys2 & System.Windows.Forms.Keys.Control) > System.Windows.Forms.Keys.None;
            bool alt = (keys2 & System.Windows.Forms.Keys.Alt) > System.Windows.Forms.Keys.None;
            bool shift = (keys2 & System.Windows.Forms.Keys.Shift) > System.Windows.Forms.Keys.None;
            // The FKey built from the key code and the three modifier flags is passed as the
            // sender, and these listeners run before the control's normal KeyUp event.
            FKey fKey = AppHost.GetKeyConverter().ConvertToFKey((int)keys, control, alt, shift, false);
            keyReleased?.Invoke(fKey, System.EventArgs.Empty);
            base.OnKeyUp(e);
        }
    }


    public void AddChangedHandler(EventHandler value)
    {
        // Lock-free subscribe: the handler is combined onto a snapshot, and the result is
        // published only if keyReleased still holds that snapshot. If another thread changed it
        // meanwhile, CompareExchange returns the newer list and the loop retries with it, so no
        // concurrent add is lost. These handlers fire on key releases, not on text changes.
        EventHandler eventHandler = keyReleased;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            var value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
            eventHandler = Interlocked.CompareExchange(ref keyReleased, value2, eventHandler2);
        } while (eventHandler != eventHandler2);
    }

    public void RemoveChangedHandler(EventHandler value)
    {
        // Same retry loop with Delegate.Remove; removing a handler that is not subscribed leaves
        // the list as it was.
        EventHandler eventHandler = keyReleased;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value2 =
                (EventHandler)Delegate.Remove(eventHandler2, value);
            eventHandler = Interlocked.CompareExchange(ref keyReleased, value2,
                eventHandler2);
        } while (eventHandler != eventHandler2);
    }

    public event EventHandler ValueChanged
    {
        // Keeps no list of its own; subscribers are added to TextChanged directly.
        add { TextChanged += value; }
        remove { TextChanged -= value; }
    }

    public string Label
    {
        get { return Name; }
        set { Name = value; }
    }

    public new string Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public bool IsActive
    {
        get { return Enabled; }
        set { Enabled = value; }
    }

    public int Priority
    {
        // Priority, Order, IsLocked, Depth and Weight are renamed views of Height, Width, Visible,
        // and the Y and X of Location.
        get { return base.Height; }
        set { base.Height = value; }
    }

    public int Order
    {
        get { return base.Width; }
        set { base.Width = value; }
    }

    public bool IsLocked
    {
        get { return Visible; }
        set { Visible = value; }
    }

    public int Depth
    {
        get { return base.Location.Y; }
        // Location is a struct, so a new Point keeps the other coordinate and replaces both at
        // once.
        set { base.Location = new System.Drawing.Point(base.Location.X, value); }
    }

    public int Weight
    {
        get { return base.Location.X; }
        set { base.Location = new System.Drawing.Point(value, base.Location.Y); }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public object Data
    {
        // Exposes the control's object Tag, which the string Tag above hides.
        get { return base.Tag; }
        set { base.Tag = value; }
    }

    public int Rank
    {
        get { return rank; }
        set { rank = value; }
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

    /// <summary>
    /// Forwards to the isEnabled flag, not to the control's Enabled state.
    /// </summary>
    bool ICaptionedItem.IsEnabled() => IsEnabled;
    void ICaptionedItem.IsEnabled(bool value) => IsEnabled = value;

    // IToggleItem in its method form, onto the properties and event above.
    bool IToggleItem.IsOn() => IsOn;
    void IToggleItem.IsOn(bool value) => IsOn = value;
    bool IToggleItem.IsPinned() => IsPinned;
    void IToggleItem.IsPinned(bool value) => IsPinned = value;
    string? IToggleItem.Heading() => Heading;
    void IToggleItem.Heading(string? value) => Heading = value;
    SKColor IToggleItem.Color() => BackgroundColor;
    void IToggleItem.Color(SKColor value) => BackgroundColor = value;
    bool IToggleItem.IsExpanded() => IsExpanded;
    void IToggleItem.IsExpanded(bool value) => IsExpanded = value;
    /// <summary>
    /// Toggle subscribers are hooked to TextChanged, so they fire on text edits rather than on IsOn
    /// changes.
    /// </summary>
    void IToggleItem.AddToggledHandler(EventHandler handler) => ValueChanged += handler;
    void IToggleItem.RemoveToggledHandler(EventHandler handler) => ValueChanged -= handler;
}
