/// <summary>
/// The names callers use for ModelView's members.
/// </summary>
internal sealed partial class ModelView
{
    /// <summary>Pick id under the mouse.</summary>
    public uint HoveredId => hoveredId;

    /// <summary>Note pins placed in the view; picking one makes it the active pin.</summary>
    public System.Collections.Generic.List<NotePin> pickableItems = new System.Collections.Generic.List<NotePin>();
    public TriangleBatch quadBatch => canvasLayer;
    public TriangleBatch Batch => canvasLayer;

    /// <summary>Adds a mesh drawn as a banner; without a transform or colour it is drawn as it is, at scale 1.</summary>
    public void AddBannerMesh(MeshModel model, System.Nullable<Matrix42> transform = null, System.Nullable<SkiaSharp.SKColor> color = null, float scale = 1f) => AddBanner(model, transform, color, scale);
    public void ClearPreviewLayers(bool includeOverlay = false) => ClearLayers(includeOverlay);

    // ---- Unit meshes the static draw helpers scale into place (as made in OnViewReady) ----

    /// <summary>Unit cylinder along Z (CylinderMeshRenderer.DrawCylinder).</summary>
    public CylinderMeshRenderer Cylinder => angleMarker;

    /// <summary>Unit segment from the origin (ShapeRenderer.DrawSegment, DrawArrow).</summary>
    public ShapeRenderer Line => supportCircle;

    /// <summary>Full unit circle in the XY plane (ShapeRenderer.DrawCircle).</summary>
    public ShapeRenderer Circle => arcMarkerA;

    /// <summary>The second circle shape (ShapeRenderer.DrawSphere, DrawFilledCircle).</summary>
    public ShapeRenderer Disc => arcMarkerB;

    /// <summary>Unit cube (ShapeRenderer.DrawBox).</summary>
    public ShapeRenderer Cube => planeMarker;

    /// <summary>Unit square (ShapeRenderer.DrawRectangle).</summary>
    public ShapeRenderer Square => lineMarker;

    // ---- Preview layers as the hole pages use them (DocumentManager.Overlay) ----

    /// <summary>Preview support members, beams and braces (drawn in the support preview colour, cleared by ClearLayers).</summary>
    public System.Collections.Generic.List<StructuralMember> Members => supportItemsD;
    public System.Collections.Generic.List<NodeLine> Lines => supportItemsE;
    public System.Collections.Generic.List<BraceElement> Braces => supportItemsF;

    /// <summary>Clears the preview layers, keeping the extra overlay.</summary>
    public void Clear() => ClearLayers(false);

    /// <summary>Clears the preview layers and the extra overlay.</summary>
    public void Reset() => ClearLayers(true);

    /// <summary>A box drawn in gray.</summary>
    public void DrawBox(BoundingBox2 box) => AddGrayItem(box);

    /// <summary>A line on the line layer.</summary>
    public void DrawLine(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) => AddLineLayerItem(start, end, color, width);
}
