/*
 * Represents a support volume as a child item whose geometry is one triangle mesh built from a 2D
 * outline and a thickness measured above the model's base. The constructor derives the thickness
 * from a target height, builds the mesh, then styles it; the thickness is the one value this class
 * adds to saved data, written after the base data and a depth marker and read back in that order.
 * Translation moves every child mesh, and a transform is passed on only when it has a Z component.
 */
using System.Collections.Generic;
using FCore.io;

[CriticalFeature(FTypes.FSupportVolumeSupport)]
class SupportVolumeFeature : ChildItem, IModelProvider
{

    /// <summary>
    /// The volume's total height above the base and the value LoadModel and ReadModel store.
    /// </summary>
    private float _layerThickness = 0.025f;

    /// <summary>
    /// Leaves the default thickness and builds no mesh.
    /// </summary>
    public SupportVolumeFeature()
    {
    }

    /// <summary>
    /// A support volume under the outline (world X/Y) of the model, reaching from the model's base
    /// height up to <paramref name="height"/>; a height at or below the base keeps the default
    /// thickness.
    /// </summary>
    public SupportVolumeFeature(RenderContext model, List<Vector2> outline, float height, FAttachedObjectSettings settings)
        : base(model, settings, ResourceStrings.GetString(1582539086))
    {
        // With a base at 2 and a height of 5 the thickness becomes 3; a height of 1.5 gives -0.5
        // and the 0.025 default stays.
        float thickness = height - model.GetBaseHeight();
        if (thickness > 0f)
        {
            SetLayerThickness(thickness);
        }
        BuildSupportLayers(outline);
        // Must follow BuildSupportLayers, because ResetStyles styles only meshes already among the
        // children.
        ResetStyles();
    }

    /// <summary>
    /// Must match the number of values written after the depth marker, which is one.
    /// </summary>
    public short PropertyCount
    {
        get { return 1; }
    }

    public void LoadModel(IValueSetter writer)
    {
        // During a symmetry check only this class's own data is written, without the base data.
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.LoadModel(writer);
        }

        SerializationHelper.WriteDepthMarker(writer, PropertyCount);
        writer.Assign(GetLayerThickness());
    }

    /// <summary>
    /// Reads in the order LoadModel writes: optional base data, depth marker, then the thickness
    /// float. Only the thickness is restored here; the mesh comes from BuildSupportLayers.
    /// </summary>
    public void ReadModel(IValueReader reader)
    {
        if (!SerializationHelper.IsSymmetryCheck)
        {
            base.ReadModel(reader);
        }

        SerializationHelper.ReadDepthMarker(reader);
        SetLayerThickness(reader.ReadSingle());
    }

    private float GetLayerThickness()
    {
        return _layerThickness;
    }

    private void SetLayerThickness(float layerThickness)
    {
        _layerThickness = layerThickness;
    }

    public override void ResetStyles()
    {
        foreach (Mesh mesh in GetChildren())
        {
            // Clearing every flag first means Visible, Active and SnapAngle are the only ones left
            // on.
            mesh.GumballStyle.SetAll(false);
            mesh.GumballStyle.Visible = true;
            mesh.GumballStyle.Active = true;
            mesh.GumballStyle.SnapAngle = true;
        }
    }

    /// <summary>
    /// Replaces the children with one FaceMesh. With thickness T above base b, the side narrows
    /// from the full outline at b to 95% of it at b+0.1T and 90% at b+0.25T, runs straight up to
    /// b+0.75T, then widens through 95% at b+0.9T back to the full outline at b+T, where the caps
    /// close it. For b=0 and T=1 the ring heights are 0, 0.1, 0.25, 0.75, 0.9 and 1.
    /// </summary>
    public void BuildSupportLayers(List<Vector2> contour)
    {
        ClearChildren();

        float basePosition = GetModel().GetBaseHeight();
        // Used as scale factors about the outline's centroid, not as heights.
        const float BaseThickness = 0.95f;
        const float BaseTopThickness = 0.9f;

        List<List<Vector2>> contours = new List<List<Vector2>>() { contour };

        // Both caps use the full outline, so they meet the outermost rings at the bottom and top.
        List<Triangle> bottomCap = HatchBuilder.BuildCapTriangles(contours, basePosition, true);
        List<Triangle> topCap = HatchBuilder.BuildCapTriangles(contours, basePosition + GetLayerThickness(), false);

        List<Vector2> bottomcontours = GeometryUtil.ScaleAboutCentroid(contour, BaseThickness);
        List<Vector2> bottomcontourstop = GeometryUtil.ScaleAboutCentroid(contour, BaseTopThickness);

        List<Triangle> topWall = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(bottomcontours, basePosition + 0.9f * GetLayerThickness()), ContourBuilder.FlattenToPlaneZ(contour, basePosition + GetLayerThickness()), false);
        List<Triangle> upperStep = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(bottomcontourstop, basePosition + 0.75f * GetLayerThickness()), ContourBuilder.FlattenToPlaneZ(bottomcontours, basePosition + 0.9f * GetLayerThickness()), false);
        List<Triangle> middleWall = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(bottomcontourstop, basePosition + 0.25f * GetLayerThickness()), ContourBuilder.FlattenToPlaneZ(bottomcontourstop, basePosition + 0.75f * GetLayerThickness()), false);
        List<Triangle> lowerStep = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(bottomcontours, basePosition + 0.1f * GetLayerThickness()), ContourBuilder.FlattenToPlaneZ(bottomcontourstop, basePosition + 0.25f * GetLayerThickness()), false);
        List<Triangle> bottomWall = ContourBuilder.StitchRings(ContourBuilder.FlattenToPlaneZ(contour, basePosition), ContourBuilder.FlattenToPlaneZ(bottomcontours, basePosition + 0.1f * GetLayerThickness()), false);

        List<Triangle> triangles = new List<Triangle>();

        triangles.AddRange(bottomCap);
        triangles.AddRange(topCap);
        triangles.AddRange(topWall);
        triangles.AddRange(upperStep);
        triangles.AddRange(middleWall);
        triangles.AddRange(lowerStep);
        triangles.AddRange(bottomWall);
        // All seven triangle groups go into a single mesh colored with the application's node line
        // color.
        FaceMesh faceMesh = new FaceMesh(AppSettings.GetAppSettings().NodeLineColor, triangles);

        GetChildren().Add(faceMesh);
    }

    /// <summary>
    /// Moves each child mesh by the offset; the stored thickness is unchanged.
    /// </summary>
    public override void Translate(float x, float y, float z)
    {
        foreach (Mesh mesh in GetChildren())
        {
            mesh.Translate(x, y, z);
        }
    }

    /// <summary>
    /// Does nothing when z is 0, even if x or y is nonzero; otherwise every child mesh receives all
    /// three values and the origin.
    /// </summary>
    public override void ApplyTransform(float x, float y, float z, Vector3 origin)
    {
        if (z != 0)
        {
            foreach (Mesh mesh in GetChildren())
            {
                mesh.ApplyTransform(x, y, z, origin, false);
            }
        }
    }
}
