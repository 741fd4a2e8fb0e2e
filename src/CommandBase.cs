/*
 * Declares two canvas icons, a folder item that forwards transforms and style resets to its child
 * meshes, a shading-mode check, an image button and the abstract CommandBase. CommandBase keeps a
 * command's state in getter and setter method pairs and adds or removes its Changed handlers with
 * a lock-free compare-exchange loop. Several of its setters call back every CallbackSet in Entries
 * through Profiler.Run. Many members are aliases that route into the same fields, so a value set
 * under one name reads back under all of them. ImageButton maps its interface members onto the
 * Button's size, location, visibility and tag.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using FCore.fservices;
using FCore.nrenderer;
using SkiaSharp;

/// <summary>
/// Draws a triangle through (0.35, 0.25), (0.7, 0.5) and (0.35, 0.75) in the foreground color,
/// passing false where TriangleSample passes true.
/// </summary>
internal sealed class TriangleHoleSample : CanvasBase
{
    protected override void OnDraw()
    {
        DrawPolygon(new[]
        {
            new SKPoint(0.35f, 0.25f),
            new SKPoint(0.7f, 0.5f),
            new SKPoint(0.35f, 0.75f)
        },
            ForegroundColor(), false,
            ResourceStrings.GetString(1582529214), 1f);
    }
}

[CriticalFeature(FCore.io.FTypes.FSupportBasicMeshHole)]
internal sealed partial class FolderItem : ChildItem, IModelProvider
{
    public short PropertyCount => 0;
    /// <summary>
    /// Base loading and reading run only when SerializationHelper.SkipBase is false; the depth step
    /// runs either way.
    /// </summary>
    public void LoadModel(IValueSetter setter)
    {
        if (!SerializationHelper.SkipBase)
            base.LoadModel(setter);
        SerializationHelper.ApplyDepth(setter, PropertyCount);
    }

    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SkipBase)
            base.ReadModel(reader);
        SerializationHelper.CaptureDepth(reader);
    }


    /// <summary>
    /// The foreach casts every child to Mesh, so a child of another type throws
    /// InvalidCastException here and in both transform methods.
    /// </summary>
    public override void ResetStyles()
    {
        foreach (Mesh mesh in GetChildren())
        {
            // All style flags are cleared first, then Visible, Active, Locked, Snap, SnapGrid and
            // SnapAngle are set, leaving every other flag false.
            mesh.Style.SetAll(false);
            mesh.Style.Visible = true;
            mesh.Style.Active = mesh.Style.Locked = mesh.Style.Snap = mesh.Style.SnapGrid = mesh.Style.SnapAngle = true;
        }
    }

    public override void Translate(float x, float y, float z)
    {
        foreach (Mesh mesh in GetChildren()) mesh.Translate(x, y, z);
    }

    public override void ApplyTransform(float x, float y, float z,
        Vector3 origin)
    {
        foreach (Mesh mesh in GetChildren()) mesh.ApplyTransform(x, y, z, origin, false);
    }
}

/// <summary>
/// Same kind of triangle as TriangleHoleSample, but through (0.1, 0.1), (0.8, 0.1) and (0.1, 0.7)
/// in the accent fill color, followed by a check mark at (0, 0).
/// </summary>
internal sealed class TriangleSample : CanvasBase
{
    protected override void OnDraw()
    {
        SKPoint[] fliSPlaneSketch =
            [new SKPoint(0.1f, 0.1f), new SKPoint(0.8f, 0.1f), new SKPoint(0.1f, 0.7f),];
        DrawPolygon(fliSPlaneSketch, ThemeConfig.GetAccentFillColor(), true,
            ResourceStrings.GetString(1582528879), 1);
        DrawCheckMark(0, 0);
    }
}

public abstract partial class CommandBase : IProfileItem
{
    /// <summary>
    /// Callback sets that the setters below notify; replacing the list through Entries(list)
    /// changes who is notified.
    /// </summary>
    private List<CallbackSet> _entries = new();

    /// <summary>
    /// Changed handlers, written only by the compare-exchange loops below and read once per
    /// OnChangedCore call.
    /// </summary>
    private EventHandler? _changed;
    private string _name;
    private Guid _id;
    public  bool   Selected;
    /// <summary>Set for the commands of the debug group; the new-command report skips them.</summary>
    public  bool   IsDebugOnly;
    /// <summary>Settings version in which the command was added (the new-command report compares it).</summary>
    public  int    VersionAdded;
    private bool _isVisible;

    /// <summary>
    /// Also exposed as ToolbarOrder; it is 1036 until a command sets it.
    /// </summary>
    public  int  DefaultSize    = 1036;
    private bool _isExpanded    = true;
    private bool _isEnabled    = true;
    /// <summary>
    /// _isDirtyFlag (GetIsDirty/SetIsDirty) decides whether OnChangedCore records this command as
    /// CommandRegistry.LastChanged; _isDirty (IsDirty) is a separate flag that has no such effect.
    /// </summary>
    private bool _isDirtyFlag;
    private object? _payload;
    private string? _label;
    private string? _tooltip;
    private string? _category;
    private bool    _isDirty;
    /// <summary>
    /// Defaults to GenericItem, so GetPreviewImage has a type to look up before SetItemType is ever
    /// called.
    /// </summary>
    private Type    _itemType = typeof(GenericItem);
    private KeyService.FKey _shortcut;
    private bool _isSelected;
    private bool _isReadOnly;
    /// <summary>
    /// _isLocked and _isCollapsed start true, as do _isExpanded and _isEnabled; the other flags
    /// start false.
    /// </summary>
    private bool _isLocked = true;
    private bool _isCollapsed = true;
    private bool _isLoaded;
    /// <summary>
    /// Stays -1 until SetIndex is called.
    /// </summary>
    private int  _index = -1;

    /// <summary>
    /// Each instance gets a fresh Guid and an empty Entries list.
    /// </summary>
    public CommandBase(string name)
    {
        Name(name);
        SetId(Guid.NewGuid());
        Entries(new List<CallbackSet>());
    }

    /// <summary>
    /// Code and Description resolve through chains of virtuals that end in an empty string (Code,
    /// GetCode, Identifier; Description, GetDescriptionText, Caption, Get_ScriptMethodHelp);
    /// overriding one link changes the result of every earlier link that is not itself overridden.
    /// </summary>
    public virtual string Code() => GetCode();

    public virtual string Description() => GetDescriptionText();

    // IProfileItem's name of the description.
    public string Title() => Description();

    // Code and Description under the other names the commands override, each command one of them.
    public virtual string GetCode() => Identifier();

    public virtual string Identifier() => string.Empty;

    public virtual string GetDescriptionText() => Caption();

    public virtual string Caption() => Get_ScriptMethodHelp();

    public virtual string Get_ScriptMethodHelp() => string.Empty;

    public List<CallbackSet> Entries()
    {
        var self = this;
        return self._entries;
    }

    public void Entries(List<CallbackSet> entries)
    {
        _entries = entries;
    }

    /// <summary>
    /// Reads the delegate, builds the combined one, and swaps it in only if no other thread changed
    /// the field in between; otherwise it retries with the newer value, so concurrent adds are not
    /// lost. Adding the same handler twice makes it run twice.
    /// </summary>
    public void AddChangedHandler(EventHandler handler)
    {
        var current = _changed;
        var previous = current;
        EventHandler? combined;
        do
        {
            previous = current;
            combined = previous + handler;
            current = Interlocked.CompareExchange(ref _changed, combined, previous);
        } while (current != previous);
    }

    /// <summary>
    /// Same retry loop; removing a handler that is not attached leaves the delegate as it was, and
    /// removing the last one sets the field to null.
    /// </summary>
    public void RemoveChangedHandler(EventHandler handler)
    {
        var current = _changed;
        var previous = current;
        EventHandler? remaining;
        do
        {
            previous = current;
            remaining = previous - handler;
            current = Interlocked.CompareExchange(ref _changed, remaining, previous);
        } while (current != previous);
    }

    protected virtual void OnChanged(EventArgs e)
    {
        OnChangedCore(e);
    }

    // OnChanged under the name some commands override; a base call runs the handlers.
    protected virtual void OnChangedCore(EventArgs e)
    {
        // Handlers run before LastChanged is set, so a handler that changes the dirty flag decides
        // whether that step happens.
        _changed?.Invoke(this, e);
        if (GetIsDirty()) CommandRegistry.LastChanged = this;
    }

    public string Name()
    {
        var self = this;
        return self._name;
    }

    public void Name(string name)
    {
        _name = name;
    }

    public Guid GetId()
    {
        var self = this;
        return self._id;
    }

    public void SetId(Guid id)
    {
        _id = id;
    }

    public bool IsVisible()
    {
        var self = this;
        return self._isVisible;
    }

    /// <summary>
    /// The value is stored before any entry is called, and each entry gets it through
    /// OnSelectionChanged inside Profiler.Run, even when the value did not change.
    /// </summary>
    public void IsVisible(bool value)
    {
        _isVisible = value;
        using var enumerator = Entries().GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current;
            void Notify()
            {
                entry.OnSelectionChanged(value);
            }

            Profiler.Run(Notify);
        }
    }

    public bool IsExpanded()
    {
        var self = this;
        return self._isExpanded;
    }

    /// <summary>
    /// Notifies each entry through OnEnabledChanged; this flag is also one half of CanExecute.
    /// </summary>
    public void IsExpanded(bool value)
    {
        _isExpanded = value;
        using var enumerator = Entries().GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current;

            void Notify()
            {
                entry.OnEnabledChanged(value);
            }

            Profiler.Run(Notify);
        }
    }

    public bool GetIsDirty()
    {
        var self = this;
        return self._isDirtyFlag;
    }

    public void SetIsDirty(bool value)
    {
        _isDirtyFlag = value;
    }

    public bool IsEnabled()
    {
        var self = this;
        return self._isEnabled;
    }

    /// <summary>
    /// Notifies each entry through OnVisibilityChanged.
    /// </summary>
    public void IsEnabled(bool value)
    {
        _isEnabled = value;
        using var enumerator = Entries().GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current;

            void Notify()
            {
                entry.OnVisibilityChanged(value);
            }

            Profiler.Run(Notify);
        }
    }

    public object? GetPayload()
    {
        var self = this;
        return self._payload;
    }

    public void SetPayload(object? payload)
    {
        _payload = payload;
    }

    public string? GetLabel()
    {
        var self = this;
        return self._label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }

    public string? GetTooltip()
    {
        var self = this;
        return self._tooltip;
    }

    public void SetTooltip(string tooltip)
    {
        _tooltip = tooltip;
    }

    public string? Category()
    {
        var self = this;
        return self._category;
    }

    public void SetCategory(string category)
    {
        _category = category;
    }

    public bool IsDirty()
    {
        var self = this;
        return self._isDirty;
    }

    public void IsDirty(bool value)
    {
        _isDirty = value;
    }

    /// <summary>
    /// Empty when the config hides the product name or the white label is either of the two listed;
    /// otherwise the product name placed between two resource strings.
    /// </summary>
    protected string GetHeaderText()
    {
        if (!AppHost.GetConfig().ShowProductName() || ThemeConfig.GetWhiteLabel() is
                FCore.WhiteLabel.Eldera or
                FCore.WhiteLabel.ElderaLTE)
            return string.Empty;

        return ResourceStrings.GetString(1582503029) + ThemeConfig.GetProductName() +
               ResourceStrings.GetString(1582499342);
    }

    /// <summary>
    /// Same condition as GetHeaderText, but the product name is put into a template by replacing a
    /// placeholder resource string.
    /// </summary>
    protected string GetFormattedHeaderText()
    {
        return AppHost.GetConfig().ShowProductName() && ThemeConfig.GetWhiteLabel() is not
                   FCore.WhiteLabel.Eldera and not
                   FCore.WhiteLabel.ElderaLTE
                   ? $"{ResourceStrings.GetString(1582503029)}{ResourceStrings2.GetHeaderTemplate().Replace(ResourceStrings.GetString(1582491563), ThemeConfig.GetProductName())}{ResourceStrings.GetString(1582499342)}"
                   : string.Empty;
    }

    public Type? ItemType()
    {
        var self = this;
        return self._itemType;
    }

    /// <summary>
    /// Stores the type, which GetPreviewImage uses to pick the icon, then calls OnCompleted on each
    /// entry that has one.
    /// </summary>
    public void SetItemType(Type itemType)
    {
        _itemType = itemType;
        using var enumerator = Entries().GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current;

            void Notify()
            {
                if (entry.OnCompleted is not null)
                    entry.OnCompleted();
            }

            Profiler.Run(Notify);
        }
    }

    public SKBitmap? GetPreviewImage(int? size = null)
    {
        return TypeHelper.GetIcon(ItemType(), size);
    }

    /// <summary>
    /// The image is not stored; it only reaches entries that have an OnImageReady callback, while
    /// GetPreviewImage keeps deriving its icon from ItemType.
    /// </summary>
    public void SetPreviewImage(SKBitmap image)
    {
        using var enumerator = Entries().GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = enumerator.Current;

            void Notify()
            {
                if (entry.OnImageReady is not null)
                    entry.OnImageReady(image);
            }

            Profiler.Run(Notify);
        }
    }

    public KeyService.FKey Shortcut()
    {
        var self = this;
        return self._shortcut;
    }

    public void Shortcut(KeyService.FKey shortcut)
    {
        _shortcut = shortcut;
    }

    public bool IsSelected()
    {
        var self = this;
        return self._isSelected;
    }

    public void IsSelected(bool value)
    {
        _isSelected = value;
    }

    public bool IsReadOnly()
    {
        var self = this;
        return self._isReadOnly;
    }

    public void IsReadOnly(bool value)
    {
        _isReadOnly = value;
    }

    public bool IsLocked()
    {
        var self = this;
        return self._isLocked;
    }

    public void IsLocked(bool value)
    {
        _isLocked = value;
    }

    public bool GetIsCollapsed()
    {
        var self = this;
        return self._isCollapsed;
    }

    public void SetIsCollapsed(bool value)
    {
        _isCollapsed = value;
    }

    public bool GetIsLoaded()
    {
        var self = this;
        return self._isLoaded;
    }

    public void SetIsLoaded(bool value)
    {
        _isLoaded = value;
    }

    public int GetIndex()
    {
        var self = this;
        return self._index;
    }

    public void SetIndex(int index)
    {
        _index = index;
    }

    public virtual void Reset()
    {
    }

    public virtual List<PreviewItem> Children()
    {
        return new List<PreviewItem>();
    }

    public void RaiseChanged()
    {
        var self = this;
        self.OnChanged(EventArgs.Empty);
    }

    public void RaiseChanged(EventArgs e)
    {
        var self = this;
        self.OnChanged(e);
    }

    /// <summary>A command runs only while it is enabled and shown.</summary>
    public virtual bool CanExecute() => IsEnabled() && IsExpanded();

    /// <summary>
    /// Returns Success without doing anything unless overridden; the parameterless Execute instead
    /// raises Changed.
    /// </summary>
    public virtual CommandResult Execute(string[] args)
    {
        return CommandResult.Success;
    }

    /// <summary>
    /// Runs the command through AppHost by its name, after one resource string is removed from that
    /// name.
    /// </summary>
    public virtual void Commit()
    {
        AppHost.RunCommand(Name().Replace(ResourceStrings.GetString(1582527902),
            string.Empty));
    }

    /// <summary>
    /// Does not add to Entries; it passes the preview and node to the tool host's ActivateTool with
    /// false as the third argument.
    /// </summary>
    public void AddEntry(IPreviewProvider preview, ISceneNode node)
    {
        var host = AppHost.GetToolHost();
        host.ActivateTool(preview, node, false);
    }

    // The setters under the other names some commands call (same order in their constructors:
    // label, tooltip, item type, category, toolbar order; then checked/shown state).
    protected void AssignLabel(string label) => SetLabel(label);

    protected void AssignTooltip(string tooltip) => SetTooltip(tooltip);

    protected void AssignItemType(Type itemType) => SetItemType(itemType);

    protected void AssignCategory(string category) => SetCategory(category);

    /// <summary>
    /// Reads and writes the public DefaultSize field.
    /// </summary>
    protected int ToolbarOrder
    {
        get => DefaultSize;
        set => DefaultSize = value;
    }

    public void SetName(string name) => Name(name);

    public void SetDescription(string tooltip) => SetTooltip(tooltip);

    public void SetShortcut(KeyService.FKey shortcut) => Shortcut(shortcut);

    public void AssignShortcut(KeyService.FKey shortcut) => Shortcut(shortcut);

    public void SetIsVisible(bool value) => IsVisible(value);

    public void SetIsEnabled(bool value) => IsEnabled(value);

    // Running a command as a click does, and enabling it, under the names the registry's callers use.
    public void PerformClick() => RaiseChanged();

    public void PerformClick(EventArgs e) => RaiseChanged(e);

    /// <summary>
    /// Unlike Execute(string[]), these raise Changed and so run the handlers and the LastChanged
    /// step.
    /// </summary>
    public void Execute() => RaiseChanged();

    public void Execute(EventArgs e) => RaiseChanged(e);

    public void SetCommandEnabled(bool value) => IsEnabled(value);

    public void SetEnabled(bool value) => IsEnabled(value);

    public string GetCommandIdentifier() => Name();

    public void ActivateEntry(IPreviewProvider preview, ISceneNode node) => AddEntry(preview, node);
}


/// <summary>
/// IsValid is false for None and Hidden and true for every other mode.
/// </summary>
internal static class EnumExtensions2
{
    public static bool IsValid(this ShadingMode mode)
    {
        return !mode.Equals(ShadingMode.None) && !mode.Equals(ShadingMode.Hidden);
    }
}

public sealed partial class ImageButton : Button, IImageItem, IPropertyBag
{
    /// <summary>
    /// _text keeps the full caption while UpdateTextLayout may blank Text.
    /// </summary>
    private string _text = string.Empty;
    /// <summary>
    /// Backs the Tag() methods, which hide Control.Tag; the control's own Tag is reached through
    /// Data().
    /// </summary>
    private string          _tag   = null!;
    private int             _index;
    private int             _rank;

    /// <summary>
    /// Name gets a new Guid string and Height starts at 23, becoming 26 when an image is given;
    /// with neither text nor image a default caption is used.
    /// </summary>
    public ImageButton(EventHandler? onClick, string text = "", SKBitmap? image = null)
    {
        var newGuid = System.Guid.NewGuid();
        if (string.IsNullOrEmpty(text) && image is null) text = ResourceStrings2.GetDefaultButtonText();
        Label(newGuid.ToString());
        Heading(text);
        Index(1);
        if (onClick is not null) AddClickedHandler(onClick);
        Priority(23);
        if (image is not null) SetImage(image);
        // Subscribed after the image is set, so every later resize re-runs the text layout.
        Resize += OnResize;
        return;

        void OnResize(object? sender, EventArgs e)
        {
            UpdateTextLayout();
        }
    }

    public void SetImage(SKBitmap image)
    {
        Image = BitmapConverter.ToBitmap(image);
        Priority(26);
        UpdateTextLayout();
    }

    /// <summary>
    /// Does nothing without an image. With one, the caption shows only at a width of 100 or more;
    /// at width 80, for example, Text is empty and the image centered, and widening to 100 restores
    /// _text with the image on the left.
    /// </summary>
    private void UpdateTextLayout()
    {
        if (Image is null) return;

        Text = Width < 100 ? string.Empty : _text;

        if (string.IsNullOrEmpty(Text))
        {
            ImageAlign = ContentAlignment.MiddleCenter;
            return;
        }

        ImageAlign = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// Returns Text, which is empty while a narrow image button hides its caption, rather than the
    /// stored _text.
    /// </summary>
    public string Heading()
    {
        var self = this;
        return self.Text;
    }

    public void Heading(string text)
    {
        _text = text;
        Text = text;
        UpdateTextLayout();
    }

    public void AddClickedHandler(EventHandler handler)
    {
        base.Click += handler;
    }

    public void RemoveClickedHandler(EventHandler handler)
    {
        base.Click -= handler;
    }

    /// <summary>
    /// Activate and Deactivate both set Anchor to Bottom and differ only in the DialogResult.
    /// </summary>
    public void Activate(ItemEventArgs e)
    {
        DialogResult = DialogResult.OK;
        Anchor       = AnchorStyles.Bottom;
    }

    public void Deactivate(ItemEventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Anchor       = AnchorStyles.Bottom;
    }

    public string Label()
    {
        return Name;
    }

    public void Label(string label)
    {
        Name = label;
    }

    public new string Tag()
    {
        var self = this;
        return self._tag;
    }

    public new void Tag(string tag)
    {
        _tag = tag;
    }

    public bool IsActive()
    {
        return Enabled;
    }

    public void IsActive(bool value)
    {
        Enabled = value;
    }

    /// <summary>
    /// Priority, Order, IsLocked, Depth and Weight read and write Height, Width, Visible,
    /// Location.Y and Location.X.
    /// </summary>
    public int Priority()
    {
        return Height;
    }

    public void Priority(int value)
    {
        Height = value;
    }

    public int Order()
    {
        return Width;
    }

    public void Order(int value)
    {
        Width = value;
    }

    public bool IsLocked()
    {
        return Visible;
    }

    public void IsLocked(bool value)
    {
        Visible = value;
    }

    public int Depth()
    {
        return Location.Y;
    }

    /// <summary>
    /// Keeps X and moves only Y.
    /// </summary>
    public void Depth(int value)
    {
        Location = new Point(Location.X, value);
    }

    public int Weight()
    {
        return Location.X;
    }

    public void Weight(int value)
    {
        Location = new Point(value, Location.Y);
    }

    public int Index()
    {
        var self = this;
        return self._index;
    }

    public void Index(int value)
    {
        _index = value;
    }

    public object Data()
    {
        return base.Tag;
    }

    public void Data(object? value)
    {
        base.Tag = value;
    }

    public int Rank()
    {
        var self = this;
        return self._rank;
    }

    public void Rank(int value)
    {
        _rank = value;
    }
}
