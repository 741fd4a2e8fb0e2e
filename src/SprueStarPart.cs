/*
 * Builds and maintains a star of support lines. AddSegments places one joint node at the average
 * of the given points, adds one object node per point, and links each object node to the joint
 * with a middle line. OnSettingsChanged then rescales those nodes and line widths from the
 * diameters in new settings. Serialization adds no properties of its own (PropertyCount is 0),
 * only the base properties unless SerializationHelper skips them, plus a depth value. A state copy
 * receives a settings instance created from this object's settings.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[FileType(FCore.io.FTypes.FSprueStarInternal)]
internal sealed class SprueStarPart : AttachedLineObject, ISerializableSettings
{
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.SkipBaseProperties)
        {
            base.Serialize(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.SkipBaseProperties)
        {
            base.Deserialize(reader);
        }
        SerializationHelper.LoadDepth(reader);
    }

    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

    public SprueReservoirElement GetSettingsObject()
    {
        return (SprueReservoirElement)(object)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        ObjectCopy copy = base.CopyState();
        ((SprueStarPart)(object)copy).SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    public void AddSegments(List<Vector33> points)
    {
        ResetLists();
        FSprueStarInternalSettings settings = (FSprueStarInternalSettings)GetSettings();
        // The joint sits at the per-axis average of the points. For example, (0,0,0), (2,0,0) and
        // (1,3,0) give (1,1,0). An empty list makes LINQ Average throw InvalidOperationException.
        SupportNode joint = new SupportNode(GetOwner(), EndKind.Joint, new Vector33(points.Average((Vector33 p) => p.X), points.Average((Vector33 p) => p.Y), points.Average((Vector33 p) => p.Z)), settings.DiameterJoint, 0f, Anchor.None, 1f);
        foreach (Vector33 point in points)
        {
            SupportNode node = new SupportNode(GetOwner(), EndKind.Object, point, settings.DiameterObject, 0f, Anchor.None, 1f);
            NodeLine2 line = new NodeLine2(LinkKind.Middle, node, joint, settings.DiameterMiddle, ConnectionFlags.Solid);
            AddJoint(line);
        }
    }

    public override void OnSettingsChanged(FAttachedObjectSettings newSettings)
    {
        // The cast throws InvalidCastException for any settings type other than
        // FSprueStarInternalSettings.
        FSprueStarInternalSettings settings = (FSprueStarInternalSettings)newSettings;
        SetSettings(settings);
        // Object nodes are rescaled with true and then the last Joint node with false. Last throws
        // if no joint exists, for instance before AddSegments has run. ToList takes a snapshot of
        // the nodes before any scaling.
        foreach (SupportNode node in (from n in GetSegments()
                                      where n.GetKind() == EndKind.Object
                                      select n).ToList<SupportNode>())
        {
            node.ScaleToHeight(settings.DiameterObject, true);
        }
        (from n in GetSegments()
         where n.GetKind() == EndKind.Joint
         select n).Last<SupportNode>().ScaleToHeight(settings.DiameterJoint, false);
        // Only lines whose GetDocument is LinkKind.Middle, the kind AddSegments creates, take the
        // new middle diameter.
        foreach (NodeLine2 line in (from l in GetJoints()
                                    where l.GetDocument() == LinkKind.Middle
                                    select l).ToList<NodeLine2>())
        {
            line.SetLineWidth(settings.DiameterMiddle);
        }
    }
}
