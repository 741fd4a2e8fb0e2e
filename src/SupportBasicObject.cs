/*
 * Builds a basic support, one internal connection from a contact node near the model to a foot
 * node directly below it. The constructor clones the settings and builds the support at once.
 * CreateSupportPoints computes the same two points from the application's support profile, without
 * creating nodes. OnSettingsChanged stores the new settings and passes their diameters and foot
 * height to ApplyOffsets. Serialization skips the base class while NoBackingSettings is set.
 */
using System.Collections.Generic;
using FCore.io;
using FCore.objects;

[CriticalFeature(FTypes.FSupportBasic)]
internal sealed class SupportBasicObject : Bendable, IModelProvider
{
    public SupportBasicObject()
    {
    }

    /// <summary>A basic support for the model from its contact point; it keeps its own copy of the settings.</summary>
    public SupportBasicObject(RenderContext model, Vector3 top, bool showAll, FSupportBasicSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.BasicSupportTitle(), showAll)
    {
        // Building happens inside the constructor, so a new instance already has its segment.
        AddBasicSupport(top);
    }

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
    public SupportBasicObject CloneSupport()
    {
        SupportBasicObject support = (SupportBasicObject)this.CloneCore();
        return support;
    }

    protected override EditableObject CloneCore()
    {
        SupportBasicObject support = (SupportBasicObject)base.CloneCore();
        support.SetSettings(GetSettings().CloneSupportSettings());
        return support;
    }

    /// <summary>
    /// Builds the support from its top contact point.
    /// </summary>
    /// <param name="top">Contact point on the model.</param>
    public void AddBasicSupport(Vector3 top)
    {
        // Resetting first means a second call replaces the segment rather than adding another one.
        ResetCollections();

        FSupportBasicSettings objset = (FSupportBasicSettings)GetSettings();
        // The foot center keeps top's X and Y and sits half the foot height above the base. For
        // example, FootHeight 2 and base height 0 give a Z of 1.
        Vector3 h0 = new Vector3(top.X, top.Y, objset.FootHeight / 2.0f + GetModel().GetBaseHeight());
        // h0 is computed before this shift, so only the contact node moves by TipContactDepth
        // along Vector3.Down.
        top += objset.TipContactDepth * Vector3.Down;

        BeamNode p1 = new BeamNode(GetModel(), SegmentKind.Object, top, objset.DiameterTop, 0.0f, AnchorKind.NoHole, 1.0f);
        // The foot node takes the foot's top and bottom diameters, with DiameterBottom as its last
        // argument.
        BeamNode p2 = new BeamNode(GetModel(), SegmentKind.Foot, h0, objset.DiameterFootTop, objset.DiameterFootBottom, AnchorKind.NoHole, objset.DiameterBottom);
        // The beam's geometry comes from the Type setting through Bendable.ToGeometryKind.
        Connection o = new Connection(LinkKind.Internal, p1, p2, objset.TipBeamDiameter, Bendable.ToGeometryKind(objset.Type));
        AddSegment(o);
    }

    public static List<Vector3> CreateSupportPoints(RenderContext stl, Vector3 top, Vector3 bottom)
    {
        // Reads the global support profile instead of any instance's settings, so its values can
        // differ from an existing object's.
        FSupportBasicSettings objset = AppSettings.GetSupportProfile().SupportBasicSettings;
        Vector3 h0 = new Vector3(top.X, top.Y, objset.FootHeight / 2.0f + stl.GetBaseHeight());

        List<Vector3> points = new List<Vector3>();
        // Unlike AddBasicSupport, top is kept unshifted here, and the list always holds two
        // points, top then foot.
        points.Add(top);
        points.Add(h0);

        return points;
    }
    public override void OnSettingsChanged(FAttachedObjectSettings s)
    {
        FSupportBasicSettings fs = (FSupportBasicSettings)s;
        SetSettings(fs);

        // DiameterBottom fills two of the slots in ApplyOffsets, and the last three arguments are
        // -1.0f.
        ApplyOffsets(
            fs.DiameterTop,
            fs.TipBeamDiameter,
            fs.DiameterFootBottom,
            fs.DiameterFootTop,
            fs.FootHeight,
            fs.DiameterBottom,
            fs.DiameterBottom,
            -1.0f,
            -1.0f,
            -1.0f);
    }
}
