internal sealed partial class ModelView {
    /// <summary>
    /// Viewport host that supplies size, DPI scale, cursor, GL context and the event hooks wired up
    /// in the constructor. The width and height accessors below forward to it.
    /// </summary>
    private readonly IViewportHost host;
    /// <summary>
    /// Set by OnViewResized. The next Render sees it and calls ReloadWidgets, which clears it, so
    /// resize work runs on the render path and not inside the resize event.
    /// </summary>
    public bool needsRefresh;
    /// <summary>
    /// Static flag that is raised while GL work runs in OnViewReady, Render and Dispose3.
    /// </summary>
    public static bool isRendering;
    private AxisState projection;
    /// <summary>
    /// 250 ms timer that the wheel handler restarts on every step. While it is Enabled,
    /// IsHoverActive reports true. When it fires, OnRefreshElapsed stops it, resets the cursor and
    /// redraws with the picker invalidated.
    /// </summary>
    private System.Timers.Timer refreshTimer;
    private RangeSlider sliceSlider;
    private TextLabel3 noticeLabel;
    private BarGauge progressGauge;
    private System.Collections.Generic.List<LayoutItem> widgets;
    /// <summary>
    /// Picker id under the cursor from the last UpdateHover. A redraw is requested only when this
    /// value changes.
    /// </summary>
    public uint hoveredId;
    /// <summary>
    /// Millisecond timestamp of the last mouse move that ThrottleMove accepted.
    /// </summary>
    private long lastMoveTime;
    /// <summary>
    /// Off-screen id buffer. GetPixel and GetRegionValues read object ids at bottom-up pixel
    /// coordinates. It is resized with the view and flushed after a frame when it was marked dirty.
    /// </summary>
    private RenderTarget picker;
    private bool isRotating;
    private bool isPanning;
    /// <summary>
    /// Helper layers drawn by DrawHelpers. nodePoints, nodeLines, hoverTriangles and gridTriangles
    /// are emptied by ClearTransientLayers on every mouse move. lineLayer, nodeHighlights and
    /// sliceTriangles are kept until ClearLayers.
    /// </summary>
    private ColoredLineBuffer nodeLines;
    private ColoredLineBuffer lineLayer;
    private PointBuffer nodePoints;
    private PointBuffer nodeHighlights;
    private ThickLineRenderer hoverTriangles;
    private ThickLineRenderer gridTriangles;
    private ThickLineRenderer sliceTriangles;
    private MeshModel noticeBanner;
    public ThickLineRenderer scaleLayer;
    public ItemCollection2 grid3D;
    public TriangleBatch canvasLayer;
    public PathRenderer2 supportLine;
    public ShapeRenderer supportCircle;
    public CylinderMeshRenderer angleMarker;
    public ShapeRenderer arcMarkerA;
    public ShapeRenderer arcMarkerB;
    public ShapeRenderer planeMarker;
    public ShapeRenderer lineMarker;
    public MeshBufferRenderer textMarker;
    public OverlayModel extraOverlay;
    private bool initialized;
    private bool loaded;
    private string statusText;
    private bool cullFaces;
    /// <summary>
    /// Size last passed to the GL viewport by UpdateViewSize. Render compares it with the host size
    /// to detect a resize, and also uses it to size the picker.
    /// </summary>
    private int lastWidth;
    private int lastHeight;
    /// <summary>
    /// True between BeginOverlay and EndOverlay, while the pixel-space projection is in effect.
    /// </summary>
    public bool inOverlay;
    private bool mouseDown;
    /// <summary>
    /// Press position with Y already flipped to bottom-up (ViewHeight minus Y), which matches
    /// widget and picker coordinates. Code that needs the top-down value converts it back with
    /// ViewHeight minus Y.
    /// </summary>
    private SkiaSharp.SKPointI mouseDownPoint;
    /// <summary>
    /// DateTime ticks at press, in 100 ns units. On right-button release the elapsed ticks are
    /// compared with ContextMenuRightClickSpeedMs times 10000.
    /// </summary>
    private long mouseDownTicks;
    /// <summary>
    /// Camera state captured at press. Pan2D, Pan3D and Rotate compute each new camera from these
    /// snapshots, not from the previous move event, so rounding does not build up over a long drag.
    /// </summary>
    private Vector33 dragStartPosition;
    private Vector33 dragStartTarget;
    private Vector33 dragStartRight;
    private Vector33 dragStartHit;
    /// <summary>
    /// View and projection at press. Pan3D passes them to UpdateRay so the ray is cast through the
    /// camera the grab point was measured with, even though the live camera moves during the drag.
    /// </summary>
    private Matrix42 dragStartView;
    private Matrix42 dragStartProjection;
    /// <summary>
    /// Points returned by the projection's GetPointOnCircle and GetPointOnRing at press. Rotate
    /// measures its yaw and pitch angles relative to these.
    /// </summary>
    private Vector22 rotateStartX;
    private Vector22 rotateStartY;
    /// <summary>
    /// Pick ray from the most recent UpdateRay call. Handlers call UpdateRay just before reading
    /// it, and pass it on to tools and the pick handler.
    /// </summary>
    public InverseRay currentRay;
    /// <summary>
    /// Set by the first 3D-mouse motion event and cleared by its zero event. While it is set,
    /// IsHoverActive is true and mouse3DDistance holds the eye-to-target distance captured at that
    /// moment.
    /// </summary>
    private bool mouse3DActive;
    private float mouse3DDistance;
    private long lastWheelTime;
    private ItemGridPanel workFlowPanel;
    /// <summary>
    /// Row reported when a panel resize drag starts, and the panel width at that moment.
    /// OnPanelResizeReleased computes the new width from both.
    /// </summary>
    private int dragStartRow;
    private int dragStartPanelWidth;
    private IconStrip iconStrip;
    private OverlayTextView overlayText;
    /// <summary>
    /// Objects whose End call is deferred to the next Render. DisposePending runs their End and
    /// clears the list under RenderQueue.QueueLock, with the GL context current.
    /// </summary>
    public System.Collections.Generic.List<IStepper> pendingDisposables = new System.Collections.Generic.List<IStepper>();
    /// <summary>
    /// Starts above ThrottleMove's 40 ms threshold, so the first throttled mouse move is accepted
    /// at once.
    /// </summary>
    private long moveElapsed = 41L;
    private SphereMesh helperSphere = new SphereMesh(1f, Vector33.Zero, SceneState.GetSettings().HelperTipColor, false, false);
    private ViewCubeRenderer viewCube = new ViewCubeRenderer();
    /// <summary>
    /// Text labels drawn by DrawHelpers. OnViewReady replaces the list, and ClearNotes empties it.
    /// </summary>
    public System.Collections.Generic.List<NoteLabel> notes = new System.Collections.Generic.List<NoteLabel>();
    /// <summary>
    /// Support preview items drawn in SupportPreviewColor. Lists A, B and C are cleared by
    /// ClearTransientLayers on every mouse move. D, E and F are cleared only by ClearLayers.
    /// </summary>
    public System.Collections.Generic.List<StructuralMember> supportItemsA = new System.Collections.Generic.List<StructuralMember>();
    public System.Collections.Generic.List<NodeLine> supportItemsB = new System.Collections.Generic.List<NodeLine>();
    public System.Collections.Generic.List<BraceElement> supportItemsC = new System.Collections.Generic.List<BraceElement>();
    public System.Collections.Generic.List<StructuralMember> supportItemsD = new System.Collections.Generic.List<StructuralMember>();
    public System.Collections.Generic.List<NodeLine> supportItemsE = new System.Collections.Generic.List<NodeLine>();
    public System.Collections.Generic.List<BraceElement> supportItemsF = new System.Collections.Generic.List<BraceElement>();
    public ImageHolder axisLabel = new ImageHolder(EncodedStringTable.LookupString(-2032602067));
    /// <summary>
    /// Models wrapped with a transform, colour and scale. DrawHelpers applies them each frame, and
    /// ClearLayers hands their nodes to RenderQueue before emptying the list.
    /// </summary>
    private System.Collections.Generic.List<AppearanceApplier> banners = new System.Collections.Generic.List<AppearanceApplier>();
    private System.Collections.Generic.List<BoundingBox2> grayItems = new System.Collections.Generic.List<BoundingBox2>();
    /// <summary>
    /// FitToBounds places the eye this many largest-machine-dimensions from the target. With a
    /// largest side of 200 the eye sits 600 units away.
    /// </summary>
    private float cameraDistanceFactor = 3f;
    /// <summary>
    /// Signed width and height of the rubber-band box in bottom-up pixels, measured from
    /// mouseDownPoint. An empty or zero size means no box is drawn and no region pick happens on
    /// release.
    /// </summary>
    private SkiaSharp.SKSizeI selectionBoxSize = SkiaSharp.SKSizeI.Empty;

