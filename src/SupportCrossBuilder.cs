using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Cross supports placed on a model from picked points: each point gets a tip sunk into the part
/// by the contact depth, a tip beam out along the normal (or straight down when the points are not
/// surface based), and a square column of the cross thickness down to the plate.
/// </summary>
internal sealed class SupportCrossBuilder : Bendable
{
    public SupportCrossBuilder(RenderContext model, List<Vector3> positions, List<Vector3> normals, bool surfaceBased, FSupportCrossSettings settings)
        : base(model, settings, LocalizedStrings.LocalizedText2032478070(), true)
    {
        for (int i = 0; i < positions.Count; i++)
        {
            Vector3 normal = surfaceBased && normals != null && i < normals.Count ? normals[i] : new Vector3(0f, 0f, -1f);
            AddCross(model, positions[i], normal, settings);
        }
    }

    private void AddCross(RenderContext model, Vector3 point, Vector3 normal, FSupportCrossSettings settings)
    {
        float length = (float)System.Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z);
        if (length < 1e-6f)
        {
            normal = new Vector3(0f, 0f, -1f);
            length = 1f;
        }
        Vector3 n = new Vector3(normal.X / length, normal.Y / length, normal.Z / length);
        Vector3 tip = new Vector3(point.X - n.X * settings.TipContactDepth, point.Y - n.Y * settings.TipContactDepth, point.Z - n.Z * settings.TipContactDepth);
        // The tip beam leaves along the normal for twice the wall thickness, but never upward.
        float reach = 2f * settings.Thickness;
        Vector3 joint = new Vector3(point.X + n.X * reach, point.Y + n.Y * reach, point.Z + System.Math.Min(n.Z, 0f) * reach);
        float floor = model.GetBaseHeight();
        if (joint.Z <= floor)
        {
            joint = new Vector3(point.X, point.Y, floor + settings.Thickness);
        }
        Vector3 foot = new Vector3(joint.X, joint.Y, floor);

        BeamNode head = new BeamNode(model, SegmentKind.Tip, tip, settings.DiameterTop, 0f, AnchorKind.None, 1f);
        BeamNode middle = new BeamNode(model, SegmentKind.Joint, joint, settings.CrossThickness, 0f, AnchorKind.None, 1f);
        BeamNode bottom = new BeamNode(model, SegmentKind.Foot, foot, settings.CrossWidth, 0f, AnchorKind.None, 1f);
        AddSegment(new Connection(LinkKind.Tip, new List<BeamNode> { head, middle }, settings.TipBeamDiameter, LinkMode.Cylinder));
        AddSegment(new Connection(LinkKind.CrossConnections, new List<BeamNode> { middle, bottom }, settings.CrossThickness, LinkMode.Square));
    }
}
