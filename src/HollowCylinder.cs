/*
 * Builds a tube mesh by sweeping a closed cross-section around the Z axis, then places it in the
 * scene. The constructor builds the mesh in a local space one unit tall. It then stretches the
 * mesh along Z to the requested height and shifts it so the given center lies at mid-height.
 * ScaleBottom and ScaleTop edit those local vertices in place and rely on the unit height for
 * their thresholds. GetHeight reads the height back from the transform.
 */
using System.Collections.Generic;
using SkiaSharp;

[FileType(FCore.io.FTypes.FCylinderHollow)]
internal sealed class HollowCylinder : MeshModel, ISerializableSettings
{	
	public HollowCylinder(SKColor color, Vector33 center, float innerDiameter, float outerDiameter, float height, bool topOpened = false, bool bottomOpened = false) : base(color)
	{
		float fInnerDiameter = innerDiameter;
		float fOuterDiameter = outerDiameter;
		float fHeight = height;
		BuildGeometry(fInnerDiameter, fOuterDiameter, fHeight);

		Matrix42 scaling = Matrix42.CreateScale(1f, 1f, height);
		// Half the height is subtracted because the local mesh runs from Z 0 to 1 rather than
		// being centered on its origin.
		Matrix42 translation = Matrix42.CreateTranslation(center.X, center.Y, center.Z - height / 2f);

		MultiplyTransform(scaling);
		MultiplyTransform(translation);
		SetBounds(new BoundingBox2(new Vector33(-0.5f, -0.5f, 0f), new Vector33(0.5f, 0.5f, 1f)));
	}

    public short PropertyCount
    {
        get => 0;
    }

    public void Serialize(SettingsWriter a)
    {
		// Deserialize checks the same flag and reads in the same order, so the two must change
		// together.
		if (!SerializationHelper.ShowAbbrievationOnly)
        	base.Serialize(a);
        SerializationHelper.ApplyDepth(a, PropertyCount);
    }

    public void Deserialize(IValueReader a)
    {
        if (!SerializationHelper.ShowAbbrievationOnly)
            base.Deserialize(a);
        SerializationHelper.LoadDepth(a);
    }

    public HollowCylinder CloneShape()
    {
        return (HollowCylinder)CloneCore();
    }

    protected override MeshModel CloneCore()
    {
        return (HollowCylinder)base.CloneCore();
    }

    public void BuildGeometry(float innerDiameter, float outerDiameter, float height)
    {
		// The sweep resolution grows with the MeshDetail setting: a detail of 2 gives 3 * 8 * 3 *
		// 2 = 144.
		int iTriangleCount = (SceneState.GetSettings().MeshDetail + 1) * 8 * 3 * 2;

		List<Vector33> plctmPoints = new List<Vector33>();
		// The profile is a closed loop in the XZ plane with Z from 0 to 1. For diameters 8 and 10,
		// fInc is 0.2 and the points are (4.2,0), (4.9,0), (5,0.1), (5,0.9), (4.9,1), (4.1,1),
		// (4,0.9), (4,0.1) and back to (4.2,0).
		float fInc = (outerDiameter - innerDiameter) / 10f;
		float fDist = 0.1f;

		plctmPoints.Add(new Vector33(innerDiameter / 2f + fInc, 0f, 0f));

		plctmPoints.Add(new Vector33(outerDiameter / 2f - fInc / 2f, 0f, 0f));

		plctmPoints.Add(new Vector33(outerDiameter / 2f, 0f, fDist));
		plctmPoints.Add(new Vector33(outerDiameter / 2f, 0f, 1f - fDist));

		plctmPoints.Add(new Vector33(outerDiameter / 2f - fInc / 2f, 0f, 1f));
		plctmPoints.Add(new Vector33(innerDiameter / 2f + fInc / 2f, 0f, 1f));

		plctmPoints.Add(new Vector33(innerDiameter / 2f, 0f, 1f - fDist));
		plctmPoints.Add(new Vector33(innerDiameter / 2f, 0f, fDist));

		plctmPoints.Add(new Vector33(innerDiameter / 2f + fInc, 0f, 0f));

		List<Triangle6> vfTriangles = TriangleFactory.SweepAroundAxis(iTriangleCount, Vector33.Zero, Vector33.UnitZ, plctmPoints, null);
		SetMesh(vfTriangles);
    }

    public void ScaleBottom(float factor)
    {
        for (int i = 0; i < GetVertices().Length; i++)
        {
            // Local Z below a quarter of the unit height selects bottom vertices; only X and Y are
            // multiplied, widening or narrowing them about the axis.
            if (GetVertices()[i].Z < 0.25f)
            {
                GetVertices()[i].Y *= factor;
                GetVertices()[i].X *= factor;
            }
        }
        Process();
    }

    public void ScaleTop(float factor)
    {
        for (int i = 0; i < GetVertices().Length; i++)
        {
            if (GetVertices()[i].Z > 0.75f)
            {
                GetVertices()[i].Y *= factor;
                GetVertices()[i].X *= factor;
            }
        }
        Process();
    }

    public float GetHeight()
    {
        // Maps the local base and top through the current transform, so the distance also reflects
        // any later scaling along the axis.
        Vector33 bottom = TransformPoint(Vector33.Zero);
        return (TransformPoint(Vector33.UnitZ) - bottom).Length();
    }
}
