/*
 * Runs an interactive 3D viewport on top of a host control: the constructor routes the control's
 * load, resize, render, mouse and wheel events into this class, and OnViewLoaded sets up the
 * graphics state, overlay panels and reusable helper geometry. RenderFrame then draws each frame
 * in a fixed order: background, optional cross sections, scene, helpers, tools, rubber band, axes,
 * panels, and finally the picking buffer. Camera state is shared through AppSettings:
 * PointerPosition, DragStartPosition and OriginPoint are the eye, target and up that UpdateCamera
 * turns into the base and extra transforms. Mouse, wheel and 3D-mouse handlers change that state
 * or read object ids from the picking buffer, then call UpdateCamera and QueueRedraw. Nothing
 * renders or takes input until both IsViewReady and GetIsLoaded are true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using SkiaSharp;
using FCore.objects;
using FCore.fcode.ui;
using FCore.pelleria;
using FCore.pelleria.workflow;
using FCore.fservices.KeyService;

internal sealed partial class Container
{
    /// <summary>
    /// Host control for the view. It supplies the pixel size, the UI scale, the cursor position and
    /// the Start/Stop/Pause calls around each redraw.
    /// </summary>
    private readonly IPrinterControl awForm;
    /// <summary>
    /// Set by OnViewResized and cleared by RefreshLayout. RenderFrame checks it before drawing, so
    /// a resize is applied at most once per frame.
    /// </summary>
    public bool NeedsRedraw;
    /// <summary>
    /// Static flag that is true while OnViewLoaded, RenderFrame or ReleaseResources is running.
    /// </summary>
    public static bool IsBusy;
    /// <summary>
    /// Maps cursor x or y to points on the rotation sphere; Rotate turns the change in their angles
    /// into rotations.
    /// </summary>
    private InputState arcball;
    /// <summary>
    /// A 250 ms timer that each wheel step restarts. While it runs, IsBusyInteracting reports true;
    /// when it fires, OnHoverTimer resets the cursor and redraws with the picking buffer refreshed.
    /// </summary>
    private System.Timers.Timer hoverTimer;
    private SliceBar sliceTrackBar;
    private TextBadge descriptionLabel;
    private ViewProgressBar progressBar;
    private List<LayoutElement> overlays;
    /// <summary>
    /// Items queued here are suspended and removed at the start of the next frame by
    /// DisposePendingBitmaps, under the ScaleCache.syncRoot lock.
    /// </summary>
    public List<ILifecycle> PendingBitmaps = new List<ILifecycle>();
    /// <summary>
    /// Id under the cursor from the last hover pick. DrawHelperTip compares it with each tip's id
    /// to draw that tip as hovered.
    /// </summary>
    public uint HoveredId;
    private long oldTime;
    /// <summary>
    /// Milliseconds gathered since the last move was processed. It starts at 41, above
    /// ShouldProcessMove's 40 ms threshold, so the first move is not held back.
    /// </summary>
    private long deltaTime = 41L;
    /// <summary>
    /// Picking buffer: GetPixel and GetPixelSet return the object ids drawn at screen positions
    /// whose Y counts from the bottom of the view.
    /// </summary>
    private RenderBuffer bufferClass;
    /// <summary>
    /// Sphere mesh used for helper tips; DrawHelperTip creates it on first use.
    /// </summary>
    private SupportSphereMesh helpPointHTStyle;
    private bool activeMouseRotating;
    private bool activeMousePanning;
    /// <summary>
    /// Line batch emptied by ClearOverlays on each processed mouse move; its partner
    /// linesToVisualize2 is emptied only by ClearAnnotations.
    /// </summary>
    private OutlineBatch linesToVisualize;
    private OutlineBatch linesToVisualize2;
    /// <summary>
    /// Point batches: pointsToVisualize is cleared by ClearOverlays, pointsToVisualize2 by
    /// ClearAnnotations. Both are drawn in DrawVisualHelpers, at sizes 20 and 15.
    /// </summary>
    private ModelBuffer pointsToVisualize;
    private ModelBuffer pointsToVisualize2;
    /// <summary>
    /// Label markers drawn as helper tips every frame. OnViewLoaded replaces the list and
    /// RegisterLabelTypes clears it.
    /// </summary>
    public List<MarkerItem> markers = new List<MarkerItem>();
    /// <summary>
    /// Gray triangle batches. ClearOverlays resets both; SetSelectedItem and SetSelectedItems add
    /// to the second.
    /// </summary>
    private MeshBuilder polygonsToVisualize;
    private MeshBuilder polygonsToVisualize2;
    /// <summary>
    /// Mesh set by SetOverlay. ClearOverlays hands it to ScaleCache and drops it.
    /// </summary>
    private Mesh rulerRectangle;
    public MeshBuilder HighlightBatch;
    public ItemModelCollection ReferenceGrid;
    public PlaneDrawer SelectionBox;
    public ContourRenderer coordinateSystem;
    public WireMesh SectorBatch;
    public GizmoRenderer sphere;
    public WireMesh CircleBatch;
    public WireMesh ArcBatch;
    public WireMesh DiskBatch;
    public WireMesh cone;
    public PointRenderer FacePlaneBatch;
    /// <summary>
    /// Texture holding the rendered selection hint. DrawSelectionRectangle rebuilds it only when it
    /// has no handle or its width no longer matches the label.
    /// </summary>
    public GlTexture InfoTexture = new GlTexture(ResourceStrings.GetString(1582394885));
    /// <summary>
    /// Meshes queued by AddAnnotation. Each one is applied every frame until ClearAnnotations hands
    /// it to ScaleCache.
    /// </summary>
    private List<LineStyleApplier> annotations = new List<LineStyleApplier>();
    private List<BoundingBox> highlights = new List<BoundingBox>();
    public PlaneGeometryShape ExtraOverlay;
    private bool isLoaded;
    private bool isViewReady;
    private string logText;
    /// <summary>
    /// Read only by ApplyDepthTest: when true, the CullFace binding is unbound; when false, it is
    /// bound.
    /// </summary>
    private bool cullFaceEnabled;
    /// <summary>
    /// Size last passed to UpdateViewportSize. RenderFrame compares it with the control's current
    /// size to catch size changes that did not raise a resize event.
    /// </summary>
    private int screenWidth;
    private int screenHeight;
    /// <summary>
    /// True between BeginOverlay and EndOverlay, while drawing uses a pixel-space projection.
    /// </summary>
    public bool IsOverlayActive;
    /// <summary>
    /// True from a handled mouse down until the matching mouse up; OnMouseMove treats moves during
    /// that time as drags.
    /// </summary>
    private bool selectionFromTo;
    /// <summary>
    /// Press position in screen space: x as received, Y flipped so it counts from the bottom of the
    /// view.
    /// </summary>
    private SKPointI selectionFromTo_From;
    /// <summary>
    /// Press time in DateTime ticks (100 ns). OnMouseUp uses it to tell a quick right click from a
    /// drag.
    /// </summary>
    private long selectionFromTo_From_Time;
    /// <summary>
    /// Eye, target and horizontal rotation axis saved at mouse down. Pans and rotations are
    /// computed from these, not added step by step.
    /// </summary>
    private Vector3 fromTo_StartP;
    private Vector3 fromTo_StartT;
    private Vector3 fromTo_Normal;
    /// <summary>
    /// World point under the cursor when a perspective pan starts; PanPerspective keeps it under
    /// the cursor.
    /// </summary>
    private Vector3 panAnchor;
    /// <summary>
    /// View and projection saved at pan start, so pick rays during the pan use the camera as it was
    /// at the press.
    /// </summary>
    private Matrix4 baseTransformBefore;
    private Matrix4 extraTransformBefore;
    private Vector2 rotateStartHorizontal;
    private Vector2 rotateStartVertical;
    public Ray CurrentRay;
    /// <summary>
    /// Rubber-band size in screen pixels. Width and height are signed: negative when dragged left
    /// or down. The band is drawn and used only when the size is not empty.
    /// </summary>
    private SKSizeI selectionSize = SKSizeI.Empty;
    private bool spaceMouseActive;
    /// <summary>
    /// Eye-to-target distance recorded when a 3D-mouse motion session starts; it is used to rebuild
    /// the target from the moved camera.
    /// </summary>
    private float spaceMouseDistance;
    /// <summary>
    /// Time in milliseconds (DateTime ticks / 10000) of the latest wheel event inside the view.
    /// </summary>
    private long lastWheelTime;
    /// <summary>
    /// Pointer value and tool panel width saved when the resize handle is pressed;
    /// OnToolPanelResizeMove measures from them.
    /// </summary>
    private int resizeStartValue;
    private int resizeStartWidth;

    /// <summary>
    /// Builds the empty state objects, then subscribes to the control. No graphics work happens
    /// here; OnViewLoaded does that once the control reports it has started.
    /// </summary>
    public Container(IPrinterControl control)
    {
        awForm = control;
        SetPanels(new List<LayoutElement>());
        SetArcball(new InputState());
        SetSelection(new RenderBuffer());
        // AutoReset is left at its default of true, so OnHoverTimer stops the timer itself to make
        // it fire once per wheel burst.
        SetHoverTimer(new System.Timers.Timer(250d));
        HoverTimer().Elapsed += new System.Timers.ElapsedEventHandler(OnHoverTimer);
        // Control events map as follows: started to OnViewLoaded, finished to OnViewResized, error
        // to OnRender, progress to OnMouseDown, status to OnMouseMove, layer to OnMouseUp, and
        // warning to the wheel handler below.
        control.AddStartedHandler(new EventHandler(OnViewLoaded));
        control.AddFinishedHandler(new EventHandler(OnViewResized));
        control.AddErrorHandler(new EventHandler(OnRender));
        control.AddProgressHandler(new EventHandler<MouseEventData>(OnMouseDown));
        control.AddStatusHandler(new EventHandler<MouseEventData>(OnMouseMove));
        control.AddLayerHandler(new EventHandler<MouseEventData>(OnMouseUp));
        // Wheel handler: GetIndex and GetCount give the cursor x and y, and GetTotal gives the
        // signed wheel delta, positive when zooming in.
        control.AddWarningHandler(new EventHandler<MouseEventData>((sender, e) =>
        {
            if (!CanHandleInput())
            {
                return;
            }
            int x = e.GetIndex();
            int y = e.GetCount();
            int delta = e.GetTotal();
            // Events past the right or bottom edge are ignored; only the upper bounds are checked.
            if (x > ViewWidth() || y > ViewHeight())
            {
                return;
            }
            lastWheelTime = DateTime.Now.Ticks / 10000L;
            bool handled = false;
            // Every panel is offered the wheel (Y flipped), with no break after a hit. If any
            // panel accepts it, the camera stays still and only a redraw is queued.
            foreach (LayoutElement panel in GetPanels())
            {
                if (panel.IsInside(x, ViewHeight() - y, delta, true))
                {
                    handled = true;
                }
            }
            if (handled)
            {
                QueueRedraw(false);
                return;
            }
            // With axes visible, an active custom tool takes the wheel through an ItemIndex event.
            // Otherwise the slice bar gets the event first when the cursor is over it.
            if (AppSettings.GetAxesVisible())
            {
                if (AppSettings.HasCustomTool())
                {
                    EventBus.Instance().Register<ItemIndex>(new ItemIndex(e.GetTotal()));
                    QueueRedraw(false);
                    return;
                }
                if (sliceTrackBar.IsInside(x, ViewHeight() - y, delta, false))
                {
                    QueueRedraw(false);
                    return;
                }
            }
            // delta / 120 is integer division. For delta 120: 1 / 10 = 0.1, factor 0.9 (zoom in).
            // For delta -240: factor 1.2. A delta below 120 in size gives factor 1, which the
            // guard below turns into an early return.
            float factor = 1f * (1f - delta / 120 / 10f);
            // Restarting the timer keeps IsBusyInteracting true until 250 ms after the last wheel
            // step; then OnHoverTimer refreshes the picking buffer.
            HoverTimer().Stop();
            HoverTimer().Start();
            if (delta > 0)
            {
                AppHost.GetMainForm().SetCursor(CursorKind.ZoomIn);
            }
            else
            {
                AppHost.GetMainForm().SetCursor(CursorKind.ZoomOut);
            }
            // Casts a ray through the cursor and intersects it, using AppSettings.DragDistance and
            // the current target, to find the point that the zoom moves toward.
            UpdatePickRay(new SKPointI(x, y), null, null);
            Vector3 target = GeometryMath.IntersectLines(CurrentRay, AppSettings.DragDistance, AppSettings.DragStartPosition);
            // For Bottom, Right and Left views, one coordinate of the zoom point is negated before
            // it is used.
            if (AppSettings.ViewMode == ShadingMode.Bottom)
            {
                target.Y = target.Y * -1f;
            }
            if (AppSettings.ViewMode == ShadingMode.Right)
            {
                target.X = target.X * -1f;
            }
            if (AppSettings.ViewMode == ShadingMode.Left)
            {
                target.Y = target.Y * -1f;
            }
            // With factor 0.9, eyeStep is 10% of the vector from the zoom point to the eye.
            // Subtracting it moves the eye that much toward the point.
            Vector3 eyeOffset = AppSettings.PointerPosition - target;
            Vector3 eyeStep = eyeOffset - eyeOffset * factor;
            // Zooming in goes ahead only if the eye would move more than 0.1. Zooming out goes
            // ahead only while the eye's new distance from the origin stays under 20 times the
            // machine size vector's length. For example, with a size length of 300 the limit is
            // 6000. Factor 1 always returns.
            if (!(factor < 1f) || !(eyeStep.Length() > 0.1))
            {
                if (!(factor > 1f))
                {
                    return;
                }
                float distance = (AppSettings.PointerPosition - eyeStep).Length();
                float maxDistanceFactor = 20f;
                if (!(distance < maxDistanceFactor * AppSettings.GetSelectedMachine().GetSize().Length()))
                {
                    return;
                }
            }
            // The eye and the target each move toward the zoom point by the same fraction of their
            // offsets. This keeps the point under the cursor fixed on screen while the view zooms.
            AppSettings.PointerPosition -= eyeStep;
            Vector3 targetOffset = AppSettings.DragStartPosition - target;
            Vector3 targetStep = targetOffset - targetOffset * factor;
            AppSettings.DragStartPosition -= targetStep;
            // Projections that depend on a scale factor shrink or grow with the zoom. Axis views
            // scale MinScale and the free orthographic view scales MaxScale; perspective relies
            // only on the eye moving.
            if (EnumExtensions2.IsValid(AppSettings.ViewMode))
            {
                AppSettings.MinScale *= factor;
            }
            else if (AppSettings.ViewMode == ShadingMode.Orthographic)
            {
                AppSettings.MaxScale *= factor;
            }
            UpdateCamera();
            QueueRedraw(false);
        }));
    }

    /// <summary>
    /// Width and height come from the control's GetLayerCount and GetCurrentLayer; every size
    /// calculation in this class reads them through these methods.
    /// </summary>
    public int ViewWidth()
    {
        return awForm.GetLayerCount();
    }

    public void SetViewWidth(int width)
    {
        awForm.SetLayerCount(width);
    }

    public int ViewHeight()
    {
        return awForm.GetCurrentLayer();
    }

    public void SetViewHeight(int height)
    {
        awForm.SetCurrentLayer(height);
    }

    /// <summary>
    /// Passes the cursor kind to the control's SetMode.
    /// </summary>
    public void SetCommand(CursorKind type)
    {
        awForm.SetMode(type);
    }

    public InputState GetArcball()
    {
        return arcball;
    }

    public void SetArcball(InputState value)
    {
        arcball = value;
    }

    private System.Timers.Timer HoverTimer()
    {
        return hoverTimer;
    }

    private void SetHoverTimer(System.Timers.Timer value)
    {
        hoverTimer = value;
    }

    public List<LayoutElement> GetPanels()
    {
        return overlays;
    }

    public void SetPanels(List<LayoutElement> value)
    {
        overlays = value;
    }

    public RenderBuffer GetSelection()
    {
        return bufferClass;
    }

    public void SetSelection(RenderBuffer value)
    {
        bufferClass = value;
    }

    private SupportSphereMesh HelpPointHTStyle()
    {
        return helpPointHTStyle;
    }

    private void SetHelpPointHTStyle(SupportSphereMesh value)
    {
        helpPointHTStyle = value;
    }

    public bool GetIsLoaded()
    {
        return isLoaded;
    }

    public void SetIsLoaded(bool value)
    {
        isLoaded = value;
    }

    public bool IsViewReady()
    {
        return isViewReady;
    }

    public void SetViewReady(bool value)
    {
        isViewReady = value;
    }

    /// <summary>
    /// Scale factor for fonts, padding and pointer offsets, read from the control. It is 1 when
    /// there is no control.
    /// </summary>
    public float GetUiScale()
    {
        if (awForm is null)
        {
            return 1.0f;
        }
        return awForm.GetProgress();
    }

    /// <summary>
    /// Both flags are needed: ready comes from outside, loaded is set at the end of OnViewLoaded.
    /// Every render and input path checks this first.
    /// </summary>
    public bool CanRender()
    {
        if (!IsViewReady())
        {
            return false;
        }
        return GetIsLoaded();
    }

    public string GetInfoText()
    {
        return logText;
    }

    public void SetInfoText(string value)
    {
        logText = value;
    }

    /// <summary>
    /// Calls the control's Stop. Does nothing when there is no control.
    /// </summary>
    public void MakeContextCurrent()
    {
        IPrinterControl fopenGLCmp = awForm;
        if (fopenGLCmp is null)
        {
            return;
        }
        fopenGLCmp.Stop();
    }

    /// <summary>
    /// Restores the cull-face setting after passes that change it. RenderCrossSection, RenderFrame
    /// and OnViewLoaded call it after their own changes.
    /// </summary>
    public void ApplyDepthTest()
    {
        if (cullFaceEnabled)
        {
            AppHost.GetCommandSink().UnbindBuffer(BufferBinding.CullFace);
            return;
        }
        AppHost.GetCommandSink().BindBuffer(BufferBinding.CullFace);
    }

    /// <summary>
    /// One-time setup when the control starts. IsBusy stays true throughout, and SetIsLoaded(true)
    /// is set only after every batch RenderFrame uses has been created, so no frame can reach a
    /// null batch.
    /// </summary>
    public void OnViewLoaded(object sender, EventArgs e)
    {
        IsBusy = true;
        awForm.Stop();
        AppHost.GetCommandSink().LoadBindings();
        AppHost.SetContextCallback(new GlContextCallback(this));
        // The sink's debug output and log callback are enabled when OpenGL error logging is on or
        // a debugger is attached.
        if (AppSettings.GetSettings().LogOpenGLErrors || Debugger.IsAttached)
        {
            AppHost.GetCommandSink().UnbindBuffer(BufferBinding.DebugOutput);
            AppHost.GetCommandSink().SetLogCallback(new Action<string>(DebugDrawing.LogMessage));
        }
        // CollectDriverInfo runs before the later sink setup and may raise a warning for versions
        // below 3.
        CollectDriverInfo();
        AppHost.GetCommandSink().SetViewport(1, 1, 1, 1);
        AppHost.GetCommandSink().SetDepthTest(0);
        AppHost.GetCommandSink().BindResource(ResourceBinding.Back);
        ApplyDepthTest();
        AppHost.GetCommandSink().UnbindBuffer(BufferBinding.DepthTest);
        AppHost.GetCommandSink().SetBlendFunc(LinePoint.SrcAlpha, LinePoint.OneMinusSrcAlpha);
        // Point-size and point-sprite settings are changed only for non-legacy contexts.
        if (!AppHost.IsLegacyContext)
        {
            AppHost.GetCommandSink().UnbindBuffer(BufferBinding.ProgramPointSize);
            AppHost.GetCommandSink().UnbindBuffer(BufferBinding.PointSprite);
        }
        Graphics2.ResetCaches();
        GlDriverInfo.Vendor = AppHost.GetCommandSink().GetRendererName(RendererInfo.Vendor);
        GlDriverInfo.Version = AppHost.GetCommandSink().GetRendererName(RendererInfo.Version);
        GlDriverInfo.Renderer = AppHost.GetCommandSink().GetRendererName(RendererInfo.Renderer);
        GlDriverInfo.ShadingLanguageVersion = AppHost.GetCommandSink().GetRendererName(RendererInfo.ShadingLanguageVersion);
        // Panels are created before the picking buffer is sized and before the helper batches
        // exist.
        CreatePanels();
        GetSelection().Resize(ViewWidth(), ViewHeight());
        pointsToVisualize = new ModelBuffer(100, ResourceStrings.GetString(1582394929));
        markers = new List<MarkerItem>();
        pointsToVisualize2 = new ModelBuffer(100, ResourceStrings.GetString(1582395096));
        linesToVisualize = new OutlineBatch(100, ResourceStrings.GetString(1582395076));
        linesToVisualize2 = new OutlineBatch(100, ResourceStrings.GetString(1582395116));
        polygonsToVisualize = new MeshBuilder(100, 0.01f, ResourceStrings.GetString(1582395033));
        polygonsToVisualize2 = new MeshBuilder(100, 0f, ResourceStrings.GetString(1582395069));
        HighlightBatch = new MeshBuilder(100, 0.01f, ResourceStrings.GetString(1582395231));
        ReferenceGrid = new ItemModelCollection();
        SelectionBox = new PlaneDrawer(ResourceStrings.GetString(1582395205));
        // A single unit quad from -0.5 to 0.5, centred on the origin. DrawAt and DrawAtWithColor
        // scale and place it for full-screen fills, the selection label and bitmaps.
        SelectionBox.BuildQuads(new List<Placement>() { new Placement(new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f)) }, 0.0f);
        coordinateSystem = new ContourRenderer(ResourceStrings.GetString(1582395252));
        // Reusable helper shapes: a unit segment along X, a 10-step ring, a full 40-segment
        // circle, a 40-segment quarter arc (π/2), a cube, a square and a single point at the
        // origin.
        coordinateSystem.SetVertices(new Vector3[] { Vector3.Zero2, Vector3.UnitX });
        SectorBatch = new WireMesh(ResourceStrings.GetString(1582395236));
        SectorBatch.BuildMesh(new Vector3[] { Vector3.Zero2, Vector3.UnitX }, null);
        sphere = new GizmoRenderer(0.0f, ResourceStrings.GetString(1582395147));
        sphere.BuildRing(10);
        CircleBatch = new WireMesh(ResourceStrings.GetString(1582395194));
        CircleBatch.BuildCircle(2 * Math.PI, 40);
        ArcBatch = new WireMesh(ResourceStrings.GetString(1582395173));
        ArcBatch.BuildCircle(Math.PI / 2, 40);
        DiskBatch = new WireMesh(ResourceStrings.GetString(1582395351));
        DiskBatch.BuildCube();
        cone = new WireMesh(ResourceStrings.GetString(1582395333));
        cone.BuildSquare();
        FacePlaneBatch = new PointRenderer(ResourceStrings.GetString(1582395380));
        FacePlaneBatch.SetVertices(new Vector3[] { Vector3.Zero2 });
        // Marking the view loaded opens CanRender. The first redraw also marks the picking buffer
        // dirty so it is filled on the first frame.
        SetIsLoaded(true);
        IsBusy = false;
        QueueRedraw(true);
    }

    /// <summary>
    /// Only flags the change; RenderFrame calls RefreshLayout on the next frame. Events before
    /// loading are ignored.
    /// </summary>
    private void OnViewResized(object sender, EventArgs e)
    {
        if (CanRender() is false)
        {
            return;
        }
        NeedsRedraw = true;
    }

    /// <summary>
    /// Order matters: the viewport and camera must use the new size before panels re-lay themselves
    /// out and the picking buffer is resized to the same width and height.
    /// </summary>
    public void RefreshLayout()
    {
        UpdateViewportSize();
        UpdateCamera();
        GetPanels().ForEach(panel => panel.OnGotFocus());
        GetSelection().EnsureSize(ViewWidth(), ViewHeight());
        NeedsRedraw = false;
    }

    /// <summary>
    /// Builds a multi-line description of the graphics driver for GetInfoText. It also warns once
    /// through the notifier when the context's major version is below 3; for example, 2.1 is shown
    /// as major, separator, minor.
    /// </summary>
    private void CollectDriverInfo()
    {
        SetInfoText(ResourceStrings.GetString(1582395364));
        int majorVersion = AppHost.GetCommandSink().GetProgramInfo(ProgramInfo.MajorVersion);
        int minorVersion = AppHost.GetCommandSink().GetProgramInfo(ProgramInfo.MinorVersion);
        if (majorVersion < 3)
        {
            string version = majorVersion.ToString() + ResourceStrings.GetString(1582499358) + minorVersion.ToString();
            AppHost.GetNotifier().ShowWarning(string.Format(ResourceStrings2.OldOpenGlWarning(), version));
        }
        // Filled by the MaxViewportDims query with the width and height limits.
        int[] viewportDims = new int[2];
        string info = string.Empty;
        info = info + ResourceStrings.GetString(1582395274) + AppHost.GetCommandSink().GetRendererName(RendererInfo.Vendor) + Environment.NewLine;
        info = info + ResourceStrings.GetString(1582395323) + AppHost.GetCommandSink().GetRendererName(RendererInfo.Version) + Environment.NewLine;
        info = info + ResourceStrings.GetString(1582395307) + AppHost.GetCommandSink().GetRendererName(RendererInfo.Renderer) + Environment.NewLine;
        info = info + ResourceStrings.GetString(1582393434) + AppHost.GetCommandSink().GetRendererName(RendererInfo.ShadingLanguageVersion) + Environment.NewLine;
        AppHost.GetCommandSink().GetProgramInfo(ProgramInfo.MaxRenderbufferSize);
        AppHost.GetCommandSink().GetProgramInfo(ProgramInfo.MaxViewportDims, viewportDims);
        info = info + ResourceStrings.GetString(1582393410) + viewportDims[0].ToString() + ResourceStrings.GetString(1582484053) + viewportDims[1].ToString() + Environment.NewLine;
        int[] renderbufferSize = new int[1];
        AppHost.GetCommandSink().GetProgramInfo(ProgramInfo.MaxRenderbufferSize, renderbufferSize);
        info = info + ResourceStrings.GetString(1582393374) + renderbufferSize[0].ToString() + Environment.NewLine;
        // The last line names the process's default text encoding by both BodyName and WebName.
        info = info + ResourceStrings.GetString(1582393400) + Encoding.Default.BodyName + ResourceStrings.GetString(1582393376) + Encoding.Default.WebName + ResourceStrings.GetString(1582499342) + Environment.NewLine;
        SetInfoText(info);
    }

    /// <summary>
    /// Sets the drawing region to the full control and caches the size so RenderFrame can detect
    /// later changes.
    /// </summary>
    public void UpdateViewportSize()
    {
        AppHost.GetCommandSink().DrawRect(0, 0, ViewWidth(), ViewHeight());
        screenHeight = ViewHeight();
        screenWidth = ViewWidth();
    }

    /// <summary>
    /// Rebuilds the projection (extra transform) and view (base transform) from AppSettings. It
    /// does nothing until a machine is selected. Modes for which EnumExtensions2.IsValid is true
    /// get an orthographic box around the eye; the others use LookAt with perspective or
    /// orthographic projection.
    /// </summary>
    public void UpdateCamera()
    {
        if (AppSettings.GetSelectedMachine() == null)
        {
            return;
        }
        if (EnumExtensions2.IsValid(AppSettings.ViewMode))
        {
            // The visible width is 1.5 times the machine's X size, scaled by MinScale. Example:
            // SizeX 200 and MinScale 1 give 300 units; in a 1200×800 view the height is 200 and
            // ModelScale is 0.25 units per pixel, which PanOrthographic uses.
            float width = AppSettings.GetSelectedMachine().SizeX * 1.5f * AppSettings.MinScale;
            float height = width * ViewHeight() / ViewWidth();
            AppSettings.ModelScale = width / ViewWidth();
            Vector2 center = Vector2.Zero2;
            // The eye's two coordinates lying in the view plane become the box centre: XY for top
            // and bottom, YZ for left and right, XZ for front.
            if (AppSettings.ViewMode == ShadingMode.Bottom || AppSettings.ViewMode == ShadingMode.Top)
            {
                center = AppSettings.PointerPosition.ToXY();
            }
            else if (AppSettings.ViewMode == ShadingMode.Left || AppSettings.ViewMode == ShadingMode.Right)
            {
                center = AppSettings.PointerPosition.ToYZ();
            }
            else if (AppSettings.ViewMode == ShadingMode.Front)
            {
                center = AppSettings.PointerPosition.ToXZ();
            }
            float left = -(width / 2f) + center.X;
            float right = width / 2f + center.X;
            float top = height / 2f + center.Y;
            float bottom = -(height / 2f) + center.Y;
            // The depth range spans twice the machine's Z size on each side of the plane, so the
            // whole build volume fits.
            AppSettings.SetExtraTransform(Matrix4.CreateOrthographicOffCenter(left, right, bottom, top, -AppSettings.GetSelectedMachine().SizeZ * 2f, AppSettings.GetSelectedMachine().SizeZ * 2f));
            // Quarter turns (π/2) about Z and then Y rotate the box to look along X; Right uses
            // the opposite turns. Front turns -π/2 about X and Bottom turns π about X.
            if (AppSettings.ViewMode == ShadingMode.Left)
            {
                AppSettings.SetExtraTransform(Matrix4.Multiply(Matrix4.CreateFromAxisAngle(Vector3.UnitZ, 1.5707964f), AppSettings.GetExtraTransform()));
                AppSettings.SetExtraTransform(Matrix4.Multiply(Matrix4.CreateFromAxisAngle(Vector3.UnitY, 1.5707964f), AppSettings.GetExtraTransform()));
            }
            else if (AppSettings.ViewMode == ShadingMode.Right)
            {
                AppSettings.SetExtraTransform(Matrix4.Multiply(Matrix4.CreateFromAxisAngle(Vector3.UnitZ, -1.5707964f), AppSettings.GetExtraTransform()));
                AppSettings.SetExtraTransform(Matrix4.Multiply(Matrix4.CreateFromAxisAngle(Vector3.UnitY, -1.5707964f), AppSettings.GetExtraTransform()));
            }
            if (AppSettings.ViewMode == ShadingMode.Front)
            {
                AppSettings.SetExtraTransform(Matrix4.Multiply(Matrix4.CreateFromAxisAngle(Vector3.UnitX, -1.5707964f), AppSettings.GetExtraTransform()));
            }
            if (AppSettings.ViewMode == ShadingMode.Bottom)
            {
                AppSettings.SetExtraTransform(Matrix4.Multiply(Matrix4.CreateFromAxisAngle(Vector3.UnitX, 3.1415927f), AppSettings.GetExtraTransform()));
            }
            // In these modes the whole view is carried by the extra transform, so the base
            // transform is reset to Matrix4.None2.
            AppSettings.SetBaseTransform(Matrix4.None2);
        }
        else
        {
            // A zero width or height is raised to 1 on the control so the aspect ratio below is
            // never a division by zero.
            if (ViewWidth() == 0)
            {
                SetViewWidth(1);
            }
            if (ViewHeight() == 0)
            {
                SetViewHeight(1);
            }
            float aspect = (float)ViewWidth() / (float)ViewHeight();
            if (AppSettings.ViewMode == ShadingMode.Perspective)
            {
                // Vertical field of view 0.62831855 rad (π/5, 36°), near plane 1, far plane 10000.
                AppSettings.SetExtraTransform(Matrix4.CreatePerspectiveFieldOfView(0.62831855f, aspect, 1f, 10000f));
            }
            else
            {
                // The free orthographic view is twice the machine's X size wide, scaled by
                // MaxScale. Example: SizeX 200 and MaxScale 0.5 give width 200, and height 112.5
                // at aspect 16:9.
                float orthoWidth = AppSettings.GetSelectedMachine().SizeX * 2f * AppSettings.MaxScale;
                float orthoHeight = orthoWidth / aspect;
                AppSettings.SetExtraTransform(Matrix4.CreateOrthographic(orthoWidth, orthoHeight, -100f, 10000f));
            }
            // The up vector is normalised in place before LookAt reads it.
            AppSettings.OriginPoint.Normalize();
            AppSettings.SetBaseTransform(Matrix4.LookAt(AppSettings.PointerPosition, AppSettings.DragStartPosition, AppSettings.OriginPoint));
        }
        // Once the slice bar exists, its upper and lower values are pushed into AppSettings on
        // every camera update.
        if (sliceTrackBar != null)
        {
            AppSettings.SetSliceRange(sliceTrackBar.GetUpper(), sliceTrackBar.GetLower());
        }
        AppSettings.UpdateDragOffset();
    }

    /// <summary>
    /// Float division; a height of 0 gives infinity, or NaN when the width is also 0.
    /// </summary>
    public float GetAspectRatio()
    {
        float width = ViewWidth();
        return width / ViewHeight();
    }

    /// <summary>
    /// Runs inside Profiler.Run. With resetSelection the picking buffer is marked dirty, so the
    /// next RenderFrame's RefreshIfDirty redraws it; the control's Start then requests the frame.
    /// </summary>
    public void QueueRedraw(bool resetSelection)
    {
        Profiler.Run(() =>
        {
            if (resetSelection)
            {
                GetSelection().MarkDirty();
            }
            awForm.Start();
        });
    }

    /// <summary>
    /// Render entry point. When OpenGL error logging is enabled, the exception is written to a file
    /// before `throw;` rethrows it with its stack trace intact.
    /// </summary>
    private void OnRender(object sender, EventArgs e)
    {
        try
        {
            RenderFrame();
        }
        catch (Exception exception)
        {
            if (AppSettings.GetSettings().LogOpenGLErrors)
            {
                DebugDrawing.WriteExceptionFile(exception);
            }
            throw;
        }
    }

    /// <summary>
    /// Draws one frame if CanRenderFrame allows. Later steps rely on the state left by earlier
    /// ones: cull state after the sections, slice locks around model states, overlays after the 3D
    /// scene, and the picking buffer refresh after the control's Pause.
    /// </summary>
    private void RenderFrame()
    {
        if (!CanRenderFrame())
        {
            return;
        }
        IsBusy = true;
        awForm.Stop();
        if (AppSettings.GetSettings().LogOpenGLErrors)
        {
            DebugDrawing.LogCurrentState(ResourceStrings.GetString(1582393555));
        }
        // Pending suspensions run first, so they finish before this frame's drawing starts.
        DisposePendingBitmaps();
        if (NeedsRedraw)
        {
            RefreshLayout();
        }
        // A size change that raised no resize event is still applied to the viewport here.
        if (screenWidth != ViewWidth() || screenHeight != ViewHeight())
        {
            UpdateViewportSize();
        }
        // The themed background is passed to the sink's SetViewport as four normalised components;
        // SetProgram with ColorDepthStencilBuffer and DrawBackground then fill the frame.
        Vector4 background = BitmapHelpers.ToNormalizedColor(ThemeConfig.GetThemedBackgroundColor());
        AppHost.GetCommandSink().SetViewport(background.X, background.Y, background.Z, background.W);
        AppHost.GetCommandSink().SetProgram(ProgramHandle.ColorDepthStencilBuffer);
        ViewRefresher.DrawBackground(ViewWidth(), ViewHeight());
        // The orientation indicator is drawn here, under the scene, unless the theme puts it on
        // top; the later branch draws it on top only when no workflows are configured.
        if (!ThemeConfig.DrawOrientationOnTop)
        {
            ViewRefresher.DrawOrientation(ViewWidth(), ViewHeight(), GetUiScale());
        }
        // Cross sections are drawn only while slicing is active, section drawing is enabled and no
        // gizmo is being dragged. If supports and models have different colours, they get separate
        // passes; otherwise one pass covers both.
        if (AppSettings.isSliceActive && AppSettings.GetSettings().DrawCrossSection && !AppSettings.ViewOptions.IsGizmoDragging)
        {
            if (BitmapHelpers.ToArgb(AppSettings.GetSettings().CrossSectionColor) != BitmapHelpers.ToArgb(AppSettings.GetSettings().CrossSectionColorSupports))
            {
                RenderCrossSection(AppSettings.GetSettings().CrossSectionColorSupports, true, false);
                RenderCrossSection(AppSettings.GetSettings().CrossSectionColor, false, true);
            }
            else
            {
                RenderCrossSection(AppSettings.GetSettings().CrossSectionColor, true, true);
            }
        }
        // The window's machine's platform (AppSettings.PreviewCache, which the platform closure panel and the nesting read) is loaded
        // once while it is shown, as the overlay loads the scene's; PendingPreviews holds its name until the load has put it there.
        string platform = AppSettings.GetSelectedMachine().PlatformStlFileName;
        if (!string.IsNullOrEmpty(platform) && AppSettings.GetSelectedMachine().PlatformDraw && !AppSettings.PreviewCache.ContainsKey(platform) && !AppSettings.PendingPreviews.Contains(platform))
        {
            AppSettings.PendingPreviews.Add(platform);
            AppSettings.LoadPlatformStl(AppSettings.GetSelectedMachine());
        }
        ViewRefresher.DrawScene();
        // After the scene, CullFace is bound when section drawing is off, when both slice planes
        // are set, or while a gizmo is dragged.
        if (AppSettings.isSliceActive)
        {
            if (!AppSettings.GetSettings().DrawCrossSection || (AppSettings.hasLowerSlice && AppSettings.hasUpperSlice || AppSettings.ViewOptions.IsGizmoDragging))
            {
                AppHost.GetCommandSink().BindBuffer(BufferBinding.CullFace);
            }
        }
        // ResetModelStates runs between LockSlice and UnlockSlice; ApplyDepthTest then restores
        // the cull setting.
        AppSettings.LockSlice();
        AppSettings.ResetModelStates();
        AppSettings.UnlockSlice();
        ApplyDepthTest();
        AppSettings.ResetSupportObjects();
        // Grid items use the node colour with a size argument of 20; the highlight batch is drawn
        // yellow.
        ReferenceGrid.DrawAll(Matrix4.None2, AppSettings.GetSettings().NodeColor, 20);
        HighlightBatch.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Yellow));
        DrawVisualHelpers();
        if (AppSettings.HasCustomTool())
        {
            AppSettings.activeTool.Draw();
        }
        // Gizmo handles are drawn only when there are any.
        if (AppSettings.ViewOptions.GetHandleCount() > 0)
        {
            AppSettings.ViewOptions.DrawHandles(false);
        }
        if (!selectionSize.IsEmpty)
        {
            DrawSelectionRectangle();
        }
        // Axes and then the overlay panels come last among the 3D-space draws, so they sit over
        // the model.
        ViewRefresher.DrawAxesOnly();
        DrawPanels();
        if (ThemeConfig.DrawOrientationOnTop && AppSettings.GetSettings().WorkFlows.Count == 0)
        {
            ViewRefresher.DrawOrientation(ViewWidth(), ViewHeight(), GetUiScale());
        }
        // The control's Pause comes before RefreshIfDirty, so the picking buffer is redrawn after
        // the visible frame. Pending ChangedEventArgs on the event bus are then resolved.
        awForm.Pause();
        GetSelection().RefreshIfDirty();
        EventBus.Instance().Resolve<ChangedEventArgs>();
        IsBusy = false;
    }

    /// <summary>
    /// Besides the loaded/ready check, a machine and a print profile must be selected and no
    /// refresh may be in progress. When AppSettings.isInitialized is true it also calls
    /// AppHost.EnsureInitialized as a side effect.
    /// </summary>
    private bool CanRenderFrame()
    {
        if (!CanRender())
        {
            return false;
        }
        if (AppSettings.GetSelectedMachine() == null || AppSettings.GetPrintProfile() == null)
        {
            return false;
        }
        if (AppSettings.GetIsRefreshing())
        {
            return false;
        }
        if (AppSettings.isInitialized)
        {
            AppHost.EnsureInitialized();
        }
        return true;
    }

    /// <summary>
    /// Same conditions as CanRenderFrame, plus input is refused while FileWorkflow still has queued
    /// documents.
    /// </summary>
    private bool CanHandleInput()
    {
        if (!CanRender())
        {
            return false;
        }
        if (AppSettings.GetSelectedMachine() == null || AppSettings.GetPrintProfile() == null)
        {
            return false;
        }
        if (FileWorkflow.QueuedDocuments.Count > 0)
        {
            return false;
        }
        if (AppSettings.GetIsRefreshing())
        {
            return false;
        }
        if (AppSettings.isInitialized)
        {
            AppHost.EnsureInitialized();
        }
        return true;
    }

    /// <summary>
    /// Fills the cut faces of sliced objects with one colour. includeSupports and includeModels
    /// choose which objects are drawn into the stencil. Depending on where the eye is relative to
    /// the two slice limits, the slice planes in AppSettings are changed for the pass and then
    /// restored.
    /// </summary>
    private void RenderCrossSection(SKColor color, bool includeSupports, bool includeModels)
    {
        // One stencil pass. With colour and depth writes off, the chosen objects are drawn with
        // separate front and back face settings. Then the masks are restored and DrawOutline fills
        // the view with sectionColor at depth 1000, limited by the stencil comparison set by
        // ClearBuffer. The stencil test is rebound at the end.
        void DrawSection(SKColor sectionColor)
        {
            IDrawCommandSink sink = AppHost.GetCommandSink();
            sink.UnbindBuffer(BufferBinding.StencilTest);
            sink.SetClearMask(uint.MaxValue);
            sink.SetDepthTest(127);
            sink.SetProgram(ProgramHandle.StencilBuffer);
            sink.SetColorMask(false, false, false, false);
            sink.SetDepthMask(false);
            sink.BindBuffer(BufferBinding.DepthTest);
            sink.CopyBuffer(CopySource.Front, ClearValue.Always, 1, uint.MaxValue);
            sink.CopyBuffer(CopySource.Back, ClearValue.Never, 1, uint.MaxValue);
            sink.SetAttributeLayout(AttributeDesc.IncrementWrap, AttributeDesc.DecrementWrap, AttributeDesc.DecrementWrap);
            sink.BindBuffer(BufferBinding.CullFace);
            // Both flags call ResetModelStates, models only calls ResetSelectedMaterials, and
            // supports only calls ClearModelSelection.
            if (includeModels & includeSupports)
            {
                AppSettings.ResetModelStates();
            }
            else if (includeModels)
            {
                AppSettings.ResetSelectedMaterials();
            }
            else if (includeSupports)
            {
                AppSettings.ClearModelSelection();
            }
            sink.UnbindBuffer(BufferBinding.CullFace);
            sink.SetClearMask(0u);
            sink.SetColorMask(true, true, true, true);
            sink.SetDepthMask(true);
            sink.UnbindBuffer(BufferBinding.DepthTest);
            sink.ClearBuffer(ClearValue.Less, 127, uint.MaxValue);
            sink.SetAttributeLayout(AttributeDesc.Keep, AttributeDesc.Keep, AttributeDesc.Keep);
            sink.BindResource(ResourceBinding.Back);
            AppSettings.UnlockSlice();
            DrawOutline(sectionColor, ViewWidth(), ViewHeight(), 1000f);
            sink.BindBuffer(BufferBinding.StencilTest);
            AppSettings.IsSliceUpdating = false;
        }

        AppHost.GetCommandSink().UnbindBuffer(BufferBinding.CullFace);
        // With both slice planes set: an eye below SliceLowerLimit draws with only the lower
        // plane, and an eye above SliceUpperLimit draws with only the upper plane. When the eye's
        // Z lies between the limits, nothing is drawn.
        if (AppSettings.hasUpperSlice && AppSettings.hasLowerSlice)
        {
            Vector4 lowerPlane = AppSettings.LowerSlicePlane;
            Vector4 upperPlane = AppSettings.UpperSlicePlane;
            if (AppSettings.PointerPosition.Z < AppSettings.SliceLowerLimit)
            {
                AppSettings.UnlockSlice();
                AppSettings.hasUpperSlice = false;
                AppSettings.UpperSlicePlane = Vector4.Zero2;
                AppSettings.LockSlice();
                AppSettings.IsSliceUpdating = true;
                DrawSection(color);
            }
            if (AppSettings.PointerPosition.Z > AppSettings.SliceUpperLimit)
            {
                AppSettings.UnlockSlice();
                AppSettings.hasLowerSlice = false;
                AppSettings.LowerSlicePlane = Vector4.Zero2;
                AppSettings.hasUpperSlice = true;
                AppSettings.UpperSlicePlane = upperPlane;
                AppSettings.LockSlice();
                AppSettings.IsSliceUpdating = true;
                DrawSection(color);
            }
            // Whatever the branches changed, both planes and both flags are restored to the values
            // saved above.
            AppSettings.LowerSlicePlane = lowerPlane;
            AppSettings.UpperSlicePlane = upperPlane;
            AppSettings.hasUpperSlice = true;
            AppSettings.hasLowerSlice = true;
        }
        else
        {
            AppSettings.LockSlice();
            AppSettings.IsSliceUpdating = true;
            // With a single slice plane, the fill uses the colour at alpha 128 (about half
            // opacity).
            DrawSection(new SKColor(color.Red, color.Green, color.Blue, (byte)128));
        }
        ApplyDepthTest();
    }

    /// <summary>
    /// Fills the whole width × height area with one colour using the unit quad, under a temporary
    /// pixel-space projection with depth ±1000. The quad centre is width / 2 and height / 2 in
    /// integer division, so a 1201 px view centres at 600. Transforms are restored afterwards.
    /// </summary>
    public void DrawOutline(SKColor color, int width, int height, float depth)
    {
        AppSettings.SaveTransforms();
        AppSettings.SetExtraTransform(Matrix4.CreateOrthographicOffCenter(0f, (float)width, 0f, (float)height, -1000f, 1000f));
        SelectionBox.DrawAtWithColor((float)width, (float)height, (float)(width / 2), (float)(height / 2), depth, BitmapHelpers.ToNormalizedColor(color));
        AppSettings.RestoreTransforms();
    }

    /// <summary>
    /// Draws the rubber band as a dim gray quad centred on the drag rectangle, plus a hint label
    /// just below its lower-left corner. Both are drawn inside BeginOverlay/EndOverlay, in screen
    /// pixels from the bottom-left.
    /// </summary>
    private void DrawSelectionRectangle()
    {
        BeginOverlay(ViewWidth(), ViewHeight());
        // ScaleCache.Shutdown runs before the quad; Initialize runs afterwards only when interface
        // anti-aliasing is not the default value.
        ScaleCache.Shutdown();
        WireMesh.DrawQuad(new Vector2((float)selectionSize.Width, (float)selectionSize.Height), new Vector3((float)(selectionFromTo_From.X + selectionSize.Width / 2), (float)(selectionFromTo_From.Y + selectionSize.Height / 2), 0.9f), BitmapHelpers.ToNormalizedColor(SKColors.DimGray), 1f);
        if (AppSettings.GetSettings().AntiAliasingInterface != default)
        {
            ScaleCache.Initialize();
        }
        SKFont font = ThemeConfig.ResolveFont(ResourceStrings2.SelectionHint());
        // The font is enlarged by the UI scale only while measuring and drawing the label, and
        // divided back afterwards, so the font object ResolveFont returned keeps its previous
        // size.
        font.Size *= GetUiScale();
        // Odd text widths are rounded up to even so labelWidth / 2 is exact. Padding of 20 × scale
        // is then added. Example: text 137 px at scale 1.5 gives 138 + 30 = 168 px wide and 30 px
        // high.
        int labelWidth = (int)BitmapHelpers.MeasureTextBounds(font, ResourceStrings2.SelectionHint()).Width;
        if (labelWidth % 2 != 0)
        {
            labelWidth++;
        }
        labelWidth += (int)(20f * GetUiScale());
        int labelHeight = (int)(20f * GetUiScale());
        // The smaller x and y corners are taken so the label sits correctly whether the drag went
        // left or right. The label goes labelHeight + 5 px below the rectangle's bottom edge.
        float left = Math.Min(selectionFromTo_From.X + selectionSize.Width, selectionFromTo_From.X);
        float bottom = Math.Min(selectionFromTo_From.Y + selectionSize.Height, selectionFromTo_From.Y) - labelHeight - 5;
        // The texture is rebuilt only when it is missing or its width differs. An existing texture
        // of the wrong width is suspended first, then the label is drawn into a new bitmap and
        // uploaded.
        if (!InfoTexture.HasHandle() || InfoTexture.GetWidth() != labelWidth)
        {
            if (InfoTexture.HasHandle() && InfoTexture.GetWidth() != labelWidth)
            {
                InfoTexture.Suspend();
            }
            using (SKBitmap bitmap = BitmapHelpers.CreateBitmap(labelWidth, labelHeight))
            {
                using (SKCanvas canvas = new SKCanvas(bitmap))
                {
                    BitmapHelpers.DrawCenteredLabel(canvas, ResourceStrings2.SelectionHint(), labelWidth / 2, labelHeight / 2, 6f, font, ThemeConfig.GetContrastTextColor(), ThemeConfig.GetFocusColor());
                }
                InfoTexture.LoadBitmap(bitmap);
            }
        }
        font.Size /= GetUiScale();
        InfoTexture.Apply(true);
        SelectionBox.DrawAt((float)labelWidth, (float)labelHeight, left, bottom, 0.9f);
        InfoTexture.Unbind();
        EndOverlay();
    }

    /// <summary>
    /// Draws each visible panel in list order inside one overlay section; an empty list skips the
    /// overlay setup.
    /// </summary>
    private void DrawPanels()
    {
        if (GetPanels().Count == 0)
        {
            return;
        }
        BeginOverlay();
        foreach (LayoutElement panel in GetPanels())
        {
            if (panel.IsVisible()) panel.Draw();
        }
        EndOverlay();
    }

    /// <summary>
    /// Holds ScaleCache.syncRoot for the whole loop and clear, so the list is suspended and emptied
    /// within one lock.
    /// </summary>
    private void DisposePendingBitmaps()
    {
        lock (ScaleCache.syncRoot)
        {
            foreach (ILifecycle item in PendingBitmaps)
            {
                item.Suspend();
            }
            PendingBitmaps.Clear();
        }
    }

    public void BeginOverlay()
    {
        BeginOverlay(ViewWidth(), ViewHeight());
    }

    /// <summary>
    /// Switches to a pixel projection with the origin at the bottom-left and depth -1 to 1, saving
    /// the current transforms. Every call must be paired with EndOverlay, which restores them and
    /// resets IsOverlayActive.
    /// </summary>
    public void BeginOverlay(int width, int height)
    {
        IsOverlayActive = true;
        AppHost.GetCommandSink().BindBuffer(BufferBinding.DepthTest);
        AppSettings.SaveTransforms();
        AppSettings.SetExtraTransform(Matrix4.CreateOrthographicOffCenter(0f, (float)width, 0f, (float)height, -1f, 1f));
    }

    /// <summary>
    /// Creates a texture from the bitmap for this one draw and suspends it afterwards. The position
    /// is rounded to whole pixels (10.6 becomes 11) before the quad is drawn through the main
    /// form's viewer.
    /// </summary>
    public void DrawBitmapAt(int width, int height, Vector2 position, SKBitmap bitmap)
    {
        BeginOverlay(width, height);
        GlTexture texture = new GlTexture(bitmap, ResourceStrings.GetString(1582393595));
        texture.Apply(true);
        position.X = (float)Math.Round((double)position.X, 0);
        position.Y = (float)Math.Round((double)position.Y, 0);
        AppHost.GetMainForm().Viewer.SelectionBox.DrawAt((float)bitmap.Width, (float)bitmap.Height, position.X, position.Y, 0.9f);
        texture.Unbind();
        AppHost.GetMainForm().Viewer.EndOverlay();
        texture.Suspend();
    }

    public void EndOverlay()
    {
        AppSettings.RestoreTransforms();
        AppHost.GetCommandSink().UnbindBuffer(BufferBinding.DepthTest);
        IsOverlayActive = false;
    }

    /// <summary>
    /// Draws per-frame helpers in a fixed order: the ruler overlay mesh, gray highlight boxes,
    /// annotations, marker tips, then points, lines and polygons. ExtraOverlay comes last.
    /// </summary>
    private void DrawVisualHelpers()
    {
        if (rulerRectangle != null)
        {
            rulerRectangle.Render(default(SliceHeader?), null);
        }
        if (highlights != null && highlights.Count > 0)
        {
            for (int i = 0; i < highlights.Count; i++)
            {
                highlights[i].Draw(SKColors.Gray);
            }
        }
        if (annotations != null)
        {
            for (int i = 0; i < annotations.Count; i++)
            {
                annotations[i].Apply();
            }
        }
        foreach (MarkerItem marker in markers)
        {
            // Each marker becomes a helper tip, using its kind as the position and its identifier
            // as the pick id.
            DrawHelperTip(marker.kind, marker.identifier, marker.GetScale(), marker.GetIsEnabled());
        }
        pointsToVisualize.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().NodeColor), 20f);
        pointsToVisualize2.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().NodeColor), 15f);
        linesToVisualize.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().NodeLineColor), 3f);
        linesToVisualize2.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().NodeLineColor), 3f);
        polygonsToVisualize.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Gray));
        polygonsToVisualize2.Draw(Matrix4.None2, BitmapHelpers.ToNormalizedColor(SKColors.Gray));
        if (ExtraOverlay != null)
        {
            ExtraOverlay.Render(default(SliceHeader?), null);
        }
    }

    /// <summary>
    /// Draws one helper sphere of diameter size at position, unless the position is inside the
    /// current slice range. The sphere is scaled by size / 2 and then translated; for example, size
    /// 0.8 scales the unit-radius mesh by 0.4. The shader mode is set to 0 for the draw and
    /// restored afterwards, and texture 0 is bound at the end.
    /// </summary>
    public void DrawHelperTip(Vector3 position, uint id, float size, bool highlighted)
    {
        if (AppSettings.IsInSliceRange(position))
        {
            return;
        }
        if (HelpPointHTStyle() == null)
        {
            SetHelpPointHTStyle(new SupportSphereMesh(1f, Vector3.Zero2, AppSettings.GetSettings().HelperTipColor, false, false));
        }
        int previousMode = CommandRegistry.ShaderState.GetMode();
        CommandRegistry.ShaderState.SetMode(0);
        // The mesh's base index is set to the tip id, so the tip reports that id.
        HelpPointHTStyle().AssignBaseIndex(id);
        Matrix4 transform = Matrix4.CreateScale(size / 2f) * Matrix4.CreateTranslation(position);
        // With IsDrainEnabled, the collision service receives the transform on the picking layer
        // with the id. Otherwise the shape is drawn shaded, highlighted as asked, and marked
        // hovered when the viewer's HoveredId equals id.
        if (AppSettings.IsDrainEnabled)
        {
            ServiceRegistry.GetCollision().ApplyState(transform, RenderLayer.Picking, id, false);
        }
        else
        {
            Graphics2.GetShapeRenderer().DrawShape(transform, transform.Inverted(), BitmapHelpers.ToNormalizedColor(AppSettings.GetSettings().HelperTipColor), ViewStyle.Shaded, 1f, highlighted, AppHost.GetMainForm().Viewer.HoveredId == id, default(Vector4?), default(SliceHeader?));
        }
        AppHost.GetMainForm().Viewer.HelpPointHTStyle().DrawTriangles();
        CommandRegistry.ShaderState.SetMode(previousMode);
        AppHost.GetCommandSink().BindTexture(0);
    }

    /// <summary>
    /// Every panel receives the key, in list order; none of them can stop it reaching the next.
    /// </summary>
    public void HandleKey(FKey key)
    {
        foreach (LayoutElement panel in GetPanels())
        {
            panel.HandleKey(key);
        }
    }

    /// <summary>
    /// Starts a possible drag: it records the press point and time and saves the camera. Right or
    /// middle buttons set up a pan or rotation; the left button goes to panels, gizmos or part
    /// dragging. A BrushLayer event is posted at the end unless a panel consumed the press.
    /// </summary>
    private void OnMouseDown(object sender, MouseEventData e)
    {
        if (!CanHandleInput())
        {
            return;
        }
        int x = e.GetIndex();
        int y = e.GetCount();
        int screenY = ViewHeight() - y;
        MouseButtonKind button = e.GetItem();
        selectionFromTo = true;
        selectionFromTo_From = new SKPointI(x, screenY);
        selectionFromTo_From_Time = DateTime.Now.Ticks;
        selectionSize = new SKSizeI(0, 0);
        fromTo_StartP = AppSettings.PointerPosition;
        fromTo_StartT = AppSettings.DragStartPosition;
        // Horizontal axis for vertical orbiting: cross(eye - target, up), normalised. For an eye
        // on +Y looking at the origin with up +Z, this is +X.
        fromTo_Normal = Vector3.Cross(AppSettings.PointerPosition - AppSettings.DragStartPosition, AppSettings.OriginPoint).Normalized();
        activeMousePanning = false;
        activeMouseRotating = false;
        UpdatePickRay(new SKPointI(x, y), null, null);
        if (button == MouseButtonKind.Right || button == MouseButtonKind.Middle)
        {
            // The middle button always pans. The right button pans when shadows are enabled and
            // rotates otherwise.
            if (AppSettings.GetShadowEnabled() || button == MouseButtonKind.Middle)
            {
                activeMousePanning = true;
                // The anchor is where the press ray meets the view plane built from the
                // eye-to-target direction through the target. The transforms are saved so later
                // rays use the camera from the press.
                panAnchor = GeometryMath.IntersectLines(CurrentRay, AppSettings.PointerPosition - AppSettings.DragStartPosition, AppSettings.DragStartPosition);
                baseTransformBefore = AppSettings.GetBaseTransform();
                extraTransformBefore = AppSettings.GetExtraTransform();
            }
            else
            {
                activeMouseRotating = true;
                // Arcball start points: horizontal from x over the width, vertical from the raw y
                // over the height.
                rotateStartHorizontal = GetArcball().ComputePointForIndex(x, ViewWidth());
                rotateStartVertical = GetArcball().ComputePointForIndexAlt(y, ViewHeight());
            }
        }
        else if (button == MouseButtonKind.Left)
        {
            foreach (LayoutElement panel in GetPanels())
            {
                panel.MoveBy(x, screenY);
            }
            // If any panel is now pressed, the press belongs to the UI: no gizmo, part drag or
            // BrushLayer event follows.
            if (GetPanels().Count(panel => panel.isPressed) > 0)
            {
                return;
            }
            uint pickedId = GetSelection().GetPixel(x, screenY);
            // Ids below 11 in the picking buffer belong to gizmo handles and start a gizmo drag
            // along the press ray.
            if (pickedId < 11u)
            {
                AppSettings.ViewOptions.StartGizmoDrag(pickedId, CurrentRay);
            }
            // With DragPartXYOnMouseDown on and no custom tool, every active model containing the
            // picked id becomes a drag target. Its offset is the ray's hit point on the picked
            // triangle, or zero when there is none.
            if (AppSettings.GetSettings().DragPartXYOnMouseDown && !AppSettings.HasCustomTool())
            {
                foreach (RenderContext model in AppSettings.GetActiveModels())
                {
                    if (model.ContainsMask(pickedId))
                    {
                        AppSettings.ViewOptions.AddDragTarget(model, ComputeDragOffset(model, pickedId, CurrentRay));
                    }
                }
            }
        }
        EventBus.Instance().Register<BrushLayer>(new BrushLayer(button, x, y, screenY));
    }

    /// <summary>
    /// Hover picking runs on every move; everything else is limited to one pass per 40 ms. Each
    /// processed move clears the transient overlays before live support help or drag handling may
    /// fill them again.
    /// </summary>
    private void OnMouseMove(object sender, MouseEventData e)
    {
        if (!CanHandleInput())
        {
            return;
        }
        int x = e.GetIndex();
        int y = e.GetCount();
        int screenY = ViewHeight() - y;
        MouseButtonKind button = e.GetItem();
        UpdateHover(x, y);
        if (!ShouldProcessMove())
        {
            return;
        }
        bool panelChanged = false;
        // Every panel checks the point, with no break; any hit queues a redraw.
        foreach (LayoutElement panel in GetPanels())
        {
            if (panel.ContainsPoint(x, screenY))
            {
                panelChanged = true;
            }
        }
        if (panelChanged)
        {
            QueueRedraw(false);
        }
        ClearOverlays();
        // Outside a drag, a successful live-support hit posts its event and redraws, skipping the
        // rest.
        if (!selectionFromTo && UpdateLiveSupportHelp(x, y))
        {
            QueueRedraw(false);
            return;
        }
        bool redraw = false;
        if (selectionFromTo)
        {
            redraw = true;
            if (button == MouseButtonKind.Right || button == MouseButtonKind.Middle)
            {
                // Right and middle drags wrap the cursor at the view edges. Then the axis views
                // pan in the plane, or the free views pan or rotate, and the camera is rebuilt.
                WrapCursor(x, y);
                if (EnumExtensions2.IsValid(AppSettings.ViewMode))
                {
                    PanOrthographic(x, y);
                }
                else
                {
                    if (activeMousePanning)
                    {
                        PanPerspective(x, y);
                    }
                    if (activeMouseRotating)
                    {
                        Rotate(x, y);
                    }
                }
                UpdateCamera();
            }
            else if (button == MouseButtonKind.Left)
            {
                // Gizmo drags use the ray before and after this move.
                if (AppSettings.ViewOptions.IsGizmoDragging)
                {
                    AppHost.GetMainForm().SetCursor(CursorKind.Cross);
                    Ray previousRay = CurrentRay;
                    UpdatePickRay(new SKPointI(x, y), null, null);
                    Ray currentRay = CurrentRay;
                    AppSettings.ViewOptions.UpdateGizmoDrag(previousRay, currentRay);
                }
                else if (AppSettings.HasCustomTool())
                {
                    if (AppSettings.activeTool.IsSelectionTool())
                    {
                        // The rubber band appears only after the pointer is more than 5 px from
                        // the press on both axes and no panel is pressed. Its size stays signed.
                        if (GetPanels().Count(panel => panel.isPressed) == 0 && Math.Abs(x - selectionFromTo_From.X) > 5 && Math.Abs(screenY - selectionFromTo_From.Y) > 5)
                        {
                            selectionSize = new SKSizeI(x - selectionFromTo_From.X, screenY - selectionFromTo_From.Y);
                        }
                    }
                    else if (AppSettings.activeTool.IsSliceTool())
                    {
                        // Slice tools get left drags as SliceContext events.
                        EventBus.Instance().Register<SliceContext>(new SliceContext(button, x, y, screenY));
                    }
                }
                else if (GetPanels().Count(panel => panel.isPressed) == 0 && Math.Abs(x - selectionFromTo_From.X) > 5 && Math.Abs(screenY - selectionFromTo_From.Y) > 5)
                {
                    selectionSize = new SKSizeI(x - selectionFromTo_From.X, screenY - selectionFromTo_From.Y);
                }
            }
        }
        if (redraw)
        {
            QueueRedraw(false);
        }
    }

    /// <summary>
    /// Finishes a drag or click: panels may claim the release, then custom tools and gizmo drags
    /// are handled. Then a rubber-band multi-select, a left-click pick or a quick right click may
    /// follow. The cursor is reset and the picking buffer marked dirty. The license check runs for
    /// every release that passes CanHandleInput.
    /// </summary>
    private void OnMouseUp(object sender, MouseEventData e)
    {
        if (!CanHandleInput())
        {
            return;
        }
        int x = e.GetIndex();
        int y = e.GetCount();
        int screenY = ViewHeight() - y;
        MouseButtonKind button = e.GetItem();
        bool selectAllowed = true;
        bool handledByPanel = false;
        if (selectionFromTo)
        {
            selectionFromTo = false;
            activeMouseRotating = false;
            activeMousePanning = false;
            // Iterates over a copy of the panel list. The first panel whose TryResize accepts the
            // point ends the loop and blocks selection.
            foreach (LayoutElement panel in GetPanels().ToList())
            {
                if (panel.TryResize(x, ViewHeight() - y))
                {
                    selectAllowed = false;
                    handledByPanel = true;
                    break;
                }
            }
            if (!handledByPanel && AppSettings.HasCustomTool())
            {
                UpdatePickRay(new SKPointI(x, y), null, null);
                EventBus.Instance().Register<RenderItem>(new RenderItem(button, x, y, screenY, CurrentRay));
            }
            // When a gizmo drag ends, every marked model and marked child is prepared before
            // EndGizmoDrag. Selection is allowed only when an active gizmo exists.
            if (AppSettings.ViewOptions.IsGizmoDragging && !handledByPanel)
            {
                selectAllowed = AppSettings.ViewOptions.ActiveGizmo != null;
                foreach (RenderContext model in AppSettings.LoadedModels)
                {
                    if (model.IsMarked())
                    {
                        model.Prepare();
                    }
                    foreach (ChildItem child in model.GetChildren().Where(item => item.IsMarked()))
                    {
                        child.Prepare();
                    }
                }
                AppSettings.ViewOptions.EndGizmoDrag(CurrentRay);
            }
            if (selectAllowed)
            {
                // A left-button rubber band picks every id in the rectangle. The ray goes through
                // the rectangle's centre, and a ChangedMessage is posted.
                if (!selectionSize.IsEmpty && button == MouseButtonKind.Left)
                {
                    var pickedIds = GetSelection().GetPixelSet(selectionFromTo_From.X, selectionFromTo_From.Y, selectionSize.Width, selectionSize.Height);
                    UpdatePickRay(new SKPointI(selectionFromTo_From.X + selectionSize.Width / 2, selectionFromTo_From.Y + selectionSize.Height / 2), null, null);
                    CommandRegistry.SelectCommand.HandleMultiSelect(pickedIds, CurrentRay);
                    selectionSize = SKSizeI.Empty;
                    EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(false, true, false, true, false, true));
                }
                else if (button == MouseButtonKind.Left)
                {
                    uint pickedId = GetSelection().GetPixel(x, ViewHeight() - y);
                    UpdatePickRay(new SKPointI(x, y), null, null);
                    CommandRegistry.SelectCommand.HandleClick(pickedId, button, CurrentRay, x, y, screenY, selectionFromTo_From_Time);
                }
                else if (button == MouseButtonKind.Right && selectionFromTo_From.X == x && selectionFromTo_From.Y == ViewHeight() - y)
                {
                    if (DateTime.Now.Ticks - selectionFromTo_From_Time < AppSettings.GetSettings().ContextMenuRightClickSpeedMs * 10000)
                    {
                        UpdatePickRay(new SKPointI(x, y), null, null);
                        uint pickedId = GetSelection().GetPixel(x, ViewHeight() - y);
                        CommandRegistry.SelectCommand.HandleClick(pickedId, button, CurrentRay, x, y, screenY, selectionFromTo_From_Time);
                    }
                }
            }
            AppHost.GetMainForm().SetCursor(CursorKind.Default);
            QueueRedraw(true);
        }
        AppSettings.ExitIfLicenseExpired();
    }

    /// <summary>
    /// Adds the milliseconds since the last accepted call. Below 40 the move is dropped. Example:
    /// calls at 0, 25 and 45 ms: 25 &lt; 40 is dropped, 25 + 20 = 45 passes and resets the count.
    /// </summary>
    private bool ShouldProcessMove()
    {
        long now = DateTime.Now.Ticks / 10000L;
        long elapsed = now - oldTime;
        deltaTime += elapsed;
        if (deltaTime < 40L)
        {
            return false;
        }
        deltaTime = 0L;
        oldTime = now;
        return true;
    }

    /// <summary>
    /// Hover picking is skipped while disabled, when hover highlighting is off, during any
    /// interaction or gizmo drag, when the picking buffer is not updated directly, or when
    /// RenderStyle is the default value. It redraws only when the id under the cursor changes.
    /// </summary>
    private void UpdateHover(int x, int y)
    {
        if (hoverDisabled || !AppSettings.GetSettings().HighLightOnMouseOver || IsBusyInteracting() || !AppSettings.GetSettings().SelectionBufferDirectUpdated || AppSettings.ViewOptions.IsGizmoDragging)
        {
            return;
        }
        if (AppSettings.RenderStyle == default)
        {
            return;
        }
        uint pickedId = GetSelection().GetPixel(x, ViewHeight() - y);
        if (HoveredId != pickedId)
        {
            HoveredId = pickedId;
            QueueRedraw(false);
        }
    }

    /// <summary>
    /// Axis-view pan measured from the press. The pixel offset times ModelScale moves the saved eye
    /// and target together. Example: ModelScale 0.25 and 40 px to the right give offsetX 10, so in
    /// Top view the eye and target X drop by 10. The press Y is flipped back to raw y for the
    /// vertical offset.
    /// </summary>
    private void PanOrthographic(int x, int y)
    {
        AppHost.GetMainForm().SetCursor(CursorKind.Pan);
        float offsetX = AppSettings.ModelScale * (x - selectionFromTo_From.X);
        float offsetY = AppSettings.ModelScale * (y - (ViewHeight() - selectionFromTo_From.Y));
        if (AppSettings.ViewMode == ShadingMode.Top || AppSettings.ViewMode == ShadingMode.Bottom)
        {
            AppSettings.PointerPosition = fromTo_StartP + new Vector3(-offsetX, offsetY, 0f);
            AppSettings.DragStartPosition = fromTo_StartT + new Vector3(-offsetX, offsetY, 0f);
            return;
        }
        if (AppSettings.ViewMode == ShadingMode.Front)
        {
            AppSettings.PointerPosition = fromTo_StartP + new Vector3(-offsetX, 0f, offsetY);
            AppSettings.DragStartPosition = fromTo_StartT + new Vector3(-offsetX, 0f, offsetY);
            return;
        }
        if (AppSettings.ViewMode == ShadingMode.Left || AppSettings.ViewMode == ShadingMode.Right)
        {
            AppSettings.PointerPosition = fromTo_StartP + new Vector3(0f, -offsetX, offsetY);
            AppSettings.DragStartPosition = fromTo_StartT + new Vector3(0f, -offsetX, offsetY);
        }
    }

    /// <summary>
    /// Casts the ray with the camera from the press. The eye and target then move by minus the
    /// distance the grabbed point has shifted from panAnchor, keeping that point under the cursor.
    /// </summary>
    private void PanPerspective(int x, int y)
    {
        AppHost.GetMainForm().SetCursor(CursorKind.Pan);
        UpdatePickRay(new SKPointI(x, y), extraTransformBefore, baseTransformBefore);
        Vector3 point = GeometryMath.IntersectLines(CurrentRay, AppSettings.PointerPosition - AppSettings.DragStartPosition, AppSettings.DragStartPosition);
        AppSettings.PointerPosition = fromTo_StartP - (point - panAnchor);
        AppSettings.DragStartPosition = fromTo_StartT - (point - panAnchor);
    }

    /// <summary>
    /// Orbit around the target. Each angle is -2 times the change in atan2 of the arcball point
    /// since the press. The vertical turn uses the saved horizontal axis and the horizontal turn
    /// uses world Z. Both start from the saved eye, and the up vector is rebuilt after the vertical
    /// turn and then rotated with the horizontal one.
    /// </summary>
    private void Rotate(int x, int y)
    {
        AppHost.GetMainForm().SetCursor(CursorKind.Rotate);
        Vector2 vertical = GetArcball().ComputePointForIndexAlt(y, ViewHeight());
        float verticalAngle = -2f * ((float)Math.Atan2((double)vertical.X, (double)vertical.Y) - (float)Math.Atan2((double)rotateStartVertical.X, (double)rotateStartVertical.Y));
        Vector2 horizontal = GetArcball().ComputePointForIndex(x, ViewWidth());
        float horizontalAngle = -2f * ((float)Math.Atan2((double)horizontal.Y, (double)horizontal.X) - (float)Math.Atan2((double)rotateStartHorizontal.Y, (double)rotateStartHorizontal.X));
        Matrix4 verticalRotation = Matrix4.CreateFromQuaternion(RotationMatrix.FromAxisAngle(fromTo_Normal, verticalAngle));
        Matrix4 horizontalRotation = Matrix4.CreateFromQuaternion(RotationMatrix.FromAxisAngle(Vector3.UnitZ, horizontalAngle));
        AppSettings.PointerPosition = Vector3.Rotate(fromTo_StartP - AppSettings.DragStartPosition, verticalRotation.Inverted()) + AppSettings.DragStartPosition;
        AppSettings.OriginPoint = Vector3.Cross(fromTo_Normal, AppSettings.PointerPosition - AppSettings.DragStartPosition).Normalized();
        AppSettings.PointerPosition = Vector3.Rotate(AppSettings.PointerPosition - AppSettings.DragStartPosition, horizontalRotation.Inverted()) + AppSettings.DragStartPosition;
        AppSettings.OriginPoint = Vector3.Rotate(AppSettings.OriginPoint, horizontalRotation.Inverted());
    }

    /// <summary>
    /// Runs when live support help is on or a custom tool is active. It finds the first loaded
    /// model of kind Model that contains the id under the cursor, intersects the cursor ray with
    /// the picked triangle, and posts an StlPlacement. It returns false when there is no model, no
    /// triangle or no hit.
    /// </summary>
    private bool UpdateLiveSupportHelp(int x, int y)
    {
        if (!AppSettings.GetSettings().LiveSupportHelp)
        {
            if (!AppSettings.HasCustomTool())
            {
                return false;
            }
        }
        uint pickId = GetSelection().GetPixel(x, ViewHeight() - y);
        RenderContext model = AppSettings.LoadedModels.Where(item => item.ContainsMask(pickId) && item.GetMode() == ItemKind3.Model).FirstOrDefault();
        if (model == null)
        {
            return false;
        }
        UpdatePickRay(new SKPointI(x, y), null, null);
        Triangle triangle = model.FindHandleById(pickId, true);
        if (triangle == null)
        {
            return false;
        }
        Vector3? hit = GeometryIntersection.IntersectRayTriangle(triangle, CurrentRay);
        if (!hit.HasValue)
        {
            return false;
        }
        Vector3 hitPoint = hit.Value;
        Vector3 center = triangle.GetCenter();
        if (AppSettings.GetSettings().LiveSupportHelp)
        {
            // Stores the hit height, and a tolerance that grows with eye distance. Example:
            // distance 300 and SizeX 200 give 300 / 200 × 0.05 = 0.075.
            AppSettings.DisabledSliceHeight = hitPoint.Z;
            AppSettings.SliceTolerance = (AppSettings.PointerPosition - hitPoint).Length() / AppSettings.GetSelectedMachine().SizeX * 0.05f;
        }
        EventBus.Instance().Register<StlPlacement>(new StlPlacement(model, hitPoint, center, triangle.GetIndex(), triangle));
        return true;
    }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread because no SynchronizingObject is
    /// set. Stopping the timer first makes it fire once per burst of wheel steps.
    /// </summary>
    protected void OnHoverTimer(object sender, System.Timers.ElapsedEventArgs e)
    {
        HoverTimer().Stop();
        AppHost.GetMainForm().SetCursor(CursorKind.Default);
        QueueRedraw(true);
    }

    /// <summary>
    /// True during mouse pan or rotation, within 250 ms of a wheel step, during a 3D-mouse session,
    /// or while the slice bar is being dragged.
    /// </summary>
    public bool IsBusyInteracting()
    {
        return activeMousePanning || activeMouseRotating || HoverTimer().Enabled || spaceMouseActive || (sliceTrackBar != null && sliceTrackBar.IsDragging());
    }

    /// <summary>
    /// Annotations are applied every frame until ClearAnnotations hands their meshes to ScaleCache.
    /// </summary>
    public void AddAnnotation(Mesh mesh, Matrix4? transform, SKColor? color, float width)
    {
        LineStyleApplier annotation = new LineStyleApplier(mesh, transform, color, width);
        annotations.Add(annotation);
    }

    public void AddHighlight(BoundingBox box)
    {
        highlights.Add(box);
    }

    /// <summary>
    /// Node lines go to the batch cleared by ClearAnnotations; edge lines go to the batch cleared
    /// by ClearOverlays on each processed mouse move.
    /// </summary>
    public void AddNodeLine(Vector3 from, Vector3 to, SKColor color, float width)
    {
        ArrowLine line = new ArrowLine(from, to, color, (string)null, width, false, false);
        linesToVisualize2.AddSegment(line);
    }

    public void AddEdgeLine(Vector3 from, Vector3 to, SKColor color, float width)
    {
        ArrowLine line = new ArrowLine(from, to, color, (string)null, width, false, false);
        linesToVisualize.AddSegment(line);
    }

    /// <summary>
    /// Goes to the batch cleared by ClearOverlays and drawn at size 20.
    /// </summary>
    public void AddNodePoint(Vector3 point, float size)
    {
        pointsToVisualize.Add(point);
    }

    /// <summary>
    /// Triangles go to the gray batch that ClearOverlays resets.
    /// </summary>
    public void SetSelectedItems(List<Triangle> triangles)
    {
        polygonsToVisualize2.AddTriangles(triangles, false);
    }

    public void SetSelectedItem(Triangle triangle)
    {
        polygonsToVisualize2.AddTriangle(triangle);
    }

    /// <summary>
    /// Replaces the mesh reference; ClearOverlays hands the current one to ScaleCache.
    /// </summary>
    public void SetOverlay(Mesh mesh)
    {
        rulerRectangle = mesh;
    }

    /// <summary>
    /// Goes to the batch cleared by ClearAnnotations and drawn at size 15.
    /// </summary>
    public void AddSelectedNodePoint(Vector3 point)
    {
        pointsToVisualize2.Add(point);
    }

    /// <summary>
    /// Markers last until RegisterLabelTypes clears them.
    /// </summary>
    public void AddLabel(RenderContext model, Vector3 position, string text)
    {
        markers.Add(new MarkerItem(position, 0.8f, text));
    }

    /// <summary>
    /// Resets the highlight batch and, when an undo stack exists, removes entries of the listed
    /// types from it.
    /// </summary>
    public void RegisterRendererTypes()
    {
        HighlightBatch.Reset();
        if (AppSettings.UndoStack != null)
        {
            AppSettings.UndoStack.RemoveType(typeof(SectionSelectionHandler));
            AppSettings.UndoStack.RemoveType(typeof(PageViewModel));
            AppSettings.UndoStack.RemoveType(typeof(ItemCollection));
            AppSettings.UndoStack.RemoveType(typeof(UniqueItemList));
        }
    }

    /// <summary>
    /// Clears the reference grid and removes the listed entry types from the undo stack when one
    /// exists.
    /// </summary>
    public void RegisterSelectionTypes()
    {
        ReferenceGrid.Clear();
        if (AppSettings.UndoStack != null)
        {
            AppSettings.UndoStack.RemoveType(typeof(ParameterBinding));
            AppSettings.UndoStack.RemoveType(typeof(ContextPublisher));
        }
    }

    /// <summary>
    /// Clears label markers and removes ChangeListener entries from the undo stack when one exists.
    /// </summary>
    public void RegisterLabelTypes()
    {
        markers.Clear();
        if (AppSettings.UndoStack != null)
        {
            AppSettings.UndoStack.RemoveType(typeof(ChangeListener));
        }
    }

    /// <summary>
    /// Empties the transient helpers. DisabledSliceHeight goes to -1e6, far below any real height.
    /// The null checks let this run before OnViewLoaded has created the batches.
    /// </summary>
    public void ClearOverlays()
    {
        AppSettings.DisabledSliceHeight = -1e+06f;
        pointsToVisualize?.Clear();
        linesToVisualize?.Reset();
        polygonsToVisualize?.Reset();
        polygonsToVisualize2?.Reset();
        if (rulerRectangle != null)
        {
            ScaleCache.AddEntryLocked(rulerRectangle);
            rulerRectangle = null;
        }
    }

    /// <summary>
    /// Empties the longer-lived helpers: node lines, selected points, annotations (whose meshes go
    /// to ScaleCache) and highlights. It also clears the extra overlay when asked.
    /// </summary>
    public void ClearAnnotations(bool includeExtraOverlay)
    {
        linesToVisualize2.Reset();
        pointsToVisualize2.Clear();
        foreach (LineStyleApplier annotation in annotations)
        {
            ScaleCache.AddEntryLocked(annotation.target);
        }
        annotations.Clear();
        highlights.Clear();
        if (includeExtraOverlay)
        {
            ClearExtraOverlay();
        }
    }

    public void ClearExtraOverlay()
    {
        if (ExtraOverlay != null)
        {
            ScaleCache.AddEntryLocked(ExtraOverlay);
        }
        ExtraOverlay = null;
    }

    /// <summary>
    /// Handles one 3D-mouse event. Motion moves the camera, a zero event ends the session, and a
    /// button press runs a view command. Axes 0 to 2 of the motion data are translations and 3 to 5
    /// are rotations.
    /// </summary>
    public void HandleSpaceMouse(SiApp.SiGetEventData eventData)
    {
        if (!CanHandleInput())
        {
            return;
        }
        SiApp.SiSpwEvent spwEvent = new SiApp.SiSpwEvent();
        // The view the start opened (AppStartup.InitializeNativeApp: SiAppBridge).
        if (SiApp.SiGetEvent(SiAppBridge.viewHandle, 1, eventData, spwEvent) != SiApp.SpwRetVal.SI_IS_EVENT)
        {
            return;
        }
        if (spwEvent.GetEventType().Equals(SiApp.SiEventType.Motion))
        {
            // Speed is the user setting times 0.3. Camera mode flips the direction of both
            // translation and rotation.
            float speed = AppSettings.GetSettings().Mouse3DSpeed * 0.3f;
            bool lockHorizon = AppSettings.GetSettings().Mouse3DLockHorizon;
            bool cameraMode = AppSettings.GetSettings().Mouse3DCameraMode;
            var motion = spwEvent.GetSpwData().GetMData();
            // In free perspective or orthographic views, the base transform is changed directly
            // and the eye, up and target are read back from it. The first motion records the
            // eye-to-target distance.
            if (AppSettings.ViewMode == ShadingMode.Perspective || AppSettings.ViewMode == ShadingMode.Orthographic)
            {
                if (!spaceMouseActive)
                {
                    spaceMouseActive = true;
                    spaceMouseDistance = (AppSettings.DragStartPosition - AppSettings.PointerPosition).Length();
                }
                Vector3 pivot = Vector3.Zero2;
                float direction = cameraMode ? 1 : -1;
                double fieldOfView = 0.6283185482025146;
                float translationScale = 0.001f;
                // Translation scales with the eye's distance from the origin. Example: distance
                // 300 and speed 0.3 give 0.001 × 10 × 0.3 = 0.003 per unit of motion.
                float translationFactor = translationScale * ((pivot - AppSettings.PointerPosition).Length() / 30f) * speed;
                float moveX = -motion[0] * translationFactor * direction;
                float moveY = -motion[1] * translationFactor * direction;
                float moveZ = motion[2] * translationFactor * direction;
                Vector3 translation = new Vector3(moveX, moveY, moveZ);
                float rotationFactor = 0.0008f * speed;
                // Tilt rotations are scaled by tan of half the π/5 field of view. Twist uses half
                // the rotation factor and ignores camera mode.
                float rotateX = -motion[3] * rotationFactor * (float)Math.Tan(fieldOfView / 2d) * direction;
                float rotateY = -motion[4] * rotationFactor * (float)Math.Tan(fieldOfView / 2d) * direction;
                float rotateZ = -motion[5] * rotationFactor * 0.5f;
                Vector3 rotation = new Vector3(rotateX, rotateY, rotateZ);
                // With the horizon locked, only the Y rotation is used, as a turn about Z around
                // the pivot at the origin; the other rotations are dropped.
                if (lockHorizon)
                {
                    if (rotateY != 0f)
                    {
                        Matrix4 toPivot = Matrix4.CreateTranslation(pivot);
                        Matrix4 spin = Matrix4.CreateRotationZ(rotateY);
                        AppSettings.SetBaseTransform(Matrix4.CreateTranslation(-pivot) * spin * toPivot * AppSettings.GetBaseTransform());
                    }
                }
                else if (rotation.Length() > 0f)
                {
                    // The rotation vector is both the axis and, by its length, the angle. The turn
                    // is made around the pivot carried through the current base transform.
                    Matrix4 spin = Matrix4.CreateFromQuaternion(RotationMatrix.FromAxisAngle(rotation, rotation.Length()));
                    Vector3 localPivot = Vector3.Rotate(pivot, AppSettings.GetBaseTransform());
                    Matrix4 toPivot = Matrix4.CreateTranslation(localPivot);
                    Matrix4 fromPivot = Matrix4.CreateTranslation(-localPivot);
                    AppSettings.SetBaseTransform(AppSettings.GetBaseTransform() * fromPivot * spin * toPivot);
                }
                if (translation.Length() > 0f)
                {
                    // In the orthographic view, push and pull on Z zoom instead of moving.
                    // Example: motion 500, speed 0.3 and MaxScale 1 give zoom 1.015.
                    if (AppSettings.ViewMode == ShadingMode.Orthographic && translation.Z != 0f)
                    {
                        float zoom = 1f + speed * (motion[2] / 10000f) * Math.Max(AppSettings.MaxScale, 1f);
                        AppSettings.MaxScale *= zoom;
                        translation.Z = 0f;
                    }
                    Matrix4 move = Matrix4.CreateTranslation(translation);
                    AppSettings.SetBaseTransform(Matrix4.Multiply(AppSettings.GetBaseTransform(), move));
                }
                // From the inverted view matrix, row 3 is the eye and row 1 is up. The target is
                // placed spaceMouseDistance from the eye along minus row 2.
                Matrix4 inverse = AppSettings.GetBaseTransform().Inverted();
                AppSettings.PointerPosition = inverse.Row3.Xyz();
                AppSettings.OriginPoint = inverse.Row1.Xyz();
                AppSettings.DragStartPosition = AppSettings.PointerPosition - inverse.Row2.Xyz() * spaceMouseDistance;
            }
            else
            {
                // Axis views pan in the view plane and zoom through MinScale. Motion axis 1 is the
                // zoom: for example, -100 adds 0.01.
                Vector3 origin = Vector3.Zero2;
                float panScale = 0.001f;
                float panFactor = panScale * ((origin - AppSettings.PointerPosition).Length() / 30f) * speed;
                float panX = motion[0] * panFactor;
                float panY = -motion[2] * panFactor;
                float zoomStep = -motion[1] * 0.0001f;
                AppSettings.MinScale += zoomStep;
                if (AppSettings.ViewMode == ShadingMode.Top || AppSettings.ViewMode == ShadingMode.Bottom)
                {
                    AppSettings.PointerPosition += new Vector3(-panX, panY, 0f);
                    AppSettings.DragStartPosition += new Vector3(-panX, panY, 0f);
                }
                else if (AppSettings.ViewMode == ShadingMode.Front)
                {
                    AppSettings.PointerPosition += new Vector3(-panX, 0f, panY);
                    AppSettings.DragStartPosition += new Vector3(-panX, 0f, panY);
                }
                else if (AppSettings.ViewMode == ShadingMode.Left || AppSettings.ViewMode == ShadingMode.Right)
                {
                    AppSettings.PointerPosition += new Vector3(0f, -panX, panY);
                    AppSettings.DragStartPosition += new Vector3(0f, -panX, panY);
                }
            }
            UpdateCamera();
            QueueRedraw(false);
            return;
        }
        // A zero event ends the session, so the next motion records a new distance. The redraw
        // refreshes the picking buffer.
        if (spwEvent.GetEventType().Equals(SiApp.SiEventType.Zero))
        {
            spaceMouseActive = false;
            QueueRedraw(true);
            return;
        }
        // Only presses of the Top, Bottom, Left and Front keys do anything, each by running its
        // view command.
        if (spwEvent.GetEventType().Equals(SiApp.SiEventType.ButtonPress))
        {
            if (spwEvent.GetButtonData().Pressed > 0)
            {
                if (spwEvent.GetButtonData().Key == SiApp.SiKey.Top)
                {
                    CommandRegistry.TopViewCommand.Execute();
                    return;
                }
                if (spwEvent.GetButtonData().Key == SiApp.SiKey.Bottom)
                {
                    CommandRegistry.BottomViewCommand.Execute();
                    return;
                }
                if (spwEvent.GetButtonData().Key == SiApp.SiKey.Left)
                {
                    CommandRegistry.LeftViewCommand.Execute();
                    return;
                }
                if (spwEvent.GetButtonData().Key == SiApp.SiKey.Front)
                {
                    CommandRegistry.FrontViewCommand.Execute();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Maps a window point (x, y in pixels from the top, z from 0 to 1) back to world space. It
    /// returns the zero vector when the given view equals Matrix4.Empty.
    /// </summary>
    private Vector3 UnProject(Vector3 point, Matrix4? baseTransform, Matrix4? extraTransform)
    {
        if (baseTransform.HasValue && baseTransform.Value == Matrix4.Empty)
        {
            return default(Vector3);
        }
        int[] viewport = new int[] { 0, 0, ViewWidth(), ViewHeight() };
        Vector4 normalized = default(Vector4);
        // Window to normalised device coordinates, with Y flipped because the window's y grows
        // downward. Example: x 900 in a 1200 px view gives 0.5; y 0 gives 1.
        normalized.X = (point.X - viewport[0]) / viewport[2] * 2f - 1f;
        normalized.Y = 1f - (point.Y - viewport[1]) / viewport[3] * 2f;
        normalized.Z = point.Z * 2f - 1f;
        normalized.W = 1f;
        Matrix4 view = AppSettings.GetBaseTransform();
        Matrix4 projection = AppSettings.GetExtraTransform();
        if (baseTransform.HasValue)
        {
            view = baseTransform.Value;
        }
        if (extraTransform.HasValue)
        {
            projection = extraTransform.Value;
        }
        // The combined view × projection is inverted, then the result is divided by W to undo the
        // perspective.
        Vector4 result = Vector4.Transform(normalized, Matrix4.Invert(Matrix4.Multiply(view, projection)));
        return new Vector3(result.X, result.Y, result.Z) / result.W;
    }

    /// <summary>
    /// The ray runs from the near plane (z 0) to the far plane (z 1) through the pixel; its
    /// direction is not normalised. The parameter order (extra, base) is the reverse of
    /// UnProject's, and PanPerspective passes its saved pair in this order.
    /// </summary>
    public Ray UpdatePickRay(SKPointI point, Matrix4? extraTransform, Matrix4? baseTransform)
    {
        Vector3 near = UnProject(new Vector3((float)point.X, (float)point.Y, 0f), baseTransform, extraTransform);
        Vector3 far = UnProject(new Vector3((float)point.X, (float)point.Y, 1f), baseTransform, extraTransform);
        CurrentRay = new Ray(near, far - near);
        return CurrentRay;
    }

    /// <summary>
    /// World point through view and projection into normalised device coordinates, each from -1 to
    /// 1.
    /// </summary>
    public Vector3 TransformPoint(Vector3 point)
    {
        Vector4 transformed = Vector4.Transform(Vector4.Transform(new Vector4(point, 1f), AppSettings.GetBaseTransform()), AppSettings.GetExtraTransform());
        return transformed.Xyz() / transformed.W;
    }

    public Vector2 ToScreenPoint(Vector3 point)
    {
        return ToScreenPoint(point, ViewWidth(), ViewHeight());
    }

    /// <summary>
    /// Normalised coordinates to pixels with the origin at the bottom-left. Example: (0.5, -0.5) in
    /// 1200×800 gives (900, 200).
    /// </summary>
    public Vector2 ToScreenPoint(Vector3 point, int width, int height)
    {
        Vector3 normalized = TransformPoint(point);
        float x = (normalized.X + 1f) / 2f * width;
        float y = (normalized.Y + 1f) / 2f * height;
        return new Vector2(x, y);
    }

    /// <summary>
    /// Returns the world hit point of the ray on the model's triangle with this id, or zero when
    /// there is no triangle or no hit.
    /// </summary>
    public Vector3 ComputeDragOffset(RenderContext model, uint id, Ray ray)
    {
        Triangle triangle = model.FindHandleById(id, true);
        if (triangle == null)
        {
            return Vector3.Zero2;
        }
        Vector3? hit = GeometryIntersection.IntersectRayTriangle(triangle, ray);
        if (!hit.HasValue)
        {
            return Vector3.Zero2;
        }
        return hit.Value;
    }

    /// <summary>
    /// When a drag leaves the view, the cursor position (read and written through GetSettings and
    /// SetSettings) moves by one view width or height to the opposite side, so the drag can
    /// continue.
    /// </summary>
    private void WrapCursor(int x, int y)
    {
        if (x < 0)
        {
            awForm.SetSettings(new ScreenPoint(awForm.GetSettings().X + ViewWidth(), awForm.GetSettings().Y));
        }
        if (x > ViewWidth())
        {
            awForm.SetSettings(new ScreenPoint(awForm.GetSettings().X - ViewWidth(), awForm.GetSettings().Y));
        }
        if (y < 0)
        {
            awForm.SetSettings(new ScreenPoint(awForm.GetSettings().X, awForm.GetSettings().Y + ViewHeight()));
        }
        if (y > ViewHeight())
        {
            awForm.SetSettings(new ScreenPoint(awForm.GetSettings().X, awForm.GetSettings().Y - ViewHeight()));
        }
    }

    /// <summary>
    /// Frees model resources, the picking buffer, the overlays and every helper batch and texture,
    /// with IsBusy set during the release. The view needs OnViewLoaded again before it can draw.
    /// </summary>
    public void ReleaseResources()
    {
        IsBusy = true;
        foreach (RenderContext model in AppSettings.LoadedModels)
        {
            model.DisposeResources();
        }
        GetSelection().Dispose();
        ClearOverlays();
        ClearAnnotations(true);
        SelectionBox.Suspend();
        coordinateSystem.Suspend();
        sphere.Suspend();
        ReferenceGrid.Compact();
        HighlightBatch.Suspend();
        ArcBatch.Suspend();
        CircleBatch.Suspend();
        DiskBatch.Suspend();
        cone.Suspend();
        FacePlaneBatch.Suspend();
        InfoTexture.Suspend();
        ViewRefresher.ReleaseResources();
        if (ExtraOverlay != null)
        {
            ExtraOverlay.ResetState();
        }
        AppSettings.ViewOptions.Dispose();
        IsBusy = false;
    }

    /// <summary>
    /// Calls OnGotFocus on every panel, as RefreshLayout does after a resize.
    /// </summary>
    public void RefreshPanels()
    {
        foreach (LayoutElement panel in GetPanels())
        {
            panel.OnGotFocus();
        }
    }

    /// <summary>
    /// Adds the bottom view panel with seven command entries, unless a panel with its label already
    /// exists.
    /// </summary>
    public void AddViewPanel()
    {
        if (GetPanels().FirstOrDefault(panel => panel.GetLabel() == ResourceStrings.GetString(1582394991)) != null)
        {
            return;
        }
        List<OverlayLabel> items = new List<OverlayLabel>();
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand1, this));
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand2, this));
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand3, this));
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand4, this));
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand5, this));
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand6, this));
        items.Add(new OverlayLabel((IProfileItem)CommandRegistry.ViewPanelCommand7, this));
        SelectableItemPanel viewPanel = new SelectableItemPanel(ResourceStrings.GetString(1582394991), items, this, AnchorPosition.BottomMid);
        GetPanels().Add(viewPanel);
    }

    /// <summary>
    /// Removes the first panel carrying the same label as the view panel and hands it to
    /// ScaleCache.
    /// </summary>
    public void RemoveTopPanel()
    {
        LayoutElement panel = GetPanels().FirstOrDefault(item => item.GetLabel() == ResourceStrings.GetString(1582394991));
        if (panel == null)
        {
            return;
        }
        GetPanels().Remove(panel);
        ScaleCache.AddEntryLocked(panel);
    }

    /// <summary>
    /// Replaces the workflow panels: a step bar plus left and right command panels built from the
    /// command ids that resolve. With no active workflow, it only removes them and re-lays out. It
    /// ends by selecting step 0.
    /// </summary>
    public void RebuildWorkFlowPanels()
    {
        RemovePanelByName(ResourceStrings.GetString(1582394907));
        RemovePanelByName(ResourceStrings.GetString(1582393495));
        RemovePanelByName(ResourceStrings.GetString(1582393475));
        RemovePanelByName(ResourceStrings.GetString(1582393514));
        if (AppSettings.ActiveWorkflow == null)
        {
            RefreshPanelLayout();
            return;
        }
        List<TextButton> buttons = new List<TextButton>();
        int stepIndex = 0;
        foreach (FWorkFlowStep step in AppSettings.ActiveWorkflow.Steps)
        {
            // Each button captures its own copy of the index; capturing stepIndex itself would
            // give every button the final count.
            int selectedIndex = stepIndex;
            TextButton button = new TextButton(new EventHandler((sender, e) => AppSettings.SelectWorkflowStepByIndex(selectedIndex)), this, step.Name, AnchorPosition.Manual);
            buttons.Add(button);
            stepIndex++;
        }
        if (buttons.Count > 0)
        {
            buttons[0].isRectangle = true;
            buttons[buttons.Count - 1].hasShadow = true;
        }
        BarGroup stepBar = new BarGroup(ResourceStrings.GetString(1582394907), buttons, this, ThemeConfig.GetFocusColor(), ThemeConfig.GetContrastTextColor(), AnchorPosition.TopMid);
        // The step bar goes to position 0. The left panel is inserted at 1 and the right panel at
        // 1 after it, so the order becomes bar, right, left.
        GetPanels().Insert(0, stepBar);
        List<OverlayLabel> leftItems = new List<OverlayLabel>();
        List<string> leftCommandIds = new List<string>();
        leftCommandIds.Add(ResourceStrings.GetString(1582518563));
        leftCommandIds.Add(ResourceStrings.GetString(1582518733));
        leftCommandIds.Add(ResourceStrings.GetString(1582518803));
        leftCommandIds.Add(ResourceStrings.GetString(1582518845));
        foreach (string commandId in leftCommandIds)
        {
            CommandBase command = CommandRegistry.FindCommandById(commandId);
            if (command != null)
            {
                leftItems.Add(new OverlayLabel((IProfileItem)command, this));
            }
        }
        SelectableItemPanel leftPanel = new SelectableItemPanel(ResourceStrings.GetString(1582393475), leftItems, this, AnchorPosition.TopLeft);
        GetPanels().Insert(1, leftPanel);
        List<OverlayLabel> rightItems = new List<OverlayLabel>();
        List<string> rightCommandIds = new List<string>();
        rightCommandIds.Add(ResourceStrings.GetString(1582518754));
        rightCommandIds.Add(ResourceStrings.GetString(1582520644));
        foreach (string commandId in rightCommandIds)
        {
            CommandBase command = CommandRegistry.FindCommandById(commandId);
            if (command != null)
            {
                rightItems.Add(new OverlayLabel((IProfileItem)command, this));
            }
        }
        SelectableItemPanel rightPanel = new SelectableItemPanel(ResourceStrings.GetString(1582393514), rightItems, this, AnchorPosition.TopRight);
        GetPanels().Insert(1, rightPanel);
        RefreshPanelLayout();
        AppSettings.SelectWorkflowStepByIndex(0);
    }

    /// <summary>
    /// Removes only the first panel with this label and hands it to ScaleCache.
    /// </summary>
    public void RemovePanelByName(string name)
    {
        LayoutElement panel = GetPanels().FirstOrDefault(item => item.GetLabel() == name);
        if (panel != null)
        {
            GetPanels().Remove(panel);
            ScaleCache.AddEntryLocked(panel);
        }
    }

    /// <summary>
    /// Highlights step index on the bar, then rebuilds the step's command panel at position 1. No
    /// panel is added when there is no active step or it has no command ids.
    /// </summary>
    public void UpdateWorkFlowStep(int index)
    {
        RemovePanelByName(ResourceStrings.GetString(1582393495));
        LayoutElement workFlowPanel = GetPanels().FirstOrDefault(item => item.GetLabel() == ResourceStrings.GetString(1582394907));
        if (workFlowPanel != null)
        {
            BarGroup stepBar = workFlowPanel as BarGroup;
            if (stepBar != null)
            {
                stepBar.SelectBar(index);
            }
        }
        if (AppSettings.ActiveWorkflowStep == null || AppSettings.ActiveWorkflowStep.CommandsIds.Count == 0)
        {
            return;
        }
        List<OverlayLabel> items = new List<OverlayLabel>();
        foreach (string commandId in AppSettings.ActiveWorkflowStep.CommandsIds)
        {
            CommandBase command = CommandRegistry.FindCommandById(commandId);
            if (command != null)
            {
                items.Add(new OverlayLabel((IProfileItem)command, this));
            }
        }
        SelectableItemPanel stepPanel = new SelectableItemPanel(ResourceStrings.GetString(1582393495), items, this, AnchorPosition.TopMid);
        GetPanels().Insert(1, stepPanel);
        RefreshPanelLayout();
    }

    /// <summary>
    /// Rebuilds the workflow picker from the settings. It first removes every workflow-related
    /// panel and remembers the selected workflow and step by name. It adds nothing when no
    /// workflows are configured.
    /// </summary>
    public void RebuildWorkFlowMenu()
    {
        RemovePanelByName(ResourceStrings.GetString(1582393495));
        RemovePanelByName(ResourceStrings.GetString(1582393676));
        RemovePanelByName(ResourceStrings.GetString(1582394907));
        RemovePanelByName(ResourceStrings.GetString(1582393475));
        RemovePanelByName(ResourceStrings.GetString(1582393514));
        string selectedWorkFlowName = null;
        if (AppSettings.ActiveWorkflow != null)
        {
            selectedWorkFlowName = AppSettings.ActiveWorkflow.Name;
        }
        string selectedStepName = null;
        if (AppSettings.ActiveWorkflowStep != null)
        {
            selectedStepName = AppSettings.ActiveWorkflowStep.Name;
        }
        if (AppSettings.GetSettings().WorkFlows.Count == 0)
        {
            return;
        }
        OverlayLabel workFlowRoot = new OverlayLabel(typeof(CurvePlot), ResourceStrings2.NoWorkFlowTitle(), new List<OverlayLabel>(), this);
        List<OverlayLabel> items = new List<OverlayLabel>();
        // The first entry clears the active workflow and resets the root's title and icon type.
        items.Add(new OverlayLabel(typeof(CurvePlot), ResourceStrings2.NoWorkFlowItem(), this, new Action(() =>
        {
            AppSettings.SetActiveWorkflow(null);
            workFlowRoot.SetTitle(ResourceStrings2.NoWorkFlowTitle());
            workFlowRoot.valueType = typeof(CurvePlot);
            workFlowRoot.RebuildBitmaps();
        })));
        List<Type> stepTypes = new List<Type>() { typeof(CodecOptionsRegistrar), typeof(HexagonIconPainter), typeof(ReadyHandler), typeof(ScreenOverlayRenderer), typeof(LicenseActivator), typeof(TriangleIconPainter), typeof(BasicShapeIcon), typeof(SmallCountPanel), typeof(SquareIconPainter), typeof(ModeSelector), typeof(LabelPattern), typeof(TextIcon), typeof(FillPanel), typeof(GridScene), typeof(GridLineDrawing), typeof(IconSpacingRule), typeof(DefaultPreset), typeof(LightingSetup), typeof(LargeCountPanel), typeof(RingIconPainter) };
        int index = 0;
        foreach (FWorkFlow workFlow in AppSettings.GetSettings().WorkFlows)
        {
            // Icons cycle through the 20 types: for example, the 23rd workflow (index 22) uses
            // type 2.
            int typeIndex = index % stepTypes.Count;
            items.Add(new OverlayLabel(stepTypes[typeIndex], workFlow.Name, this, new Action(() =>
            {
                AppSettings.SetActiveWorkflow(workFlow);
                workFlowRoot.SetTitle(workFlow.Name);
                workFlowRoot.valueType = stepTypes[typeIndex];
                workFlowRoot.RebuildBitmaps();
            })));
            index++;
        }
        workFlowRoot.GetChildren().AddRange(items);
        SelectableItemPanel workFlowPanel = new SelectableItemPanel(ResourceStrings.GetString(1582393676), new List<OverlayLabel>() { workFlowRoot }, this, AnchorPosition.LeftMid);
        GetPanels().Add(workFlowPanel);
        // The earlier selection is restored by name. If no workflow has that name, FirstOrDefault
        // gives null and no workflow is active.
        AppSettings.SetActiveWorkflow(AppSettings.GetSettings().WorkFlows.FirstOrDefault(workFlow => workFlow.Name.Equals(selectedWorkFlowName)));
        AppSettings.SelectWorkflowStepByName(selectedStepName);
    }

    /// <summary>
    /// Shows or hides every BarGroup and every SelectableItemPanel except the two whose labels are
    /// excluded, then posts a ChangedMessage.
    /// </summary>
    public void SetPanelsVisible(bool visible)
    {
        foreach (LayoutElement panel in GetPanels())
        {
            if (panel is BarGroup)
            {
                panel.SetVisible(visible);
            }
            if (panel is SelectableItemPanel && !panel.GetLabel().Equals(ResourceStrings.GetString(1582393475)) && !panel.GetLabel().Equals(ResourceStrings.GetString(1582393717)))
            {
                panel.SetVisible(visible);
            }
        }
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, true, false, true));
    }

    public void RefreshPanelLayout()
    {
        foreach (LayoutElement panel in GetPanels())
        {
            panel.UpdateLayout();
        }
    }

    /// <summary>
    /// Suspends any existing panels and builds a new list in a fixed order: the tool panel toggle,
    /// the slice bar, the progress bar and the resize handle. It then adds the optional bottom view
    /// toolbar, the workflow menu and the help panel.
    /// </summary>
    private void CreatePanels()
    {
        if (GetPanels() != null)
        {
            GetPanels().ForEach(panel => panel.Suspend());
        }
        SetPanels(new List<LayoutElement>());
        GetPanels().Add(new ArrowToggleControl(new EventHandler(OnToolPanelToggle), this, ThemeConfig.GetSelectedColor(), ThemeConfig.GetContrastTextColor(), AppSettings.GetSettings().ToolPanelsOnLeft ? AnchorPosition.LeftTop : AnchorPosition.RightTop));
        CreateSliceBar();
        progressBar = new ViewProgressBar(null, this, ThemeConfig.GetSelectedColor(), ThemeConfig.GetContrastTextColor(), AnchorPosition.TopMid);
        GetPanels().Add(progressBar);
        SliderHandleControl resizeHandle = new SliderHandleControl(new EventHandler(OnToolPanelToggle), this, ThemeConfig.GetSelectedColor(), ThemeConfig.GetContrastTextColor(), AppSettings.GetSettings().ToolPanelsOnLeft ? AnchorPosition.LeftTop : AnchorPosition.RightTop);
        resizeHandle.AddDownHandler(new EventHandler(OnToolPanelResizeStart));
        resizeHandle.AddMoveHandler(new EventHandler(OnToolPanelResizeMove));
        GetPanels().Add(resizeHandle);
        if (AppSettings.GetSettings().ViewToolsInBottom3dView)
        {
            SelectableItemPanel viewToolbar = CreateViewToolbar();
            if (viewToolbar != null)
            {
                GetPanels().Add(viewToolbar);
            }
        }
        RebuildWorkFlowMenu();
        AddHelpPanel();
    }

    /// <summary>
    /// Builds the bottom toolbar from the toolbar with the matching NameKey, keeping commands that
    /// are found, expanded and locked. It returns null when that toolbar or its id list is missing.
    /// </summary>
    private SelectableItemPanel CreateViewToolbar()
    {
        List<OverlayLabel> items = new List<OverlayLabel>();
        FToolbar toolbar = AppSettings.GetSettings().ToolBars.FirstOrDefault(item => item.NameKey.Equals(ResourceStrings.GetString(1582528320)));
        if (toolbar == null || toolbar.CommandsIds == null)
        {
            return null;
        }
        List<CommandBase> commands = new List<CommandBase>();
        foreach (string commandId in toolbar.CommandsIds)
        {
            CommandBase command = CommandRegistry.FindCommandById(commandId);
            if (command != null && command.IsExpanded() && command.IsLocked())
            {
                commands.Add(command);
            }
        }
        List<IProfileItem> transformItems = new List<IProfileItem>();
        List<IProfileItem> supportItems = new List<IProfileItem>();
        List<IProfileItem> viewModeItems = new List<IProfileItem>();
        // Transform, support and view-mode commands are grouped under three entries. Any other
        // command becomes its own entry after them.
        foreach (IProfileItem command in commands)
        {
            if (command.IsExpanded())
            {
                if (command is CommandBase3)
                {
                    transformItems.Add(command);
                }
                else if (command is CommandBase4)
                {
                    supportItems.Add(command);
                }
                else if (command is ViewModeBase)
                {
                    viewModeItems.Add(command);
                }
                else
                {
                    items.Add(new OverlayLabel(command, this));
                }
            }
        }
        // Each group is inserted at index 0 in reverse, so the final order is transform, support,
        // view mode, then the single commands.
        items.Insert(0, new OverlayLabel(CommandRegistry.ViewModeGroupCommand.ItemType(), ResourceStrings2.ViewModeGroupTitle(), this, viewModeItems));
        items.Insert(0, new OverlayLabel(CommandRegistry.SupportGroupCommand.ItemType(), ResourceStrings2.SupportGroupTitle(), this, supportItems));
        items.Insert(0, new OverlayLabel(CommandRegistry.TransformGroupCommand.ItemType(), ResourceStrings2.TransformGroupTitle(), this, transformItems));
        SelectableItemPanel toolbarPanel = new SelectableItemPanel(ResourceStrings.GetString(1582393717), items, this, AnchorPosition.BottomMid);
        // Each collected command is reset once the panel holding it has been built.
        foreach (CommandBase command in commands)
        {
            ((IProfileItem)command).Reset();
        }
        return toolbarPanel;
    }

    /// <summary>
    /// The pointer offset is divided by the UI scale and its sign flipped when tool panels are on
    /// the left. Example: start 500, now 540, scale 1.25 give offset 32, so a right-side panel
    /// becomes 32 px narrower.
    /// </summary>
    private void OnToolPanelResizeMove(object sender, EventArgs e)
    {
        int offset = (int)((((DualValueEventArgs)e).FirstValue() - resizeStartValue) / awForm.GetProgress());
        if (AppSettings.GetSettings().ToolPanelsOnLeft)
        {
            offset *= -1;
        }
        int width = resizeStartWidth - offset;
        AppHost.GetMainForm().SetToolPanelWidth(width);
    }

    private void OnToolPanelResizeStart(object sender, EventArgs e)
    {
        DualValueEventArgs args = (DualValueEventArgs)e;
        resizeStartValue = args.FirstValue();
        resizeStartWidth = AppHost.GetMainForm().GetToolPanelWidth();
    }

    private void OnToolPanelToggle(object sender, EventArgs e)
    {
        AppHost.GetMainForm().ToggleToolPanel();
    }

    /// <summary>
    /// The slice bar is double or single according to settings. Value changes update the slice
    /// range and redraw; a slice request runs the slice engine. It is kept in sliceTrackBar because
    /// the wheel handler and UpdateCamera read it.
    /// </summary>
    private void CreateSliceBar()
    {
        sliceTrackBar = new SliceBar(this, AppSettings.GetSettings().SliceTrackBarDouble, AnchorPosition.RightMid);
        sliceTrackBar.AddValueChangedHandler(new EventHandler(OnSliceRangeChanged));
        sliceTrackBar.AddScrollHandler(new EventHandler((sender, e) => { }));
        sliceTrackBar.AddSliceRequestedHandler(new EventHandler(OnSliceRequested));
        GetPanels().Add(sliceTrackBar);
    }

    /// <summary>
    /// The slice bar setters do nothing before CreatePanels has made the bar.
    /// </summary>
    public void SetSliceValue(int value)
    {
        if (sliceTrackBar == null)
        {
            return;
        }
        sliceTrackBar.SetValue(value, true);
    }

    public void SetSliceStart(int value)
    {
        if (sliceTrackBar == null)
        {
            return;
        }
        sliceTrackBar.SetStart(value, true);
    }

    public void SetSliceEnd(int value)
    {
        if (sliceTrackBar == null)
        {
            return;
        }
        sliceTrackBar.SetEnd(value);
    }

    /// <summary>
    /// Applies the current print profile to the active models, then refreshes the print state.
    /// </summary>
    private void OnSliceRequested(object sender, EventArgs e)
    {
        AppSettings.GetSliceEngine().ApplyProfile(AppSettings.GetActiveModels(), AppSettings.GetPrintProfile());
        AppSettings.RefreshPrintState();
    }

    private void OnSliceRangeChanged(object sender, EventArgs e)
    {
        AppSettings.SetSliceRange(sliceTrackBar.GetUpper(), sliceTrackBar.GetLower());
        QueueRedraw(false);
    }

    /// <summary>
    /// Three entries, each with the same text key and a different icon type, anchored bottom-right.
    /// </summary>
    public void AddHelpPanel()
    {
        ToolSelectorPanel helpPanel = new ToolSelectorPanel(new List<string>() { ResourceStrings.GetString(1582502986), ResourceStrings.GetString(1582502986), ResourceStrings.GetString(1582502986) }, new List<Type>() { typeof(DiamondShapePainter), typeof(ShapeIconPainter), typeof(CircleIconPainter) }, this, AnchorPosition.BottomRight);
        GetPanels().Add(helpPanel);
    }

    /// <summary>
    /// Adds a new badge and keeps a reference to it, so HideMessage and HasMessage act on the
    /// latest one.
    /// </summary>
    public void ShowMessage(string text)
    {
        descriptionLabel = new TextBadge(text, this, ThemeConfig.GetFocusColor(), ThemeConfig.GetContrastTextColor(), AnchorPosition.TopMid);
        GetPanels().Add(descriptionLabel);
    }

    public void HideMessage()
    {
        if (descriptionLabel == null)
        {
            return;
        }
        ScaleCache.AddEntryLocked(descriptionLabel);
        GetPanels().Remove(descriptionLabel);
        descriptionLabel = null;
        RefreshPanelLayout();
    }

    public bool HasMessage()
    {
        return descriptionLabel != null;
    }

    /// <summary>
    /// Acts only when the open state changes; it resets the bar to 0 of 100, re-lays out the panels
    /// and redraws.
    /// </summary>
    public void SetToolbarOpen(bool open)
    {
        if (progressBar == null)
        {
            return;
        }
        if (progressBar.isInteractive != open)
        {
            progressBar.isInteractive = open;
            progressBar.SetProgress(ResourceStrings.GetString(1582502986), 0, 100);
            RefreshPanelLayout();
            QueueRedraw(false);
        }
    }

    /// <summary>
    /// Ignored while the bar is not interactive. It redraws only when the value or text differs
    /// from what is shown, comparing against an empty string when the text is null.
    /// </summary>
    public void ShowToolbarText(int value, int maximum, string text)
    {
        if (progressBar == null)
        {
            return;
        }
        if (!progressBar.isInteractive)
        {
            return;
        }
        if (progressBar.Value != value || !GeometryExtensions.ToStringOrEmpty(progressBar.Text).Equals(text))
        {
            progressBar.isInteractive = true;
            progressBar.SetProgress(text, value, maximum);
            QueueRedraw(false);
        }
    }

    public void AddDialogPanel(string title, Type iconType, bool modal, EventHandler onClose)
    {
        DialogPanel dialogPanel = new DialogPanel(title, iconType, onClose, this, ThemeConfig.GetFocusColor(), ThemeConfig.GetContrastTextColor(), modal, AnchorPosition.TopMid);
        GetPanels().Add(dialogPanel);
    }

    /// <summary>
    /// Removes the dialog, hands it to ScaleCache and re-lays out the remaining panels.
    /// </summary>
    public void RemoveDialogPanel(DialogPanel dialogPanel)
    {
        GetPanels().Remove(dialogPanel);
        ScaleCache.AddEntryLocked(dialogPanel);
        RefreshPanelLayout();
    }
}
