/*
 * Models one support attaching a model at a single point: a tip node at the contact point, a joint
 * node at the end of the top beam and a base node below the joint, joined by a tip link and a beam
 * link. BuildSupport lays these out from the object's settings, using GetBeamDirection for the top
 * beam, which CreateSupportPoints shares for previews. OnSettingsChanged swaps in new settings and
 * passes their sizes to ApplyOffsets. Cloning gives the copy its own Clone() of the settings, and
 * loading or reading runs the base step unless the serialization helper disables base data.
 */
using System;
using System.Collections.Generic;
using FCore.objects;

[CriticalFeatureAttribute(FCore.io.FTypes.FSupportSingle)]
sealed class SupportSingleObject : Bendable, IModelProvider
{
    public SupportSingleObject()
    {
    }

    /// <summary>
    /// A single support for the model touching it at <paramref name="supportPoint"/> (surface
    /// normal <paramref name="normal"/>); it keeps its own copy of the settings.
    /// </summary>
    public SupportSingleObject(RenderContext model, Vector3 supportPoint, Vector3 normal, bool showAll, FSupportSingleSettings settings)
        : base(model, settings.Clone(), ResourceStrings2.SingleSupport(), showAll)
    {
        // The geometry is built as soon as the object is constructed, from the cloned settings
        // held by the base.
        BuildSupport(supportPoint, normal);
    }

    /// <summary>
    /// Zero means LoadModel asks ReadProperties for no properties of this type beyond the base
    /// data.
    /// </summary>
    public short PropertyCount
    {
        get
        {
            return 0;
        }
    }

    public void LoadModel(IValueSetter setter)
    {
        if (!SerializationHelper.BaseDataDisabled)
            base.LoadModel(setter);
        SerializationHelper.ReadProperties(setter, PropertyCount);
    }

    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.BaseDataDisabled)
            base.ReadModel(reader);
        SerializationHelper.ReadProperties(reader);
    }

    public SupportSingleObject CloneSupport()
    {
        return (SupportSingleObject)CloneCore();
    }

    protected override EditableObject CloneCore()
    {
        SupportSingleObject copy = (SupportSingleObject)base.CloneCore();
        copy.SetSettings(GetSettings().Clone());
        return copy;
    }

    public void BuildSupport(Vector3 supportPoint, Vector3 normal)
    {
        ResetCollections();
        FSupportSingleSettings settings = (FSupportSingleSettings)GetSettings();

        Vector3 direction = GetBeamDirection(normal, settings);
        Vector3 beamEndPoint = supportPoint + direction * settings.TopBeamLength;
        // The base node stands under the joint's X and Y at half the foot height above the model's
        // base offset; the joint's Z adjustment below does not move it.
        Vector3 baseCylinderEndPoint = new(beamEndPoint.X, beamEndPoint.Y, settings.FootHeight / 2f + GetModel().GetBaseOffset());
        // A joint too close to the foot is lifted: with FootHeight 1 and DiameterMiddle 1 the
        // limit is 1.5 and the joint is set to 1.6.
        if (beamEndPoint.Z < settings.FootHeight + 0.5f * settings.DiameterMiddle)
            beamEndPoint.Z = settings.FootHeight + 0.6f * settings.DiameterMiddle;

        // The tip is pushed TipContactDepth into the model, against the surface normal.
        supportPoint -= settings.TipContactDepth * normal;

        BeamNode head = new(GetModel(), SegmentKind.Tip, supportPoint, settings.DiameterTop, 0f, AnchorKind.None, 1f);
        BeamNode midCylinder = new(GetModel(), SegmentKind.Joint, beamEndPoint, settings.DiameterMiddle, 0f, AnchorKind.None, 1f);
        BeamNode footCylinder = new(GetModel(), SegmentKind.Base, baseCylinderEndPoint, settings.DiameterFootTop, settings.DiameterFootBottom, AnchorKind.None, settings.DiameterBottom);

        // The tip link runs from the contact node to the joint and the beam link from the joint to
        // the base, both styled by the settings' support type.
        Connection tipBeam = new(LinkKind.Tip, head, midCylinder, settings.TipBeamDiameter, Bendable.GetConnectionStyle(settings.Type));
        Connection footBeam = new(LinkKind.Beam, midCylinder, footCylinder, settings.DiameterBottom, Bendable.GetConnectionStyle(settings.Type));

        AddSegment(tipBeam);
        AddSegment(footBeam);
    }

    /// <summary>
    /// Custom angle mode returns straight down for an angle of 0; otherwise the angle is measured
    /// from vertical, since Z = -horizontal length / tan(angle). For example, horizontal length 1
    /// and 30° give Z ≈ -1.73.
    /// </summary>
    static Vector3 GetBeamDirection(Vector3 normal, FSupportSingleSettings settings)
    {
        Vector2 horizontal = default;
        if (settings.UseCustomAngle)
        {
            if (settings.CustomAngle == 0f)
                return -Vector3.UnitZ;
            // A near-vertical normal gets an X of 0.5 so that there is a horizontal part to tilt
            // along.
            if (Math.Abs(normal.X) < 0.01f && Math.Abs(normal.Y) < 0.01f)
                normal.X = 0.5f;
            horizontal = normal.ToVector2();
            normal.Z = -horizontal.Length() / (float)Math.Tan(settings.CustomAngle * 0.017453292519943295);
            return normal.Normalized();
        }

        horizontal = normal.ToVector2();
        double horizontalLength = horizontal.Length();
        // The normal's elevation in degrees is atan(Z / horizontal length). Anything above -60°
        // gets Z forced to -0.88: normal (1, 0, 0) has elevation 0, becomes (1, 0, -0.88), and
        // after normalising points about 41° below horizontal. Steeper downward normals are kept.
        if (Math.Atan(normal.Z / horizontalLength) * 57.29577951308232 > -60d)
            normal.Z = -0.88f;
        return normal.Normalized();
    }

    /// <summary>
    /// Preview points built from the settings a placement takes: the open tool editor's, the global
    /// settings when it holds none. Unlike BuildSupport, the joint is not raised and the tip is not sunk.
    /// </summary>
    public static List<Vector3> CreateSupportPoints(RenderContext supportStl, Vector3 supportPoint, Vector3 normal)
    {
        FSupportSingleSettings supSet = AppSettings.GetAttachedSettings<FSupportSingleSettings>() ?? AppSettings.GetSupportProfile().SupportSingleSetting;

        Vector3 direction = GetBeamDirection(normal, supSet);
        Vector3 beamEndPoint = supportPoint + direction * supSet.TopBeamLength;
        Vector3 baseCylinderEndPoint = new(beamEndPoint.X, beamEndPoint.Y, supSet.FootHeight / 2f + supportStl.GetBaseOffset());

        return new() { supportPoint, beamEndPoint, baseCylinderEndPoint };
    }

    /// <summary>
    /// Unlike the constructor and CloneCore, this keeps the passed settings object itself rather
    /// than a Clone of it.
    /// </summary>
    public override void OnSettingsChanged(FCore.objects.FAttachedObjectSettings settings)
    {
        FSupportSingleSettings settings1 = (FSupportSingleSettings)settings;
        SetSettings(settings1);
        ApplyOffsets(settings1.DiameterTop, settings1.TipBeamDiameter, settings1.DiameterFootBottom, settings1.DiameterFootTop, settings1.FootHeight, settings1.DiameterBottom, settings1.DiameterMiddle, -1f, -1f, -1f);
    }
}
