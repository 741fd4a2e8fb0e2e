/*
 * Defines support objects stored in files: a mesh-hole support and a single support made of three
 * nodes and two beams, plus a weighted joint between two slope segments. Both support classes
 * write their base data and then a depth of zero properties, and read them back in the same order.
 * BuildSupport places a top node at the given top point and a middle node derived from top and
 * bottom. It adds a foot node that shares the middle node's X and Y, links the nodes with a tip
 * beam and a main beam, and can brace the main beam to the model's lattice.
 */
using System;
using System.Collections.Generic;

using FCore.objects;

/// <summary>
/// Plain data: a value and a weight between a start and an end segment, stored as given.
/// </summary>
public sealed class BeamJoint
{
    public float Value;
    public SlopeSegment StartNode;
    public SlopeSegment EndNode;
    public float Weight;
    public BeamJoint(SlopeSegment _start, SlopeSegment _end, float _value, float _weight)
    {
        Value = _value;
        StartNode = _start;
        EndNode = _end;
        Weight = _weight;
    }
}


[FileType(FCore.io.FTypes.FSupportBasicMeshHole)]
internal sealed partial class BasicMeshHoleSupport : AttachedObjectGroup, ISerializableSettings
{
    public short PropertyCount { get { return 0; } }

    public void Serialize(SettingsWriter writer)
    {
        // When CheckingSymmetry is set, the base data is skipped and only the depth marker is
        // written. Deserialize must read in this same order.
        if (!SerializationHelper.CheckingSymmetry) { base.Serialize(writer); }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry) { base.Deserialize(reader); }
        SerializationHelper.LoadDepth(reader);
    }

    public override void ClearDisplayOptions()
    {
        // SetAll(false) comes first, so on every mesh exactly the six primary and secondary flags
        // end up on.
        foreach (MeshModel model in GetAllMeshes())
        {
            model.DisplayOptions.SetAll(false);
            model.DisplayOptions.PrimaryAll = true;
            model.DisplayOptions.PrimaryFirst = true;
            model.DisplayOptions.PrimarySecond = true;
            model.DisplayOptions.SecondaryAll = true;
            model.DisplayOptions.SecondaryFirst = true;
            model.DisplayOptions.SecondarySecond = true;
        }
    }

    public override void MoveBy(float x, float y, float z)
    {
        foreach (MeshModel model in GetAllMeshes())
        {
            model.ApplyScale(x, y, z);
        }
    }

    public override void ScaleBy(float x, float y, float z, Vector33 center)
    {
        foreach (MeshModel model in GetAllMeshes())
        {
            model.ApplyTransform(x, y, z, center, false);
        }
    }
}

[FileType(FCore.io.FTypes.FSupportSingle)]
internal sealed class SingleSupport2 : AttachedLineObject, ISerializableSettings
{
    public short PropertyCount { get { return 0; } }

    public void Serialize(SettingsWriter writer)
    {
        if (!SerializationHelper.CheckingSymmetry) { base.Serialize(writer); }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
    }

    public void Deserialize(IValueReader reader)
    {
        if (!SerializationHelper.CheckingSymmetry) { base.Deserialize(reader); }
        SerializationHelper.LoadDepth(reader);
    }

    public SingleSupport2 CloneSingle()
    {
        return (SingleSupport2)CopyState();
    }

    protected override ObjectCopy CopyState()
    {
        // CloneSingle goes through here. The copy's settings come from CreateInstance on this
        // support's settings and are assigned after the base copy is made.
        SingleSupport2 copy = (SingleSupport2)base.CopyState();
        copy.SetSettings(GetSettings().CreateInstance());
        return copy;
    }

    public static void BuildSupport(ref Vector33 top, ref Vector33 bottom, FSupportSingleSettings settings, ObjectGroup model,
        List<StructuralMember> members, List<NodeLine> lines, List<BraceElement> braces)
    {
        // The middle node is computed by GeometryHelpers.Integrate from bottom, top and the top
        // beam length, plus the custom angle when UseCustomAngle is set.
        Vector33 middlePoint = GeometryHelpers.Integrate(ref bottom, ref top, settings.TopBeamLength, settings.UseCustomAngle, settings.CustomAngle);
        // Sharing the middle node's X and Y makes the main beam vertical. Its Z is half the foot
        // height plus model.GetAngle(); for example, a 2 mm foot height gives 1 plus that value.
        Vector33 footPoint = new Vector33(middlePoint.X, middlePoint.Y, settings.FootHeight / 2f + model.GetAngle());
        StructuralMember topMember = new StructuralMember(AxisMode.Top, ref top, settings.DiameterTop);
        StructuralMember middleMember = new StructuralMember(AxisMode.Middle, ref middlePoint, settings.DiameterMiddle);
        StructuralMember footMember = new StructuralMember(ElementKind.Foot, AxisMode.Bottom, ref footPoint, settings.DiameterFootBottom, settings.DiameterFootTop);
        // The tip beam joins top and middle, and the main beam joins foot and middle; each beam
        // takes its two end diameters from the settings.
        NodeLine tipLine = new NodeLine(BeamKind.Tip, topMember, middleMember, settings.TipBeamDiameter, settings.DiameterMiddle);
        NodeLine mainLine = new NodeLine(BeamKind.Main, footMember, middleMember, settings.DiameterBottom, settings.DiameterMiddle);
        // Bracing needs the setting on and a lattice on the model with at least one beam;
        // otherwise no braces are added.
        if (settings.Brace)
        {
            SupportLattice lattice = model.FindAttachedObject(EdgeLayer.Default);
            if (lattice != null && lattice.GetBeams().Count > 0)
            {
                LabelLayout.PlaceLabelPair(mainLine, lattice.GetBeams(), braces, null, null, null, null, null, null, null);
            }
        }
        // Results are appended rather than replacing list contents, in the order top, middle,
        // foot, then tip, main.
        members.Add(topMember);
        members.Add(middleMember);
        members.Add(footMember);
        lines.Add(tipLine);
        lines.Add(mainLine);
    }
}
