/*
 * Line-shaped support object with no properties of its own, whose copies get cloned settings.
 * BuildInternalSupport creates two contact-tip members joined by one beam and appends them to
 * lists owned by the caller.
 */
using System.Collections.Generic;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FSupportInternalProp)]
internal sealed class SupportInternalPart : AttachedLineObject, ISerializableSettings
{
    public override short PropertyCount => 0;

    public override void Serialize(SettingsWriter c)
    {
        if (!SerializationHelper.Enabled)
        {
            base.Serialize(c);
        }
        SerializationHelper.ApplyDepth(c, PropertyCount);
    }

    public override void Deserialize(IValueReader z)
    {
        if (!SerializationHelper.Enabled)
        {
            base.Deserialize(z);
        }
        SerializationHelper.LoadDepth(z);
    }

    public SupportInternalPart CopyPart()
    {
        return (SupportInternalPart)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        var supportInternalPart = (SupportInternalPart)base.CopyState();
        
        // The copy receives the result of Clone rather than the original's settings object.
        supportInternalPart.SetSettings(GetSettings().Clone());
        return supportInternalPart;
    }

    public static void BuildInternalSupport(Vector33 start, Vector33 startDirection, Vector33 end, Vector33 endDirection,
        FSupportInternalPropSettings settings, ObjectGroup model, List<StructuralMember> supportVertices, List<NodeLine> supportBeams,
        List<BraceElement> supportSurfaces)
    {
        // Each end is moved back along its direction by TipContactDepth: start (0,0,10) with
        // direction (0,0,1) and depth 0.5 becomes (0,0,9.5).
        start -= startDirection * settings.TipContactDepth;
        end -= endDirection * settings.TipContactDepth;

        // Both members use DiameterTop, while the beam uses TipBeamDiameter at both ends.
        var t1 = new StructuralMember(AxisMode.ContactTip, ref start, settings.DiameterTop);
        var t2 = new StructuralMember(AxisMode.ContactTip, ref end, settings.DiameterTop);
        var preBeam = new NodeLine(BeamKind.ContactTip, t1, t2, settings.TipBeamDiameter, settings.TipBeamDiameter);

        // Items are appended in the order t1, t2, then the beam; only the vertex and beam lists
        // are written to.
        supportVertices.Add(t1);
        supportVertices.Add(t2);
        supportBeams.Add(preBeam);
    }
}
