/*
 * Long sprue attachment built as a straight chain of support nodes linked by sprue lines.
 * BuildSprue clears the lists and lays the chain out from the current FSprueLongSettings.
 * OnSettingsChanged stores new settings and rescales the nodes in place. Copies get their settings
 * from CreateInstance on this object's settings.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

[FileType(FCore.io.FTypes.FSprueLong)]
internal sealed class SprueLongAttachment : AttachedLineObject, ISerializableSettings
{
    /// <summary>
    /// Base state is written only when SerializationHelper.CheckingSymmetry is false, and depth data always
    /// follows. ReadAttachment must read in the same order.
    /// </summary>
    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Serialize(writer);
        }

        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    /// <summary>
    /// Must mirror Serialize: if CheckingSymmetry differs between writing and reading, base state
    /// and depth data are read out of step.
    /// </summary>
    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry)
        {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);
    }

    public short PropertyCount => 0;

    public SprueLongAttachment CloneAttachment()
    {
        return (SprueLongAttachment)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        SprueLongAttachment copy = (SprueLongAttachment)base.CopyState();
        copy.SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    public void BuildSprue(Vector33 start, Vector33 end, int segmentCount)
    {
        ResetLists();
        FSprueLongSettings sprueSettings = (FSprueLongSettings)GetSettings();
        Vector33 direction = (end - start).Normalized();
        // With segmentCount 3 from (0,0,0) to (0,0,9), segmentLength is 3, giving nodes at z 0, 3,
        // 6 and 9. The ends use DiameterObject, the two inner nodes use DiameterMiddle, and three
        // sprue lines join neighbours.
        float segmentLength = (end - start).Length() / (float)segmentCount;
        List<SupportNode> nodes = new List<SupportNode>();
        for (int i = 0; i < segmentCount + 1; i++)
        {
            SupportNode node;
            if (i == 0 || i == segmentCount)
            {
                node = new SupportNode(GetOwner(), EndKind.Object, start + (float)i * direction * segmentLength, sprueSettings.DiameterObject);
            }
            else
            {
                node = new SupportNode(GetOwner(), EndKind.Middle, start + (float)i * direction * segmentLength, sprueSettings.DiameterMiddle);
            }

            nodes.Add(node);
        }

        for (int i = 0; i < nodes.Count - 1; i++)
        {
            NodeLine2 line = new NodeLine2(LinkKind.Sprue, nodes[i], nodes[i + 1], -1f);
            AddJoint(line);
        }
    }

    public override void OnSettingsChanged(FAttachedObjectSettings settings)
    {
        FSprueLongSettings sprueSettings = (FSprueLongSettings)settings;
        SetSettings(sprueSettings);
        List<SupportNode> nodes = GetSegments();
        // Settings are stored before rescaling. Object nodes take DiameterObject and Middle nodes
        // take DiameterMiddle; nodes of any other kind are left alone.
        foreach (SupportNode node in nodes.Where(n => n.GetKind() == EndKind.Object))
        {
            node.ScaleToHeight(sprueSettings.DiameterObject, true);
        }

        foreach (SupportNode node in GetSegments().Where(n => n.GetKind() == EndKind.Middle))
        {
            node.ScaleToHeight(sprueSettings.DiameterMiddle, false);
        }
    }
}
