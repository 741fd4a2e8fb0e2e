/*
 * Builds and maintains a single sprue: one rod from a begin node to an end node, sized from its
 * FSprueSingleSettings. AddSprueSegment creates the geometry, OnSettingsChanged resizes it in
 * place, and CopyState gives each clone the settings object returned by CreateInstance.
 * Serialization handles the base state unless symmetry checking is active, then a depth marker for
 * zero own properties.
 */
using FCore.objects;
using System.Linq;

[FileType(FCore.io.FTypes.FSprueSingle)]
internal sealed partial class SprueSingle : AttachedLineObject, ISerializableSettings
{
    public void Serialize(SettingsWriter writer)
    {
        // During symmetry checks only the depth marker is written, and Deserialize mirrors this so
        // both sides stay in step.
        if (!SerializationHelper.CheckingSymmetry)
            base.Serialize(writer);

        SerializationHelper.ApplyDepth(writer, this.PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry)
            base.Deserialize(reader);

        SerializationHelper.LoadDepth(reader);
    }

    public short PropertyCount
    {
        get { return 0; }
    }

    public SprueSingle CloneAsSprue()
    {
        return (SprueSingle)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        var copy = (SprueSingle)base.CopyState();
        copy.SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    public void AddSprueSegment(Vector33 start, Vector33 direction)
    {
        // Existing segments are cleared first. The end lies param.Length along the normalized
        // direction; for example, start (0,0,0), direction (0,0,-2) and Length 5 give end
        // (0,0,-5).
        ResetLists();
        FSprueSingleSettings param = (FSprueSingleSettings)GetSettings();
        Vector33 end = start + direction.Normalized() * param.Length;
        SupportNode top = new SupportNode(GetOwner(), EndKind.Begin, start, param.DiameterBegin, 0.0f, Anchor.None, 1.0f);
        SupportNode end1 = new SupportNode(GetOwner(), EndKind.End, end, param.DiameterEnd, 0.0f, Anchor.None, 1.0f);
        NodeLine2 rod = new NodeLine2(LinkKind.Middle, top, end1, param.DiameterMiddle, ConnectionFlags.Fixed);

        AddJoint(rod);
    }

    public override void OnSettingsChanged(FAttachedObjectSettings settings)
    {
        FSprueSingleSettings p = (FSprueSingleSettings)settings;
        SetSettings(p);

        var l = GetSegments();

        // Expects the Begin and End segments and the Middle joint that AddSprueSegment creates.
        l.FirstOrDefault(x => x.GetKind() == EndKind.Begin).ScaleToHeight(p.DiameterBegin, true);
        GetSegments().FirstOrDefault(x => x.GetKind() == EndKind.End).ScaleToHeight(p.DiameterEnd, false);

        GetJoints().FirstOrDefault(x => x.GetDocument() == LinkKind.Middle).SetLineWidth(p.DiameterMiddle);
    }
}
