/*
 * Builds the nodes and beams of a support tree under a set of contact points, and reads and writes
 * this generator's settings. BuildSupportTree only appends to the caller's shapes, beams and
 * decors lists. It adds a tip node and beam for each contact, a junction node below each tip
 * unless the object distance scales to zero, one shared junction below the averaged contacts, and
 * a foot reached by a beam from that junction. Copies get their settings from CreateInstance
 * instead of keeping those left by base.CopyState.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.io;
using FCore.objects;

[FileType(FTypes.FSupportTree)]
internal sealed class SupportTreeGenerator : AttachedLineObject, ISerializableSettings
{
    /// <summary>
    /// Passed to ApplyDepth as the number of properties this type adds beyond its base, which is
    /// zero.
    /// </summary>
    public short PropertyCount => 0;

    public void Serialize(SettingsWriter writer)
    {
        // While SerializationHelper.CheckingSymmetry is set, the base state is skipped and only
        // the depth entry is written; Deserialize skips the same part, so writer and reader stay
        // in step.
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Serialize(writer);
        }

        SerializationHelper.ApplyDepth(writer, this.PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);
    }

    public SupportTreeGenerator Clone4()
    {
        return (SupportTreeGenerator)this.CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        SupportTreeGenerator result = (SupportTreeGenerator)base.CopyState();
        // The copy's settings are replaced with CreateInstance on this object's settings, not left
        // as base.CopyState made them.
        result.SetSettings(this.GetSettings().CreateInstance());
        return result;
    }

    /// <summary>
    /// connectionPoints must not be empty, since First and Average throw on an empty sequence, and
    /// anliegende_richtungen is read by the same index, so it needs at least as many entries.
    /// </summary>
    public static void BuildSupportTree(List<Vector33> connectionPoints, List<Vector33> anliegende_richtungen, FSupportTreeSettings templatesup, ObjectGroup template, List<StructuralMember> shapes, List<NodeLine> beams, List<BraceElement> decors)
    {
        float num = templatesup.DistanceJunction;
        float num2 = templatesup.DistanceObject;
        float num3 = connectionPoints.OrderBy(id => id.Z).First().Z - template.GetAngle();
        // If the room between the lowest contact and template.GetAngle() is less than the full
        // stack, both distances shrink in proportion. Example: object 2, junction 3, foot height 1
        // give a stack of 2 + 3 + 4 = 9; with room 4.5 they become 2 / 9 × 4.5 = 1 and 3 / 9 × 4.5
        // = 1.5.
        if (num3 < templatesup.DistanceObject + templatesup.DistanceJunction + templatesup.FootHeight * 4f)
        {
            float num4 = templatesup.DistanceObject + templatesup.DistanceJunction + templatesup.FootHeight * 4f;
            num2 = num2 / num4 * num3;
            num = num / num4 * num3;
        }

        float averageX = connectionPoints.Average((Vector33 ip) => ip.X);
        // The shared junction sits at the average X and Y of the contacts; the averaged Z is
        // replaced by the lowest contact's Z, then lowered by the scaled object plus junction
        // distance.
        Vector33 ejd = new Vector33(averageX, connectionPoints.Average((Vector33 ip) => ip.Y), connectionPoints.Average((Vector33 id) => id.Z))
        {
            Z = connectionPoints.OrderBy((Vector33 id) => id.Z).First().Z
        } + Vector33.UnitZ * -1f * (num2 + num);
        List<Vector33> list = new List<Vector33>();
        for (int i = 0; i < connectionPoints.Count; i++)
        {
            // Each contact's own junction sits straight below it by the scaled object distance;
            // list[j] matches connectionPoints[j].
            list.Add(connectionPoints[i] - Vector33.UnitZ * num2);
        }

        StructuralMember item = new StructuralMember(AxisMode.dje_z3CGA, ref ejd, templatesup.DiameterJunction2);
        shapes.Add(item);
        for (int j = 0; j < connectionPoints.Count; j++)
        {
            // The tip node is set back from the contact by TipContactDepth along that contact's
            // entry in anliegende_richtungen.
            Vector33 let = connectionPoints[j] - templatesup.TipContactDepth * anliegende_richtungen[j];
            StructuralMember shape = new StructuralMember(AxisMode.dje_zVU9YGOQ9, ref let, templatesup.DiameterObject);
            shapes.Add(shape);
            // With an object distance of exactly zero, the tip joins the shared junction directly
            // and no junction of its own is made.
            if (num2 == 0f)
            {
                beams.Add(new NodeLine(BeamKind.dje_zVU9YGOQ9, shape, item, templatesup.TipBeamDiameter));
                continue;
            }

            Vector33 let2 = list[j];
            StructuralMember item2 = new StructuralMember(AxisMode.dje_z3CGA, ref let2, templatesup.DiameterJunction);
            shapes.Add(item2);
            beams.Add(new NodeLine(BeamKind.dje_zVU9YGOQ9, shape, item2, templatesup.TipBeamDiameter));
            beams.Add(new NodeLine(BeamKind.dje_zDTMJM0VC, item2, item));
        }

        // The foot is centred under the shared junction, half a foot height above
        // template.GetAngle().
        Vector33 msg = new Vector33(ejd.X, ejd.Y, template.GetAngle() + templatesup.FootHeight / 2f);
        StructuralMember shape2 = new StructuralMember(ElementKind.Foot, AxisMode.dje_zSZBONQAE, ref msg, templatesup.DiameterFootBottom, templatesup.DiameterFootTop);
        NodeLine footBeam = new NodeLine(BeamKind.dje_zFCBO3PIS, item, shape2, null, templatesup.DiameterBottom);
        beams.Add(footBeam);
        shapes.Add(shape2);
        SupportLattice lattice = template.FindAttachedObject(EdgeLayer.dje_zFQ876IE2);
        // Labels are placed only when the template has that attached lattice and it has at least
        // one beam.
        if (lattice != null && lattice.GetBeams().Count > 0)
        {
            LabelLayout.PlaceLabelPair(footBeam, lattice.GetBeams(), decors, null, null, null, null, null, null, null);
        }
    }
}
