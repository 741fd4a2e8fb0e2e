/*
 * Builds a sprue star, a joint node at the average of the given points with a tapered internal
 * connection from each point to it. The constructor passes a clone of the settings to the base.
 * CloneCore sets the clone's settings from CloneSupportSettings. OnSettingsChanged reapplies the
 * new diameters to the nodes and connections already built. Loading and reading skip the base
 * class while SerializationHelper.NoBackingSettings is set, but they always apply or capture
 * depth.
 */
using System.Collections.Generic;
using System.Linq;
using FCore.io;
using FCore.objects;

[CriticalFeature(FTypes.FSprueStarInternal)]
internal sealed class SprueStarObject : Bendable, IModelProvider
{
    public SprueStarObject()
    {
    }

    /// <summary>A sprue star of the model; it keeps its own copy of the settings. AddSprueSegments gives it its beams.</summary>
    public SprueStarObject(RenderContext model, FSprueStarInternalSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.getSprueSupport(), true)
    {
    }

    /// <summary>
    /// No own properties, so ApplyDepth gets a count of zero.
    /// </summary>
    public override short PropertyCount
    {
        get { return 0; }
    }

    public override void LoadModel(IValueSetter helper)
    {
        if (!SerializationHelper.NoBackingSettings)
        {
            base.LoadModel(helper);
        }
        SerializationHelper.ApplyDepth(helper, PropertyCount);
    }

    public override void ReadModel(IValueReader helper)
    {
        if (!SerializationHelper.NoBackingSettings)
        {
            base.ReadModel(helper);
        }
        SerializationHelper.CaptureDepth(helper);
    }

    /// <summary>
    /// Clones this object.
    /// </summary>
    /// <returns>Returns a clone of this object.</returns>
    public SprueStarObject CloneSprue()
    {
        SprueStarObject settings = (SprueStarObject)this.CloneCore();
        return settings;
    }

    protected override EditableObject CloneCore()
    {
        SprueStarObject sprue = (SprueStarObject)base.CloneCore();
        sprue.SetSettings(GetSettings().CloneSupportSettings());
        return sprue;
    }

    public void AddSprueSegments(List<Vector3> points)
    {
        // The collections are reset first, so the star is built only from this call's points.
        ResetCollections();

        FSprueStarInternalSettings objset = (FSprueStarInternalSettings)GetSettings();

        // Each coordinate is the mean of the points. For example, (0,0,0), (2,0,0) and (2,2,0)
        // give a center of (4/3, 2/3, 0). An empty list makes Average throw
        // InvalidOperationException.
        Vector3 c1 = new Vector3(
            points.Average(t => t.X), 
            points.Average(t => t.Y), 
            points.Average(t => t.Z));

        // One center node is created and shared by every connection built below.
        BeamNode center = new BeamNode(GetModel(), SegmentKind.Joint, c1, objset.DiameterJoint, 0.0f, AnchorKind.NoHole, 1.0f);
        foreach (Vector3 point in points)
        {
            BeamNode p1 = new BeamNode(GetModel(), SegmentKind.Object, point, objset.DiameterObject, 0.0f, AnchorKind.NoHole, 1.0f);
            // Each connection joins one object node to the shared center, using DiameterMiddle and
            // Taper mode.
            Connection o = new Connection(LinkKind.Internal, p1, center, objset.DiameterMiddle, LinkMode.Taper);
            AddSegment(o);
        }
    }
    public override void OnSettingsChanged(FAttachedObjectSettings s)
    {
        FSprueStarInternalSettings fs = (FSprueStarInternalSettings)s;
        SetSettings(fs);

        var all = Nodes();

        // set diameter of all object contact pipes
        foreach (var p1 in all.Where(id => id.GetKind() == SegmentKind.Object).ToList())
        {
            p1.SetDiameter(fs.DiameterObject, true);
        }

        // set diameter of center joint element
        var fc = Nodes().Where(id => id.GetKind() == SegmentKind.Joint).Last();
        fc.SetDiameter(fs.DiameterJoint, false);

        // set diameter of all internal connections to middle diameter
        foreach (Connection c in Segments().Where(id => id.GetOwner() == LinkKind.Internal).ToList())
        {
            c.UpdateArc(fs.DiameterMiddle);
        }
    }
}
