/*
 * An internal tree support is built as one foot beam rising to a shared middle node, with one beam
 * from that node out to each contact point. ComputeTipLayout can derive the base point, middle
 * point and remaining contacts from a point list. The instance keeps its own clone of the settings
 * both when constructed and when cloned. OnSettingsChanged stores new settings and pushes their
 * diameters through ApplyOffsets. Serialization skips the base data in strange mode but always
 * writes or captures a depth with zero properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// Support tree interior.
/// </summary>
[CriticalFeature(FCore.io.FTypes.FSupportInternalTree)]
internal sealed class SupportInternalTree : Bendable, IModelProvider
{
    public SupportInternalTree()
    {
    }

    /// <summary>An internal tree support of the model; it keeps its own copy of the settings. BuildTipBeams gives it its beams.</summary>
    public SupportInternalTree(RenderContext model, FSupportInternalTreeSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.kll(), true)
    {
    }

    public new short PropertyCount => 0;

    /// <summary>
    /// The base model is written only outside strange mode, and ApplyDepth runs in both modes with
    /// a PropertyCount of 0.
    /// </summary>
    public new void LoadModel(IValueSetter bwb)
    {
        if (!SerializationHelper.IsStrangeMode) base.LoadModel(bwb);
        SerializationHelper.ApplyDepth(bwb, PropertyCount);
    }

    public new void ReadModel(IValueReader btw)
    {
        // ReadModel mirrors LoadModel: the base read is skipped in strange mode, and CaptureDepth
        // always runs after it.
        if (!SerializationHelper.IsStrangeMode) base.ReadModel(btw);
        SerializationHelper.CaptureDepth(btw);
    }

    public SupportInternalTree Clone4()
    {
        return (SupportInternalTree)CloneCore();
    }

    /// <summary>
    /// The settings are cloned again so the copy and the original never share one settings object.
    /// </summary>
    protected override EditableObject CloneCore()
    {
        SupportInternalTree support = (SupportInternalTree)base.CloneCore();
        support.SetSettings(GetSettings().Clone());
        return support;
    }

    /// <summary>
    /// Previous beams are cleared first, so each call rebuilds the whole tree. The peaks list needs
    /// at least as many entries as axes, and an empty axes list makes Average throw
    /// InvalidOperationException.
    /// </summary>
    public void BuildTipBeams(Vector3 crown, Vector3 nadir, List<Vector3> axes, List<Vector3> peaks)
    {
        ResetCollections();

        FSupportInternalTreeSettings settings = (FSupportInternalTreeSettings)GetSettings();
        // The foot node sits at crown minus nadir scaled by TipContactDepth.
        Vector3 reelnoDorDisplacement = crown - nadir * settings.TipContactDepth;
        List<Vector3> supp = axes;

        static float initializer(Vector3 e)
        {
            Vector3 _ = e;
            return _.X;
        }

        Vector3 generateHullDisplacement = new Vector3(supp.Average(initializer), axes.Average(static e =>
        {
            Vector3 _ = e;
            return _.Y;
        }), axes.Average(static d => {
            Vector3 _ = d;
            return _.Z;
        }));
        // The middle node is the axes centroid with its Z moved halfway to crown.Z. For a centroid
        // Z of 10 and a crown Z of 2, this gives 10 - (10 - 2) / 2 = 6.
        Vector3 generateCompositionTransform = generateHullDisplacement + new Vector3(0, 0, -(generateHullDisplacement.Z - crown.Z) / 2);
        BeamNode technical = new BeamNode(GetModel(), SegmentKind.FootPoint, reelnoDorDisplacement, settings.DiameterBottom, 0f, AnchorKind.None, 1f);
        BeamNode u = new BeamNode(GetModel(), SegmentKind.SupportPoint, generateCompositionTransform, settings.DiameterMiddle, 0f, AnchorKind.None, 1f);
        Connection stride = new Connection(LinkKind.AscendantVerticality, technical, u, settings.TipFootBeamDiameter, ToGeometryKind(settings.Type));
        AddSegment(stride);
        for (int i = 0; i < axes.Count; i++)
        {
            // Each contact node is pulled back from its axis point along the matching peak by
            // TipContactDepth, then joined to the shared middle node.
            Vector3 start = axes[i] - settings.TipContactDepth * peaks[i];
            BeamNode v = new BeamNode(GetModel(), SegmentKind.HullPoint, start, settings.DiameterTop, 0f, AnchorKind.None, 1f);
            Connection x = new Connection(LinkKind.AscendantVerticality, u, v, settings.TipBeamDiameter, ToGeometryKind(settings.Type));
            AddSegment(x);
        }
    }

    /// <summary>
    /// For points with Z values 0, 4 and 8, the base is the Z 0 point, d holds the Z 4 and Z 8
    /// points, their average Z is 6, and the closing point lands at Z 6 - (6 - 0) / 2 = 3. With
    /// fewer than two points, Average throws on the empty d.
    /// </summary>
    public static Tuple<Vector3, Vector3, List<Vector3>> ComputeTipLayout(List<Vector3> a)
    {
        Vector3 m = a.OrderBy(static r => r.Z).FirstOrDefault();
        List<Vector3> d = a.OrderBy(static t => t.Z).Skip(1).ToList();

        _ = AppSettings.GetSupportProfile().SupportInternalTreeSetting;
        Vector3 baseCentralPoint = m;

        Vector3 point = new Vector3(
            d.Average(static r => r.X),
            d.Average(static r => r.Y),
            d.Average(static r => r.Z));
        Vector3 closing = new Vector3(
            d.Average(static r => r.X),
            d.Average(static r => r.Y),
            d.Average(static r => r.Z)) + new Vector3(0, 0, -(point.Z - baseCentralPoint.Z) / 2);

        return new Tuple<Vector3, Vector3, List<Vector3>>(baseCentralPoint, closing, d);
    }

    public override void OnSettingsChanged(FAttachedObjectSettings b)
    {
        FSupportInternalTreeSettings z = (FSupportInternalTreeSettings)b;
        SetSettings(z);
        // DiameterBottom fills two argument slots, and -1 fills the slots that take no diameter
        // from these settings.
        ApplyOffsets(z.DiameterTop, z.TipBeamDiameter, -1, -1, -1, z.DiameterBottom, z.DiameterMiddle, -1, z.DiameterBottom, z.TipFootBeamDiameter);
    }
}
