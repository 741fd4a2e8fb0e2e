using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Represents a surface on a model where supports are excluded or allowed,
/// defined as a set of triangle indices of the parent model.
/// </summary>
[FileType(FCore.io.FTypes.FSupportNoSupportSurface)]
public sealed class SupportSurface : ModelItem, ISerializableSettings
{
    /// <summary>
    /// The list is stored by reference, so changes made to it later by the caller also change this
    /// surface.
    /// </summary>
    private List<int> elementIds;            // Selected triangle indices
    private bool isFlipped;
    private CylinderMeshRenderer mesh = new CylinderMeshRenderer(0.01f, EncodedStringTable.LookupString(-2032621135));
    private HashSet<int> elementIdSet;       // HashSet for fast lookup

    public SupportSurface() : base(string.Empty, SkiaSharp.SKColors.LightGoldenrodYellow, null) { }

    public SupportSurface(bool isFlipped, string guid, List<int> selectedFaces, ObjectGroup parent)
        : base(guid, SkiaSharp.SKColors.LightGoldenrodYellow, parent)
    {
        SetElementIds(selectedFaces);
        SetIsFlipped(isFlipped);
    }

    public List<int> GetElementIds() { return elementIds; }

    public void SetElementIds(List<int> selectedTriangles) { elementIds = selectedTriangles; elementIdSet = null; }

    public bool GetIsFlipped() { return isFlipped; }

    public void SetIsFlipped(bool value) { isFlipped = value; }

    /// <summary>
    /// HashSet for O(1) triangle index lookup. Lazily initialized from the list.
    /// </summary>
    public HashSet<int> ElementIdSet
    {
        get { return elementIdSet; }
        set { elementIdSet = value; }
    }

    /// <summary>
    /// PropertyCount: Triangle indices + flag = 2.
    /// </summary>
    public short PropertyCount
    {
        // Written as the depth ahead of the values. It must equal the number of values WriteState
        // writes after the base state.
        get { return 2; }
    }

    /// <summary>
    /// Serialize the surface data.
    /// </summary>
    public new void Serialize(SettingsWriter asw)
    {
        // Base state is written only when SerializationHelper.CheckingSymmetry is false. ReadState applies the
        // same test, so both sides read and write the same fields.
        if (!SerializationHelper.CheckingSymmetry) base.Serialize(asw);
        SerializationHelper.ApplyDepth(asw, PropertyCount);
        // The write order must match ReadState: triangle indices first, then the flag.
        asw.Write(GetElementIds());
        asw.Write(GetIsFlipped());
    }

    /// <summary>
    /// Deserialize the surface data.
    /// </summary>
    public new void Deserialize(IValueReader fr)
    {
        if (!SerializationHelper.CheckingSymmetry) base.Deserialize(fr);
        SerializationHelper.LoadDepth(fr);
        SetElementIds(fr.ReadInts());
        // When the loaded depth is 0, no flag follows the indices, and isFlipped keeps its current
        // value.
        if (SerializationHelper.Depth == 0) return;
        SetIsFlipped(fr.ReadFlag());
    }

    /// <summary>
    /// Clone the surface with a remapped parent model reference.
    /// </summary>
    public override ModelItem CloneWithModel(ObjectGroup newParent)
    {
        // MemberwiseClone shares references with the original. The list and the renderer are
        // replaced below so that edits or drawing on the clone do not touch the original.
        SupportSurface cloned = (SupportSurface)MemberwiseClone();
        cloned.SetElementIds(new List<int>(GetElementIds()));
        cloned.Model = newParent;
        // Re-initialize mesh resources lazily on next render
        cloned.mesh = new CylinderMeshRenderer(0.01f, EncodedStringTable.LookupString(-2032621085));
        return cloned;
    }

    /// <summary>
    /// Fast O(1) check if a triangle index is in the surface.
    /// </summary>
    public bool ContainsElement(int triangleIndex)
    {
        // A null or empty list returns false before any set is built.
        if (GetElementIds() == null || GetElementIds().Count == 0)
            return false;

        // Lazy initialization of HashSet
        if (ElementIdSet == null)
            ElementIdSet = new HashSet<int>(GetElementIds());

        return ElementIdSet.Contains(triangleIndex);
    }

