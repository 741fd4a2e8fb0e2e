/*
 * Builds an internal support as beams between nodes. The tip node sits TipContactDepth back along
 * the tip normal. A joint is raised above the feet's average position by their largest closed-loop
 * spacing. One beam runs from the tip to that joint, and one tapered beam runs from the joint to
 * each foot. SplitSupportPoints computes the same tip and joint from raw points using the current
 * support profile, and OnSettingsChanged stores new settings before handing their diameters to
 * ApplyOffsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using FCore.io;

[CriticalFeature(FTypes.FSupportSingleInternal)]
internal sealed class SupportGenerator3 : Bendable, IModelProvider {
    public SupportGenerator3() {
    }

    /// <summary>An internal support of the model; it keeps its own copy of the settings. GenerateSupportBeams gives it its beams.</summary>
    public SupportGenerator3(RenderContext model, FSupportInternalSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.kll(), true) {
    }

    public short PropertyCount {
        get {
            return 0;
        }
    }
    /// <summary>
    /// Base loading is skipped while SerializationHelper.IsSymmetryCheck is set, but the depth is always
    /// applied. PropertyCount is 0, so this type adds no properties of its own.
    /// </summary>
    public void LoadModel(IValueSetter setter) {
        if (!SerializationHelper.IsSymmetryCheck) {
            base.LoadModel(setter);
        }
        SerializationHelper.ApplyDepth(setter, PropertyCount);
    }
    /// <summary>
    /// As in LoadModel, the base read is skipped during a symmetry check, but CaptureDepth always
    /// runs.
    /// </summary>
    public void ReadModel(IValueReader reader) {
        if (!SerializationHelper.IsSymmetryCheck) {
            base.ReadModel(reader);
        }
        SerializationHelper.CaptureDepth(reader);
    }

    /// <summary>
    /// The cast holds because CloneCore returns the SupportGenerator3 it got from base.CloneCore.
    /// </summary>
    public SupportGenerator3 Duplicate() {
        return (SupportGenerator3)CloneCore();
    }

    protected override EditableObject CloneCore() {
        var clone = (SupportGenerator3)base.CloneCore();
        // The settings are set after base.CloneCore, so the clone's settings come from
        // CreateInstance on this object's settings.
        clone.SetSettings(GetSettings().CreateInstance());
        return clone;
    }

    public void GenerateSupportBeams(Vector3 tipPoint, Vector3 tipNormal, List<Vector3> footPoints, List<Vector3> footNormals) {
        // Each call rebuilds the beams through AddSegment after ResetCollections. footNormals
        // needs an entry for every foot, and an empty footPoints makes the Average calls below
        // throw.
        ResetCollections();

        FSupportInternalSettings settings = (FSupportInternalSettings)GetSettings();
        //Place a big point a contact depth far from the Supports Point
        var joint1 = tipPoint - tipNormal * settings.TipContactDepth;

        //Calculate the max length to control the Beam size
        var up1 = float.MinValue;

        // The spread is the largest Length() of differences between neighbouring feet, last to first
        // included, so the feet form a closed loop. A single foot falls back to 1.5 × DiameterTop,
        // e.g. DiameterTop 0.8 gives 1.2.
        if (footPoints.Count > 1) {
            for (int i = 0; i < footPoints.Count; i++) {
                if (i < footPoints.Count - 1) {
                    var d1 = (footPoints[i] - footPoints[i + 1]).Length();
                    if (d1 > up1)
                        up1 = d1;
                }
                else {
                    var d2 = (footPoints[i] - footPoints[0]).Length();
                    if (d2 > up1)
                        up1 = d2;
                }
            }
        }
        else {
            up1 = settings.DiameterTop / 2 * 3;
        }

        // For example, feet (0,0,0) and (2,0,0) give a spread of 2 for both pairs, so joint2 is
        // (1,0,2).
        var joint2 = new Vector3(footPoints.Average(v => v.X), footPoints.Average(v => v.Y), footPoints.Average(v => v.Z) + up1);

        BeamNode tipNode = new BeamNode(GetModel(), SegmentKind.Last, joint1, settings.DiameterTop, 0f, AnchorKind.AgainstMethodStart, 1f);
        BeamNode lastTop = new BeamNode(GetModel(), SegmentKind.Middle, joint2, settings.DiameterMiddle, 0f, AnchorKind.AgainstMethodStart, 1f);
        // This single beam joins the tip to the raised joint, which every foot beam shares as its
        // start.
        Connection beam1 = new Connection(LinkKind.Tappered, tipNode, lastTop, settings.TipBeamDiameter, Bendable.ToGeometryKind(settings.Type));
        AddSegment(beam1);
        int index = 0;

        for (; index < footPoints.Count; index++) {
            // Each foot is moved against its own normal by TipContactDepth, the same offset the
            // tip gets.
            Vector3 footPoint = footPoints[index] - settings.TipContactDepth * footNormals[index];
            BeamNode footNode = new BeamNode(GetModel(), SegmentKind.Footedbase, footPoint, settings.DiameterBottom, 0f, AnchorKind.AgainstMethodStart, 1f);
            Connection footBeam = new Connection(LinkKind.Tappered, lastTop, footNode, settings.TipFootBeamDiameter, Bendable.ToGeometryKind(settings.Type));
            AddSegment(footBeam);
        }
    }

    public static Tuple<Vector3, Vector3, List<Vector3>> SplitSupportPoints(List<Vector3> points) {
        // The highest point by Z becomes the tip, and ties keep input order since the ordering is
        // stable.
        var none = points.OrderByDescending(n => n.Z).FirstOrDefault();
        // The feet stay in descending Z order, so the loop below measures spacing between
        // Z-ordered neighbours, not the caller's order.
        var all = points.OrderByDescending(n => n.Z).Skip(1).ToList();

        FSupportInternalSettings supportSettings = AppSettings.GetSupportProfile().SupportInternalSetting;

        // Unlike GenerateSupportBeams, the tip is returned as given, without the TipContactDepth
        // offset.
        Vector3 joint1 = none;
        var maxLenght = float.MinValue;
        List<Vector3> joints = all;
        FSupportInternalSettings settings = supportSettings;

        // With fewer than two feet the fallback spread applies, and with no feet at all (one input
        // point) the Average calls below throw.
        if (joints.Count > 1) {
            for (int i = 0; i < joints.Count; i++) {
                if (i < joints.Count - 1) {
                    var d1 = (joints[i] - joints[i + 1]).Length();
                    if (d1 > maxLenght)
                        maxLenght = d1;
                }
                else {
                    var d2 = (joints[i] - joints[0]).Length();
                    if (d2 > maxLenght)
                        maxLenght = d2;
                }
            }
        }
        else {
            maxLenght = settings.DiameterTop / 2f * 3f;
        }

        var joint2 = new Vector3(joints.Average(v => v.X), joints.Average(v => v.Y), joints.Average(v => v.Z) + maxLenght);
        return new Tuple<Vector3, Vector3, List<Vector3>>(joint1, joint2, joints);
    }

    public override void OnSettingsChanged(FAttachedObjectSettings newSettings) {
        var settings = (FSupportInternalSettings)newSettings;
        // The settings are stored before ApplyOffsets, which takes DiameterBottom in two
        // positions.
        SetSettings(settings);
        ApplyOffsets(settings.DiameterTop, settings.TipBeamDiameter, -1, -1, -1, settings.DiameterBottom, settings.DiameterMiddle, -1, settings.DiameterBottom, settings.TipFootBeamDiameter);
    }
}
