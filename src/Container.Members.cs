using SkiaSharp;
using FCore.fservices.KeyService;

/// <summary>
/// The other names callers use for Container members, and the view-direction helpers.
/// </summary>
internal sealed partial class Container
{
    public void Redraw() => QueueRedraw(false);

    public void Redraw(bool resetSelection) => QueueRedraw(resetSelection);

    /// <summary>The view is drawn again on its next paint (AppSettings.InvalidateView callers).</summary>
    public void Invalidate() => ((System.Windows.Forms.Control)awForm).Invalidate();

    /// <summary>The view is drawn again after a job tree node selected its job's first layer (ParentNode, AppHost.MainView).</summary>
    public void Refresh(EventArgs e) => QueueRedraw(false);

    /// <summary>The camera reset (the view reset command's bounds) the batch processor runs when it ends (NestingJobPage, AppHost.MainView).</summary>
    public void FitView(Vector33? eye, Vector33? look) => CommandRegistry.ViewportResetCommand.ApplyViewBounds(eye, look);

    public float GetScale() => GetUiScale();

    public List<LayoutElement> GetElements() => GetPanels();

    public uint HoveredPickId => HoveredId;

    /// <summary>The view under the name a mesh reads the hovered pick id by (Mesh.IsVisibleInView: AppHost.GetViewport().PickResult.HoveredId).</summary>
    public Container PickResult => this;

    public RenderBuffer GetPicker() => GetSelection();

    /// <summary>The width of the 3D view; a handle compares it with the width at press to follow a resize.</summary>
    public int aadj() => ViewWidth();

    public void aadn(CursorKind cursor) => SetCommand(cursor);

    public void SetCursorShape(CursorShape shape) => SetCommand(ToCursorKind(shape));

    public void UpdateCursor(CursorShape shape) => SetCommand(ToCursorKind(shape));

    private static CursorKind ToCursorKind(CursorShape shape)
    {
        switch (shape)
        {
            case CursorShape.Hand: return CursorKind.Hand;
            case CursorShape.Pan: return CursorKind.Pan;
            case CursorShape.Move: return CursorKind.CursorMove;
            case CursorShape.Rotate: return CursorKind.Rotate;
            case CursorShape.ZoomIn: return CursorKind.ZoomIn;
            case CursorShape.ZoomOut: return CursorKind.ZoomOut;
            case CursorShape.Wait: return CursorKind.Wait;
            case CursorShape.Creation:
            case CursorShape.Custom: return CursorKind.Crosshair;
            default: return CursorKind.Default;
        }
    }

    public void ClearOverlay() => ClearOverlays();

    public void ClearPreview(bool includeExtraOverlay) => ClearAnnotations(includeExtraOverlay);

    public void ShowPreview(Mesh mesh, Matrix4? transform, SKColor? color, float width) => AddAnnotation(mesh, transform, color, width);

    public void DrawLine(Vector3 from, Vector3 to, SKColor color, float width) => AddEdgeLine(from, to, color, width);

    /// <summary>The view's picks and previews under the names the support array panel uses (AppHost.Viewport().Preview).</summary>
    public Container Preview => this;

    // The array copy panel's preview of the copies (ChartSimulationPage: AppHost.GetView().Preview): meshes, or boxes when many.
    public void Clear(bool includeExtraOverlay) => ClearAnnotations(includeExtraOverlay);

    public void AddMesh(Mesh mesh, Matrix4? transform, SKColor? color, float width) => AddAnnotation(mesh, transform, color, width);

    public void AddBox(BoundingBox box) => AddHighlight(box);

    public ItemModelCollection PickedPoints => ReferenceGrid;

    /// <summary>The picked points a view click looks up first (SelectionController: AppHost.Current().Document.ItemModels.FindById).</summary>
    public ItemModelCollection ItemModels => ReferenceGrid;

    public void ClearPickedPoints() => RegisterSelectionTypes();

    public void ClearMarkers() => RegisterLabelTypes();

    /// <summary>The open-edge repair's preview (PathRoutingView): the fill triangles, the points where smoothing stops.</summary>
    public MeshBuilder OverlayMesh => polygonsToVisualize;

    public void ResetOverlay(bool includeExtraOverlay) => ClearAnnotations(includeExtraOverlay);

    public void ClearPoints() => ClearOverlays();

    public void AddPoint(Vector3 point) => AddNodePoint(point, 0f);

    public void ClearOverlay(bool includeExtraOverlay) => ClearAnnotations(includeExtraOverlay);

    public void DrawPoint(Vector3 point) => AddNodePoint(point, 0f);

    public void DrawMesh(Mesh mesh, Matrix4? transform, SKColor? color, float width) => AddAnnotation(mesh, transform, color, width);

    public void DrawHelperLine(Vector3 from, Vector3 to, SKColor color, float width) => AddNodeLine(from, to, color, width);

    public void ShowHint(string text) => ShowMessage(text);