    /// <summary>
    /// Check if there are any selected triangles.
    /// </summary>
    public bool HasElements()
    {
        if (GetElementIds() == null)
            return false;

        return GetElementIds().Count > 0;
    }

    /// <summary>
    /// Check if a triangle can be selected: when the flag is set and the surface has triangles,
    /// only its own triangles; otherwise only triangles outside the surface.
    /// </summary>
    public bool CanSelectElement(int triangleIndex)
    {
        // With the flag set but no triangles, this falls through to the exclusion rule.
        // ContainsElement is then false, so every triangle is selectable.
        if (GetIsFlipped() && GetElementIds().Count > 0)
            return ContainsElement(triangleIndex);

        return !ContainsElement(triangleIndex);
    }

    public override void DrawGeometry(MeshModel model, List<Node> supportFaces, float maxLengthRatio, bool onlyMaxLength, float minAreaRatio, bool onlyArea, float minAreaValue,
        Vector33[] triangleNormals, Vector33[] triangleVertices, float[] excludedAreas = null, bool[] excludedFaces = null)
    {
    }

    public override bool ContainsFlag(uint colorIndex)
    {
        return mesh.HasPick(colorIndex);
    }

    /// <summary>
    /// Render the surface.
    /// </summary>
    public override void RenderSurface(MeshModel model)
    {
        if (!GetVisible()) return;

        // Geometry is uploaded only while the renderer has no main handle. After that, the
        // triangles stored at upload time are the ones drawn.
        if (!mesh.HasMainHandle())
        {
            // Build vertex and normal arrays from selected triangle indices
            Vector33[] vertices = new Vector33[GetElementIds().Count * 3];
            Vector33[] normals = new Vector33[GetElementIds().Count];
            for (int i = 0; i < GetElementIds().Count; i++)
            {
                int triIdx = GetElementIds()[i];
                normals[i] = model.GetTriangles()[triIdx].FaceNormal;
                for (int v = 0; v < 3; v++)
                {
                    vertices[i * 3 + v] = model.GetVertices()[model.GetTriangles()[triIdx].Vertices[v]];
                }
            }

            mesh.SetGeometry(vertices, normals);
        }

        // Blending is enabled only around this draw, and the colour uses 0.5 alpha, so the model
        // stays visible through the surface.
        if (!SceneState.isBusyFlag)
        {
            AppStartup.GetThemeManager().EnableCapability(EnableCap.Blend);
            ServiceRegistry.GetMaterials().ApplyParameters(model.GetRenderTransform(false), DrawingHelpers.ToNormalizedRgba(GetSurfaceColor(), 0.5f), true, false);
            mesh.Draw();
            ServiceRegistry.GetMaterials().ResetState();
            AppStartup.GetThemeManager().DisableCapability(EnableCap.Blend);
        }
    }

    /// <summary>
    /// Get the appropriate surface color for this surface.
    /// </summary>
    private SkiaSharp.SKColor GetSurfaceColor()
    {
        // Precedence is locked over flipped over the default colour. When the pick index hits this
        // surface, the chosen colour has each channel shifted by 30.
        SkiaSharp.SKColor skColor = SceneState.GetSettings().NoSupportSurfaceColor;

        if (GetIsFlipped())
        {
            skColor = SceneState.GetSettings().SupportSurfaceColor;
        }

        if (IsLocked())
        {
            skColor = SceneState.GetSettings().SelectionColor;
        }

        if (ContainsFlag(AppStartup.GetMainWindow().SceneView.HoveredId))
        {
            skColor = DrawingHelpers.OffsetChannels(skColor, 30);
        }

        return skColor;
    }

    public override void Dispose()
    {
        // The mesh is handed to RenderQueue rather than released here.
        RenderQueue.Enqueue(mesh);
    }
}
