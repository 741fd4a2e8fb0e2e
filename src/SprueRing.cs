/*
 * Builds a sprue ring: each attach point gets a strut out to a closed ring around the points'
 * centroid, and diameter changes in the settings are pushed to the existing nodes. The object
 * holds its own settings copy, and cloning gives the copy a further clone. It saves no fields of
 * its own beyond the depth marker.
 */
using FCore.objects;
using System.Collections.Generic;
using System.Linq;

[CriticalFeature(FCore.io.FTypes.FSprueRing)]
internal sealed class SprueRing : Bendable, IModelProvider
{
    public SprueRing()
    {
    }

    /// <summary>A sprue ring of the model; it keeps its own copy of the settings. BuildRingGeometry gives it its beams.</summary>
    public SprueRing(RenderContext model, FSprueRingSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.GetSprueRingName(), true)
    {
    }

    public void LoadModel(IValueSetter sourceWebpackType1)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.LoadModel(sourceWebpackType1);
        }
        SerializationHelper.ApplyDepth(sourceWebpackType1, PropertyCount);
    }
    public void ReadModel(IValueReader fdg0)
    {
        if (!SerializationHelper.SkipBaseData)
        {
            base.ReadModel(fdg0);
        }
        SerializationHelper.CaptureDepth(fdg0);
    }
    public short PropertyCount => 0;
    public SprueRing CopySprueRing()
    {
        return (SprueRing)CloneCore();
    }
    protected override EditableObject CloneCore()
    {
        SprueRing objectToMerge = (SprueRing)base.CloneCore();
        // The copy gets a separate settings clone rather than sharing the original's object.
        objectToMerge.SetSettings(GetSettings().Clone());
        return objectToMerge;
    }
    public void BuildRingGeometry(List<Vector3> attachPoints)
    {
        ResetCollections();
        FSprueRingSettings fSprueRingSettings = (FSprueRingSettings)GetSettings();
        float RingCenter = 0.5f * fSprueRingSettings.RingOuterDiameter;
        // Takes the centroid of the attach points; an empty list makes Average throw.
        Vector3 all = new Vector3(attachPoints.Average(v => v.X), attachPoints.Average(v => v.Y), attachPoints.Average(v => v.Z));
        List<BeamNode> list = new List<BeamNode>();
        foreach (Vector3 cl in attachPoints)
        {
            BeamNode sprueJoint = new BeamNode(GetModel(), SegmentKind.Contact, cl, fSprueRingSettings.DiameterObject, 0f, AnchorKind.None, 1f);
            // Each end node sits on the ray from the centroid through its attach point, at the
            // ring radius. Points (0,0,0) and (2,0,0) with outer diameter 4 give centroid (1,0,0)
            // and end nodes at (-1,0,0) and (3,0,0).
            Vector3 pos0 = (cl - all).Normalized() * RingCenter + all;
            BeamNode sprueJoint2 = new BeamNode(GetModel(), SegmentKind.End, pos0, fSprueRingSettings.DiameterEnd, 0f, AnchorKind.None, 1f);
            list.Add(sprueJoint2);
            AddSegment(new Connection(LinkKind.Strut, sprueJoint, sprueJoint2, -1f, LinkMode.Straight));
        }
        AddSegment(new Connection(LinkKind.Ring, list, 5f, LinkMode.Closed, all));
    }
    public override void OnSettingsChanged(FAttachedObjectSettings fSet)
    {
        FSprueRingSettings fSprueRingSettings = (FSprueRingSettings)fSet;
        // Stores the given settings object itself, not a clone. Contact nodes are then resized to
        // DiameterObject and end nodes to DiameterEnd.
        SetSettings(fSprueRingSettings);
        List<BeamNode> allSprueJoints = Nodes();
        foreach (BeamNode node in allSprueJoints.Where(n => n.GetKind() == SegmentKind.Contact))
        {
            node.SetDiameter(fSprueRingSettings.DiameterObject, true);
        }
        foreach (BeamNode node in Nodes().Where(n => n.GetKind() == SegmentKind.End))
        {
            node.SetDiameter(fSprueRingSettings.DiameterEnd, false);
        }
    }

}
