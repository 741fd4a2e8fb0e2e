[CriticalFeatureAttribute(FCore.io.FTypes.FGumballOptions)]
public partial struct GumballFlags : IModelProvider
{
    public bool Visible;
    public bool Active;
    public bool Locked;
    public bool SnapAngle;
    public bool SnapGrid;
    public bool Snap;
    public bool Hidden;
    public bool Reversed;

    /// <summary>
    /// translate sets Visible, Active and Locked, and rotate sets Snap, SnapGrid and SnapAngle.
    /// </summary>
    public GumballFlags(bool translate, bool rotate, bool hidden, bool reversed)
    {
        Visible = translate;
        Active = translate;
        Locked = translate;
        Snap = rotate;
        SnapGrid = rotate;
        SnapAngle = rotate;
        Hidden = hidden;
        Reversed = reversed;
    }

    /// <summary>
    /// The booleans are read in exactly the order LoadModel writes them: Snap comes before SnapGrid
    /// and SnapAngle, which is not the order in which the fields are declared. If one method is
    /// reordered without the other, values swap on read.
    /// </summary>
    public void ReadModel(IValueReader reader)
    {
        SerializationHelper.ReadDepthMarker(reader);
        Visible = reader.ReadBoolean();
        Active = reader.ReadBoolean();
        Locked = reader.ReadBoolean();
        Snap = reader.ReadBoolean();
        SnapGrid = reader.ReadBoolean();
        SnapAngle = reader.ReadBoolean();
        Hidden = reader.ReadBoolean();
        Reversed = reader.ReadBoolean();
        _ = SerializationHelper.DepthCounter;
    }

    public void LoadModel(IValueSetter writer)
    {
        // The depth marker written before the values carries PropertyCount (8).
        SerializationHelper.WriteDepthMarker(writer, PropertyCount);
        writer.Assign(Visible);
        writer.Assign(Active);
        writer.Assign(Locked);
        writer.Assign(Snap);
        writer.Assign(SnapGrid);
        writer.Assign(SnapAngle);
        writer.Assign(Hidden);
        writer.Assign(Reversed);
    }

    public short PropertyCount
    {
        get
        {
            // This must match the eight Assign calls in LoadModel.
            return 8;
        }
    }

    public void SetRecordSize(short size)
    {
    }

    /// <summary>
    /// Each capability needs two of the three translate flags. After ApplyMode(LinkKind.None) only
    /// Visible and Active are true, so translate is enabled while rotate and scale are not.
    /// </summary>
    public bool IsTranslateEnabled()
    {
        return Visible && Active;
    }

    public bool IsRotateEnabled()
    {
        // This reads Visible and Locked, not the snap flags that SetRotateFlags changes.
        return Visible && Locked;
    }

    public bool IsScaleEnabled()
    {
        return Active && Locked;
    }

    public void SetAll(bool value)
    {
        SetRotateFlags(value);
        SetTranslateFlags(value);
        Reversed = value;
        Hidden = value;
    }

    /// <summary>
    /// Works as a per-flag logical AND: flags can only be cleared here, never set.
    /// </summary>
    public void IntersectWith(GumballFlags other)
    {
        if (!other.Visible)
            Visible = false;
        if (!other.Active)
            Active = false;
        if (!other.Locked)
            Locked = false;
        if (!other.Snap)
            Snap = false;
        if (!other.SnapGrid)
            SnapGrid = false;
        if (!other.SnapAngle)
            SnapAngle = false;
        if (!other.Reversed)
            Reversed = false;
        if (!other.Hidden)
            Hidden = false;
    }

    /// <summary>
    /// None clears everything and then turns Visible and Active back on. Fixed clears all flags.
    /// Linked, Mirrored and Grouped turn on the translate flags only. Any other value leaves the
    /// flags unchanged.
    /// </summary>
    public void ApplyMode(LinkKind mode)
    {
        if (mode == LinkKind.None)
        {
            SetTranslateFlags(false);
            Visible = true;
            Active = true;
            SetRotateFlags(false);
            Reversed = false;
            Hidden = false;
            return;
        }
        if (mode == LinkKind.Fixed)
        {
            SetTranslateFlags(false);
            SetRotateFlags(false);
            Reversed = false;
            Hidden = false;
            return;
        }
        if (mode == LinkKind.Linked || mode == LinkKind.Mirrored || mode == LinkKind.Grouped)
        {
            SetTranslateFlags(true);
            SetRotateFlags(false);
            Reversed = false;
            Hidden = false;
        }
    }

    /// <summary>
    /// Line turns on the translate flags and then clears Locked, so only IsTranslateEnabled stays
    /// true. Point and Arc clear the translate and rotate flags but set Reversed and Hidden. Curve,
    /// Spline and Polyline enable translate and set Hidden. Any other tool changes nothing.
    /// </summary>
    public void ApplyTool(SegmentKind tool)
    {
        if (tool == SegmentKind.Line)
        {
            SetTranslateFlags(true);
            Locked = false;
            SetRotateFlags(false);
            Reversed = false;
            Hidden = false;
            return;
        }
        if (tool == SegmentKind.Point || tool == SegmentKind.Arc)
        {
            SetTranslateFlags(false);
            SetRotateFlags(false);
            Reversed = true;
            Hidden = true;
            return;
        }
        if (tool == SegmentKind.Curve || tool == SegmentKind.Spline || tool == SegmentKind.Polyline)
        {
            SetTranslateFlags(true);
            SetRotateFlags(false);
            Reversed = false;
            Hidden = true;
        }
    }

    public void SetTranslateFlags(bool value)
    {
        Active = value;
        Locked = value;
        Visible = value;
    }

    public void SetRotateFlags(bool value)
    {
        SnapGrid = value;
        SnapAngle = value;
        Snap = value;
    }
}
