/// <summary>
/// The other names callers use for GumballTool members (AppSettings.ViewOptions, Gizmo, View,
/// InfoPanel and ViewOptions are all this one tool).
/// </summary>
internal sealed partial class GumballTool
{
    // A drag (of a handle or of a model directly) is in progress.
    public bool IsDragging => IsEngaged;

    public bool IsGizmoDragging => IsEngaged;

    public bool IsTransforming => IsEngaged;

    /// <summary>While dragging, models draw the pending transform as a preview.</summary>
    public bool ShowTransformPreview => IsEngaged;

    public bool ShowGhost => IsEngaged;

    /// <summary>The drag moves the selection: an arrow, a plane, or a model dragged directly.</summary>
    public bool TranslateMode => IsEngaged && (XArrowActive || YArrowActive || ZArrowActive || XYPlaneActive || XZPlaneActive || YZPlaneActive || ViewPlaneActive || TargetNode != null);

    /// <summary>The angle of one keyboard rotation (the tool host's rotate chords): the gumball's rotation snap step.</summary>
    public float GetMoveStep() => AppSettings.GetAppSettings().GridSnapAngle;

    /// <summary>A model is dragged directly rather than through a handle.</summary>
    public bool IsDraggingModel => TargetNode != null;

    // Horizontal moves: along X, in the XY plane, along Y.
    public bool TranslateXMode => XArrowActive;

    public bool TranslateXNegativeMode => XYPlaneActive;

    public bool TranslateYMode => YArrowActive;

    /// <summary>The transform collected by the current drag.</summary>
    public Matrix4 Transform => Rotation;

    public Matrix4 TransformMatrix => Rotation;

    public Matrix4 DragMatrix => Rotation;

    public Matrix4 DragTransform => Rotation;

    public Matrix4 PendingTransform => Rotation;

    /// <summary>The drag has produced a transform to preview as a box.</summary>
    public bool HasTransformBox() => !Rotation.Equals(Matrix4.None2);

    public bool HasDragMatrix() => HasTransformBox();

    /// <summary>The gumball stands on a selection.</summary>
    public bool IsShown() => GetPlacedCount() > 0;

    public bool HasSelection => GetPlacedCount() > 0;

    public int GetHandleCount() => GetPlacedCount();

    public int HelpPlaneCount() => GetPlacedCount();

    public int GetCount() => GetPlacedCount();

    public void SetHandleCount(int count) => SetPlacedCount(count);

    public void SetCount(int count) => SetPlacedCount(count);

    public void DrawHandles(bool reduce) => DrawGumball(reduce);

    public void RenderHelpPlanes(bool reduce) => DrawGumball(reduce);

    public void ClearPicks(bool notify) => ResetDragState();

    public Vector3 Invalidate() => CommitSelection();

    public Vector3 GetTableCenter() => GetPivot();

    public void SetTableCenter(Vector3 pivot) => SetPivot(pivot);

    public void SetPivotPoint(Vector3 pivot) => SetPivot(pivot);

    /// <summary>The handle flags; a ref so callers can set its fields in place.</summary>
    public ref GumballFlags HandleFlags => ref HandleVisibility;

    public ref GumballFlags VisibleHandles => ref HandleVisibility;

    public void StartGizmoDrag(uint handleId, Ray ray) => BeginHandleDrag(handleId, ray);

    public void AddDragTarget(RenderContext model, Vector3 grabPoint) => BeginTargetDrag(model, grabPoint);

    public void UpdateGizmoDrag(Ray previous, Ray current) => UpdateFromDrag(previous, current);

    public void EndGizmoDrag(Ray ray) => EndDrag(ray);

    public RenderContext ActiveGizmo => TargetNode;

    // SceneState.objectSelection callers (ModelView) pass InverseRay and ObjectGroup.
    private FCore.objects.ObjectGroup dragGroup;

    private static Ray ToRay(InverseRay ray) => new Ray(ray.Origin, ray.Direction);

    public void PickGizmo(uint handleId, InverseRay ray) => BeginHandleDrag(handleId, ToRay(ray));

    public void DragTo(InverseRay previous, InverseRay current)
    {
        Ray from = ToRay(previous), to = ToRay(current);
        UpdateFromDrag(from, to);
        // A group dragged directly moves in XY by the rays' hits on the plane through the grab point, as a TargetNode does
        // in UpdateFromDrag; the move stays pending on its meshes (and lattices, through pow) until EndDrag records it.
        if (dragGroup != null)
        {
            Vector3 move = GeometryMath.IntersectLines(to, new(0f, 0f, 1f), GetPivot()) - GeometryMath.IntersectLines(from, new(0f, 0f, 1f), GetPivot());
            SceneState.BatchUpdateActive = true;
            dragGroup.Translate(move.X, move.Y, 0f);
            SceneState.BatchUpdateActive = false;
        }
    }

    public void EndDrag(InverseRay ray)
    {
        EndDrag(ToRay(ray));
        // The direct drag's pending move becomes one step of the scene's undo history.
        if (dragGroup != null)
            SceneState.ApplyMoveGroup(false);
        dragGroup = null;
    }

    /// <summary>Begins a direct drag of a scene group; the pivot becomes the grabbed point.</summary>
    public void AddDragObject(FCore.objects.ObjectGroup group, Vector3 grabPoint)
    {
        IsEngaged = true;
        dragGroup = group;
        SetPivot(grabPoint);
    }

    /// <summary>The model or group dragged directly, or null.</summary>
    public object DragTarget => (object)TargetNode ?? dragGroup;
}
