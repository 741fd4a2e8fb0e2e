/*
 * Builds a hollow cylinder mesh by revolving a closed cross-section profile, whose axial
 * coordinate runs from 0 to 1, into triangles. The constructor builds that unit-height mesh, then
 * applies a matrix built with the height and a translation that centres it on the given position.
 * ScaleBottom and ScaleTop widen or narrow the vertex rows near either end, and GetHeight measures
 * the axis after transformation. Serialization adds no fields of its own and passes to the base
 * unless the helper is shallow.
 */
using System;
using System.Collections.Generic;
using FCore.io;
using SkiaSharp;

[CriticalFeature(FTypes.FCylinderHollow)]
internal sealed class HollowCylinderShape : FaceMesh, IModelProvider
{
    /// <summary>The mesh a project file's reader makes before it reads the mesh in (GeometryBinaryReader.ReadList).</summary>
    public HollowCylinderShape()
    {
    }

    public HollowCylinderShape(SKColor color, Vector3 position, float innerDiameter, float outerDiameter, float height, bool flagA = false, bool flagB = false) :
         base(AppSettings.ReserveNextId((AppSettings.GetSettings().MeshDetail + 1) * 8 * 3 * 2 * 20), color)
    {
        BuildMesh(innerDiameter, outerDiameter, height);
        // The profile spans 0 to 1 along the axis, so this matrix is built with the height as its
        // third factor and applied before the translation.
        MatrixFactory scale = MatrixFactory.CreateAtPosition(1f, 1f, height, default(Vector3), default(Guid?));
        // Subtracting half the height centres the cylinder on position.Height; for example, height
        // 10 at Height 5 puts the base at 0.
        MatrixFactory translation = MatrixFactory.CreateTranslated(position.X, position.Y, position.Height - height / 2f, default(Guid?));
        ApplyMatrix(scale.GetMatrix());
        ApplyMatrix(translation.GetMatrix());
        SetBounds(new BoundingBox(new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 1f)));
    }

    public short PropertyCount
    {
        get
        {
            // The shape has no serialized values of its own, so 0 is passed to ApplyDepth.
            return 0;
        }
    }

    public void LoadModel(IValueSetter a)
    {
        // In shallow mode the base mesh data is skipped, but the depth marker is still written.
        if (!SerializationHelper.IsShallow)
        {
            base.LoadModel(a);
        }
        SerializationHelper.ApplyDepth(a, PropertyCount);
    }

    public void ReadModel(IValueReader a)
    {
        if (!SerializationHelper.IsShallow)
        {
            base.ReadModel(a);
        }
        SerializationHelper.CaptureDepth(a);
    }

    public HollowCylinderShape Copy()
    {
        return (HollowCylinderShape)CloneInternal();
    }

    protected override Mesh CloneInternal()
    {
        return (HollowCylinderShape)base.CloneInternal();
    }

    public void BuildMesh(float innerDiameter, float outerDiameter, float height)
    {
        // The segment count grows in steps of 48 with the detail level; for example, MeshDetail 1
        // gives 96.
        int segments = (AppSettings.GetSettings().MeshDetail + 1) * 8 * 3 * 2;
        List<Vector3> profile = new List<Vector3>();
        // A tenth of the wall thickness sets the chamfer width; for example, diameters 8 and 10
        // give 0.2, so the bottom runs from radius 4.2 to 4.9.
        float wall = (outerDiameter - innerDiameter) / 10f;
        // This is the axial chamfer size, so the straight inner and outer walls run from 0.1 to
        // 0.9.
        float edge = 0.1f;
        profile.Add(new Vector3(innerDiameter / 2f + wall, 0f, 0f));
        profile.Add(new Vector3(outerDiameter / 2f - wall / 2f, 0f, 0f));
        profile.Add(new Vector3(outerDiameter / 2f, 0f, edge));
        profile.Add(new Vector3(outerDiameter / 2f, 0f, 1f - edge));
        profile.Add(new Vector3(outerDiameter / 2f - wall / 2f, 0f, 1f));
        profile.Add(new Vector3(innerDiameter / 2f + wall / 2f, 0f, 1f));
        profile.Add(new Vector3(innerDiameter / 2f, 0f, 1f - edge));
        profile.Add(new Vector3(innerDiameter / 2f, 0f, edge));
        // Repeating the first point closes the contour so the revolved surface has no gap.
        profile.Add(new Vector3(innerDiameter / 2f + wall, 0f, 0f));
        List<Triangle> triangles = ContourBuilder.BuildRadialSegments(segments, Vector3.Zero2, Vector3.UnitZ, profile, null);
        Build(triangles);
    }

    public void ScaleBottom(float a)
    {
        for (int i = 0; i < GetVertices().Length; i++)
        {
            // In BuildMesh's layout, the rows at axial 0 and 0.1 fall below 0.25, and the rows at
            // 0.9 and 1 lie above 0.75.
            if (GetVertices()[i].Height < 0.25f)
            {
                GetVertices()[i].Y *= a;
                GetVertices()[i].X *= a;
            }
        }
        // Finish runs once, after every selected vertex has moved.
        Finish();
    }

    public void ScaleTop(float a)
    {
        for (int i = 0; i < GetVertices().Length; i++)
        {
            if (GetVertices()[i].Height > 0.75f)
            {
                GetVertices()[i].Y *= a;
                GetVertices()[i].X *= a;
            }
        }
        Finish();
    }

    public float GetHeight()
    {
        // Returns the length that the transform gives to the unit axis segment, which is the
        // height once the constructor's matrices are applied.
        Vector3 bottom = TransformPoint(Vector3.Zero2);
        return (TransformPoint(Vector3.UnitZ) - bottom).Length();
    }
}
