/*
 * Holds a settings UI's plain data records, a labelled list of expressions, a small drawn icon, a
 * combo box that exposes its state through getter/setter interface methods, two drawing tools and
 * one layer record of a sliced file. The combo box keeps its own focus flag and forwards focus
 * changes to handler lists that callers subscribe to. The two tools read shared SceneState values
 * on each apply call and push them into inputs named by table lookups. The layer record reads its
 * 36-byte table entry, then seeks out to its data block and back, and writes the same layout on
 * save.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Property bag for one boolean setting, with current and default values, display name, tooltip,
/// visibility and enabled state; it holds values only and checks nothing.
/// </summary>
internal sealed class SettingItem5
{
    private string m_type = null;
    private bool m_currentvalue = false;
    private bool m_defaultvalue = false;
    private string m_tooltip = null;
    private string m_showname = null;
    private bool m_visible;
    private bool m_enable;

    public string Kind
    {
        get { return m_type; }
        set { m_type = value; }
    }
    public bool currentvalue
    {
        get { return m_currentvalue; }
        set { m_currentvalue = value; }
    }
    public bool defaultvalue
    {
        get { return m_defaultvalue; }
        set { m_defaultvalue = value; }
    }
    public string tooltip
    {
        get { return m_tooltip; }
        set { m_tooltip = value; }
    }
    public string showname
    {
        get { return m_showname; }
        set { m_showname = value; }
    }
    public bool visible
    {
        get { return m_visible; }
        set { m_visible = value; }
    }
    public bool enable
    {
        get { return m_enable; }
        set { m_enable = value; }
    }
}

/// <summary>
/// Same fields and accessors as SettingItem5; nothing shown converts between the two types.
/// </summary>
internal sealed class SettingRecord
{
    private string m_type = null;
    private bool m_currentvalue = false;
    private bool m_defaultvalue = false;
    private string m_tooltip = null;
    private string m_showname = null;
    private bool m_visible;
    private bool m_enable;

    public string Kind
    {
        get { return m_type; }
        set { m_type = value; }
    }
    public bool currentvalue
    {
        get { return m_currentvalue; }
        set { m_currentvalue = value; }
    }
    public bool defaultvalue
    {
        get { return m_defaultvalue; }
        set { m_defaultvalue = value; }
    }
    public string tooltip
    {
        get { return m_tooltip; }
        set { m_tooltip = value; }
    }
    public string showname
    {
        get { return m_showname; }
        set { m_showname = value; }
    }
    public bool visible
    {
        get { return m_visible; }
        set { m_visible = value; }
    }
    public bool enable
    {
        get { return m_enable; }
        set { m_enable = value; }
    }
}

/// <summary>
/// Named list of expressions; the label starts null until SetLabel is called, and Items is a public
/// list that callers fill directly.
/// </summary>
internal sealed class OptionGroup
{
    private string name = null;
    public List<Expression> Items = new List<Expression>();
    public OptionGroup()
    {
    }
    public string GetLabel()
    {
        return name;
    }
    public void SetLabel(string s)
    {
        name = s;
    }
}

/// <summary>
/// Icon drawn from a gray arc over a contrast-colored oval band.
/// </summary>
internal sealed class ArcOverlay : IconDrawer
{
    protected override void OnPaintContent()
    {
        // Sweeps 180 degrees from 0 inside the box that spans 0.1 to 0.9 on both axes.
        DrawArc(SKColors.Gray, 0.1f, 0.1f, 0.8f, 0.8f, 0f, 180f, false, 1f);
        // Drawn after the arc, so the oval paints over it where the two overlap.
        DrawFilledOval(GetContrastColor(), 0.1f, 0.35f, 0.8f, 0.3f);
    }
}

public sealed class ChoiceComboBox : ComboBox, ComboControl2, IBindableControl, IPersistable
{
    /// <summary>
    /// Fills the list with the names of the enum type's descriptors, so index i matches the i-th
    /// descriptor.
    /// </summary>
    public ChoiceComboBox(string name, EventHandler fun, Type t)
    {
        SetLabel(name);
        SetOffset(1);
        DropDownStyle = ComboBoxStyle.DropDownList;
        List<EnumEntry> enums = EnumHelper.GetEnumDescriptors(t);
        SetItems(enums.Select(e => e.GetName()).ToList());
        SelectedIndex = 0;
        // The handler is added after the items and the first selection are set, so building the
        // control does not invoke it.
        if (fun != null)
        {
            AddSelectedIndexChanged(fun);
        }
        // Enter and Leave keep is_focus current for IsEntered and pass the change on to
        // subscribers.
        Enter += (sender, e) =>
        {
            is_focus = true;
            EnterHandler?.Invoke(this, EventArgs.Empty);
        };
        Leave += (sender, e) =>
        {
            is_focus = false;
            LeaveHandler?.Invoke(this, EventArgs.Empty);
        };
        MouseWheel += ToolTipHelper.HandleMouseWheel;
    }
    /// <summary>
    /// Items are optional here; without them nothing is selected until SetItems is called.
    /// </summary>
    public ChoiceComboBox(string name, EventHandler fun, List<String> items = null)
    {
        Name = name;
        SetOffset(1);
        DropDownStyle = ComboBoxStyle.DropDownList;
        if (items != null)
        {
            SetItems(items);
        }
        if (fun != null)
        {
            AddSelectedIndexChanged(fun);
        }
        Enter += (sender, e) =>
        {
            is_focus = true;
            EnterHandler?.Invoke(this, EventArgs.Empty);
        };
        Leave += (sender, e) =>
        {
            is_focus = false;
            LeaveHandler?.Invoke(this, EventArgs.Empty);
        };
        MouseWheel += ToolTipHelper.HandleMouseWheel;
    }
    public void AddSelectedIndexChanged(EventHandler handle)
    {
        SelectedIndexChanged += handle;
    }
    public void RemoveSelectedIndexChanged(EventHandler handle)
    {
        SelectedIndexChanged -= handle;
    }
    public int GetCurrentIndex()
    {
        return SelectedIndex;
    }
    public void SetCurrentIndex(int index)
    {
        SelectedIndex = index;
    }
    /// <summary>
    /// Replaces every item; selecting index 0 on a non-empty list raises SelectedIndexChanged for
    /// any handlers already attached.
    /// </summary>
    public void SetItems(List<String> names)
    {
        string str = null;
        Items.Clear();
        foreach(var name in names)
        {
            str = name;
            Items.Add(str);
        }
        if (names.Count > 0)
        {
            SelectedIndex = 0;
        }
    }

    event EventHandler EnterHandler = null;
    event EventHandler LeaveHandler = null;

    public void AddLeaveHandler(EventHandler handle)
    {
        LeaveHandler += handle;
    }
    public void RemoveLeaveHandler(EventHandler handle)
    {
        LeaveHandler -= handle;
    }
    public void AddEnterHandler(EventHandler handle)
    {
        EnterHandler += handle;
    }
    public void RemoveEnterHandler(EventHandler handle)
    {
        EnterHandler -= handle;
    }

    bool is_focus = false;
    public bool IsEntered()
    {
        return is_focus;
    }

    private void ComboBox_LostFocus(object sender, EventArgs e)
    {
        is_focus = false;
        LeaveHandler?.Invoke(this, EventArgs.Empty);
    }

    private void ComboBox_GotFocus(object sender, EventArgs e)
    {
        is_focus = true;
        EnterHandler?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Stores the selection as decimal text, e.g. the third item becomes "2", which
    /// SetIndexFromText reads back.
    /// </summary>
    public String GetIndexText()
    {
        return GetCurrentIndex().ToString();
    }

    /// <summary>
    /// Text that is not a number, or a number at or above the item count, leaves the selection
    /// unchanged; e.g. "3" with two items does nothing.
    /// </summary>
    public void SetIndexFromText(string v)
    {
        int index = 0;
        if (int.TryParse(v, out index))
        {
            if(index < Items.Count)
            SetCurrentIndex(index);
        }
    }

    /// <summary>
    /// The cast unboxes, so the object must be a boxed int such as the one GetIndexObject returns.
    /// </summary>
    public void SetIndexObject(object v)
    {
        SelectedIndex = (int)v;
    }

    public object GetIndexObject()
    {
        return SelectedIndex;
    }

    bool suppressed = false;
    public bool IsSuppressed()
    {
        return suppressed;
    }
    public void SetSuppressed(bool flag)
    {
        suppressed = flag;
    }
    /// <summary>
    /// Disposes the control's window handle and resources, after which the control cannot be used
    /// again.
    /// </summary>
    public void ReleaseResources()
    {
        Dispose(true);
    }

    string tooltip_text;
    /// <summary>
    /// The control's Name doubles as its label.
    /// </summary>
    public String GetLabel()
    {
        return Name;
    }
    public void SetLabel(string name)
    {
        Name = name;
    }
    public String GetTooltip()
    {
        return tooltip_text;
    }
    public void SetTooltip(string text)
    {
        tooltip_text = text;
    }

    public bool IsActive()
    {
        return Enabled;
    }

    public void SetActive(bool flag)
    {
        Enabled = flag;
    }
    public int GetHeight()
    {
        return Height;
    }
    public void SetHeight(int height)
    {
        Height = height;
    }
    public int GetWidth()
    {
        return Width;
    }
    /// <summary>
    /// Sets the control's width.
    /// </summary>
    public void SetOrder(int wid)
    {
        Width = wid;
    }
    public bool IsVisible()
    {
        return Visible;
    }
    public void SetVisible(bool flag)
    {
        Visible = flag;
    }
    /// <summary>
    /// Level is the top edge (Location.Y) and indent the left edge (Location.X); each setter keeps
    /// the other coordinate.
    /// </summary>
    public int GetLevel()
    {
        return Location.Y;
    }
    public void SetLevel(int top)
    {
        System.Drawing.Point point = Location;
        Location = new System.Drawing.Point(point.X, top);
    }
    public int GetIndent()
    {
        return Location.X;
    }
    public void SetIndent(int left)
    {
        System.Drawing.Point point = Location;
        Location = new System.Drawing.Point(left, point.Y);
    }
    /// <summary>
    /// Stored only; no shown code uses offset or size for layout.
    /// </summary>
    int offset;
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
    public void SetTag(object obj)
    {
        Tag = obj;
    }
    int size;
    public int GetSize()
    {
        return size;
    }
    public void SetSize(int value)
    {
        size = value;
    }
}

/// <summary>
/// Tool that sets selection drawing inputs from the scene's selection and move state.
/// </summary>
internal sealed class SelectionStyle : ToolBase
{
    /// <summary>
    /// Each input is bound by name through a table lookup; BackgroundBrush and Border use the same
    /// keys as GradientStyle's LineBrush and OutlinePen.
    /// </summary>
    public PointWriter BackgroundBrush = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public PointWriter SelectionBrush = new PointWriter(EncodedStringTable.LookupString(-2032410839));
    public OffsetApplier Border = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));
    public IntInput isActive = new IntInput(EncodedStringTable.LookupString(-2032410826));
    public IntInput isHighlighted = new IntInput(EncodedStringTable.LookupString(-2032410875));
    public IntInput opacity = new IntInput(EncodedStringTable.LookupString(-2032457917));
    public IntInput thickness = new IntInput(EncodedStringTable.LookupString(-2032410858));
    public IntInput mode = new IntInput(EncodedStringTable.LookupString(-2032410758));

    /// <summary>
    /// Registers the attribute names and then the source under the tool's looked-up name.
    /// </summary>
    public SelectionStyle() : base(EncodedStringTable.LookupString(-2032414360))
    {
        string source = EncodedStringTable.LookupString(-2032414345);
        RegisterAttributes(EncodedStringTable.LookupString(-2032414863), new string[]
        {
            EncodedStringTable.LookupString(-2032457959),
            EncodedStringTable.LookupString(-2032457877),
            EncodedStringTable.LookupString(-2032415905)
        });
        RegisterSource(source);
    }

    /// <summary>
    /// Sets every input on each call, so results follow SceneState at the time of the call.
    /// </summary>
    public void ApplyStyle(Matrix42 transform, Vector4 color, uint alpha, int width)
    {
        SetTransform(ref transform);
        BackgroundBrush.SubmitVertex(ref color);
        Vector4 selectionColor = DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SupportAdjacentSelectionColor);
        SelectionBrush.SubmitVertex(ref selectionColor);
        // The current move delta offsets the border so it follows an object being dragged.
        Vector33 moveDelta = SceneState.GetMoveDelta();
        Border.ApplyOffset(ref moveDelta);
        isActive.SetBool(SceneState.objectSelection.HasSelection);
        // Highlight is on with a selection or when ConfigFlags.ForceHighlight is set, even with
        // nothing selected.
        isHighlighted.SetBool(SceneState.objectSelection.HasSelection || ConfigFlags.ForceHighlight);
        // When the scene is not busy the caller's alpha is dropped and 0 is sent.
        if (!SceneState.isBusyFlag)
        {
            alpha = 0u;
        }
        opacity.SetInt((int)alpha);
        thickness.SetInt(width);
        mode.SetInt((int)SupportLattice.GetDisplayMode());
    }

    public override void Refresh()
    {
        base.Refresh();
    }
}

/// <summary>
/// Tool that draws with an identity transform, a color and a direction plus scalar fill value.
/// </summary>
internal sealed class GradientStyle : ToolBase
{
    public PointWriter LineBrush = new PointWriter(EncodedStringTable.LookupString(-2032456704));
    public OffsetApplier OutlinePen = new OffsetApplier(EncodedStringTable.LookupString(-2032456564));
    public PointWriter FillBrush = new PointWriter(EncodedStringTable.LookupString(-2032415905));
    public IntInput alpha = new IntInput(EncodedStringTable.LookupString(-2032457917));

    public GradientStyle() : base(EncodedStringTable.LookupString(-2032429976))
    {
        string source = EncodedStringTable.LookupString(-2032457799);
        RegisterAttributes(EncodedStringTable.LookupString(-2032429964), new string[]
        {
            EncodedStringTable.LookupString(-2032457959),
            EncodedStringTable.LookupString(-2032457877)
        });
        RegisterSource(source);
    }

    public void ApplyGradient(Vector33 direction, float w, Vector4 color, uint value)
    {
        Matrix42 identity = Matrix42.Identity;
        SetTransform(ref identity);
        LineBrush.SubmitVertex(ref color);
        Vector33 moveDelta = SceneState.GetMoveDelta();
        OutlinePen.ApplyOffset(ref moveDelta);
        // Packs the direction as xyz and w as the fourth component.
        Vector4 fill = new Vector4(direction, w);
        FillBrush.SubmitVertex(ref fill);
        // While busy the caller's value is sent; otherwise -1, unlike SelectionStyle, which sends
        // 0.
        if (SceneState.isBusyFlag)
        {
            alpha.SetInt((int)value);
            return;
        }
        alpha.SetInt(-1);
    }
}

/// <summary>
/// Layer record whose table entry is 36 bytes: three floats, data offset, data length and 16 header
/// bytes.
/// </summary>
internal sealed class PackedRecord2 : LayerWriter
{
    public float InnerRadius;
    public float Sweep;
    public float Thickness;
    public int dataOffset;
    public int dataLength;
    public byte[] HeaderBytes;

    public PackedRecord2(int index, float radius, float width, float sweep, float thickness) : base(index, radius, width, null)
    {
        // Inner radius is half the width inside the radius, clamped at zero; e.g. radius 5, width
        // 2 gives 4, and radius 2, width 6 gives 0 instead of -1.
        InnerRadius = Math.Max(0f, radius - 0.5f * width);
        Sweep = sweep;
        Thickness = thickness;
    }

    public override void Load(Stream stream, SliceBase file)
    {
        BinaryReader reader = new BinaryReader(stream);
        InnerRadius = reader.ReadSingle();
        Sweep = reader.ReadSingle();
        Thickness = reader.ReadSingle();
        dataOffset = reader.ReadInt32();
        dataLength = reader.ReadInt32();
        HeaderBytes = reader.ReadBytes(16);
        // Rejects negative values and data running past the end; comparing with Length -
        // dataLength avoids adding offset and length, e.g. offset 90 and length 20 in a 100-byte
        // stream fails because 90 > 80.
        if (dataOffset < 0 || dataLength < 0 || dataOffset > reader.BaseStream.Length - dataLength)
        {
            throw new InvalidDataException("Layer data lies outside the file.");
        }
        // The position is restored after reading the data, so the caller can go on reading the
        // next table entry.
        long position = reader.BaseStream.Position;
        reader.BaseStream.Position = dataOffset;
        SetRawData(reader.ReadBytes(dataLength));
        reader.BaseStream.Position = position;
    }

    public override void Save(Stream stream, SliceBase file)
    {
        // Throws InvalidCastException if the file is not a CtbFormat.
        CtbFormat format = (CtbFormat)file;
        // The caller must leave the stream where this layer's data should go; that position
        // becomes the stored offset.
        dataOffset = (int)stream.Position;
        // Each layer's entry sits at a fixed 36-byte stride from the table start, so entries can
        // be written in any order.
        stream.Position = format.LayerTableOffset + Index * 36;
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(InnerRadius);
        writer.Write(Sweep);
        writer.Write(Thickness);
        writer.Write(dataOffset);
        writer.Write(GetRawData().Length);
        // Four zero ints fill the 16 header bytes, so any HeaderBytes read by Load are not written
        // back.
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        writer.Write(0);
        // Returns to the data position saved above, after the table entry is written.
        stream.Position = dataOffset;
        // A key above zero encrypts the data with that key and the layer index before writing.
        if (format.GetEncryptionKey() > 0u)
        {
            byte[] encrypted = LayerCipher.Encrypt(format.GetEncryptionKey(), (uint)Index, GetRawData());
            writer.Write(encrypted);
            return;
        }
        writer.Write(GetRawData());
    }

    public override byte[] GetBytes(SliceBase file, byte[] buffer = null)
    {
        CtbFormat format = (CtbFormat)file;
        // Expands the stored runs into a pixel buffer sized by the file's X and Y resolution.
        return PixelRunCodec.DecodeAlphaRuns(format.ResolutionX, format.ResolutionY, GetRawData());
    }

    public override void SetBytes(byte[] data, SliceBase file)
    {
        CtbFormat format = (CtbFormat)file;
        // Stores the pixels as encoded runs using the file's image size, so GetBytes reads them
        // back from the raw data.
        SetRawData(PixelRunCodec.EncodeHalvedRuns(data, format.GetImageSize().First, format.GetImageSize().Second));
    }
}
