using System;
using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Internal support beam between two points.
/// </summary>
[CriticalFeatureAttribute(FCore.io.FTypes.FSupportInternalProp)]
internal sealed class InternalSupport : Bendable, IModelProvider
{
	public InternalSupport()
	{
	}

	/// <summary>An internal prop of the model; it keeps its own copy of the settings. AddSupportBeam gives it its beam.</summary>
	public InternalSupport(RenderContext model, FSupportInternalPropSettings settings)
		: base(model, settings.Clone(), ResourceStrings2.nay(), true)
	{
	}

	/// <summary>
	/// Zero: this class adds no serialized properties of its own.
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
		// The base part is skipped while SerializationHelper.SkipBase is set, but the depth step
		// always runs.
		if (!SerializationHelper.SkipBase)
		{
			base.LoadModel(setter);
		}
		SerializationHelper.ApplyDepth(setter, PropertyCount);
	}

	public void ReadModel(IValueReader reader)
	{
		if (!SerializationHelper.SkipBase)
		{
			base.ReadModel(reader);
		}
		SerializationHelper.CaptureDepth(reader);
	}

	public InternalSupport Copy3()
	{
		return (InternalSupport)CloneCore();
	}

	protected override EditableObject CloneCore()
	{
		InternalSupport copy = (InternalSupport)base.CloneCore();
		// The copy gets the result of CloneSettings in place of the settings taken over by the
		// base clone.
		copy.SetSettings(GetSettings().CloneSettings());
		return copy;
	}

	/// <summary>
	/// From the start point and the end point calculates the support beam parameters and
	/// dump them to the base class.
	/// </summary>
	/// <param name="start">Start point.</param>
	/// <param name="end">End point.</param>
	public void AddSupportBeam(Vector3 start, Vector3 end)
	{
		ResetCollections();
		// Throws InvalidCastException if the settings are not FSupportInternalPropSettings.
		FSupportInternalPropSettings config = (FSupportInternalPropSettings)GetSettings();
		// dir points from end to start, so the two points must differ, because a zero vector
		// cannot be normalized.
		Vector3 dir = (start - end).Normalized();
		// Both ends are pushed outward by TipContactDepth. Example: start 0,0,10, end 0,0,0 and
		// depth 0.5 give 0,0,10.5 and 0,0,-0.5, an 11 long beam.
		start += dir * config.TipContactDepth;
		end -= dir * config.TipContactDepth;
		BeamNode startNode = new BeamNode(GetModel(), SegmentKind.Tip, start, config.DiameterTop, 0f, AnchorKind.None, 1f);
		BeamNode endNode = new BeamNode(GetModel(), SegmentKind.Tip, end, config.DiameterTop, 0f, AnchorKind.None, 1f);
		// Both nodes use DiameterTop, while the beam between them uses TipBeamDiameter.
		Connection connection = new Connection(LinkKind.Beam, startNode, endNode, config.TipBeamDiameter, Bendable.ToGeometryKind(config.Type));
		AddSegment(connection);
	}

	public static List<Vector3> CopyPoints(List<Vector3> spts)
	{
		List<Vector3> ret = spts;
		return ret;
	}

	public override void OnSettingsChanged(FAttachedObjectSettings rv)
	{
		FSupportInternalPropSettings setts = (FSupportInternalPropSettings)rv;
		SetSettings(setts);
		ApplyOffsets(setts.DiameterTop, setts.TipBeamDiameter, -1f, -1f, -1f, setts.DiameterTop, setts.DiameterTop, -1f, setts.DiameterTop, setts.TipBeamDiameter);
	}
}
