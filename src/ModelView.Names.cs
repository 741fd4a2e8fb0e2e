/// <summary>
/// The names callers use for ModelView's members. The obfuscated fields follow the declaration
/// order of the original class, anchored by type: ggo/ggp as in Container (pending bitmaps, then the
/// hovered id), ghe among the support lists, ghm..ghp the public renderers from scaleLayer on.
/// </summary>
internal sealed partial class ModelView
{
    /// <summary>Steppers waiting to be disposed on the GL thread (RenderQueue adds under QueueLock).</summary>
    public System.Collections.Generic.List<IStepper> ggo => pendingDisposables;

    /// <summary>Pick id under the mouse.</summary>
    public uint ggp => hoveredId;

    /// <summary>Note pins placed in the view; picking one makes it the active pin.</summary>
    public System.Collections.Generic.List<cyv> ghb = new System.Collections.Generic.List<cyv>();

    /// <summary>The braces of the support structure shown in the view.</summary>
    public System.Collections.Generic.List<BraceElement> ghe => supportItemsC;

    /// <summary>The highlighted-triangle renderer (faces picked for an operation).</summary>
    public ThickLineRenderer ghm => scaleLayer;

    /// <summary>The helper tips placed in the view.</summary>
    public ItemCollection2 ghn => grid3D;

    /// <summary>The quad batch for screen-space images and swatches.</summary>
    public TriangleBatch gho => canvasLayer;
    public TriangleBatch quadBatch => canvasLayer;
    public TriangleBatch Batch => canvasLayer;

    /// <summary>The unit line segment PathRenderer2.DrawLine scales into place.</summary>
    public PathRenderer2 ghp => supportLine;

    /// <summary>Shows a job's progress on the view's gauge.</summary>
    public void gnu(int value, int maximum, string text) => UpdateProgress(value, maximum, text);

    // ---- Methods: the obfuscated names run in ModelView's declaration order (gji = SetMode ...
    // gka = IsActive, gkb = GetStatusText; glr = AddBanner ... glz = GetSliceItems; gmf..gmj the
    // clears; gmw, gmy the workflow widgets; gnk the slice count; gnq, gnr the notice) ----

    public void gji(CursorShape shape) => SetMode(shape);
    public bool gka() => IsActive();
    public string gkb() => GetStatusText();
    public void gkg() => ApplyCulling();

    /// <summary>Adds a mesh drawn as a banner; without a transform or colour it is drawn as it is, at scale 1.</summary>
    public void glr(MeshModel model, System.Nullable<Matrix42> transform = null, System.Nullable<SkiaSharp.SKColor> color = null, float scale = 1f) => AddBanner(model, transform, color, scale);
    public void gls(BoundingBox2 item) => AddGrayItem(item);
    public void glt(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) => AddLineLayerItem(start, end, color, width);
    public void glv(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) => AddNodeLine(start, end, color, width);
    public void glx(System.Collections.Generic.List<Triangle6> triangles) => SetSliceItems(triangles);
    public void gly() => ClearSliceItems();
    public System.Collections.Generic.List<Triangle6> glz() => GetSliceItems();
    public void gma(System.Collections.Generic.List<Triangle6> triangles) => SetGridItems(triangles);
    public void gmf() => RegisterPluginTypes();
    public void gmg() => ClearGrid3D();
    public void gmh() => ClearNotes();
    public void gmi() => ClearTransientLayers();
    public void gmj(bool includeOverlay = false) => ClearLayers(includeOverlay);
    public void gmw() => BuildWorkFlowWidgets();
    public void gmy(int stepIndex) => ShowCommandWidgets(stepIndex);
    public void gnk(int count) => SetSliceCount(count);
    public void gnq(string text) => ShowNotice(text);
    public void gnr() => HideNotice();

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