    public void ClearHint() => HideMessage();

    /// <summary>A mode's name shown while it runs (ModeBase.Subscribe/Deactivate; the scene layer's ShowNotice/HideNotice).</summary>
    public void BeginAction(string text) => ShowMessage(text);

    public void EndAction() => HideMessage();

    public void SetMinLayer(int value) => SetSliceStart(value);

    public void SetMaxLayer(int value) => SetSliceEnd(value);

    public void SetReady(bool value) => SetViewReady(value);

    public void HandleNavigationKey(FKey key) => HandleKey(key);

    /// <summary>Returns the GL state (depth test and face culling) to the view's own after a helper drew.</summary>
    public void ResetState() => ApplyDepthTest();

    public bool IsNavigating() => activeMouseRotating || activeMousePanning || spaceMouseActive;

    /// <summary>The camera the models ask whether the view is rotated, panned or zoomed (AppHost.GetViewport().Camera.IsMoving()).</summary>
    public Container Camera => this;

    public bool IsMoving() => IsNavigating();

    /// <summary>In HMI mode the overlay panels of the 3D view are hidden.</summary>
    public void SetHmiMode(bool hmi) => SetPanelsVisible(!hmi);

    /// <summary>Starts hover tracking and draws the first frame.</summary>
    public void Start()
    {
        HoverTimer()?.Start();
        QueueRedraw(true);
    }

    /// <summary>Stops hover tracking and frees the GL resources of the view.</summary>
    public void Stop()
    {
        HoverTimer()?.Stop();
        ReleaseResources();
    }

    public InverseRay GetRay(SKPointI point) => CreateInverseRay(point, null, null);

    public InverseRay CreateInverseRay(SKPointI point, Matrix4? extraTransform, Matrix4? baseTransform)
    {
        Ray ray = UpdatePickRay(point, extraTransform, baseTransform);
        return new InverseRay(ray.origin, ray.direction);
    }

    /// <summary>
    /// Puts the camera on the side of the target given by direction (from the target to the eye),
    /// keeping its distance, and redraws.
    /// </summary>
    public void SetViewDirection(Vector3 direction)
    {
        if (direction.LengthSquared() == 0f)
        {
            return;
        }
        Vector3 target = AppSettings.DragStartPosition;
        float distance = (AppSettings.PointerPosition - target).Length();
        if (distance <= 0f)
        {
            distance = 1f;
        }
        Vector3 dir = direction.Normalized();
        AppSettings.PointerPosition = target + dir * distance;
        // The up vector cannot be parallel to the view direction: views along Z take Y as up.
        AppSettings.OriginPoint = Math.Abs(dir.Z) > 0.999f ? Vector3.UnitY : Vector3.UnitZ;
        UpdateCamera();
        QueueRedraw(true);
    }

    public void LookAlong(Vector3 direction) => SetViewDirection(direction);

    /// <summary>
    /// Applies the camera the view state holds (ChangedMessage.ResetView): the view commands set eye,
    /// target and view mode first and then ask for it.
    /// </summary>
    public void ResetView()
    {
        UpdateCamera();
        QueueRedraw(true);
    }

    /// <summary>The unit quad centred on the origin (SelectionBox) that sprites and textured quads are drawn with.</summary>
    public PlaneDrawer Renderer => SelectionBox;

    public PlaneDrawer QuadRenderer => SelectionBox;

    public PlaneDrawer quadRenderer => SelectionBox;

    public PlaneDrawer UnitQuad => SelectionBox;

    /// <summary>The shared one-point renderer (FacePlaneBatch) that PointRenderer.RenderStatic places and draws.</summary>
    public PointRenderer Points => FacePlaneBatch;

    /// <summary>The same shared point under the name a linked copy draws its box-mode marker by (FLinkedCopy.Render/PrintOutline).</summary>
    public PointRenderer BoxRenderer => FacePlaneBatch;

    /// <summary>The hovered pick id under the name a linked copy compares its own with (FLinkedCopy.Render).</summary>
    public uint HighlightId => HoveredId;

    /// <summary>The shared line along unit X (SectorBatch) that WireMesh.DrawLine stretches from point to point.</summary>
    public WireMesh LineMesh => SectorBatch;

    /// <summary>The shared unit circle, quarter arc, cube and square that WireMesh.DrawPoint, DrawMarker, DrawPlane and DrawQuad scale and place.</summary>
    public WireMesh PointMesh => CircleBatch;
    public WireMesh MarkerMesh => ArcBatch;
    public WireMesh PlaneMesh => DiskBatch;
    public WireMesh QuadMesh => cone;

    private MeshBufferRenderer pointRenderer;

    /// <summary>The shared one-point renderer that MeshBufferRenderer.ApplyBuffer places and draws.</summary>
    public MeshBufferRenderer PointRenderer
    {
        get
        {
            if (pointRenderer == null)
            {
                pointRenderer = new MeshBufferRenderer(nameof(PointRenderer));
                pointRenderer.SetBuffers(new Vector3[] { Vector3.Zero2 });
            }
            return pointRenderer;
        }
    }

