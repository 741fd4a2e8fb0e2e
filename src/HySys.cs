/*
 * Defines two plain parameter holders, a binding that hands one ItemModel to a picked-points
 * object and announces it with a ContextEvent, and a generic combo box over typed objects. The
 * combo box fills its items through ISelectionList<T>.FObjects, and owner-draws a preview image
 * plus a name per row when the first object implements IPreviewRenderer. Its IPropertyBag methods
 * read and write control state directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

internal sealed class StringParameter
{
    public string Type { get; set; }
    public string currentvalue { get; set; }
    public string defaultvalue { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public Boolean visible { get; set; }
    public Boolean enable { get; set; }
}
internal sealed class SliderParameter
{
    public string Type { get; set; }
    public double currentvalue { get; set; }
    public double defaultvalue { get; set; }
    public double maxvalue { get; set; }
    public double minvalue { get; set; }
    public double maxalarmvalue { get; set; }
    public double minalarmvalue { get; set; }
    public double stepvalue { get; set; }
    public int @decimal { get; set; }
    public string tooltip { get; set; }
    public string showname { get; set; }
    public string Unit { get; set; }
    public Boolean visible { get; set; }
    public Boolean enable { get; set; }
}

/// <summary>
/// Start and Apply pass the item to alvv, Stop passes it to alvw and then publishes a ContextEvent,
/// and Pause applies first and then publishes.
/// </summary>
internal sealed class ParameterBinding : BindingBase, IControlHandle
{
    private ItemModel item;

    public ParameterBinding(ItemModel a)
    {
        SetItem(a);
    }

    public ItemModel GetItem()
    {
        return item;
    }

    /// <summary>
    /// No null check is made, so a null item reaches alvv/alvw and ContextEvent as is.
    /// </summary>
    public void SetItem(ItemModel a)
    {
        item = a;
    }

    public void Apply()
    {
        // The view's picked points, as its twin ContextPublisher reaches them.
        AppHost.ajpy().pdd.aabw.alvv(GetItem());
    }

    public void Stop()
    {
        AppHost.ajpy().pdd.aabw.alvw(GetItem());
        // The item is removed from the picked points before the ContextEvent goes out.
        EventBus.Instance().Register<ContextEvent>(new ContextEvent(GetItem()));
    }

    public void Pause()
    {
        Apply();
        EventBus.Instance().Register<ContextEvent>(new ContextEvent(GetItem()));
    }

    /// <summary>
    /// Throws NullReferenceException when the item or its Owner is null, since Owner.Name is read
    /// directly.
    /// </summary>
    public string GetTitle()
    {
        return ResourceStrings.GetString(1582524918) + GetItem().Owner.Name;
    }

    public void Start() => Apply();
    public string? Title() => GetTitle();
}

/// <summary>
/// The IPropertyBag accessors map onto control state under other names: Priority is Height, Order
/// is Width, IsLocked is Visible, Depth is Location.Y, Weight is Location.X and Data is the base
/// Tag, while Index and Rank only store indexValue and rankValue.
/// </summary>
public sealed class ObjectComboBox<T> : ComboBox, ISelectionList<T>, IPropertyBag
{       
    /// <summary>
    /// Backs the string Tag() accessor, kept apart from the base object Tag that Data() uses.
    /// </summary>
    private string key;
    private int indexValue=0;
    private int rankValue=0;
    /// <summary>
    /// Filled only in owner-draw mode, one entry per non-null item, so index i matches Items[i].
    /// </summary>
    private List<SkiaSharp.SKBitmap> bitmaps = new List<SkiaSharp.SKBitmap>();
    private List<string> names = new List<string>();
    /// <summary>
    /// Preview size requested from RenderPreview for each row image.
    /// </summary>
    private int psize = 16;
    /// <summary>
    /// A fresh GUID as Name keeps every instance's name distinct. DisplayMember serves both the
    /// ComboBox and the reflection lookup of row names in FObjects.
    /// </summary>
    public ObjectComboBox(EventHandler _delegate,string viewfields, string tooltip = null)
    {
        this.Label(Guid.NewGuid().ToString());
        this.Index(1);
        this.DropDownStyle = ComboBoxStyle.DropDownList;
        this.DisplayMember = viewfields;
        if(_delegate != null) this.AddChangedHandler(_delegate);
        this.MouseWheel += MouseHandlers.SuppressWheel;
    }
    /// <summary>
    /// Rows with index -1 (no item) or beyond the bitmaps/names lists draw only background and
    /// focus. Text starts after the rendered bitmap's own width, so a 16-pixel-wide preview puts it
    /// at Left+16, Top+2.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        e.DrawBackground();
        e.DrawFocusRectangle();
        if (e.Index == -1) return;
        if (!ListBounds.IsIndexValid(bitmaps, e.Index)) return;
        if (!ListBounds.IsIndexValid(names, e.Index)) return;
        var image = bitmaps[e.Index];
        Graphics g = e.Graphics;
        g.DrawImage(BitmapConverter.ToBitmap(image), e.Bounds.Left, e.Bounds.Top);
        e.Graphics.DrawString(names[e.Index], e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left + image.Width, e.Bounds.Top + 2);
        base.OnDrawItem(e);
    }

    /// <summary>
    /// With no selection SelectedItem is null, which returns null for a reference T and throws on
    /// the cast for a value type T.
    /// </summary>
    T ISelectionList<T>.FSelectedObject
    {
        get
        {
            return (T)SelectedItem;
        }
        set
        {
            this.SelectedItem = value;
        }
    }

    /// <summary>
    /// Hides any base member of the same name and subscribes to SelectedIndexChanged, which the
    /// FObjects setter triggers when it selects index 0.
    /// </summary>
    public new void AddChangedHandler(EventHandler _delegate)
    {
        this.SelectedIndexChanged += _delegate;
    }
    public new void RemoveChangedHandler(EventHandler _delegate)
    {
        this.SelectedIndexChanged -= _delegate;
    }
    /// <summary>
    /// Owner-draw mode is decided by the first element alone, so once value[0] implements
    /// IPreviewRenderer every non-null item must too, or the cast below throws.
    /// </summary>
    List<T> ISelectionList<T>.FObjects
    {
        set
        {
            Items.Clear();
            bitmaps.Clear();
            names.Clear();
            if (value == null) return;
            bool flg = false;
            if (value != null)
            {
                if (value.Count > 0 && ( value[0] != null) && value[0].GetType().GetInterfaces().Contains(typeof(IPreviewRenderer)))
                {
                    this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                    flg = true;
                }
            }
            foreach (T item in value)
            {
                // Null items are skipped in Items and in both side lists, so [a, null, b] gives
                // two rows with indices 0 and 1.
                object o = (object)item;
                if (o != null)
                {
                    Items.Add(o);
                    if (flg)
                    {
                        IPreviewRenderer cs = (IPreviewRenderer)o;
                        bitmaps.Add(cs.RenderPreview(psize));
                        // A missing DisplayMember property or a null value gives the resource
                        // fallback name, keeping names as long as bitmaps.
                        System.Reflection.PropertyInfo? pInfo = o.GetType().GetProperty(this.DisplayMember);
                        if (pInfo != null)
                        {
                            object? value1 = pInfo.GetValue(o);
                            if (value1 != null)
                                names.Add(GeometryExtensions.ToStringOrEmpty(value1));
                            else
                                names.Add(ResourceStrings.GetString(1582302544));
                        }
                        else
                            names.Add(ResourceStrings.GetString(1582302544));
                    }
                }
            }
            // After Clear the index is -1, so selecting 0 is a change and fires the registered
            // handlers.
            if (value.Count > 0) this.SelectedIndex = 0;
        }
    }
    public new string Label()
    {
        return Name;
    }
    public new void Label(string _name)
    {
        Name = _name;
    }
    public new string Tag()
    {
        return key;
    }
    public new void Tag(string _key)
    {
        key = _key;
    }
    public new bool IsActive()
    {
        return Enabled;
    }
    public new void IsActive(bool _enable)
    {
        this.Enabled = _enable; //無効可
    }
    public new int Priority()
    {
        return this.Height;
    }
    public new void Priority(int _height)
    {
        this.Height = _height;
    }
    public new int Order()
    {
        return this.Width;
    }
    public new void Order(int _width)
    {
        this.Width = _width;
    }
    public new bool IsLocked()
    {
        return Visible;
    }
    public new void IsLocked(bool _sw)
    {
        Visible = _sw;
    }
    public new int Depth()
    {
        return base.Location.Y;
    }
    /// <summary>
    /// Location is a Point value, so Y cannot be set in place; a new Point keeps the current X.
    /// </summary>
    public new void Depth(int _y)
    {
        base.Location = new Point(base.Location.X, _y);
    }
    public new int Weight()
    {
        return base.Location.X;
    }
    public new void Weight(int _x)
    {
        base.Location = new Point(_x, base.Location.Y);
    }
    /// <summary>
    /// Index and Rank only store integers for callers; the constructor starts Index at 1.
    /// </summary>
    public new int Index()
    {
        return this.indexValue;
    }
    public new void Index(int _posx)
    {
        this.indexValue = _posx;
    }
    public new object Data()
    {
        return base.Tag;
    }
    public new void Data(object _tag)
    {
        base.Tag = _tag;
    }
    public new int Rank()
    {
        return this.rankValue;
    }
    public new void Rank(int _posy)
    {
        this.rankValue = _posy;
    }
}
