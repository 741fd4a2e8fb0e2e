/*
 * Sprue reservoir geometry: one straight connection between two beam nodes whose diameters come
 * from its own copy of the reservoir settings. BuildGeometry creates the nodes and the connection,
 * and OnSettingsChanged later resizes them in place. Serialization defers to the base class unless
 * SerializationHelper.SkipBase is set, and then handles zero properties of its own.
 */
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FSprueReservoirInternal)]
internal sealed class SprueReservoir : Bendable, IModelProvider
{
    public SprueReservoir()
    {
    }

    /// <summary>A sprue reservoir of the model; it keeps its own copy of the settings. BuildGeometry gives it its beams.</summary>
    public SprueReservoir(RenderContext model, FCore.objects.FSprueReservoirInternalSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.myc(), true)
    {
    }

    public void LoadModel(IValueSetter setter)
    {
        // When SerializationHelper.SkipBase is set, only this class's properties are read, and
        // there are none because PropertyCount is 0.
        if (!SerializationHelper.SkipBase)
        {
            base.LoadModel(setter);
        }
        SerializationHelper.ReadProperties(setter, PropertyCount);
    }

    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.SkipBase)
        {
            base.ReadModel(reader);
        }
        SerializationHelper.CopyProperties(reader);
    }

    public short PropertyCount => 0;

    /// <summary>
    /// Clones this specialized instance
    /// </summary>
    /// <returns>Copy of this instance</returns>
    public SprueReservoir Clone() =>
        (SprueReservoir)CreateCopy();

    // Clones this specialized instance
    protected override EditableObject CloneCore()
    {
        // The copy's settings are replaced by a clone of this instance's settings.
        var clone = (SprueReservoir)base.CloneCore();
        clone.SetSettings(GetSettings().Clone());
        return clone;
    }

    public void BuildGeometry(Vector3 start, Vector3 end)
    {
        // The collections are cleared first, so each call starts from empty.
        ResetCollections();
        var s = (FCore.objects.FSprueReservoirInternalSettings)GetSettings();
        // The start node takes DiameterBegin and the end node takes DiameterEnd. They are joined
        // by one Inbetween connection of DiameterMiddle.
        var begin = new BeamNode(GetModel(), SegmentKind.Straight, start, s.DiameterBegin, 0f, AnchorKind.None, 1f);
        var finish = new BeamNode(GetModel(), SegmentKind.Straight, end, s.DiameterEnd, 0f, AnchorKind.None, 1f);
        var middle = new Connection(LinkKind.Inbetween, begin, finish, s.DiameterMiddle, LinkMode.Once);
        AddSegment(middle);
    }

    public override void OnSettingsChanged(FCore.objects.FAttachedObjectSettings settings)
    {
        var s = (FCore.objects.FSprueReservoirInternalSettings)settings;
        SetSettings(s);

        // Requires BuildGeometry to have run: the first and last straight nodes are taken as begin
        // and end, and First and Last throw on an empty sequence.
        Nodes().Where(x => x.GetKind() == SegmentKind.Straight).First().SetDiameter(s.DiameterBegin, true);
        Nodes().Where(x => x.GetKind() == SegmentKind.Straight).Last().SetDiameter(s.DiameterEnd, false);
        Connection middle = Segments().FirstOrDefault(x => x.GetOwner() == LinkKind.Inbetween);
        // Both ends of the middle connection get the same middle diameter.
        middle.ApplyWidth(true, s.DiameterMiddle);
        middle.ApplyWidth(false, s.DiameterMiddle);
    }
}
