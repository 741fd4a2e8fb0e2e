/*
 * Builds and draws a translucent disc marking a plane: a fan of 16 triangles around a center
 * point, perpendicular to a normal. The full constructor sets style, empty mesh data, gumball
 * flags, scale, opacity and highlight before building the outline. Render draws that outline under
 * blending, and Suspend releases it along with the base mesh.
 */
using System;
using System.Collections.Generic;
using SkiaSharp;

[CriticalFeature(FCore.io.FTypes.FGeometryPlane)]
sealed class PlaneGeometryShape : Mesh, IModelProvider {
    public Vector3 StartPoint;
	public Vector3 PlaneNormal;
	public Vector3 EndPoint;
	public List<Vector3> Points;
	public float Scale;
	public RenderContext Style;
	private MeshBuilder outline = new MeshBuilder(16, 0f, ResourceStrings.GetString(1582530468));
	public PlaneGeometryShape ()  : base(AppSettings.ReserveNextId(1), SKColors.Orange) {

	}
	public PlaneGeometryShape (RenderContext stl, Vector3 c, Vector3 n, float r)  : base(AppSettings.ReserveNextId(1), SKColors.Orange) {
        Style = stl;
		SetVertices(new Vector3[0]);
		SetTriangles(new Triangle2[0]);
		GumballStyle = new GumballFlags(true, true, false, false);
		Scale = r;
		SetOpacity(0.65F);
		SetHighlighted(true);
		BuildOutline(n, c);
	}
	public short PropertyCount
	{
		get { return 0; }
	}
	public void LoadModel(IValueSetter h) {
		// Base data is skipped during a symmetry check, but the depth marker is written and read
		// regardless, so the two methods stay in step.
		if (!SerializationHelper.IsSymmetryCheck)
        	base.LoadModel(h);
		SerializationHelper.WriteDepthMarker(h, PropertyCount);
	}
	public void ReadModel(IValueReader h) {
		if (!SerializationHelper.IsSymmetryCheck)
        	base.ReadModel(h);
		SerializationHelper.ReadDepthMarker(h);
	}
    public void BuildOutline(Vector3 center, Vector3 normal) {
		ResetTransforms();
		// Adding a fixed offset gives a vector that is usually not parallel to the normal, so the
		// cross product yields a nonzero direction in the plane.
		Vector3 vecDef = normal + new Vector3(1.234234F, 2.3453434F, 3.3454354F);
		PlaneGeometryShape self = this;
		Vector3 aVec2 = Vector3.Cross(vecDef, normal);
		self.EndPoint = aVec2.Normalized();
		var segments = 16;
		// Each step rotates by 2π/16, which is 22.5 degrees, so 16 steps close the circle.
		Matrix4 m = Matrix4.CreateFromAxisAngle(normal, ((float)(2d * Math.PI / (double)segments)));
		Points = new List<Vector3>();
		outline.Reset();
		Vector3 yVec = this.EndPoint;
		Vector3 nVec = Vector3.Rotate(yVec, m);
		for (int i = 0; i < segments; ++i)
		{
			// Each triangle joins the center to two neighbouring rim points at radius Scale, so
			// Scale must be set before this call.
			outline.AddTriangle(center, center + yVec * Scale, center + nVec * Scale);
			yVec = Vector3.Rotate(yVec, m);
			nVec = Vector3.Rotate(nVec, m);
		}
		StartPoint = center;
		PlaneNormal = normal;
	}

	public override bool ContainsIndex(uint index) {
		if ( index < GetBaseIndexValue())
			return false;

		// This is true only when index equals GetBaseIndexValue(), so the shape owns a single index.
		return index < GetBaseIndexValue() + 1u;
	}

	public override void Begin() {
		return;
	}

	public override void Render(SliceHeader? header = null, GlTexture texture = null) {
		// Blending is on only for this draw, so the outline colour's alpha of 150/255 shows as
		// translucent.
		AppHost.GetGlDrawSink().EnableCapability(BufferBinding.Blend);
		Matrix4 center = GetCombinedTransform();

		outline.Draw(center, BitmapHelpers.ToNormalizedColor(new SKColor(125, 125, 0, 150)));
		AppHost.GetGlDrawSink().DisableCapability(BufferBinding.Blend);
	}

	public override void Suspend() {
		base.Suspend();
		outline.Suspend();
	}
}
