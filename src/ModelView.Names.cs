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
}
