/// <summary>
/// Support volume attached to an object group, holding one height value and a generated mesh.
/// Serialize writes the base properties unless skipped, then a depth marker for one property, then
/// the height; Deserialize reads them back in the same order. BuildMesh turns a 2D outline into a
/// closed solid from the owner's level up by the height, narrowing to a waist in the middle.
/// Scaling is passed to each child mesh, and rotation is applied only when the angle is not zero.
/// </summary>
[FileType(FCore.io.FTypes.FSupportVolumeSupport)]
internal sealed class SupportVolumeObject : AttachedObjectGroup, ISerializableSettings {
    private float height;
    /// <summary>
    /// One own property, the height, matching the single float written after the depth marker.
    /// </summary>
    public short PropertyCount {
        get {
            return 1;
        }
    }
    public void Serialize(SettingsWriter writer) {
        if (!SerializationHelper.SkipBaseProperties) {
            base.Serialize(writer);
        }
        SerializationHelper.ApplyDepth(writer, PropertyCount);
        writer.WriteFloat(GetHeight());
    }
    /// <summary>
    /// Read order must mirror Serialize or the height is taken from the wrong bytes.
    /// </summary>
    public void Deserialize(IValueReader reader) {
        if (!SerializationHelper.SkipBaseProperties) {
            base.Deserialize(reader);
        }
        SerializationHelper.LoadDepth(reader);
        SetHeight(reader.ReadFloat());
    }
    private float GetHeight() {
        return height;
    }
    private void SetHeight(float value) {
        height = value;
    }
    /// <summary>
    /// Each child first has every display option turned off, then only these three turned on.
    /// </summary>
    public override void UpdateDisplayOptions() {
        foreach (MeshModel model in GetChildren()) {
            model.DisplayOptions.SetAll(false);
            model.DisplayOptions.PrimaryAll = true;
            model.DisplayOptions.PrimaryFirst = true;
            model.DisplayOptions.SecondarySecond = true;
        }
    }
    public void BuildMesh(System.Collections.Generic.List<Vector2D> outline) {
        // Clearing first makes a repeated call replace the mesh instead of adding a second one.
        ClearChildren();
        // The base level comes from the owner's GetAngle result, used as it stands.
        float baseZ = GetOwner().GetAngle();
        System.Collections.Generic.List<System.Collections.Generic.List<Vector2D>> outlines = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2D>>(){outline};
        // Bottom and top caps fill the full outline at baseZ and at baseZ plus height.
        System.Collections.Generic.List<Triangle6> bottom = MeshBuilder2.BuildTriangles(outlines, baseZ, true, 5000f);
        System.Collections.Generic.List<Triangle6> top = MeshBuilder2.BuildTriangles(outlines, baseZ + GetHeight(), false, 5000f);
        // With height 10, the side rings run: outline at 0, 0.95 ring at 1, 0.9 ring at 2.5 and
        // 7.5, 0.95 ring at 9, outline at 10, so the wall pinches in between a quarter and three
        // quarters of the height.
        System.Collections.Generic.List<Vector2D> outer = GeometryHelpers2.ScalePolygon(outline, 0.95f);
        System.Collections.Generic.List<Vector2D> inner = GeometryHelpers2.ScalePolygon(outline, 0.9f);
        System.Collections.Generic.List<Triangle6> topBevel = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(outer, baseZ + 0.9f * GetHeight()), TriangleFactory.LiftToZ(outline, baseZ + GetHeight()), false);
        System.Collections.Generic.List<Triangle6> upperTaper = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(inner, baseZ + 0.75f * GetHeight()), TriangleFactory.LiftToZ(outer, baseZ + 0.9f * GetHeight()), false);
        System.Collections.Generic.List<Triangle6> middle = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(inner, baseZ + 0.25f * GetHeight()), TriangleFactory.LiftToZ(inner, baseZ + 0.75f * GetHeight()), false);
        System.Collections.Generic.List<Triangle6> lowerTaper = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(outer, baseZ + 0.1f * GetHeight()), TriangleFactory.LiftToZ(inner, baseZ + 0.25f * GetHeight()), false);
        System.Collections.Generic.List<Triangle6> bottomBevel = TriangleFactory.StitchRings(TriangleFactory.LiftToZ(outline, baseZ), TriangleFactory.LiftToZ(outer, baseZ + 0.1f * GetHeight()), false);
        System.Collections.Generic.List<Triangle6> triangles = new System.Collections.Generic.List<Triangle6>();
        triangles.AddRange(bottom);
        triangles.AddRange(top);
        triangles.AddRange(topBevel);
        triangles.AddRange(upperTaper);
        triangles.AddRange(middle);
        triangles.AddRange(lowerTaper);
        triangles.AddRange(bottomBevel);
        // All seven pieces go into one mesh colored with the settings' NodeLineColor.
        MeshModel mesh = new MeshModel(SceneState.GetSettings().NodeLineColor, triangles);
        GetChildren().Add(mesh);
    }
    /// <summary>
    /// Only child meshes are scaled; the stored height stays the same for a later BuildMesh.
    /// </summary>
    public override void ApplyScale(float x, float y, float z) {
        foreach (MeshModel model in GetChildren()) {
            model.ApplyScale(x, y, z);
        }
    }
    public override void ScaleBy(float x, float y, float angle, Vector33 center) {
        // A zero angle returns without touching the children, even when x or y is not zero.
        if (angle != 0f) {
            foreach (MeshModel model in GetChildren()) {
                model.ApplyTransform(x, y, angle, center, false);
            }
        } else {
            return;
        }
    }
}