    /// <summary>
    /// Wires the host's load, resize, paint and mouse events, the refresh timer and the model load
    /// messages. No GL resources are created here: OnViewReady does that once the host is ready, so
    /// the drawing layers, slice slider and widgets stay null or empty until then.
    /// </summary>
    public ModelView(IViewportHost host) {
        this.host = host;
        SetWidgets(new System.Collections.Generic.List<LayoutItem>());
        SetProjection(new AxisState());
        SetPicker(new RenderTarget());
        // The interval is 250 ms. Elapsed is raised on a thread-pool thread, which is why
        // OnRefreshElapsed redraws through RequestRedraw.
        SetRefreshTimer(new System.Timers.Timer(250d));
        GetRefreshTimer().Elapsed += new System.Timers.ElapsedEventHandler(OnRefreshElapsed);
        host.AddLoadHandler(new System.EventHandler(OnViewReady));
        host.AddResizeHandler(new System.EventHandler(OnViewResized));
        host.AddPaintHandler(new System.EventHandler(OnPaint));
        host.AddMouseDownHandler(new System.EventHandler<ValueChangedArgs>(OnMouseDownEvent));
        host.AddMouseMoveHandler(new System.EventHandler<ValueChangedArgs>(OnMouseMoveEvent));
        host.AddMouseUpHandler(new System.EventHandler<ValueChangedArgs>(OnMouseUpEvent));
        // Wheel zoom toward the point under the cursor. Widgets get the event first; in preview
        // mode the active tool or the slice slider comes next. Only if none of them takes it do
        // eye and target move toward a hit point on the plane through the target.
        host.AddMouseWheelHandler(new System.EventHandler<ValueChangedArgs>((object sender, ValueChangedArgs e) => {
            if (!CanHandleInput()) {
                return;
            }
            float zoomFactor;
            int x = e.GetLevel();
            int y = e.GetIndex();
            int delta = e.GetCount();
            // Events past the right or bottom edge are ignored. Coordinates here are still
            // top-down.
            if (x > ViewWidth() || y > ViewHeight()) {
                return;
            }
            Vector33 hit;
            bool handled;
            Vector33 eyeShift;
            // Milliseconds since DateTime's epoch, recorded as the time of this wheel step.
            long now = System.DateTime.Now.Ticks / 10000L;
            lastWheelTime = now;
            handled = false;
            foreach (LayoutItem widget in GetWidgets()) {
                // Every widget is offered the wheel with Y flipped to bottom-up. The loop does not
                // stop at the first widget that takes it, so several widgets can react to one
                // step.
                if (widget.OnDrag(x, ViewHeight() - y, delta, true)) {
                    handled = true;
                }
            }
            if (handled) {
                RequestRedraw(false);
                return;
            }
            if (SceneState.IsPreviewVisible()) {
                // With a non-default tool active in preview, the wheel count is published for that
                // tool and no zoom happens.
                if (SceneState.HasNonDefaultTool()) {
                    MessageBus.GetInstance().Publish<IndexedItem>(new IndexedItem(e.GetCount()));
                    RequestRedraw(false);
                    return;
                }
                // Otherwise in preview the slice slider can take the wheel, stepping the slice
                // range instead of zooming.
                if (sliceSlider.OnDrag(x, ViewHeight() - y, delta, false)) {
                    RequestRedraw(false);
                    return;
                }
            }
            // The integer divisions run before the float one. Delta 120 gives 1, then 0.1, so the
            // factor is 0.9 (zoom in). Delta -240 gives a factor of 1.2 (zoom out). Any delta
            // between -119 and 119 truncates to 0, which gives a factor of 1.
            zoomFactor = 1f * (1f - delta / 120 / 10f);
            // Stop followed by Start restarts the 250 ms countdown. OnRefreshElapsed therefore
            // fires only after the wheel has been idle that long, and hover picking stays
            // suppressed until then.
            GetRefreshTimer().Stop();
            GetRefreshTimer().Start();
            if (delta > 0) {
                AppStartup.GetMainWindow().SetCursor(CursorShape.ZoomIn);
            } else {
                AppStartup.GetMainWindow().SetCursor(CursorShape.ZoomOut);
            }
            // Builds the cursor ray from the top-down pixel position with the current matrices.
            UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
            // The zoom's fixed point is where the cursor ray meets the plane through cameraTarget
            // that is normal to viewDirection.
            hit = GeometryHelper.IntersectLines(currentRay, SceneState.viewDirection, SceneState.cameraTarget);
            // In the Left view the hit's X is mirrored before it is used.
            if (SceneState.viewMode == LayoutMode.Left) {
                hit.X = hit.X * -1f;
            }
            // eyeShift is the (1 - zoomFactor) part of the eye-to-hit vector. With a factor of 0.9
            // and the eye 100 units from the hit, the shift is 10 units and the eye ends 90 units
            // away.
            Vector33 toEye = SceneState.cameraPosition - hit;
            eyeShift = toEye - toEye * zoomFactor;
            // Zooming in goes ahead only when the shift is longer than 0.1 units, which keeps the
            // eye from creeping onto the hit point. Zooming out goes ahead only while the new eye
            // stays closer to the origin than 20 times the machine diagonal. A factor of exactly 1
            // returns here.
            if (!(zoomFactor < 1f) || !(eyeShift.Length() > 0.1)) {
                if (!(zoomFactor > 1f)) {
                    return;
                }
                Vector33 newEye = SceneState.cameraPosition - eyeShift;
                float newDistance = newEye.Length();
                float maxDistanceFactor = 20f;
                Vector33 machineSize = SceneState.GetMachine().GetSize();
                if (!(newDistance < maxDistanceFactor * machineSize.Length())) {
                    return;
                }
            }
            SceneState.cameraPosition -= eyeShift;
            // The target moves toward the hit by the same fraction. This keeps the viewing
            // direction unchanged and keeps the world point under the cursor fixed on screen.
            Vector33 toTarget = SceneState.cameraTarget - hit;
            Vector33 targetShift = toTarget - toTarget * zoomFactor;
            SceneState.cameraTarget -= targetShift;
            // Moving the eye does not change the size of an orthographic or 2D view, so their zoom
            // values are scaled by the same factor. ApplyCamera rebuilds the projection from them.
            if (ViewHelper.Is2DView(SceneState.viewMode)) {
                SceneState.zoom2D *= zoomFactor;
            } else if (SceneState.viewMode == LayoutMode.Orthographic) {
                SceneState.zoomOrtho *= zoomFactor;
            }
            ApplyCamera();
            RequestRedraw(false);
        } ));
        // Loading or unloading a model only re-evaluates which bottom-right overlay is shown.
        MessageBus.GetInstance().Subscribe<ModelLoadedMessage>(new System.Action<ModelLoadedMessage>(OnModelLoaded), default(System.Guid));
        MessageBus.GetInstance().Subscribe<ModelUnloadedMessage>(new System.Action<ModelUnloadedMessage>(OnModelUnloaded), default(System.Guid));
    }
    public int ViewWidth() {
        return host.GetWidth();
    }
    public void SetViewWidth(int width) {
        host.SetWidth(width);
    }
    public int ViewHeight() {
        return host.GetHeight();
    }
    public void SetViewHeight(int height) {
        host.SetHeight(height);
    }
    public void SetMode(CursorShape shape) {
        host.SetCursor(shape);
    }
    public AxisState GetProjection() {
        return projection;
    }
    public void SetProjection(AxisState value) {
        projection = value;
    }
    private System.Timers.Timer GetRefreshTimer() {
        return refreshTimer;
    }
    private void SetRefreshTimer(System.Timers.Timer value) {
        refreshTimer = value;
    }
    public System.Collections.Generic.List<LayoutItem> GetWidgets() {
        return widgets;
    }
    public void SetWidgets(System.Collections.Generic.List<LayoutItem> value) {
        widgets = value;
    }
    public RenderTarget GetPicker() {
        return picker;
    }
    public void SetPicker(RenderTarget value) {
        picker = value;
    }
    private SphereMesh GetHelperSphere() {
        return helperSphere;
    }
    private void SetHelperSphere(SphereMesh value) {
        helperSphere = value;
    }
    public ViewCubeRenderer GetDragger() {
        return viewCube;
    }
    public void SetDragger(ViewCubeRenderer value) {
        viewCube = value;
    }
    public bool IsInitialized() {
        return initialized;
    }
    public void SetInitialized(bool value) {
        initialized = value;
    }
    public bool IsLoaded() {
        return loaded;
    }
    public void SetLoaded(bool value) {
        loaded = value;
    }
    /// <summary>
    /// Host DPI scale, or 1 when there is no host. It scales fonts, label sizes, widget drawing and
    /// the view cube.
    /// </summary>
    public float GetPixelScale() {
        if (host == null) {
            return 1f;
        }
        return host.GetScaleFactor();
    }
    /// <summary>
    /// True only after both the load flag and the initialized flag are set. Rendering, resize
    /// handling and input all check this first.
    /// </summary>
    public bool IsActive() {
        if (!IsLoaded()) {
            return false;
        }
        return IsInitialized();
    }
    public string GetStatusText() {
        return statusText;
    }
    public void SetStatusText(string value) {
        statusText = value;
    }
    private void OnModelUnloaded(ModelUnloadedMessage message) {
        UpdateOverlayVisibility();
    }
    private void OnModelLoaded(ModelLoadedMessage message) {
        UpdateOverlayVisibility();
    }
    public void ResetCaches() {
        IViewportHost viewHost = host;
        if (viewHost == null) {
            return;
        }
        viewHost.MakeCurrent();
    }
    /// <summary>
    /// Sets face culling from cullFaces. It is called after passes that force culling on or off,
    /// such as the cross-section pass and the sliced object draw, to put the normal state back.
    /// </summary>
    public void ApplyCulling() {
        if (cullFaces) {
            AppStartup.GetThemeManager().Enable(EnableCap.CullFace);
            return;
        }
        AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
    }
    /// <summary>
    /// One-time GL setup, run when the host reports ready. It makes the context current, reads
    /// driver information, sets the fixed GL state, builds the widgets, allocates the picker and
    /// creates every helper layer and marker. Only after all of that are the initialized flag set
    /// and a first redraw requested, so the input and paint handlers do nothing before the
    /// resources exist.
    /// </summary>
    public void OnViewReady(object sender, System.EventArgs e) {
        isRendering = true;
        host.MakeCurrent();
        AppStartup.GetThemeManager().LoadBindings();
        AppStartup.SetApplicationTimer(new EntityFactory(this));
        // GL debug output is routed to the log when the setting asks for it or when a debugger is
        // attached.
        if (SceneState.GetSettings().LogOpenGLErrors || System.Diagnostics.Debugger.IsAttached) {
            AppStartup.GetThemeManager().Enable(EnableCap.DebugOutput);
            GlApi gl = AppStartup.GetThemeManager();
            gl.SetDebugCallback(new System.Action<string>(DebugDraw.Log));
        }
        ReadGlInfo();
        // White clear colour and a zero stencil as the starting state. Render sets the clear
        // colour again from the palette every frame.
        AppStartup.GetThemeManager().ClearColor(1, 1, 1, 1);
        AppStartup.GetThemeManager().ClearStencil(0);
        AppStartup.GetThemeManager().CullFace(CullFaceMode.Back);
        ApplyCulling();
        AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        // Colour is blended by source alpha. The alpha channel uses the factors Zero and One, so
        // the destination alpha already in the buffer is kept.
        AppStartup.GetThemeManager().BlendFuncSeparate(BlendFactor.SrcAlpha, BlendFactor.OneMinusSrcAlpha, BlendFactor.Zero, BlendFactor.One);
        // Program point size and point sprites are enabled only outside gui mode.
        if (!AppStartup.guiMode) {
            AppStartup.GetThemeManager().Enable(EnableCap.ProgramPointSize);
            AppStartup.GetThemeManager().Enable(EnableCap.PointSprite);
        }
        ServiceRegistry.ResetModules();
        TextConstants.PrimaryText = AppStartup.GetThemeManager().GetString(StringName.Vendor);
        TextConstants.SecondaryText = AppStartup.GetThemeManager().GetString(StringName.Version);
        TextConstants.TertiaryText = AppStartup.GetThemeManager().GetString(StringName.Renderer);
        TextConstants.QuaternaryText = AppStartup.GetThemeManager().GetString(StringName.ShadingLanguageVersion);
        CreateWidgets();
        // The picker is allocated at the view size known now. Render and ReloadWidgets resize it
        // when the view changes.
        GetPicker().Allocate(ViewWidth(), ViewHeight());
        // Point, line and thick-line buffers start with room for 100 entries; the slice layer
        // starts with 1000.
        nodePoints = new PointBuffer(100, EncodedStringTable.LookupString(-2032602055));
        notes = new System.Collections.Generic.List<NoteLabel>();
        nodeHighlights = new PointBuffer(100, EncodedStringTable.LookupString(-2032602110));
        nodeLines = new ColoredLineBuffer(100, EncodedStringTable.LookupString(-2032602002));
        lineLayer = new ColoredLineBuffer(100, EncodedStringTable.LookupString(-2032601994));
        hoverTriangles = new ThickLineRenderer(100, 0.01f, EncodedStringTable.LookupString(-2032602047), false);
        sliceTriangles = new ThickLineRenderer(1000, 0.01f, EncodedStringTable.LookupString(-2032601947), true);
        gridTriangles = new ThickLineRenderer(100, 0f, EncodedStringTable.LookupString(-2032601972), false);
        scaleLayer = new ThickLineRenderer(100, 0.01f, EncodedStringTable.LookupString(-2032601874), true);
        grid3D = new ItemCollection2();
        canvasLayer = new TriangleBatch(EncodedStringTable.LookupString(-2032601868));
        // A single unit quad from -0.5 to 0.5. Draw calls scale it to a width and height and place
        // its centre, which is how DrawSliceLayer, the selection label and DrawBitmap draw
        // rectangles.
        canvasLayer.BuildQuads(new System.Collections.Generic.List<BoundingBox3>(){new BoundingBox3(new Vector22(-0.5f, -0.5f), new Vector22(0.5f, 0.5f))}, 0f);
        supportLine = new PathRenderer2(EncodedStringTable.LookupString(-2032601915));
        supportLine.SetVertices(new Vector33[]{Vector33.Zero, Vector33.One});
        supportCircle = new ShapeRenderer(EncodedStringTable.LookupString(-2032601899));
        supportCircle.SetVertexData(new Vector33[]{Vector33.Zero, Vector33.One}, null);
        angleMarker = new CylinderMeshRenderer(0f, EncodedStringTable.LookupString(-2032602310));
        angleMarker.BuildHelix(10);
        arcMarkerA = new ShapeRenderer(EncodedStringTable.LookupString(-2032602357));
        // The first arc marker is a full circle (2π radians) and the second a quarter circle
        // (π/2); both use 40 segments.
        arcMarkerA.SetCircleData(6.283185307179586, 40);
        arcMarkerB = new ShapeRenderer(EncodedStringTable.LookupString(-2032602348));
        arcMarkerB.SetCircleData(1.5707963267948966, 40);
        planeMarker = new ShapeRenderer(EncodedStringTable.LookupString(-2032602266));
        planeMarker.SetCubeData();
        lineMarker = new ShapeRenderer(EncodedStringTable.LookupString(-2032602252));
        lineMarker.SetSquareData();
        textMarker = new MeshBufferRenderer(EncodedStringTable.LookupString(-2032602299));
        textMarker.SetBuffers(new Vector33[]{Vector33.Zero});
        Drawing2.Initialize();
        // Set only after every resource above exists, so IsActive, and with it CanRender and
        // CanHandleInput, stays false during setup.
        SetInitialized(true);
        isRendering = false;
        RequestRedraw(true);
    }
    /// <summary>
    /// Only marks the view for a refresh. The real resize work runs in Render through
    /// ReloadWidgets, where the context is current.
    /// </summary>
    private void OnViewResized(object sender, System.EventArgs e) {
        if (!IsActive()) {
            return;
        }
        needsRefresh = true;
    }
    /// <summary>
    /// Order matters here. The viewport is updated first, then the camera, so the aspect ratio
    /// comes from the new size. Widgets then lay themselves out again, and the picker is resized
    /// and marked dirty so ids are redrawn at the new size.
    /// </summary>
    public void ReloadWidgets() {
        UpdateViewSize();
        ApplyCamera();
        GetWidgets().ForEach(new System.Action<LayoutItem>((LayoutItem widget) => widget.OnFocusLost()));
        GetPicker().Resize(ViewWidth(), ViewHeight());
        GetPicker().MarkDirty();
        needsRefresh = false;
    }
    /// <summary>
    /// Builds a multi-line GL information text into StatusText. It covers vendor, version,
    /// renderer, shading language, maximum viewport and renderbuffer sizes, and the default text
    /// encoding. A warning is shown when the context's major version is below 3.
    /// </summary>
    private void ReadGlInfo() {
        SetStatusText(EncodedStringTable.LookupString(-2032602283));
        string info;
        int[] viewportDims, renderbufferSize;
        int majorVersion = AppStartup.GetThemeManager().GetInteger(GetPName.MajorVersion);
        string version;
        int minorVersion = AppStartup.GetThemeManager().GetInteger(GetPName.MinorVersion);
        // For example, major 2 and minor 1 join into a version string built from 2, a separator
        // and 1, which goes into the warning text.
        if (majorVersion < 3) {
            version = majorVersion.ToString() + EncodedStringTable.LookupString(-2032509585) + minorVersion.ToString();
            AppStartup.GetErrorLogger().ShowWarning(string.Format(LocalizedStrings.LocalizedText287(), (object)version));
        }
        viewportDims = new int[2];
        info = string.Empty;
        info = info + EncodedStringTable.LookupString(-2032602181) + AppStartup.GetThemeManager().GetString(StringName.Vendor) + System.Environment.NewLine;
        info = info + EncodedStringTable.LookupString(-2032602230) + AppStartup.GetThemeManager().GetString(StringName.Version) + System.Environment.NewLine;
        info = info + EncodedStringTable.LookupString(-2032602214) + AppStartup.GetThemeManager().GetString(StringName.Renderer) + System.Environment.NewLine;
        info = info + EncodedStringTable.LookupString(-2032602133) + AppStartup.GetThemeManager().GetString(StringName.ShadingLanguageVersion) + System.Environment.NewLine;
        AppStartup.GetThemeManager().GetInteger(GetPName.MaxRenderbufferSize);
        AppStartup.GetThemeManager().GetInteger(GetPName.MaxViewportDims, viewportDims);
        info = info + EncodedStringTable.LookupString(-2032602125) + viewportDims[0].ToString() + EncodedStringTable.LookupString(-2032643107) + viewportDims[1].ToString() + System.Environment.NewLine;
        renderbufferSize = new int[1];
        AppStartup.GetThemeManager().GetInteger(GetPName.MaxRenderbufferSize, renderbufferSize);
        info = info + EncodedStringTable.LookupString(-2032602577) + renderbufferSize[0].ToString() + System.Environment.NewLine;
        info = info + EncodedStringTable.LookupString(-2032602615) + System.Text.Encoding.Default.BodyName + EncodedStringTable.LookupString(-2032602607) + System.Text.Encoding.Default.WebName + EncodedStringTable.LookupString(-2032509569) + System.Environment.NewLine;
        SetStatusText(info);
    }
    /// <summary>
    /// Applies the host size to the GL viewport and remembers it, so Render can detect the next
    /// change.
    /// </summary>
    public void UpdateViewSize() {
        AppStartup.GetThemeManager().Viewport(0, 0, ViewWidth(), ViewHeight());
        lastHeight = ViewHeight();
        lastWidth = ViewWidth();
    }
    /// <summary>
    /// Resets the zoom and then places the camera looking at the machine from the given direction,
    /// which points from the target toward the eye. The eye sits cameraDistanceFactor times the
    /// largest machine dimension away.
    /// </summary>
    public void FitToBounds(Vector33 direction) {
        ResetZoom();
        SceneState.cameraUp = Vector33.UnitZ;
        // When looking straight along ±Z, the default Z up would be parallel to the view direction
        // and LookAt could not build a basis, so Y or -Y is used as up instead.
        if (ListUtil.ApproxEquals(direction, Vector33.UnitZ)) {
            SceneState.cameraUp = Vector33.UnitY;
        } else if (ListUtil.ApproxEquals(direction, -Vector33.UnitZ)) {
            SceneState.cameraUp = -Vector33.UnitY;
        }
        float largestSize = System.Math.Max(SceneState.GetMachine().SizeX, System.Math.Max(SceneState.GetMachine().SizeY, SceneState.GetMachine().SizeZ));
        // The target is centred in X and Y at a quarter of the machine height. For a machine 100
        // high it sits at Z 25.
        SceneState.cameraTarget = new Vector33(0f, 0f, SceneState.GetMachine().SizeZ / 4f);
        SceneState.cameraPosition = SceneState.cameraTarget + largestSize * cameraDistanceFactor * direction;
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, true, true, false, true));
    }
    /// <summary>
    /// Resets both zoom values to 1 and picks viewSize so the whole machine fits, with a 1.5
    /// margin. At 800×600 (aspect 1.333), a 200×150×100 machine gives 300 across and 150 tall; 300
    /// / 1.333 = 225, which is not below 150, so viewSize is 300. A 100×100×300 machine gives 150
    /// and 450; 112.5 is below 450, so viewSize becomes 450 × 1.333 = 600.
    /// </summary>
    private void ResetZoom() {
        SceneState.zoom2D = 1f;
        SceneState.zoomOrtho = 1f;
        // The size is read through the main window's modelView member.
        float width = AppStartup.GetMainWindow().modelView.ViewWidth();
        float height = AppStartup.GetMainWindow().modelView.ViewHeight();
        float aspect = width / height;
        float margin = 1.5f;
        float horizontalSize = System.Math.Max(SceneState.GetMachine().SizeX, SceneState.GetMachine().SizeY) * margin;
        float verticalSize = SceneState.GetMachine().SizeZ * margin;
        SceneState.viewSize = horizontalSize;
        if (horizontalSize / aspect < verticalSize) {
            SceneState.viewSize = verticalSize * aspect;
        }
    }
    /// <summary>
    /// Rebuilds the projection and view matrices from the camera fields and the zoom values. It
    /// does nothing until a machine exists. Every camera change in this class, from wheel, drag, 3D
    /// mouse or resize, ends by calling it.
    /// </summary>
    public void ApplyCamera() {
        if (SceneState.GetMachine() == null) {
            return;
        }
        // A zero width or height is replaced by 1, so the aspect ratio and pixelSize never divide
        // by zero.
        if (ViewWidth() == 0) {
            SetViewWidth(1);
        }
        if (ViewHeight() == 0) {
            SetViewHeight(1);
        }
        float aspect = (float)ViewWidth() / (float)ViewHeight();
        float width, height, offsetY;
        if (ViewHelper.Is2DView(SceneState.viewMode)) {
            // In 2D views the visible width is viewSize × zoom2D, and the height follows from the
            // aspect ratio.
            float viewWidth = SceneState.viewSize * SceneState.zoom2D;
            float viewHeight = viewWidth / aspect;
            // World units per screen pixel. Pan2D multiplies pixel deltas by this so the scene
            // follows the cursor exactly.
            SceneState.pixelSize = viewWidth / ViewWidth();
            SceneState.SetCurrentScale(Matrix42.CreateOrthographic(viewWidth, viewHeight, -100f, 10000f));
            SceneState.SetCurrentOffset(Matrix42.LookAt(SceneState.cameraPosition, SceneState.cameraTarget, SceneState.cameraUp));
        } else {
            if (SceneState.viewMode == LayoutMode.Perspective) {
                // Perspective uses a 36 degree vertical field of view (π/5 radians), with near 1
                // and far 10000.
                SceneState.SetCurrentScale(Matrix42.CreatePerspectiveFieldOfView(0.62831855f, aspect, 1f, 10000f));
            } else {
                // For example, viewSize 300 with zoomOrtho 1 in an 800×600 view gives a volume 300
                // wide and 225 tall, centred on the view axis because offsetY is 0.
                width = SceneState.viewSize * SceneState.zoomOrtho;
                height = width / aspect;
                offsetY = 0f;
                SceneState.SetCurrentScale(Matrix42.CreateOrthographicOffCenter(width / -2f, width / 2f, height / -2f + offsetY, height / 2f + offsetY, -100f, 10000f));
            }
            // Up is normalized in place before LookAt, since Rotate and the 3D-mouse code can
            // leave it off unit length.
            SceneState.cameraUp.Normalize();
            SceneState.SetCurrentOffset(Matrix42.LookAt(SceneState.cameraPosition, SceneState.cameraTarget, SceneState.cameraUp));
        }
        // When the slider exists, the slice range is pushed from its current selection every time
        // the camera changes.
        if (sliceSlider != null) {
            SceneState.UpdateSliceRange(sliceSlider.GetSelectedLower(), sliceSlider.GetSelectedUpper());
        }
        SceneState.UpdateMoveDelta();
    }
    public float GetAspectRatio() {
        float width = ViewWidth();
        return width / ViewHeight();
    }
    /// <summary>
    /// Marshals the invalidate onto the UI thread, so timer, message and worker callbacks can all
    /// call this. Passing true also marks the picker dirty, so ids are read again after the next
    /// frame.
    /// </summary>
    public void RequestRedraw(bool invalidatePicker) {
        SelectionHelper.InvokeOnUiThread(new System.Action(() => {
            if (invalidatePicker) {
                GetPicker().MarkDirty();
            }
            host.Invalidate();
        }));
    }
    /// <summary>
    /// When OpenGL error logging is enabled, any exception from Render is written to a crash
    /// report. It is then rethrown with `throw;`, which keeps the original stack trace.
    /// </summary>
    private void OnPaint(object sender, System.EventArgs e) {
        try {
            Render();
        } catch (System.Exception ex) {
            if (SceneState.GetSettings().LogOpenGLErrors) {
                DebugDraw.WriteCrashReport(ex);
            }
            throw;
        }
    }
    /// <summary>
    /// Draws one frame when CanRender allows it. The steps run in this order: deferred disposals,
    /// resize handling, clear, backdrop, cross-section caps, scene objects, helper layers, tool and
    /// handle drawing, selection box, axes, view cube and widgets. The buffers are swapped only
    /// after all of them, and the picker is flushed after the swap.
    /// </summary>
    private void Render() {
        if (!CanRender()) {
            return;
        }
        isRendering = true;
        host.MakeCurrent();
        if (SceneState.GetSettings().LogOpenGLErrors) {
            DebugDraw.LogScene(EncodedStringTable.LookupString(-2032602526));
        }
        // Deferred End calls run here because the GL context was just made current on this thread.
        DisposePending();
        if (needsRefresh) {
            ReloadWidgets();
        }
        // The host size is compared with the last applied size, so a resize that comes without
        // needsRefresh still updates the viewport.
        if (lastWidth != ViewWidth() || lastHeight != ViewHeight()) {
            UpdateViewSize();
        }
        // The picker must match the viewport pixel for pixel, or GetPixel would read ids from the
        // wrong place.
        if (lastHeight != GetPicker().height || lastWidth != GetPicker().width) {
            GetPicker().Resize(lastWidth, lastHeight);
            GetPicker().MarkDirty();
        }
        // The background colour is read from the palette every frame, so palette changes show on
        // the next redraw.
        Vector4 background = DrawingHelpers.ToNormalizedRgba(ColorPalette.GetBackgroundColor());
        AppStartup.GetThemeManager().ClearColor(background.X, background.Y, background.Z, 1f);
        AppStartup.GetThemeManager().Clear(ClearMask.ColorBufferBit | ClearMask.DepthBufferBit | ClearMask.StencilBufferBit);
        SceneOverlay.DrawBackdrop(ViewWidth(), ViewHeight());
        // The platform image is drawn either under the scene here or over everything near the end
        // of the frame, depending on platformOnTop.
        if (!ColorPalette.platformOnTop) {
            SceneOverlay.DrawPlatformImage(ViewWidth(), ViewHeight(), GetPixelScale());
        }
        // Caps are drawn only with an active slice, cross-section drawing enabled and no object
        // drag running.
        if (SceneState.sliceActive && SceneState.GetSettings().DrawCrossSection && !SceneState.objectSelection.IsDragging) {
            // When the support and model cap colours differ, supports and models get separate
            // passes so each can be filled with its own colour. Otherwise a single pass covers
            // both.
            if (DrawingHelpers.ToArgb(SceneState.GetSettings().CrossSectionColor) != DrawingHelpers.ToArgb(SceneState.GetSettings().CrossSectionColorSupports)) {
                DrawCrossSection(SceneState.GetSettings().CrossSectionColorSupports, true, false);
                DrawCrossSection(SceneState.GetSettings().CrossSectionColor, false, true);
            } else {
                DrawCrossSection(SceneState.GetSettings().CrossSectionColor, true, true);
            }
        }
        SceneOverlay.DrawOverlays();
        // Culling is switched off for the sliced object draw in these cases: cross sections
        // disabled, both slice planes present, or a drag in progress. Faces seen from behind
        // through the cut are then drawn too. ApplyCulling restores the normal setting right
        // after.
        if (SceneState.sliceActive) {
            if (!SceneState.GetSettings().DrawCrossSection || (SceneState.hasLowerSlice && SceneState.hasUpperSlice || SceneState.objectSelection.IsDragging)) {
                AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
            }
        }
        // The main objects are drawn between EnableSliceLock and DisableSliceLock. The extra
        // objects are drawn after the lock is released.
        SceneState.EnableSliceLock();
        SceneState.NotifyObjectsChanged();
        SceneState.DisableSliceLock();
        ApplyCulling();
        SceneState.NotifyExtraObjectsChanged();
        grid3D.FinalizeAll();
        // The scale layer is drawn in the selection colour with an identity transform.
        scaleLayer.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().SelectionColor));
        DrawHelpers();
        // A non-default tool draws its own content after the helpers.
        if (SceneState.HasNonDefaultTool()) {
            SceneState.activeMode.Render();
        }
        if (SceneState.objectSelection.GetHandleCount() > 0) {
            SceneState.objectSelection.DrawHandles(false);
        }
        // A non-empty size means a rubber-band selection is in progress.
        if (!selectionBoxSize.IsEmpty) {
            DrawSelectionBox();
        }
        SceneOverlay.DrawAxesOnly();
        // The view cube is drawn after the axes and before the widgets.
        GetDragger().Draw(ViewWidth(), ViewHeight(), GetPixelScale(), false);
        DrawWidgets();
        // The on-top platform image is skipped when work flows are configured.
        if (ColorPalette.platformOnTop && SceneState.GetSettings().WorkFlows.Count == 0) {
            SceneOverlay.DrawPlatformImage(ViewWidth(), ViewHeight(), GetPixelScale());
        }
        // The picker is flushed only after the swap, and only if something marked it dirty.
        host.SwapBuffers();
        GetPicker().FlushIfDirty();
        MessageBus.GetInstance().Publish(new ChangedMessage2());
        isRendering = false;
    }
    /// <summary>
    /// Rendering needs an active view, a machine and a print profile, and SceneState must not be
    /// busy.
    /// </summary>
    private bool CanRender() {
        if (!IsActive()) {
            return false;
        }
        if (SceneState.GetMachine() == null || SceneState.GetPrintProfile() == null) {
            return false;
        }
        if (SceneState.GetBusy()) {
            return false;
        }
        if (SceneState.isDirty) {
            AppStartup.Exit();
        }
        return true;
    }
    /// <summary>
    /// Same gates as CanRender, plus no pending configuration loads, so input is ignored while
    /// configurations are still loading.
    /// </summary>
    private bool CanHandleInput() {
        if (!IsActive()) {
            return false;
        }
        if (SceneState.GetMachine() == null || SceneState.GetPrintProfile() == null) {
            return false;
        }
        if (ConfigLoader.pendingLoads.Count > 0) {
            return false;
        }
        if (SceneState.GetBusy()) {
            return false;
        }
        if (SceneState.isDirty) {
            AppStartup.Exit();
        }
        return true;
    }
    /// <summary>
    /// Fills the holes that slice planes cut into closed meshes, using a stencil count. Colour and
    /// depth writes are turned off and every face is drawn once. Stencil starts at 127; front faces
    /// decrement it and back faces increment it. A pixel left above 127 sees more back faces than
    /// front faces, which means the cut opened the mesh there. A screen-sized quad is then drawn
    /// only where the stencil is above 127.
    /// </summary>
    private void DrawCrossSection(SkiaSharp.SKColor color, bool supports, bool models) {
        AppStartup.GetThemeManager().Enable(EnableCap.CullFace);
        // With two slice planes, only the cap facing the camera is drawn. The other plane is
        // removed for that pass, and both planes and flags are restored at the end.
        if (SceneState.hasUpperSlice && SceneState.hasLowerSlice) {
            Vector4 savedLower = SceneState.lowerSlicePlane;
            Vector4 savedUpper = SceneState.upperSlicePlane;
            // Camera below the lower bound: the upper plane is dropped so only the lower cut is
            // capped. With the camera between the bounds neither branch runs and no cap is drawn.
            if (SceneState.cameraPosition.Z < SceneState.sliceLowerBound) {
                SceneState.DisableSliceLock();
                SceneState.hasUpperSlice = false;
                SceneState.upperSlicePlane = Vector4.Zero;
                SceneState.EnableSliceLock();
                SceneState.sliceVisible = true;
                AppStartup.GetThemeManager().Enable(EnableCap.StencilTest);
                AppStartup.GetThemeManager().StencilMask(uint.MaxValue);
                // 127 is the midpoint of an 8-bit stencil, so counts can go down or up without
                // wrapping.
                AppStartup.GetThemeManager().ClearStencil(127);
                AppStartup.GetThemeManager().Clear(ClearMask.StencilBufferBit);
                // Colour, depth writes and depth testing are off, so this pass only counts faces
                // in the stencil and leaves no visible trace.
                AppStartup.GetThemeManager().ColorMask(false, false, false, false);
                AppStartup.GetThemeManager().DepthMask(false);
                AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
                // Front faces always pass the stencil test and back faces never do. Combined with
                // the StencilOp below, front faces decrement and back faces increment.
                AppStartup.GetThemeManager().StencilFuncSeparate(StencilFace.Front, StencilFunction.Always, 1, uint.MaxValue);
                AppStartup.GetThemeManager().StencilFuncSeparate(StencilFace.Back, StencilFunction.Never, 1, uint.MaxValue);
                // The three operations apply on stencil fail, depth fail and pass. Back faces fail
                // and increment; front faces pass, because depth testing is off, and decrement.
                AppStartup.GetThemeManager().StencilOp(StencilOperation.IncrWrap, StencilOperation.DecrWrap, StencilOperation.DecrWrap);
                AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
                // Choose which geometry is counted: both models and supports, models only, or
                // supports only.
                if (models & supports) {
                    SceneState.NotifyObjectsChanged();
                } else if (models) {
                    SceneState.ProcessActiveObjectParts();
                } else if (supports) {
                    SceneState.RefreshActiveObjects();
                }
                AppStartup.GetThemeManager().Enable(EnableCap.CullFace);
                // Stencil writes are frozen and normal drawing state comes back, so the cap quad
                // only tests the stencil and leaves it unchanged.
                AppStartup.GetThemeManager().StencilMask(0u);
                AppStartup.GetThemeManager().ColorMask(true, true, true, true);
                AppStartup.GetThemeManager().DepthMask(true);
                AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
                // Less with reference 127 passes where 127 is less than the stored value, so only
                // pixels with more back faces than front faces get the cap colour.
                AppStartup.GetThemeManager().StencilFunc(StencilFunction.Less, 127, uint.MaxValue);
                AppStartup.GetThemeManager().StencilOp(StencilOperation.Keep, StencilOperation.Keep, StencilOperation.Keep);
                AppStartup.GetThemeManager().CullFace(CullFaceMode.Back);
                SceneState.DisableSliceLock();
                // The slice lock is released first so the quad itself is not clipped. The quad is
                // drawn at depth 1000 over the whole view.
                DrawSliceLayer(color, ViewWidth(), ViewHeight(), 1000f);
                AppStartup.GetThemeManager().Disable(EnableCap.StencilTest);
                SceneState.sliceVisible = false;
            }
            // Camera above the upper bound: the lower plane is dropped and the upper plane
            // restored from the saved value, since the branch above may have cleared it.
            if (SceneState.cameraPosition.Z > SceneState.sliceUpperBound) {
                SceneState.DisableSliceLock();
                SceneState.hasLowerSlice = false;
                SceneState.lowerSlicePlane = Vector4.Zero;
                SceneState.hasUpperSlice = true;
                SceneState.upperSlicePlane = savedUpper;
                SceneState.EnableSliceLock();
                SceneState.sliceVisible = true;
                AppStartup.GetThemeManager().Enable(EnableCap.StencilTest);
                AppStartup.GetThemeManager().StencilMask(uint.MaxValue);
                AppStartup.GetThemeManager().ClearStencil(127);
                AppStartup.GetThemeManager().Clear(ClearMask.StencilBufferBit);
                AppStartup.GetThemeManager().ColorMask(false, false, false, false);
                AppStartup.GetThemeManager().DepthMask(false);
                AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
                AppStartup.GetThemeManager().StencilFuncSeparate(StencilFace.Front, StencilFunction.Always, 1, uint.MaxValue);
                AppStartup.GetThemeManager().StencilFuncSeparate(StencilFace.Back, StencilFunction.Never, 1, uint.MaxValue);
                AppStartup.GetThemeManager().StencilOp(StencilOperation.IncrWrap, StencilOperation.DecrWrap, StencilOperation.DecrWrap);
                AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
                if (models & supports) {
                    SceneState.NotifyObjectsChanged();
                } else if (models) {
                    SceneState.ProcessActiveObjectParts();
                } else if (supports) {
                    SceneState.RefreshActiveObjects();
                }
                AppStartup.GetThemeManager().Enable(EnableCap.CullFace);
                AppStartup.GetThemeManager().StencilMask(0u);
                AppStartup.GetThemeManager().ColorMask(true, true, true, true);
                AppStartup.GetThemeManager().DepthMask(true);
                AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
                AppStartup.GetThemeManager().StencilFunc(StencilFunction.Less, 127, uint.MaxValue);
                AppStartup.GetThemeManager().StencilOp(StencilOperation.Keep, StencilOperation.Keep, StencilOperation.Keep);
                AppStartup.GetThemeManager().CullFace(CullFaceMode.Back);
                SceneState.DisableSliceLock();
                DrawSliceLayer(color, ViewWidth(), ViewHeight(), 1000f);
                AppStartup.GetThemeManager().Disable(EnableCap.StencilTest);
                SceneState.sliceVisible = false;
            }
            // Both planes and both flags are put back, whichever branch ran.
            SceneState.lowerSlicePlane = savedLower;
            SceneState.upperSlicePlane = savedUpper;
            SceneState.hasUpperSlice = true;
            SceneState.hasLowerSlice = true;
        } else {
            // With a single slice plane, that plane is capped directly, without the camera-side
            // test.
            SceneState.EnableSliceLock();
            SceneState.sliceVisible = true;
            AppStartup.GetThemeManager().Enable(EnableCap.StencilTest);
            AppStartup.GetThemeManager().StencilMask(uint.MaxValue);
            AppStartup.GetThemeManager().ClearStencil(127);
            AppStartup.GetThemeManager().Clear(ClearMask.StencilBufferBit);
            AppStartup.GetThemeManager().ColorMask(false, false, false, false);
            AppStartup.GetThemeManager().DepthMask(false);
            AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
            AppStartup.GetThemeManager().StencilFuncSeparate(StencilFace.Front, StencilFunction.Always, 1, uint.MaxValue);
            AppStartup.GetThemeManager().StencilFuncSeparate(StencilFace.Back, StencilFunction.Never, 1, uint.MaxValue);
            AppStartup.GetThemeManager().StencilOp(StencilOperation.IncrWrap, StencilOperation.DecrWrap, StencilOperation.DecrWrap);
            AppStartup.GetThemeManager().Disable(EnableCap.CullFace);
            if (models & supports) {
                SceneState.NotifyObjectsChanged();
            } else if (models) {
                SceneState.ProcessActiveObjectParts();
            } else if (supports) {
                SceneState.RefreshActiveObjects();
            }
            AppStartup.GetThemeManager().Enable(EnableCap.CullFace);
            AppStartup.GetThemeManager().StencilMask(0u);
            AppStartup.GetThemeManager().ColorMask(true, true, true, true);
            AppStartup.GetThemeManager().DepthMask(true);
            AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
            AppStartup.GetThemeManager().StencilFunc(StencilFunction.Less, 127, uint.MaxValue);
            AppStartup.GetThemeManager().StencilOp(StencilOperation.Keep, StencilOperation.Keep, StencilOperation.Keep);
            AppStartup.GetThemeManager().CullFace(CullFaceMode.Back);
            SceneState.DisableSliceLock();
            // The single-plane cap uses the requested colour at alpha 128, so it is half
            // transparent.
            SkiaSharp.SKColor halfTransparent = new SkiaSharp.SKColor(color.Red, color.Green, color.Blue, (byte)128);
            DrawSliceLayer(halfTransparent, ViewWidth(), ViewHeight(), 1000f);
            AppStartup.GetThemeManager().Disable(EnableCap.StencilTest);
            SceneState.sliceVisible = false;
        }
        // The normal culling setting is restored after the pass forced culling on.
        ApplyCulling();
    }
    /// <summary>
    /// Draws the unit quad scaled to width × height and centred on the view, with a pixel-space
    /// orthographic projection. The previous transform is saved before and restored after, so the
    /// caller's matrices are unchanged.
    /// </summary>
    public void DrawSliceLayer(SkiaSharp.SKColor color, int width, int height, float depth) {
        SceneState.SaveTransform();
        SceneState.SetCurrentScale(Matrix42.CreateOrthographicOffCenter(0f, (float)width, 0f, (float)height, -1000f, 1000f));
        canvasLayer.Draw((float)width, (float)height, (float)(width / 2), (float)(height / 2), depth, DrawingHelpers.ToNormalizedRgba(color), MeshDrawMode.Solid);
        SceneState.RestoreTransform();
    }
    /// <summary>
    /// Draws the rubber-band rectangle and a text label next to it in pixel space. The label bitmap
    /// is cached in axisLabel and rebuilt only when its width changes.
    /// </summary>
    private void DrawSelectionBox() {
        BeginOverlay(ViewWidth(), ViewHeight());
        RenderQueue.End();
        // The rectangle is centred at the press point plus half the signed size. A drag to the
        // lower left therefore gives a negative size and a centre left of and below the press
        // point.
        ShapeRenderer.DrawRectangle(new Vector22((float)selectionBoxSize.Width, (float)selectionBoxSize.Height), new Vector33((float)(mouseDownPoint.X + selectionBoxSize.Width / 2), (float)(mouseDownPoint.Y + selectionBoxSize.Height / 2), 0.9f), DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.DimGray), 1f);
        if (SceneState.GetSettings().AntiAliasingInterface != 0) {
            RenderQueue.Begin();
        }
        int labelWidth;
        SkiaSharp.SKFont font = ColorPalette.GetFont(LocalizedStrings.ResourceText0012());
        // The font is enlarged by the DPI scale for measuring and rendering the label. The same
        // font object is divided back at the end of the method.
        font.Size *= GetPixelScale();
        labelWidth = (int)DrawingHelpers.MeasureTextBounds(font, LocalizedStrings.ResourceText0012()).Width;
        // An odd measured width is rounded up to an even one, so halving it for the centred text
        // gives a whole pixel.
        if (labelWidth % 2 != 0) {
            labelWidth++;
        }
        // Adds 20 logical pixels of padding; at scale 2 that is 40, and the label is also 40 high.
        labelWidth += (int)(20f * GetPixelScale());
        int labelHeight = (int)(20f * GetPixelScale());
        // The label is placed at the box's left edge and 5 pixels below its lower edge, in
        // bottom-up coordinates.
        float labelX = System.Math.Min(mouseDownPoint.X + selectionBoxSize.Width, mouseDownPoint.X);
        float labelY = System.Math.Min(mouseDownPoint.Y + selectionBoxSize.Height, mouseDownPoint.Y) - labelHeight - 5;
        // The texture is rebuilt when it was never loaded or when its width no longer matches; an
        // existing texture of the wrong width is released first.
        if (!axisLabel.IsLoaded() || axisLabel.GetWidth() != labelWidth) {
            if (axisLabel.IsLoaded() && axisLabel.GetWidth() != labelWidth) {
                axisLabel.End();
            }
            using (SkiaSharp.SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(labelWidth, labelHeight)) {
                using (SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(bitmap)) {
                    DrawingHelpers.DrawPaddedLabel(canvas, LocalizedStrings.ResourceText0012(), labelWidth / 2, labelHeight / 2, 6f, font, ColorPalette.GetShadeColor(0.3f), ColorPalette.GetTextColor(), 0f);
                }
                axisLabel.Load(bitmap);
            }
        }
        font.Size /= GetPixelScale();
        axisLabel.Bind(true);
        canvasLayer.Draw((float)labelWidth, (float)labelHeight, labelX, labelY, 0.9f);
        axisLabel.Unbind();
        EndOverlay();
    }
    /// <summary>
    /// Draws only the active widgets, in ascending TabIndex order, inside one overlay pass. With no
    /// widgets there is no overlay pass at all.
    /// </summary>
    private void DrawWidgets() {
        if (GetWidgets().Count == 0) {
            return;
        }
        BeginOverlay();
        System.Linq.IOrderedEnumerable<LayoutItem> ordered = System.Linq.Enumerable.OrderBy<LayoutItem, int>(GetWidgets(), (LayoutItem widget) => widget.TabIndex);
        foreach (LayoutItem widget in System.Linq.Enumerable.Where<LayoutItem>(ordered, (LayoutItem item) => item.IsActive)) {
            widget.Draw();
        }
        EndOverlay();
    }
    /// <summary>
    /// Runs the deferred End calls and empties the list under RenderQueue.QueueLock, so additions
    /// made under the same lock cannot interleave with the loop.
    /// </summary>
    private void DisposePending() {
        lock (RenderQueue.QueueLock) {
            foreach (IStepper item in pendingDisposables) {
                item.End();
            }
            pendingDisposables.Clear();
        }
    }
    public void BeginOverlay() {
        BeginOverlay(ViewWidth(), ViewHeight());
    }
    /// <summary>
    /// Switches to a pixel-space orthographic projection with (0,0) at the bottom left and depth
    /// testing off. The current transform is saved, so every call must be paired with EndOverlay.
    /// </summary>
    public void BeginOverlay(int width, int height) {
        inOverlay = true;
        AppStartup.GetThemeManager().Disable(EnableCap.DepthTest);
        SceneState.SaveTransform();
        SceneState.SetCurrentScale(Matrix42.CreateOrthographicOffCenter(0f, (float)width, 0f, (float)height, -1f, 1f));
    }
    /// <summary>
    /// Draws a bitmap at a pixel position inside its own overlay pass. The texture is created for
    /// this call and released after it.
    /// </summary>
    public void DrawBitmap(int width, int height, Vector22 position, SkiaSharp.SKBitmap bitmap) {
        BeginOverlay(width, height);
        ImageHolder image = new ImageHolder(bitmap, EncodedStringTable.LookupString(-2032602550));
        image.Bind(true);
        // The position is rounded to whole pixels so the texture is not sampled between texels.
        position.X = (float)System.Math.Round((double)position.X, 0);
        position.Y = (float)System.Math.Round((double)position.Y, 0);
        AppStartup.GetMainWindow().modelView.canvasLayer.Draw((float)bitmap.Width, (float)bitmap.Height, position.X, position.Y, 0.9f);
        image.Unbind();
        AppStartup.GetMainWindow().modelView.EndOverlay();
        image.End();
    }
    /// <summary>
    /// Restores the transform saved by BeginOverlay, re-enables depth testing and clears inOverlay.
    /// </summary>
    public void EndOverlay() {
        SceneState.RestoreTransform();
        AppStartup.GetThemeManager().Enable(EnableCap.DepthTest);
        inOverlay = false;
    }
    /// <summary>
    /// Draws the helper content in a fixed order when helpersEnabled is set: notice banner, grey
    /// items, banners, notes, node points and lines, triangle layers, the six support lists and
    /// finally the extra overlay. Later items are drawn over earlier ones.
    /// </summary>
    private void DrawHelpers() {
        if (!helpersEnabled) return;
        if (noticeBanner != null) {
            noticeBanner.Draw(default(System.Nullable<DrawOptions>), null);
        }
        if (grayItems != null && grayItems.Count > 0) {
            for (int i = 0; i < grayItems.Count; i++) {
                grayItems[i].Draw(SkiaSharp.SKColors.Gray);
            }
        }
        if (banners != null) {
            for (int i = 0; i < banners.Count; i++) {
                banners[i].Apply();
            }
        }
        foreach (NoteLabel note in notes) {
            note.Draw();
        }
        // Node points are drawn at size 20, highlights at 15 and lines at width 3, all with
        // identity transforms.
        nodePoints.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeColor), 20f);
        nodeHighlights.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeColor), 15f);
        nodeLines.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeLineColor), 3f);
        lineLayer.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SceneState.GetSettings().NodeLineColor), 3f);
        hoverTriangles.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.Gray));
        gridTriangles.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.Gray));
        sliceTriangles.Draw(Matrix42.Identity, DrawingHelpers.ToNormalizedRgba(SkiaSharp.SKColors.Gray));
        // The support preview colour is read once per frame and shared by all six support lists.
        SkiaSharp.SKColor supportColor = SceneState.GetSettings().SupportPreviewColor;
        supportItemsA.ForEach(new System.Action<StructuralMember>((StructuralMember item) => item.Draw(supportColor)));
        supportItemsB.ForEach(new System.Action<NodeLine>((NodeLine item) => item.Render(supportColor)));
        supportItemsC.ForEach(new System.Action<BraceElement>((BraceElement item) => item.DrawWithColor(supportColor)));
        supportItemsD.ForEach(new System.Action<StructuralMember>((StructuralMember item) => item.Draw(supportColor)));
        supportItemsE.ForEach(new System.Action<NodeLine>((NodeLine item) => item.Render(supportColor)));
        supportItemsF.ForEach(new System.Action<BraceElement>((BraceElement item) => item.DrawWithColor(supportColor)));
        if (extraOverlay != null) {
            extraOverlay.Draw(default(System.Nullable<DrawOptions>), null);
        }
    }
    /// <summary>
    /// Every widget receives the key; none of them can stop the others from seeing it.
    /// </summary>
    public void OnKeyPressed(FCore.fservices.KeyService.FKey key) {
        foreach (LayoutItem widget in GetWidgets()) {
            widget.OnKeyDown(key);
        }
    }
    /// <summary>
    /// Starts a press. It records the press point, time and camera snapshots, then chooses panning
    /// or rotation for the right and middle buttons. For the left button it lets widgets, gizmos,
    /// the view cube and part dragging react. The press is published at the end unless a pressed
    /// widget returned early.
    /// </summary>
    private void OnMouseDownEvent(object sender, ValueChangedArgs e) {
        if (!CanHandleInput()) {
            return;
        }
        int x = e.GetLevel();
        int y = e.GetIndex();
        MouseButtonKind button;
        uint pickedId;
        // Widgets, the picker and mouseDownPoint all use bottom-up Y; UpdateRay takes the raw
        // top-down Y.
        int flippedY = ViewHeight() - y;
        button = e.GetSource();
        mouseDown = true;
        mouseDownPoint = new SkiaSharp.SKPointI(x, flippedY);
        mouseDownTicks = System.DateTime.Now.Ticks;
        selectionBoxSize = new SkiaSharp.SKSizeI(0, 0);
        dragStartPosition = SceneState.cameraPosition;
        dragStartTarget = SceneState.cameraTarget;
        // Right vector, perpendicular to both the view axis and up, captured once; Rotate pitches
        // around it for the whole drag.
        dragStartRight = Vector33.Cross(SceneState.cameraPosition - SceneState.cameraTarget, SceneState.cameraUp).Normalized();
        isPanning = false;
        isRotating = false;
        UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
        if (button == MouseButtonKind.Right || button == MouseButtonKind.Middle) {
            // Right-drag pans when the overlay is visible and rotates otherwise; middle-drag
            // always pans.
            if (SceneState.IsOverlayVisible() || button == MouseButtonKind.Middle) {
                isPanning = true;
                // The grab point is where the cursor ray meets the plane through the target that
                // is normal to the view axis. Pan3D keeps this point under the cursor.
                dragStartHit = GeometryHelper.IntersectLines(currentRay, SceneState.cameraPosition - SceneState.cameraTarget, SceneState.cameraTarget);
                dragStartView = SceneState.GetCurrentOffset();
                dragStartProjection = SceneState.GetCurrentScale();
            } else {
                isRotating = true;
                rotateStartX = GetProjection().GetPointOnCircle(x, ViewWidth());
                rotateStartY = GetProjection().GetPointOnRing(y, ViewHeight());
            }
        } else if (button == MouseButtonKind.Left) {
            // Widgets are notified through OnMouseMove with the press position. If any of them
            // ends up pressed, the scene does not see the click.
            foreach (LayoutItem widget in GetWidgets()) {
                widget.OnMouseMove(x, flippedY);
            }
            if (System.Linq.Enumerable.Count<LayoutItem>(GetWidgets(), (LayoutItem widget) => widget.IsPressed) > 0) {
                return;
            }
            // Id under the cursor. Values below the picker's DefaultChannel go to the selection's
            // gizmo picking.
            pickedId = GetPicker().GetPixel(x, flippedY);
            if (pickedId < RenderTarget.DefaultChannel) {
                SceneState.objectSelection.PickGizmo(pickedId, currentRay);
            }
            // Pressing on a view-cube face starts rotation just like a right-drag, and activates
            // the cube.
            if (GetDragger().IsFaceVisible(pickedId)) {
                isRotating = true;
                rotateStartX = GetProjection().GetPointOnCircle(x, ViewWidth());
                rotateStartY = GetProjection().GetPointOnRing(y, ViewHeight());
                GetDragger().Activate();
            }
            // With DragPartXYOnMouseDown and the default tool, each selected object that owns the
            // picked id starts a drag. Its offset is the point where the ray hits the picked
            // triangle.
            if (SceneState.GetSettings().DragPartXYOnMouseDown && !SceneState.HasNonDefaultTool()) {
                foreach (FCore.objects.ObjectGroup selected in SceneState.GetSelectedObjects()) {
                    if (selected.ContainsId(pickedId)) {
                        SceneState.objectSelection.AddDragObject(selected, GetPartDragOffset(selected, pickedId, currentRay));
                    }
                }
            }
        }
        MessageBus.GetInstance().Publish<RenderSettings>(new RenderSettings(button, x, y, flippedY));
    }
    /// <summary>
    /// Tracks the pointer. Transient layers are cleared on every move. Hover and throttling apply
    /// only with the default tool. With no button down, the tool hover and the support probe run;
    /// with a button down, the move pans, rotates, drags an object or grows the selection box. A
    /// redraw is requested when something changed.
    /// </summary>
    private void OnMouseMoveEvent(object sender, ValueChangedArgs e) {
        if (!CanHandleInput()) {
            return;
        }
        int x = e.GetLevel();
        int y = e.GetIndex();
        int flippedY = ViewHeight() - y;
        MouseButtonKind button = e.GetSource();
        // Transient helpers are rebuilt on every move, so anything added to them shows for a
        // single frame.
        ClearTransientLayers();
        // With the default tool, hover is updated on every move, but the rest of the handler runs
        // at most once per 40 ms window.
        if (!SceneState.HasNonDefaultTool()) {
            UpdateHover(x, y);
            if (!ThrottleMove()) {
                return;
            }
        }
        bool widgetHandled = false;
        // Widgets receive the move through OnMouseDown, with bottom-up Y.
        foreach (LayoutItem widget in GetWidgets()) {
            if (widget.OnMouseDown(x, flippedY)) {
                widgetHandled = true;
            }
        }
        if (widgetHandled) {
            RequestRedraw(false);
        }
        // With no button down, a tool that wants hover gets the ray. Otherwise the support probe
        // may publish a surface hit. Either path ends the handler.
        if (!mouseDown) {
            if (SceneState.HasNonDefaultTool() && SceneState.activeMode.WantsHover()) {
                UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                MessageBus.GetInstance().Publish<UpdateArgs>(new UpdateArgs(button, x, y, flippedY, currentRay));
                RequestRedraw(false);
                return;
            }
            if (ProbeSupportHit(x, y)) {
                RequestRedraw(false);
                return;
            }
        }
        bool redraw = false;
        if (mouseDown) {
            redraw = true;
            if (button == MouseButtonKind.Right || button == MouseButtonKind.Middle) {
                // The cursor is wrapped across the viewport edges so a drag can go on past the
                // window border.
                WrapCursor(x, y);
                // 2D views always pan. 3D views pan or rotate according to the mode chosen at
                // press; after either, ApplyCamera rebuilds the matrices.
                if (ViewHelper.Is2DView(SceneState.viewMode)) {
                    Pan2D(x, y);
                } else {
                    if (isPanning) {
                        Pan3D(x, y);
                    }
                    if (isRotating) {
                        Rotate(x, y);
                    }
                }
                ApplyCamera();
            } else if (button == MouseButtonKind.Left) {
                // An object drag moves from the previous ray to the new one, so DragTo receives
                // one step of motion per move.
                if (SceneState.objectSelection.IsDragging) {
                    AppStartup.GetMainWindow().SetCursor(CursorShape.Move);
                    InverseRay previousRay = currentRay;
                    UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                    InverseRay newRay = currentRay;
                    SceneState.objectSelection.DragTo(previousRay, newRay);
                } else if (GetDragger().IsRotating) {
                    Rotate(x, y);
                    ApplyCamera();
                } else if (SceneState.HasNonDefaultTool()) {
                    if (SceneState.activeMode.UsesBoxSelection()) {
                        // The box appears only once the pointer is more than 5 pixels from the
                        // press point on both axes, and only when no widget is pressed. A purely
                        // horizontal drag therefore never starts a box.
                        if (System.Linq.Enumerable.Count<LayoutItem>(GetWidgets(), (LayoutItem widget) => widget.IsPressed) == 0 && System.Math.Abs(x - mouseDownPoint.X) > 5 && System.Math.Abs(flippedY - mouseDownPoint.Y) > 5) {
                            selectionBoxSize = new SkiaSharp.SKSizeI(x - mouseDownPoint.X, flippedY - mouseDownPoint.Y);
                        }
                    } else if (SceneState.activeMode.WantsDrag()) {
                        UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                        MessageBus.GetInstance().Publish<UpdateArgs>(new UpdateArgs(button, x, y, flippedY, currentRay));
                    }
                } else if (System.Linq.Enumerable.Count<LayoutItem>(GetWidgets(), (LayoutItem widget) => widget.IsPressed) == 0 && System.Math.Abs(x - mouseDownPoint.X) > 5 && System.Math.Abs(flippedY - mouseDownPoint.Y) > 5) {
                    selectionBoxSize = new SkiaSharp.SKSizeI(x - mouseDownPoint.X, flippedY - mouseDownPoint.Y);
                }
            }
        }
        if (redraw) {
            RequestRedraw(false);
        }
    }
    /// <summary>
    /// Ends a press. Widgets get the release first. A non-default tool gets a probe, and an object
    /// drag is finished. Then one of three picks runs: region pick for a box, single pick or
    /// view-cube snap for a left click, or context pick for a quick, motionless right click. The
    /// cursor is reset and a full redraw is requested.
    /// </summary>
    private void OnMouseUpEvent(object sender, ValueChangedArgs e) {
        if (!CanHandleInput()) {
            return;
        }
        int x = e.GetLevel();
        int y = e.GetIndex();
        MouseButtonKind button;
        int flippedY = ViewHeight() - y;
        bool handlePick, widgetHandled;
        uint pickedId;
        bool moved;
        System.Collections.Generic.HashSet<uint> pickedIds;
        uint contextId;
        SkiaSharp.SKPointI upPoint = new SkiaSharp.SKPointI(x, flippedY);
        // Squared distance above 5 counts as moved. A move of 2 pixels on both axes gives 8 and
        // counts; a move of 2 pixels on one axis gives 4 and does not.
        moved = (mouseDownPoint - upPoint).LengthSquared > 5;
        button = e.GetSource();
        handlePick = true;
        widgetHandled = false;
        // Everything except the license check runs only when a press was recorded, so a release
        // without a matching press is ignored.
        if (mouseDown) {
            mouseDown = false;
            isRotating = false;
            isPanning = false;
            // The widget list is copied because a release handler may add or remove widgets. The
            // first widget that takes the release cancels picking and ends the loop.
            foreach (LayoutItem widget in System.Linq.Enumerable.ToList<LayoutItem>(GetWidgets())) {
                if (widget.OnMouseUp(x, ViewHeight() - y)) {
                    handlePick = false;
                    widgetHandled = true;
                    break;
                }
            }
            // With a non-default tool, the release is published with a fresh ray unless a widget
            // took it.
            if (!widgetHandled && SceneState.HasNonDefaultTool()) {
                UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                MessageBus.GetInstance().Publish<ProbeResult>(new ProbeResult(button, x, y, flippedY, currentRay));
            }
            // Before the drag ends, pending updates are applied to every object and to its
            // attached children that need one. Picking then continues only if the drag had a
            // target.
            if (SceneState.objectSelection.IsDragging && !widgetHandled) {
                handlePick = SceneState.objectSelection.DragTarget != null;
                foreach (FCore.objects.ObjectGroup group in SceneState.stlObjects) {
                    if (group.NeedsUpdate()) {
                        group.ApplyPendingUpdate();
                    }
                    foreach (AttachedObjectGroup child in System.Linq.Enumerable.Where<AttachedObjectGroup>(group.GetChildren(), (AttachedObjectGroup item) => item.NeedsUpdate())) {
                        child.ApplyPendingUpdate();
                    }
                }
                SceneState.objectSelection.EndDrag(currentRay);
            }
            if (GetDragger().IsRotating) {
                GetDragger().Deactivate();
            }
            if (handlePick) {
                if (!selectionBoxSize.IsEmpty && button == MouseButtonKind.Left) {
                    // The region pick reads every id inside the box and aims the ray through the
                    // box centre. Its Y is converted from bottom-up back to top-down for
                    // UpdateRay. The box is then cleared.
                    pickedIds = GetPicker().GetRegionValues(mouseDownPoint.X, mouseDownPoint.Y, selectionBoxSize.Width, selectionBoxSize.Height);
                    UpdateRay(new SkiaSharp.SKPointI(mouseDownPoint.X + selectionBoxSize.Width / 2, ViewHeight() - (mouseDownPoint.Y + selectionBoxSize.Height / 2)), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                    AppHost.pickHandler.HandlePick(pickedIds, currentRay);
                    selectionBoxSize = SkiaSharp.SKSizeI.Empty;
                    MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(false, true, false, true, false, true));
                } else if (button == MouseButtonKind.Left) {
                    pickedId = GetPicker().GetPixel(x, ViewHeight() - y);
                    // A click on a view-cube face without movement snaps the view through
                    // ApplyDragOffset. Any other left release goes to the pick handler.
                    if (GetDragger().IsFaceVisible(pickedId) && !moved) {
                        GetDragger().ApplyDragOffset(pickedId);
                    } else {
                        UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                        AppHost.pickHandler.HandlePick(pickedId, button, currentRay, x, y, flippedY, mouseDownTicks);
                    }
                } else if (button == MouseButtonKind.Right && mouseDownPoint.X == x && mouseDownPoint.Y == ViewHeight() - y) {
                    // Ticks are 100 ns, so milliseconds × 10000 converts the setting. With 300 ms
                    // the release must come within 3,000,000 ticks.
                    if (System.DateTime.Now.Ticks - mouseDownTicks < SceneState.GetSettings().ContextMenuRightClickSpeedMs * 10000) {
                        UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
                        contextId = GetPicker().GetPixel(x, ViewHeight() - y);
                        AppHost.pickHandler.HandlePick(contextId, button, currentRay, x, y, flippedY, mouseDownTicks);
                    }
                }
            }
            AppStartup.GetMainWindow().SetCursor(CursorShape.Default);
            RequestRedraw(true);
        }
        // Runs on every release that passes CanHandleInput, whether or not a press was recorded.
        SceneState.CheckLicenseExpiry();
    }
    /// <summary>
    /// Lets a move through once the accumulated time reaches 40 ms. Elapsed is measured from the
    /// last accepted move but added on every call. Calls 10, 20 and 30 ms after an accepted move
    /// therefore add up to 10, 30 and 60, and the third one passes.
    /// </summary>
    private bool ThrottleMove() {
        System.DateTime now = System.DateTime.Now;
        long milliseconds = now.Ticks / 10000L;
        long elapsed = milliseconds - lastMoveTime;
        moveElapsed += elapsed;
        if (moveElapsed < 40L) {
            return false;
        }
        moveElapsed = 0L;
        lastMoveTime = milliseconds;
        return true;
    }
    /// <summary>
    /// Reads the id under the cursor for highlighting. It is skipped when highlighting is off,
    /// while panning, rotating, wheel-zooming, 3D-mouse input or slider dragging is active, during
    /// an object drag, and when cameraMode is 0.
    /// </summary>
    private void UpdateHover(int x, int y) {
        if (!SceneState.GetSettings().HighLightOnMouseOver || IsHoverActive() || SceneState.objectSelection.IsDragging) {
            return;
        }
        if (SceneState.cameraMode == 0) {
            return;
        }
        uint pickedId = GetPicker().GetPixel(x, ViewHeight() - y);
        if (hoveredId != pickedId) {
            hoveredId = pickedId;
            RequestRedraw(false);
        }
    }
    /// <summary>
    /// Pans 2D views by the pixel offset from the press point, converted to world units with
    /// pixelSize and applied to the start snapshots. In the Top view with pixelSize 0.5, moving 20
    /// pixels right shifts eye and target by -10 in X.
    /// </summary>
    private void Pan2D(int x, int y) {
        AppStartup.GetMainWindow().SetCursor(CursorShape.Pan);
        float deltaX = SceneState.pixelSize * (x - mouseDownPoint.X);
        // mouseDownPoint.Y is stored bottom-up, so ViewHeight minus it recovers the top-down press
        // Y to compare with the raw y.
        float deltaY = SceneState.pixelSize * (y - (ViewHeight() - mouseDownPoint.Y));
        // Each view maps the two screen axes onto a different pair of world axes with its own
        // signs, so the scene follows the cursor in every orientation.
        if (SceneState.viewMode == LayoutMode.Bottom) {
            SceneState.cameraPosition = dragStartPosition + new Vector33(-deltaX, -deltaY, 0f);
            SceneState.cameraTarget = dragStartTarget + new Vector33(-deltaX, -deltaY, 0f);
            return;
        }
        if (SceneState.viewMode == LayoutMode.Top) {
            SceneState.cameraPosition = dragStartPosition + new Vector33(-deltaX, deltaY, 0f);
            SceneState.cameraTarget = dragStartTarget + new Vector33(-deltaX, deltaY, 0f);
            return;
        }
        if (SceneState.viewMode == LayoutMode.Front) {
            SceneState.cameraPosition = dragStartPosition + new Vector33(-deltaX, 0f, deltaY);
            SceneState.cameraTarget = dragStartTarget + new Vector33(-deltaX, 0f, deltaY);
            return;
        }
        if (SceneState.viewMode == LayoutMode.Right) {
            SceneState.cameraPosition = dragStartPosition + new Vector33(0f, deltaX, deltaY);
            SceneState.cameraTarget = dragStartTarget + new Vector33(0f, deltaX, deltaY);
            return;
        }
        if (SceneState.viewMode == LayoutMode.Left) {
            SceneState.cameraPosition = dragStartPosition + new Vector33(0f, -deltaX, deltaY);
            SceneState.cameraTarget = dragStartTarget + new Vector33(0f, -deltaX, deltaY);
        }
    }
    /// <summary>
    /// Pans 3D views by casting the cursor ray through the camera from the press and intersecting
    /// it with the plane through the target. Eye and target move back by the distance that hit
    /// point moved from dragStartHit.
    /// </summary>
    private void Pan3D(int x, int y) {
        AppStartup.GetMainWindow().SetCursor(CursorShape.Pan);
        UpdateRay(new SkiaSharp.SKPointI(x, y), new System.Nullable<Matrix42>(dragStartProjection), new System.Nullable<Matrix42>(dragStartView));
        Vector33 hit = GeometryHelper.IntersectLines(currentRay, SceneState.cameraPosition - SceneState.cameraTarget, SceneState.cameraTarget);
        SceneState.cameraPosition = dragStartPosition - (hit - dragStartHit);
        SceneState.cameraTarget = dragStartTarget - (hit - dragStartHit);
    }
    /// <summary>
    /// Orbits the eye around the fixed target. Pitch around the right vector from the press comes
    /// from the vertical ring angle, and yaw around world Z from the horizontal circle angle. Both
    /// are measured from the press and doubled, so the result depends only on the current pointer
    /// position, not on the path taken.
    /// </summary>
    private void Rotate(int x, int y) {
        AppStartup.GetMainWindow().SetCursor(CursorShape.Rotate);
        Vector22 ringPoint = GetProjection().GetPointOnRing(y, ViewHeight());
        // The pitch is -2 times the change in the ring angle since the press; the yaw below is
        // built the same way from the circle angle.
        float pitch = -2f * ((float)System.Math.Atan2((double)ringPoint.X, (double)ringPoint.Y) - (float)System.Math.Atan2((double)rotateStartY.X, (double)rotateStartY.Y));
        Vector22 circlePoint = GetProjection().GetPointOnCircle(x, ViewWidth());
        float yaw = -2f * ((float)System.Math.Atan2((double)circlePoint.Y, (double)circlePoint.X) - (float)System.Math.Atan2((double)rotateStartX.Y, (double)rotateStartX.X));
        Matrix42 pitchRotation = Matrix42.CreateFromQuaternion(Quaternion.CreateFromAxisAngle(dragStartRight, pitch));
        Matrix42 yawRotation = Matrix42.CreateFromQuaternion(Quaternion.CreateFromAxisAngle(Vector33.UnitZ, yaw));
        // Pitch is applied to the eye offset captured at press, using the inverted rotation, and
        // the offset is added back to the target.
        SceneState.cameraPosition = Vector33.Transform(dragStartPosition - SceneState.cameraTarget, pitchRotation.Inverted()) + SceneState.cameraTarget;
        // Up is recomputed from the right vector and the pitched view axis, which keeps it
        // perpendicular to both.
        SceneState.cameraUp = Vector33.Cross(dragStartRight, SceneState.cameraPosition - SceneState.cameraTarget).Normalized();
        // Yaw around world Z is applied last, to both eye and up, so the horizon stays level.
        SceneState.cameraPosition = Vector33.Transform(SceneState.cameraPosition - SceneState.cameraTarget, yawRotation.Inverted()) + SceneState.cameraTarget;
        SceneState.cameraUp = Vector33.Transform(SceneState.cameraUp, yawRotation.Inverted());
    }
    /// <summary>
    /// Looks for a model surface under the cursor for live support help or for a tool. The picked
    /// id must belong to an object in the Default layer, and the ray must hit the picked triangle.
    /// On success the hit point, normal, layer and triangle are published and true is returned.
    /// </summary>
    private bool ProbeSupportHit(int x, int y) {
        Triangle6 triangle;
        if (!SceneState.GetSettings().LiveSupportHelp) {
            if (!SceneState.HasNonDefaultTool()) {
                return false;
            }
        }
        uint pickedId = GetPicker().GetPixel(x, ViewHeight() - y);
        // Only the first object that owns the id and lies in the Default layer is used.
        FCore.objects.ObjectGroup hitObject = System.Linq.Enumerable.FirstOrDefault<FCore.objects.ObjectGroup>(System.Linq.Enumerable.Where<FCore.objects.ObjectGroup>(SceneState.stlObjects, (FCore.objects.ObjectGroup group) => group.ContainsId(pickedId) && group.GetAlignment() == DisplayLayer.Default));
        if (hitObject == null) {
            return false;
        }
        UpdateRay(new SkiaSharp.SKPointI(x, y), default(System.Nullable<Matrix42>), default(System.Nullable<Matrix42>));
        triangle = hitObject.FindPointById(pickedId, true);
        if (triangle == null) {
            return false;
        }
        Vector33 hitPoint, normal;
        // The ray is tested against the picked triangle only. A miss returns false even though the
        // id matched.
        System.Nullable<Vector33> intersection = CurveMath.RaycastTriangles(triangle, currentRay);
        if (!intersection.HasValue) {
            return false;
        }
        hitPoint = intersection.Value;
        normal = triangle.GetNormal();
        if (SceneState.GetSettings().LiveSupportHelp) {
            SceneState.lowestSliceHeight = hitPoint.Z;
            // Tolerance grows with camera distance relative to machine width. An eye 200 units
            // from the hit on a machine 100 wide gives 200 / 100 × 0.05 = 0.1.
            SceneState.sliceTolerance = (SceneState.cameraPosition - hitPoint).Length() / SceneState.GetMachine().SizeX * 0.05f;
        }
        MessageBus.GetInstance().Publish<ItemSlot>(new ItemSlot(hitObject, hitPoint, normal, triangle.GetLayer(), triangle));
        return true;
    }
    /// <summary>
    /// Runs on a timer thread 250 ms after the last wheel step. Stopping the timer turns hover back
    /// on, and the redraw invalidates the picker so ids match the zoomed view.
    /// </summary>
    protected void OnRefreshElapsed(object sender, System.Timers.ElapsedEventArgs e) {
        GetRefreshTimer().Stop();
        AppStartup.GetMainWindow().SetCursor(CursorShape.Default);
        RequestRedraw(true);
    }
    /// <summary>
    /// True while any camera interaction is in progress. UpdateHover uses it to skip picking.
    /// </summary>
    public bool IsHoverActive() {
        if (sliceSlider != null) {
            return isPanning || isRotating || GetRefreshTimer().Enabled || mouse3DActive || sliceSlider.IsUpperHeld();
        }
        return isPanning || isRotating || GetRefreshTimer().Enabled || mouse3DActive;
    }
    public void AddBanner(MeshModel model, System.Nullable<Matrix42> transform, System.Nullable<SkiaSharp.SKColor> color, float scale) {
        AppearanceApplier banner = new AppearanceApplier(model, transform, color, scale);
        banners.Add(banner);
    }
    public void AddGrayItem(BoundingBox2 item) {
        grayItems.Add(item);
    }
    public void AddLineLayerItem(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) {
        ArrowSegment segment = new ArrowSegment(start, end, color, (string)null, width, false, false);
        lineLayer.AddSegment(segment);
    }
    public void AddBoundingOutline(BoundingNode node, float width, SkiaSharp.SKColor color) {
        lineLayer.AddOutline(node.Vertices, width, color);
    }
    public void AddNodeLine(Vector33 start, Vector33 end, SkiaSharp.SKColor color, float width) {
        ArrowSegment segment = new ArrowSegment(start, end, color, (string)null, width, false, false);
        nodeLines.AddSegment(segment);
    }
    public void AddNodeItem(Vector33 point, float size) {
        nodePoints.AddPoint(point);
    }
    /// <summary>
    /// Null-conditional because the slice layer exists only after OnViewReady.
    /// </summary>
    public void SetSliceItems(System.Collections.Generic.List<Triangle6> triangles) {
        sliceTriangles?.SetTriangles(triangles, false);
    }
    public void ClearSliceItems() {
        sliceTriangles?.Clear();
    }
    public System.Collections.Generic.List<Triangle6> GetSliceItems() {
        return sliceTriangles.GetTriangles();
    }
    public void SetGridItems(System.Collections.Generic.List<Triangle6> triangles) {
        gridTriangles.SetTriangles(triangles, false);
    }
    public void RemoveGridItem(Triangle6 triangle) {
        gridTriangles.SetTriangles(triangle);
    }
    public void SetNoticeBanner(MeshModel model) {
        noticeBanner = model;
    }
    public void AddNodeHighlight(Vector33 point) {
        nodeHighlights.AddPoint(point);
    }
    public void AddNoteItem(FCore.objects.ObjectGroup owner, Vector33 position, string text) {
        notes.Add(new NoteLabel(position, 0.8f, text));
    }
    /// <summary>
    /// Clears the scale layer and, when an undo history exists, removes every undo entry of the
    /// four listed types.
    /// </summary>
    public void RegisterPluginTypes() {
        scaleLayer.Clear();
        if (SceneState.undoHistory == null) {
            return;
        }
        SceneState.undoHistory.RemoveEntriesOfType(typeof(ItemSelectionHandler));
        SceneState.undoHistory.RemoveEntriesOfType(typeof(SupportLayerEntry));
        SceneState.undoHistory.RemoveEntriesOfType(typeof(DistinctItemList));
        SceneState.undoHistory.RemoveEntriesOfType(typeof(ItemCollectionWrapper));
    }
    public void ClearGrid3D() {
        grid3D.Clear();
        if (SceneState.undoHistory == null) {
            return;
        }
        SceneState.undoHistory.RemoveEntriesOfType(typeof(ItemSelection));
        SceneState.undoHistory.RemoveEntriesOfType(typeof(GridChangeEntry));
    }
    public void ClearNotes() {
        notes.Clear();
        if (SceneState.undoHistory == null) {
            return;
        }
        SceneState.undoHistory.RemoveEntriesOfType(typeof(EventBinding));
    }
    /// <summary>
    /// Empties the per-move helper layers and support lists A to C, and resets lowestSliceHeight to
    /// -1,000,000. The notice banner is handed to RenderQueue and dropped, so it shows for a single
    /// frame unless it is set again.
    /// </summary>
    public void ClearTransientLayers() {
        SceneState.lowestSliceHeight = -1e+06f;
        nodePoints?.Clear();
        nodeLines?.Reset();
        hoverTriangles?.Clear();
        gridTriangles?.Clear();
        supportItemsB.Clear();
        supportItemsC.Clear();
        supportItemsA.Clear();
        if (noticeBanner != null) {
            RenderQueue.Enqueue(noticeBanner);
            noticeBanner = null;
        }
    }
    /// <summary>
    /// Empties the longer-lived layers: line layer, highlights, slice triangles, grey items and
    /// support lists D to F. Banner nodes are handed to RenderQueue. The extra overlay is released
    /// only when includeOverlay is true.
    /// </summary>
    public void ClearLayers(bool includeOverlay) {
        lineLayer?.Reset();
        nodeHighlights?.Clear();
        sliceTriangles?.Clear();
        if (banners != null) {
            foreach (AppearanceApplier banner in banners) {
                RenderQueue.Enqueue(banner.Node);
            }
            banners.Clear();
        }
        grayItems?.Clear();
        supportItemsD.Clear();
        supportItemsE.Clear();
        supportItemsF.Clear();
        if (includeOverlay) {
            ClearExtraOverlay();
        }
    }
    /// <summary>
    /// The overlay is handed to RenderQueue before the field is nulled.
    /// </summary>
    public void ClearExtraOverlay() {
        if (extraOverlay != null) {
            RenderQueue.Enqueue(extraOverlay);
        }
        extraOverlay = null;
    }
    /// <summary>
    /// Turns 3D-mouse events into camera motion. In perspective and orthographic views the six axes
    /// translate and rotate the view matrix directly, and the eye, up and target are then read back
    /// from it. 2D views only pan and zoom. A zero event ends the interaction, and button commands
    /// switch to the preset views.
    /// </summary>
    public void OnMouse3DEvent(FCore.fcode.ui.SiApp.SiGetEventData message) {
        if (!CanHandleInput()) {
            return;
        }
        FCore.fcode.ui.SiApp.SiSpwEvent deviceEvent = new FCore.fcode.ui.SiApp.SiSpwEvent();
        // SiGetEvent fills deviceEvent; anything other than SI_IS_EVENT is ignored.
        if (FCore.fcode.ui.SiApp.SiGetEvent(SiAppBridge.viewHandle, 1, message, deviceEvent) == FCore.fcode.ui.SiApp.SiResult.SI_IS_EVENT) {
            if (deviceEvent.GetEventType().Equals(FCore.fcode.ui.SiApp.SiEventType.MotionEvent)) {
                // The user speed setting is scaled down by 0.3 before every factor below.
                float speed = SceneState.GetSettings().Mouse3DSpeed * 0.3f;
                bool lockHorizon = SceneState.GetSettings().Mouse3DLockHorizon;
                bool cameraMode = SceneState.GetSettings().Mouse3DCameraMode;
                if (SceneState.viewMode == LayoutMode.Perspective || SceneState.viewMode == LayoutMode.Orthographic) {
                    // The eye-to-target distance is captured once per interaction and used later
                    // to place the target in front of the eye.
                    if (!mouse3DActive) {
                        mouse3DActive = true;
                        Vector33 toTarget = SceneState.cameraTarget - SceneState.cameraPosition;
                        mouse3DDistance = toTarget.Length();
                    }
                    // Motion is pivoted on the world origin.
                    Vector33 pivot = Vector33.Zero;
                    // Camera mode inverts translation and the X and Y rotations, so the device
                    // moves the camera instead of the scene.
                    float direction = cameraMode ? 1 : -1;
                    double fieldOfView = 0.6283185482025146;
                    float baseTranslation = 0.001f;
                    Vector33 toPivot = pivot - SceneState.cameraPosition;
                    // Translation speed grows with eye distance from the origin. At 300 units and
                    // speed 0.3 the scale is 0.001 × 10 × 0.3 = 0.003 per device unit.
                    float translationScale = baseTranslation * (toPivot.Length() / 30f) * speed;
                    float moveX = -deviceEvent.GetMotionData().GetValues()[0] * translationScale * direction;
                    float moveY = -deviceEvent.GetMotionData().GetValues()[1] * translationScale * direction;
                    float moveZ = deviceEvent.GetMotionData().GetValues()[2] * translationScale * direction;
                    Vector33 translation = new Vector33(moveX, moveY, moveZ);
                    float rotationScale = 0.0008f * speed;
                    // X and Y rotations are scaled by tan of half the 36 degree field of view. Z
                    // rotation uses a fixed 0.5 instead.
                    float rotationX = -deviceEvent.GetMotionData().GetValues()[3] * rotationScale * (float)System.Math.Tan(fieldOfView / 2d) * direction;
                    float rotationY = -deviceEvent.GetMotionData().GetValues()[4] * rotationScale * (float)System.Math.Tan(fieldOfView / 2d) * direction;
                    float rotationZ = -deviceEvent.GetMotionData().GetValues()[5] * rotationScale * 0.5f;
                    Vector33 rotationAxis = new Vector33(rotationX, rotationY, rotationZ);
                    // With the horizon locked, only the Y rotation is used, turned into a rotation
                    // about world Z through the pivot and applied in front of the view matrix.
                    if (lockHorizon) {
                        if (rotationY != 0f) {
                            Matrix42 pivotTranslation = Matrix42.CreateTranslation(pivot);
                            Matrix42 horizonRotation = Matrix42.CreateRotationZ(rotationY);
                            SceneState.SetCurrentOffset(Matrix42.CreateTranslation(-pivot) * horizonRotation * pivotTranslation * SceneState.GetCurrentOffset());
                        }
                    } else if (rotationAxis.Length() > 0f) {
                        // Without the lock, the rotation vector is used as an axis-angle: its
                        // length is the angle. It is applied about the pivot's view-space
                        // position, after the view matrix.
                        Matrix42 rotation = Matrix42.CreateFromQuaternion(Quaternion.CreateFromAxisAngle(rotationAxis, rotationAxis.Length()));
                        Vector33 viewPivot = Vector33.Transform(pivot, SceneState.GetCurrentOffset());
                        Matrix42 fromPivot = Matrix42.CreateTranslation(viewPivot);
                        Matrix42 toPivotMatrix = Matrix42.CreateTranslation(-viewPivot);
                        SceneState.SetCurrentOffset(SceneState.GetCurrentOffset() * toPivotMatrix * rotation * fromPivot);
                    }
                    if (translation.Length() > 0f) {
                        // In orthographic views, forward motion zooms instead of moving. For
                        // example, speed 0.3, device value 1000 and zoomOrtho 1 give a factor of 1
                        // + 0.3 × 0.1 × 1 = 1.03. The Z translation is then zeroed.
                        if (SceneState.viewMode == LayoutMode.Orthographic && translation.Z != 0f) {
                            float zoomFactor = 1f + speed * (deviceEvent.GetMotionData().GetValues()[2] / 10000f) * System.Math.Max(SceneState.zoomOrtho, 1f);
                            SceneState.zoomOrtho *= zoomFactor;
                            translation.Z = 0f;
                        }
                        Matrix42 translationMatrix = Matrix42.CreateTranslation(translation);
                        SceneState.SetCurrentOffset(Matrix42.Mult(SceneState.GetCurrentOffset(), translationMatrix));
                    }
                    // The camera fields are read back from the inverted view. Row 3 gives the eye
                    // position and row 1 the up vector, and the target is placed mouse3DDistance
                    // from the eye against row 2.
                    Matrix42 inverseView = SceneState.GetCurrentOffset();
                    inverseView = inverseView.Inverted();
                    SceneState.cameraPosition = inverseView.Row3.Xyz();
                    inverseView = SceneState.GetCurrentOffset();
                    inverseView = inverseView.Inverted();
                    SceneState.cameraUp = inverseView.Row1.Xyz();
                    Vector33 eye = SceneState.cameraPosition;
                    inverseView = SceneState.GetCurrentOffset();
                    inverseView = inverseView.Inverted();
                    SceneState.cameraTarget = eye - inverseView.Row2.Xyz() * mouse3DDistance;
                } else {
                    // 2D views use the device's X and Z axes for panning and its Y axis for an
                    // additive zoom step.
                    Vector33 origin = Vector33.Zero;
                    float baseTranslation = 0.001f;
                    Vector33 toOrigin = origin - SceneState.cameraPosition;
                    float panScale = baseTranslation * (toOrigin.Length() / 30f) * speed;
                    float panX = deviceEvent.GetMotionData().GetValues()[0] * panScale;
                    float panY = -deviceEvent.GetMotionData().GetValues()[2] * panScale;
                    // For example, a device value of 500 lowers zoom2D by 0.05.
                    float zoomDelta = -deviceEvent.GetMotionData().GetValues()[1] * 0.0001f;
                    SceneState.zoom2D += zoomDelta;
                    if (SceneState.viewMode == LayoutMode.Top || SceneState.viewMode == LayoutMode.Bottom) {
                        SceneState.cameraPosition += new Vector33(-panX, panY, 0f);
                        SceneState.cameraTarget += new Vector33(-panX, panY, 0f);
                    } else if (SceneState.viewMode == LayoutMode.Front) {
                        SceneState.cameraPosition += new Vector33(-panX, 0f, panY);
                        SceneState.cameraTarget += new Vector33(-panX, 0f, panY);
                    } else if (SceneState.viewMode == LayoutMode.Right || SceneState.viewMode == LayoutMode.Left) {
                        SceneState.cameraPosition += new Vector33(0f, -panX, panY);
                        SceneState.cameraTarget += new Vector33(0f, -panX, panY);
                    }
                }
                ApplyCamera();
                RequestRedraw(false);
                return;
            }
            // The device has come to rest: 3D-mouse mode ends, so hover picking resumes, and the
            // picker is refreshed.
            if (deviceEvent.GetEventType().Equals(FCore.fcode.ui.SiApp.SiEventType.ZeroEvent)) {
                mouse3DActive = false;
                RequestRedraw(true);
                return;
            }
            // Only presses, not releases, of the top, bottom, left and front view buttons are
            // acted on; other commands are ignored.
            if (deviceEvent.GetEventType().Equals(FCore.fcode.ui.SiApp.SiEventType.CmdEvent)) {
                if (deviceEvent.GetCommandData().Pressed > 0) {
                    if (deviceEvent.GetCommandData().FunctionNumber == FCore.fcode.ui.SiApp.SiCommand.ViewTop) {
                        AppHost.topViewCommand.Refresh();
                        return;
                    }
                    if (deviceEvent.GetCommandData().FunctionNumber == FCore.fcode.ui.SiApp.SiCommand.ViewBottom) {
                        AppHost.bottomViewCommand.Refresh();
                        return;
                    }
                    if (deviceEvent.GetCommandData().FunctionNumber == FCore.fcode.ui.SiApp.SiCommand.ViewLeft) {
                        AppHost.leftViewCommand.Refresh();
                        return;
                    }
                    if (deviceEvent.GetCommandData().FunctionNumber == FCore.fcode.ui.SiApp.SiCommand.ViewFront) {
                        AppHost.frontViewCommand.Refresh();
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Maps a window pixel and depth (0 near, 1 far) back to world space through the inverse of
    /// view × projection. The current matrices are used unless overrides are given. A view equal to
    /// the zero matrix returns the zero vector.
    /// </summary>
    private Vector33 Unproject(Vector33 point, System.Nullable<Matrix42> view, System.Nullable<Matrix42> projectionMatrix) {
        if (view.HasValue && view.Value == Matrix42.Zero) {
            return default(Vector33);
        }
        int[] viewport;
        Vector4 result;
        Matrix42 viewMatrix, projMatrix;
        Vector4 ndc = default(Vector4);
        viewport = new int[]{0, 0, ViewWidth(), ViewHeight()};
        // At 800 pixels wide, X 400 gives NDC 0. Y is top-down, so Y 0 gives NDC +1, the top edge.
        // Depth 0 and 1 map to -1 and +1.
        ndc.X = (point.X - viewport[0]) / viewport[2] * 2f - 1f;
        ndc.Y = 1f - (point.Y - viewport[1]) / viewport[3] * 2f;
        ndc.Z = point.Z * 2f - 1f;
        ndc.W = 1f;
        viewMatrix = SceneState.GetCurrentOffset();
        projMatrix = SceneState.GetCurrentScale();
        if (view.HasValue) {
            viewMatrix = view.Value;
        }
        if (projectionMatrix.HasValue) {
            projMatrix = projectionMatrix.Value;
        }
        // The result is divided by W to undo the perspective division.
        result = Vector4.Transform(ndc, Matrix42.Invert(Matrix42.Mult(viewMatrix, projMatrix)));
        return new Vector33(result.X, result.Y, result.Z) / result.W;
    }
    /// <summary>
    /// Builds the pick ray from the near and far unprojections of a top-down pixel. The direction
    /// is far minus near, so it is not normalized. The ray is stored in currentRay and also
    /// returned. Note the argument order: projection first, then view, which is the reverse of
    /// Unproject.
    /// </summary>
    public InverseRay UpdateRay(SkiaSharp.SKPointI point, System.Nullable<Matrix42> projectionMatrix, System.Nullable<Matrix42> view) {
        Vector33 nearPoint = Unproject(new Vector33((float)point.X, (float)point.Y, 0f), view, projectionMatrix);
        Vector33 farPoint = Unproject(new Vector33((float)point.X, (float)point.Y, 1f), view, projectionMatrix);
        currentRay = new InverseRay(nearPoint, farPoint - nearPoint);
        return currentRay;
    }
    /// <summary>
    /// Projects a world point through view and projection and divides by W. Visible points land in
    /// normalized device coordinates from -1 to 1.
    /// </summary>
    public Vector33 ScreenToPlane(Vector33 point) {
        Vector4 clip = Vector4.Transform(Vector4.Transform(new Vector4(point, 1f), SceneState.GetCurrentOffset()), SceneState.GetCurrentScale());
        return clip.Xyz() / clip.W;
    }
    public Vector22 WorldToScreen(Vector33 point) {
        return WorldToScreen(point, ViewWidth(), ViewHeight());
    }
    /// <summary>
    /// Maps normalized device coordinates to bottom-up pixels. In an 800×600 view, NDC (0,0)
    /// becomes (400,300) and (1,1) becomes (800,600).
    /// </summary>
    public Vector22 WorldToScreen(Vector33 point, int width, int height) {
        Vector33 projected = ScreenToPlane(point);
        float screenX = (projected.X + 1f) / 2f * width;
        float screenY = (projected.Y + 1f) / 2f * height;
        return new Vector22(screenX, screenY);
    }
    /// <summary>
    /// Returns the world point where the ray hits the picked triangle of the group, or the zero
    /// vector when the id has no triangle or the ray misses it.
    /// </summary>
    public Vector33 GetPartDragOffset(FCore.objects.ObjectGroup group, uint pickedId, InverseRay ray) {
        Triangle6 triangle = group.FindPointById(pickedId, true);
        if (triangle == null) {
            return Vector33.Zero;
        }
        System.Nullable<Vector33> intersection = CurveMath.RaycastTriangles(triangle, ray);
        if (!intersection.HasValue) {
            return Vector33.Zero;
        }
        return intersection.Value;
    }
    /// <summary>
    /// When the pointer leaves the viewport during a drag, it is moved one viewport width or height
    /// toward the opposite side, so the drag can continue.
    /// </summary>
    private void WrapCursor(int x, int y) {
        if (x < 0) {
            host.SetCursorPosition(new GridPoint(host.GetCursorPosition().X + ViewWidth(), host.GetCursorPosition().Y));
        }
        if (x > ViewWidth()) {
            host.SetCursorPosition(new GridPoint(host.GetCursorPosition().X - ViewWidth(), host.GetCursorPosition().Y));
        }
        if (y < 0) {
            host.SetCursorPosition(new GridPoint(host.GetCursorPosition().X, host.GetCursorPosition().Y + ViewHeight()));
        }
        if (y > ViewHeight()) {
            host.SetCursorPosition(new GridPoint(host.GetCursorPosition().X, host.GetCursorPosition().Y - ViewHeight()));
        }
    }
    /// <summary>
    /// Tears down the GL resources, with isRendering held up for the whole teardown. Object
    /// renderers are refreshed and the picker disposed. The layers, markers, overlay resources,
    /// view cube and selection are then released.
    /// </summary>
    public void Dispose3() {
        isRendering = true;
        foreach (FCore.objects.ObjectGroup group in SceneState.stlObjects) {
            group.RefreshRenderer();
        }
        GetPicker().Dispose();
        ClearTransientLayers();
        ClearLayers(true);
        canvasLayer.End();
        supportLine.End();
        angleMarker.End();
        grid3D.Reset();
        scaleLayer.End();
        arcMarkerB.End();
        arcMarkerA.End();
        planeMarker.End();
        lineMarker.End();
        textMarker.End();
        axisLabel.End();
        SceneOverlay.ReleaseResources();
        Drawing2.Shutdown();
        if (extraOverlay != null) {
            extraOverlay.End();
        }
        GetDragger().Dispose2();
        SceneState.objectSelection.Dispose();
        isRendering = false;
    }
    public void NotifyWidgetsChanged() {
        foreach (LayoutItem widget in GetWidgets()) {
            widget.OnFocusLost();
        }
    }
    /// <summary>
    /// Adds the bottom command bar of default tool commands. A bar with the same label that is
    /// already present makes this a no-op, so repeated calls do not stack bars.
    /// </summary>
    public void AddDefaultWidgets() {
        if (System.Linq.Enumerable.FirstOrDefault<LayoutItem>(GetWidgets(), (LayoutItem widget) => widget.GetLabel() == EncodedStringTable.LookupString(-2032601609)) != null) {
            return;
        }
        System.Collections.Generic.List<TextLabelView> items = new System.Collections.Generic.List<TextLabelView>();
        items.Add(new TextLabelView(AppHost.defaultToolCommand1, this));
        items.Add(new TextLabelView(AppHost.defaultToolCommand2, this));
        items.Add(new TextLabelView(AppHost.defaultToolCommand3, this));
        items.Add(new TextLabelView(AppHost.defaultToolCommand4, this));
        items.Add(new TextLabelView(AppHost.defaultToolCommand5, this));
        items.Add(new TextLabelView(AppHost.defaultToolCommand6, this));
        items.Add(new TextLabelView(AppHost.defaultToolCommand7, this));
        CommandBar bar = new CommandBar(EncodedStringTable.LookupString(-2032601609), items, this, Theme.BottomMid);
        GetWidgets().Add(bar);
    }
    /// <summary>
    /// The bar is removed from the list before it is handed to RenderQueue, so it is no longer
    /// drawn while it waits to be released.
    /// </summary>
    public void RemoveDefaultWidgets() {
        LayoutItem bar = System.Linq.Enumerable.FirstOrDefault<LayoutItem>(GetWidgets(), (LayoutItem widget) => widget.GetLabel() == EncodedStringTable.LookupString(-2032601609));
        if (bar == null) {
            return;
        }
        GetWidgets().Remove(bar);
        RenderQueue.Enqueue(bar);
    }
    /// <summary>
    /// Rebuilds the work-flow widgets for the active work flow: a step panel at the top centre, a
    /// top-left bar and a top-right bar. Old widgets with the same labels are removed first.
    /// Without an active work flow, only the layout is refreshed.
    /// </summary>
    public void BuildWorkFlowWidgets() {
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032601661));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602458));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602446));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602469));
        if (SceneState.ActiveWorkFlow == null) {
            RefreshWidgetOrder();
            return;
        }
        System.Collections.Generic.List<TextLabel2> stepButtons = new System.Collections.Generic.List<TextLabel2>();
        int index = 0;
        foreach (FCore.pelleria.FWorkFlowStep step in SceneState.ActiveWorkFlow.Steps) {
            // A fresh copy per iteration, so each button's handler selects its own step instead of
            // the final value of index.
            int stepIndex = index;
            TextLabel2 stepButton = new TextLabel2(new System.EventHandler((object sender, System.EventArgs e) => SceneState.SetActiveWorkFlowStep(stepIndex)), this, step.Name, Theme.Manual, 120, 40);
            stepButtons.Add(stepButton);
            index++;
        }
        // The first step button gets a border and the last one a shadow.
        if (stepButtons.Count > 0) {
            stepButtons[0].HasBorder = true;
            stepButtons[stepButtons.Count - 1].HasShadow = true;
        }
        ItemPanel stepsPanel = new ItemPanel(EncodedStringTable.LookupString(-2032601661), stepButtons, this, ColorPalette.GetTextColor(), ColorPalette.GetShadeColor(0.3f), Theme.TopMid);
        // The inserts shape the front of the list. The steps panel goes in at 0 and the left bar
        // at 1; the right bar also goes in at 1, pushing the left bar to 2.
        GetWidgets().Insert(0, stepsPanel);
        System.Collections.Generic.List<TextLabelView> leftItems = new System.Collections.Generic.List<TextLabelView>();
        System.Collections.Generic.List<string> leftCommandIds = new System.Collections.Generic.List<string>();
        leftCommandIds.Add(EncodedStringTable.LookupString(-2032531856));
        leftCommandIds.Add(EncodedStringTable.LookupString(-2032531902));
        leftCommandIds.Add(EncodedStringTable.LookupString(-2032532224));
        leftCommandIds.Add(EncodedStringTable.LookupString(-2032532206));
        // Command ids that AppHost cannot find are skipped, so a bar can end up shorter than its
        // id list, or empty.
        foreach (string commandId in leftCommandIds) {
            ElementBase2 command = AppHost.FindCommand(commandId);
            if (command != null) {
                leftItems.Add(new TextLabelView(command, this));
            }
        }
        CommandBar leftBar = new CommandBar(EncodedStringTable.LookupString(-2032602446), leftItems, this, Theme.TopLeft);
        GetWidgets().Insert(1, leftBar);
        System.Collections.Generic.List<TextLabelView> rightItems = new System.Collections.Generic.List<TextLabelView>();
        System.Collections.Generic.List<string> rightCommandIds = new System.Collections.Generic.List<string>();
        rightCommandIds.Add(EncodedStringTable.LookupString(-2032531791));
        rightCommandIds.Add(EncodedStringTable.LookupString(-2032517157));
        foreach (string commandId in rightCommandIds) {
            ElementBase2 command = AppHost.FindCommand(commandId);
            if (command != null) {
                rightItems.Add(new TextLabelView(command, this));
            }
        }
        CommandBar rightBar = new CommandBar(EncodedStringTable.LookupString(-2032602469), rightItems, this, Theme.TopRight);
        GetWidgets().Insert(1, rightBar);
        RefreshWidgetOrder();
        // Selecting step 0 makes the first step active once the widgets exist.
        SceneState.SetActiveWorkFlowStep(0);
    }
    public void RemoveWidgetNamed(string name) {
        LayoutItem widget = System.Linq.Enumerable.FirstOrDefault<LayoutItem>(GetWidgets(), (LayoutItem item) => item.GetLabel() == name);
        if (widget != null) {
            GetWidgets().Remove(widget);
            RenderQueue.Enqueue(widget);
        }
    }
    /// <summary>
    /// Highlights the chosen step in the step panel and replaces the step's command bar. No bar is
    /// added when there is no active step or the step has no command ids.
    /// </summary>
    public void ShowCommandWidgets(int stepIndex) {
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602458));
        LayoutItem stepsWidget = System.Linq.Enumerable.FirstOrDefault<LayoutItem>(GetWidgets(), (LayoutItem widget) => widget.GetLabel() == EncodedStringTable.LookupString(-2032601661));
        ItemPanel stepsPanel;
        if (stepsWidget != null) {
            stepsPanel = stepsWidget as ItemPanel;
            if (stepsPanel != null) {
                stepsPanel.SelectItem(stepIndex);
            }
        }
        if (SceneState.ActiveWorkFlowStep == null || SceneState.ActiveWorkFlowStep.CommandsIds.Count == 0) {
            return;
        }
        System.Collections.Generic.List<TextLabelView> items = new System.Collections.Generic.List<TextLabelView>();
        ElementBase2 command;
        CommandBar commandBar;
        foreach (string commandId in SceneState.ActiveWorkFlowStep.CommandsIds) {
            command = AppHost.FindCommand(commandId);
            if (command != null) {
                items.Add(new TextLabelView(command, this));
            }
        }
        commandBar = new CommandBar(EncodedStringTable.LookupString(-2032602458), items, this, Theme.TopMid);
        GetWidgets().Insert(1, commandBar);
        RefreshWidgetOrder();
    }
    /// <summary>
    /// Rebuilds the bottom work-flow button and the hidden chooser panel. When settings list no
    /// work flows, everything is removed and nothing is added. Afterwards the previously active
    /// work flow and step are restored by name. A name that no longer exists yields no work flow.
    /// </summary>
    public void BuildWorkFlowMenu() {
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032601661));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602458));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602371));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602446));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602469));
        RemoveWidgetNamed(EncodedStringTable.LookupString(-2032602428));
        // The active names are read before the widgets are removed and the work flow is reset, so
        // they can be restored by name at the end.
        string activeWorkFlowName = null;
        if (SceneState.ActiveWorkFlow != null) {
            activeWorkFlowName = SceneState.ActiveWorkFlow.Name;
        }
        System.Collections.Generic.List<TextLabel2> buttons;
        string activeStepName = null;
        if (SceneState.ActiveWorkFlowStep != null) {
            activeStepName = SceneState.ActiveWorkFlowStep.Name;
        }
        if (SceneState.GetSettings().WorkFlows.Count == 0) {
            return;
        }
        int buttonWidth, buttonHeight;
        // The bottom button only shows the chooser panel; the panel's buttons hide it again.
        TextLabelView workFlowsButton = new TextLabelView(typeof(OffsetTrianglesPainter), LocalizedStrings.WorkFlowsText(), this, new System.Action(() => {
            if (workFlowPanel != null) {
                workFlowPanel.IsActive = true;
            }
        }));
        CommandBar workFlowsBar = new CommandBar(EncodedStringTable.LookupString(-2032602371), new System.Collections.Generic.List<TextLabelView>(){workFlowsButton}, this, Theme.BottomMid);
        GetWidgets().Add(workFlowsBar);
        buttonWidth = 160;
        buttonHeight = 60;
        buttons = new System.Collections.Generic.List<TextLabel2>();
        foreach (FCore.pelleria.workflow.FWorkFlow workFlow in SceneState.GetSettings().WorkFlows) {
            // The foreach variable is captured per iteration, so each button activates its own
            // work flow. The button of the active work flow is highlighted.
            TextLabel2 button = new TextLabel2(new System.EventHandler((object sender, System.EventArgs e) => {
                SceneState.SetActiveWorkFlow(workFlow);
                if (workFlowPanel != null) {
                    workFlowPanel.IsActive = false;
                }
            }), this, workFlow.Name, Theme.Manual, buttonWidth, buttonHeight);
            if (SceneState.ActiveWorkFlow != null && SceneState.ActiveWorkFlow.Equals(workFlow)) {
                button.SetHighlighted(true);
            }
            buttons.Add(button);
        }
        // The last button clears the active work flow.
        TextLabel2 noneButton = new TextLabel2(new System.EventHandler((object sender, System.EventArgs e) => {
            SceneState.SetActiveWorkFlow(null);
            if (workFlowPanel != null) {
                workFlowPanel.IsActive = false;
            }
        }), this, Localizer.Localize(EncodedStringTable.LookupString(-2032449416)), Theme.Manual, buttonWidth, buttonHeight);
        buttons.Add(noneButton);
        workFlowPanel = new ItemGridPanel(EncodedStringTable.LookupString(-2032602428), buttons, this, ColorPalette.GetPanelColor(), ColorPalette.GetPanelColor(), Theme.MidMid);
        // The chooser starts hidden and is shown by the work-flows button.
        workFlowPanel.IsActive = false;
        GetWidgets().Add(workFlowPanel);
        SceneState.SetActiveWorkFlow(System.Linq.Enumerable.FirstOrDefault<FCore.pelleria.workflow.FWorkFlow>(SceneState.GetSettings().WorkFlows, (FCore.pelleria.workflow.FWorkFlow flow) => flow.Name.Equals(activeWorkFlowName)));
        SceneState.SetActiveWorkFlowStepByName(activeStepName);
    }
    /// <summary>
    /// Shows or hides every ItemPanel, and every CommandBar except the two whose labels are
    /// excluded.
    /// </summary>
    public void UpdateWidgetVisibility(bool visible) {
        foreach (LayoutItem widget in GetWidgets()) {
            if (widget is ItemPanel) {
                widget.SetIsVisible(visible);
            }
            if (widget is CommandBar && !widget.GetLabel().Equals(EncodedStringTable.LookupString(-2032602446)) && !widget.GetLabel().Equals(EncodedStringTable.LookupString(-2032602835))) {
                widget.SetIsVisible(visible);
            }
        }
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, true, false, true));
    }
    /// <summary>
    /// Asks each widget to update its layout, in list order. It is called after widgets are added
    /// or removed.
    /// </summary>
    public void RefreshWidgetOrder() {
        foreach (LayoutItem widget in GetWidgets()) {
            widget.UpdateLayout();
        }
    }
    /// <summary>
    /// Ends any existing widgets and builds a fresh list. It adds the panel toggle on the side
    /// opposite the tool panels, the slice slider, the progress gauge, the panel resize handle, an
    /// optional view toolbar, the work-flow menu and the bottom-right overlays, in that order.
    /// </summary>
    private void CreateWidgets() {
        if (GetWidgets() != null) {
            GetWidgets().ForEach(new System.Action<LayoutItem>((LayoutItem widget) => widget.End()));
        }
        SetWidgets(new System.Collections.Generic.List<LayoutItem>());
        GetWidgets().Add(new ArrowToggle(new System.EventHandler(OnTogglePanel), this, ColorPalette.GetAccentColor(), ColorPalette.GetShadeColor(0.3f), !SceneState.GetSettings().ToolPanelsOnLeft ? Theme.EdgeRight : Theme.EdgeLeft));
        CreateSliceSlider();
        progressGauge = new BarGauge(null, this, ColorPalette.GetAccentColor(), ColorPalette.GetShadeColor(0.3f), Theme.TopMid);
        GetWidgets().Add(progressGauge);
        // The resize handle also toggles the panel. Its start and release handlers bracket a
        // panel-width drag.
        ToggleSwitch resizeHandle = new ToggleSwitch(new System.EventHandler(OnTogglePanel), this, ColorPalette.GetAccentColor(), ColorPalette.GetShadeColor(0.3f), !SceneState.GetSettings().ToolPanelsOnLeft ? Theme.EdgeRight : Theme.EdgeLeft);
        resizeHandle.AddToggledHandler(new System.EventHandler(OnPanelResizeStarted));
        resizeHandle.AddReleasedHandler(new System.EventHandler(OnPanelResizeReleased));
        GetWidgets().Add(resizeHandle);
        if (SceneState.GetSettings().ViewToolsInBottom3dView) {
            CommandBar viewToolbar = BuildViewToolbar();
            if (viewToolbar != null) {
                GetWidgets().Add(viewToolbar);
            }
        }
        BuildWorkFlowMenu();
        CreateOverlayTexts();
    }
    /// <summary>
    /// Builds the bottom view toolbar from the toolbar settings entry whose NameKey matches. Only
    /// commands that are both expanded and locked are used. Support, plugin and tool commands are
    /// folded into three group buttons placed first; all others become plain buttons. Returns null
    /// when the entry or its command ids are missing.
    /// </summary>
    private CommandBar BuildViewToolbar() {
        System.Collections.Generic.List<TextLabelView> items = new System.Collections.Generic.List<TextLabelView>();
        System.Collections.Generic.List<FCore.pelleria.FToolbar> toolbars = SceneState.GetSettings().ToolBars;
        FCore.pelleria.FToolbar toolbar = System.Linq.Enumerable.FirstOrDefault<FCore.pelleria.FToolbar>(toolbars, (FCore.pelleria.FToolbar bar) => bar.NameKey.Equals(EncodedStringTable.LookupString(-2032523553)));
        if (toolbar == null || toolbar.CommandsIds == null) {
            return null;
        }
        System.Collections.Generic.List<ElementBase2> commands = new System.Collections.Generic.List<ElementBase2>();
        System.Collections.Generic.List<IProjectItem> supportCommands, pluginCommands, toolCommands;
        foreach (string commandId in toolbar.CommandsIds) {
            ElementBase2 command = AppHost.FindCommand(commandId);
            if (command != null && command.IsExpanded() && command.IsLocked()) {
                commands.Add(command);
            }
        }
        supportCommands = new System.Collections.Generic.List<IProjectItem>();
        pluginCommands = new System.Collections.Generic.List<IProjectItem>();
        toolCommands = new System.Collections.Generic.List<IProjectItem>();
        foreach (IProjectItem command in commands) {
            if (command.IsExpanded()) {
                if (command is SupportOptionsBase) {
                    supportCommands.Add(command);
                } else if (command is PluginRegistrationBase) {
                    pluginCommands.Add(command);
                } else if (command is ToolBase2) {
                    toolCommands.Add(command);
                } else {
                    items.Add(new TextLabelView(command, this));
                }
            }
        }
        // Each group is inserted at index 0, so the final order is supports, plugins, tools, then
        // the plain commands.
        if (toolCommands.Count > 0) {
            TextLabelView toolsGroup = new TextLabelView(AppHost.toolCommand.GetIconType(), LocalizedStrings.LocalizedText1692(), this, toolCommands);
            items.Insert(0, toolsGroup);
        }
        if (pluginCommands.Count > 0) {
            TextLabelView pluginsGroup = new TextLabelView(AppHost.pluginCommand.GetIconType(), LocalizedStrings.LocalizedText2823(), this, pluginCommands);
            items.Insert(0, pluginsGroup);
        }
        if (supportCommands.Count > 0) {
            TextLabelView supportsGroup = new TextLabelView(AppHost.supportToolCommand.GetIconType(), LocalizedStrings.ResourceText1122(), this, supportCommands);
            items.Insert(0, supportsGroup);
        }
        CommandBar viewToolbar = new CommandBar(EncodedStringTable.LookupString(-2032602835), items, this, Theme.BottomMid);
        // Every collected command is closed after the bar is built.
        foreach (ElementBase2 command in commands) {
            command.Close();
        }
        return viewToolbar;
    }
    /// <summary>
    /// The new width comes from the row travelled since the drag started, divided by the DPI scale.
    /// Dragging 100 pixels at scale 2 gives an offset of 50; with the panel on the right the width
    /// shrinks by 50. With the panel on the left the sign flips.
    /// </summary>
    private void OnPanelResizeReleased(object sender, System.EventArgs e) {
        int offset = (int)((((CellEventArgs)e).GetRow() - dragStartRow) / host.GetScaleFactor());
        if (SceneState.GetSettings().ToolPanelsOnLeft) {
            offset *= -1;
        }
        int newWidth = dragStartPanelWidth - offset;
        AppStartup.GetMainWindow().SetPanelWidth(newWidth);
    }
    private void OnPanelResizeStarted(object sender, System.EventArgs e) {
        CellEventArgs args = (CellEventArgs)e;
        dragStartRow = args.GetRow();
        dragStartPanelWidth = AppStartup.GetMainWindow().GetPanelWidth();
    }
    private void OnTogglePanel(object sender, System.EventArgs e) {
        AppStartup.GetMainWindow().TogglePanel();
    }
    /// <summary>
    /// The slider is added as a widget. It pushes range changes into SceneState, and a tap slices
    /// the selected objects. The thumb-released handler is empty.
    /// </summary>
    private void CreateSliceSlider() {
        sliceSlider = new RangeSlider(this, SceneState.GetSettings().SliceTrackBarDouble, Theme.RightMid);
        sliceSlider.ValueChanged += new System.EventHandler(OnSliceRangeChanged);
        sliceSlider.ThumbReleased += new System.EventHandler((object sender, System.EventArgs e) => {
        } );
        sliceSlider.Tapped += new System.EventHandler(OnSliceTapped);
        GetWidgets().Add(sliceSlider);
    }
    /// <summary>
    /// These index setters do nothing until OnViewReady has created the slider.
    /// </summary>
    public void SetSliceUpper(int index) {
        if (sliceSlider == null) {
            return;
        }
        sliceSlider.SetUpperIndexClamped(index, true);
    }
    public void SetSliceLower(int index) {
        if (sliceSlider == null) {
            return;
        }
        sliceSlider.SetLowerIndexClamped(index, true);
    }
    public void SetSliceCount(int count) {
        if (sliceSlider == null) {
            return;
        }
        sliceSlider.ResizeRange(count);
    }
    /// <summary>
    /// A tap slices the selected objects with the current print profile, then refreshes the slicing
    /// view.
    /// </summary>
    private void OnSliceTapped(object sender, System.EventArgs e) {
        SceneState.GetSlicer().Slice(SceneState.GetSelectedObjects(), SceneState.GetPrintProfile());
        SceneState.RefreshSlicing();
    }
    /// <summary>
    /// Range changes invalidate the picker too, since the visible geometry changes with the slice.
    /// </summary>
    private void OnSliceRangeChanged(object sender, System.EventArgs e) {
        SceneState.UpdateSliceRange(sliceSlider.GetSelectedLower(), sliceSlider.GetSelectedUpper());
        RequestRedraw(true);
    }
    /// <summary>
    /// Builds the bottom-right icon strip and the four-line grey text overlay.
    /// UpdateOverlayVisibility then shows exactly one of them.
    /// </summary>
    public void CreateOverlayTexts() {
        iconStrip = new IconStrip(new System.Collections.Generic.List<string>(){EncodedStringTable.LookupString(-2032513267), EncodedStringTable.LookupString(-2032513267), EncodedStringTable.LookupString(-2032513267)}, new System.Collections.Generic.List<System.Type>(){typeof(SprueRingIconRenderer), typeof(TriangleMarkerScene), typeof(DialGaugeRenderer)}, this, Theme.BottomRight);
        string text = EncodedStringTable.LookupString(-2032602824) + System.Environment.NewLine;
        text = text + EncodedStringTable.LookupString(-2032602869) + System.Environment.NewLine;
        text = text + EncodedStringTable.LookupString(-2032602756) + System.Environment.NewLine;
        text += EncodedStringTable.LookupString(-2032602791);
        overlayText = new OverlayTextView(text, this, SkiaSharp.SKColors.Transparent, new SkiaSharp.SKColor((byte)127, (byte)127, (byte)127), Theme.BottomRight);
        GetWidgets().Add(iconStrip);
        GetWidgets().Add(overlayText);
        UpdateOverlayVisibility();
    }
    /// <summary>
    /// The machine's Display3DOverlay flag chooses the text overlay and hides the icon strip, or
    /// the reverse. Nothing changes until a machine and both widgets exist.
    /// </summary>
    public void UpdateOverlayVisibility() {
        if (SceneState.GetMachine() == null) {
            return;
        }
        if (iconStrip == null || overlayText == null) {
            return;
        }
        iconStrip.IsActive = !SceneState.GetMachine().Display3DOverlay;
        overlayText.IsActive = SceneState.GetMachine().Display3DOverlay;
    }
    /// <summary>
    /// Adds a new top-centre text label and keeps it in noticeLabel, which HasNotice and HideNotice
    /// use.
    /// </summary>
    public void ShowNotice(string text) {
        noticeLabel = new TextLabel3(text, this, ColorPalette.GetTextColor(), ColorPalette.GetShadeColor(0.3f), Theme.TopMid);
        GetWidgets().Add(noticeLabel);
    }
    /// <summary>
    /// Removes the current notice label, queues it for release and relayouts; it does nothing when
    /// there is no notice.
    /// </summary>
    public void HideNotice() {
        if (noticeLabel == null) {
            return;
        }
        RenderQueue.Enqueue(noticeLabel);
        GetWidgets().Remove(noticeLabel);
        noticeLabel = null;
        RefreshWidgetOrder();
    }
    public bool HasNotice() {
        return noticeLabel != null;
    }
    /// <summary>
    /// Shows or hides the progress gauge. Only a real change resets it to 0 of 100 and triggers a
    /// relayout and redraw.
    /// </summary>
    public void SetViewToolsVisible(bool visible) {
        if (progressGauge == null) {
            return;
        }
        if (progressGauge.IsActive != visible) {
            progressGauge.IsActive = visible;
            progressGauge.SetValue(EncodedStringTable.LookupString(-2032513267), 0, 100);
            RefreshWidgetOrder();
            RequestRedraw(false);
        }
    }
    /// <summary>
    /// Updates the gauge only while it is active, and only when the value or the text differs. A
    /// null gauge text counts as empty in the comparison.
    /// </summary>
    public void UpdateProgress(int value, int maximum, string text) {
        if (progressGauge == null) {
            return;
        }
        if (!progressGauge.IsActive) {
            return;
        }
        if (progressGauge.Progress != value || !ListUtil.NullToEmpty(progressGauge.Text).Equals(text)) {
            progressGauge.IsActive = true;
            progressGauge.SetValue(text, value, maximum);
            RequestRedraw(false);
        }
    }
    /// <summary>
    /// Adds a top-centre button with a label, icon type and click handler; the toggle flag is
    /// passed through to the button.
    /// </summary>
    public void AddCommandWidget(string label, System.Type iconType, bool toggle, System.EventHandler handler) {
        LabeledButton button = new LabeledButton(label, iconType, handler, this, ColorPalette.GetTextColor(), ColorPalette.GetShadeColor(0.3f), toggle, Theme.TopMid);
        GetWidgets().Add(button);
    }
    /// <summary>
    /// The button is removed from the list first, then queued for release, and the layout is
    /// refreshed.
    /// </summary>
    public void RemoveCommandWidget(LabeledButton button) {
        GetWidgets().Remove(button);
        RenderQueue.Enqueue(button);
        RefreshWidgetOrder();
    }
}