    private bool hoverDisabled;

    /// <summary>While a tool paints its own selection, hover highlighting is off.</summary>
    public void DisableHover()
    {
        hoverDisabled = true;
        if (HoveredId != 0)
        {
            HoveredId = 0;
            QueueRedraw(false);
        }
    }

    public void EnableHover() => hoverDisabled = false;

    /// <summary>The picked surface points (ItemModel) drawn as nodes over the scene.</summary>
    public ItemModelCollection Selection => ReferenceGrid;

    /// <summary>
    /// The machine panel's editing is switched off while a mode or job runs (RefreshSceneViews(false)):
    /// the 3D view keeps drawing and taking input (the mode works in it) and redraws in full.
    /// </summary>
    public void SetMachineViewActive(bool active)
    {
        if (!active)
        {
            QueueRedraw(true);
        }
    }

    /// <summary>Shows a part's progress in the progress bar: layer of the layer count, with the part's name.</summary>
    public void UpdateProgress(int layer, int count, string partName) => ShowToolbarText(layer, count, partName);

    // The names the AppHost layer's callers use on the view (AppHost.ajpy().pdd): its marks, previews and helpers.
    public List<ILifecycle> aabf => PendingBitmaps;
    public List<MarkerItem> aabr => markers;
    /// <summary>The marked triangles (face selection) that remove faces, volume support and no-support zones read.</summary>
    public MeshBuilder aabv => HighlightBatch;
    public ItemModelCollection aabw => ReferenceGrid;
    public PlaneDrawer aabx => SelectionBox;
    public PlaneGeometryShape aacj { get => ExtraOverlay; set => ExtraOverlay = value; }
    public Ray aadc => CurrentRay;
    public int aadl() => ViewHeight();
    public RenderBuffer aadu() => GetSelection();
    public float aaec() => GetUiScale();
    public void aaeh() => ApplyDepthTest();
    public void aaez() => BeginOverlay();
    public void aafb() => EndOverlay();
    public void aafr(Mesh mesh, Matrix4? transform = null, SKColor? color = null, float width = 0.5f) => AddAnnotation(mesh, transform, color, width);
    public void aaft(Vector3 from, Vector3 to, SKColor color, float width) => AddNodeLine(from, to, color, width);
    public void aafu(Vector3 from, Vector3 to, SKColor color, float width) => AddEdgeLine(from, to, color, width);
    public void aafv(Vector3 point, float size) => AddNodePoint(point, size);
    // AddNodePoint and AddEdgeLine under the names the tree support tool's live help draws its preview by (as the support array's tree preview draws it).
    public void AddSupportNodeModel(Vector3 point, float size) => AddNodePoint(point, size);
    public void AddSupportNodeBranchLineColor(Vector3 from, Vector3 to, SKColor color, float width) => AddEdgeLine(from, to, color, width);
    // AddNodePoint and AddEdgeLine under the names the single support tool's live help (BasicSupport.DrawSupportPath) draws by; DrawHelperTip under the name the picked points draw by.
    public void AddDebugPoint(Vector3 point, float size) => AddNodePoint(point, size);
    public void AddDebugLine(Vector3 from, Vector3 to, SKColor color, float width) => AddEdgeLine(from, to, color, width);
    public void ReCreateModelAndDraw(Vector3 position, uint id, float size, bool highlighted) => DrawHelperTip(position, id, size, highlighted);
    // The names the pick-buffer refresh (RenderBuffer.Render) draws the view's ids by: the marked support triangles, the picked
    // points, the markers; ResetBuffers returns the GL state to the view's own before the pass, as the frame does before it draws them.
    public MeshBuilder Supports => HighlightBatch;
    public ItemModelCollection SupportPoints => ReferenceGrid;
    public List<MarkerItem> Markers => markers;
    public void DrawMarker(Vector3 position, uint id, float size, bool highlighted) => DrawHelperTip(position, id, size, highlighted);
    public void ResetBuffers() => ApplyDepthTest();
    public void aaga(RenderContext model, Vector3 position, string text) => AddLabel(model, position, text);
    public void aagb() => RegisterRendererTypes();
    public void aagc() => RegisterSelectionTypes();
    public void aagd() => RegisterLabelTypes();
    public void aagf(bool value) => ClearAnnotations(value);
    public Ray aagj(SKPointI point, Matrix4? extraTransform, Matrix4? baseTransform) => UpdatePickRay(point, extraTransform, baseTransform);
    public Vector2 aagl(Vector3 point) => ToScreenPoint(point);
    /// <summary>The import progress FileWorkflow hands the view (value of maximum, with the step's text): the progress bar.</summary>
    public void aahp(int value, int maximum, string text) => ShowToolbarText(value, maximum, text);
}
