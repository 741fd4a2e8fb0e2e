using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// Second names of AppSettings members. Callers reach the same state under the names of the other
/// layer (short v.. names, in the declaration order of the members they stand for) and under
/// descriptive names; each one here returns, sets or calls the member that holds that state.
/// </summary>
internal static partial class AppSettings
{
    // ---- Licence (kept in force: these call the checks themselves) ----

    public static void vkd() => ExitIfLicenseExpired();

    // ---- Settings object ----

    public static FCore.code.PelleRia GetInstance() => GetSettings();
    public static FCore.code.PelleRia GetPreferences() => GetSettings();
    public static FCore.code.PelleRia GetSettingsState() => GetSettings();
    public static FCore.code.PelleRia GetConfig() => GetSettings();
    public static FCore.code.PelleRia SettingNode() => GetSettings();
    public static FCore.code.PelleRia GetCurrent() => GetSettings();
    public static FCore.code.PelleRia GetColors() => GetSettings();
    public static FCore.code.PelleRia User() => GetSettings();
    public static FCore.code.PelleRia DisplayOptions() => GetSettings();
    public static FCore.code.PelleRia Config() => GetSettings();
    public static FCore.code.PelleRia Settings() => GetSettings();
    public static FCore.code.PelleRia GetGlobal() => GetSettings();
    public static FCore.code.PelleRia GetExportSettings() => GetSettings();
    public static FCore.pelleria.Machine Instance() => GetSelectedMachine();
    public static FCore.pelleria.Machine Machine() => GetSelectedMachine();
    public static FCore.pelleria.Machine GetMachineSetup() => GetSelectedMachine();
    public static FCore.pelleria.Machine GetPrinterSettings() => GetSelectedMachine();
    public static FCore.pelleria.Machine BuildVolume() => GetSelectedMachine();
    public static FCore.pelleria.Machine GetCurrentMachine() => GetSelectedMachine();
    public static FCore.pelleria.Machine GetCurrentSettings() => GetSelectedMachine();
    public static void SetCurrentMachine(FCore.pelleria.Machine a) => SelectMachineById(a.Id);
    public static void SelectMachine(FCore.pelleria.Machine a) => SelectMachineById(a.Id);
    public static FCore.pelleria.PrintProfile GetResin() => GetPrintProfile();
    public static FCore.pelleria.PrintProfile Slicing() => GetPrintProfile();
    public static FCore.pelleria.PrintProfile GetSliceSettings() => GetPrintProfile();
    public static FCore.pelleria.PrintProfile GetProfile() => GetPrintProfile();
    public static FCore.pelleria.PrintProfile GetActiveProfile() => GetPrintProfile();
    public static FCore.code.PelleRia Support() => GetSettings();
    public static FCore.pelleria.SupportProfile Analysis() => GetSupportProfile();
    public static FCore.pelleria.SupportProfile GetSupportSettings() => GetSupportProfile();
    public static FCore.pelleria.SupportProfile Icons() => GetSupportProfile();
    public static FCore.pelleria.SupportProfile GetMainForm() => GetSupportProfile();
    public static void SelectSupportProfile(Guid a) => SelectSupportProfileById(a);

    public static int CurrentVersion
    {
        get => currentVersion;
        set => currentVersion = value;
    }
    public static List<FCore.objects.RenderContext> Objects => LoadedModels;
    public static List<FCore.objects.RenderContext> Models => LoadedModels;
    public static List<FCore.objects.RenderContext> Stls => LoadedModels;
    public static List<FCore.objects.RenderContext> fStls => LoadedModels;
    public static List<FCore.objects.RenderContext> ListFStl => LoadedModels;
    public static List<FCore.objects.RenderContext> Items => LoadedModels;
    public static List<FCore.objects.RenderContext> Parts => LoadedModels;
    public static List<FCore.objects.RenderContext> AllObjects => LoadedModels;
    public static List<FCore.objects.RenderContext> AllParts => LoadedModels;
    public static List<FCore.objects.RenderContext> DataItems => LoadedModels;
    public static List<FCore.fobject.FLinkedCopy> Copies => LinkedCopies;
    public static ConcurrentDictionary<string, Layer2> PlatformLayers => PreviewCache;
    public static List<FCore.objects.RenderContext> GetSelectedModels() => GetRegularModels();
    public static List<FCore.objects.RenderContext> SelectedObjects() => GetRegularModels();
    public static List<FCore.fobject.FLinkedCopy> GetSelectedCopies() => GetEnabledCopies();
    public static List<FCore.objects.RenderContext> GetModels() => GetActiveModels();
    public static List<FCore.fobject.FLinkedCopy> GetCopies() => GetActiveCopies();
    public static List<FCore.objects.RenderContext> GetObjects(bool a) => GetSlicedModels(a);
    public static List<FCore.fobject.FLinkedCopy> GetLinkedCopies() => GetSlicedCopies();
    public static int GetSelectedModelCount() => CountRegularModels();
    public static int GetSelectedCount() => CountRegularModels();
    public static int SelectedCount() => CountRegularModels();
    public static int GetSelectedCopyCount() => CountEnabledCopies();
    public static int GetModelCount() => CountActiveModels();

    // ---- Undo history ----

    public static UndoRedoHistory UndoHistory
    {
        get => UndoStack;
        set => UndoStack = value;
    }

    public static UndoRedoHistory History => UndoStack;
    public static UndoRedoHistory Scene => UndoStack;
    public static UndoRedoHistory Processor => UndoStack;
    public static UndoRedoHistory CommandRunner => UndoStack;
    public static IComputeJob GetActiveRunner() => GetActiveView();
    public static void SetActiveRunner(IComputeJob a) => SetActiveView(a);
    public static IComputeJob GetWorker() => GetActiveView();
    public static void SetWorker(IComputeJob a) => SetActiveView(a);
    public static IComputeJob GetBackgroundTask() => GetActiveView();
    public static void SetBackgroundTask(IComputeJob a) => SetActiveView(a);
    public static IComputeJob CurrentJob() => GetActiveView();
    public static void StartJob(IComputeJob a) => SetActiveView(a);
    public static IComputeJob GetActiveJob() => GetActiveView();
    public static void SetActiveJob(IComputeJob a) => SetActiveView(a);
    public static IComputeJob GetActiveExport() => GetActiveView();
    // Nothing is reset, as BackgroundJob's constructor only reads the scene's active job (SceneState.GetActiveWorkspace): a task
    // made while another runs (the next of several files opened) leaves the running one alone, FileWorkflow queues it behind.
    public static void ResetTaskState() { }

    /// <summary>
    /// The settings of type T in the open support tool's editor (AttachedSettingsEditor), or null when none is open or it holds
    /// another type: this layer's SceneState.GetAttachedSettings, which the tools' placements and previews fall back from to the profile.
    /// </summary>
    public static T GetAttachedSettings<T>() where T : FCore.objects.FAttachedObjectSettings
        => (AppHost.GetToolHost().PeekActiveTool() as AttachedSettingsEditor)?.GetSettings<T>();
    public static Rect GetPreviewRect() => GetCameraState();
    public static void SetPreviewRect(Rect a) => SetCameraState(a);
    public static void SetDrawFaceMod(bool a) => RunWorkflowUpdate(a);
    public static void StartWorkflow(FCore.pelleria.workflow.FWorkFlow a) => SetActiveWorkflow(a);
    public static ref Matrix4 GetCombinedTransform() => ref GetCombinedTransformRef();
    public static bool HasActiveMode() => HasCustomTool();
    public static bool StartTool(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);
    public static bool OpenForm(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);
    public static bool ShowToolDialog(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);
    public static bool DoLeftSelect(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);
    public static bool TryLockModel(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);
    public static bool SetMode(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);
    public static bool IsToolActive(Type a) => IsToolOfType(a);
    public static ModeBase CurrentTool
    {
        get => activeTool;
        set => activeTool = value;
    }

    public static ModeBase ActiveMode => activeTool;

    /// <summary>No tool other than the placeholder is active.</summary>
    public static bool IsIdle() => !HasCustomTool();

    // ---- Scene views ----

    public static void NotifyObjectsChanged(bool a) => RunWorkflowUpdate(a);
    public static void RefreshView(bool inEditor) => RefreshSceneViews(inEditor);
    public static uint ToUnsigned(int a) => ReserveNextId(a);
    public static uint NextUniqueId(int a) => ReserveNextId(a);
    public static uint AllocateTriangles(int a) => ReserveNextId(a);
    public static uint CreateBuffer(int a) => ReserveNextId(a);
    public static uint GetMeshCapacity(int a) => ReserveNextId(a);
    public static uint GetDefaultLayerIndex(int a) => ReserveNextId(a);
    public static uint SelectionIdLimit() => GetNextId();
    public static SKColor GetMeshOptions() => NextModelColor();

    // ---- Pointer, drag and view ----

    public static Vector3 EyePosition
    {
        get => PointerPosition;
        set => PointerPosition = value;
    }

    public static Vector3 InView3DDVP => PointerPosition;
    public static Vector3 CameraPosition => PointerPosition;

    public static Vector3 TargetPosition
    {
        get => DragStartPosition;
        set => DragStartPosition = value;
    }

    public static Vector3 EyeOffset
    {
        get => DragOffset;
        set => DragOffset = value;
    }

    public static Vector3 EyeOffsetAbs
    {
        get => DragDistance;
        set => DragDistance = value;
    }

    public static float UnitsPerPixel
    {
        get => ModelScale;
        set => ModelScale = value;
    }

    public static float ModelFactor => ModelScale;
    public static float View3DActiveLayer => ModelScale;
    public static float Zoom => ModelScale;

    public static ShadingMode CurrentViewMode
    {
        get => ViewMode;
        set => ViewMode = value;
    }

    public static ShadingMode CameraMode => ViewMode;
    public static ShadingMode CurrentShadingMode => ViewMode;
    public static ShadingMode InView3DActiveLayer => ViewMode;

    public static ViewStyle Style => RenderStyle;

    public static ViewStyle CurrentViewStyle
    {
        get => RenderStyle;
        set => RenderStyle = value;
    }

    public static SelectionMode CurrentSelectionMode
    {
        get => Selection;
        set => Selection = value;
    }

    public static SelectionMode SelectionMode => Selection;

    public static bool OverlayShown
    {
        get => IsOverlayShown;
        set => IsOverlayShown = value;
    }
    public static GumballTool Gizmo => ViewOptions;
    public static GumballTool View => ViewOptions;

    /// <summary>The transform gizmo as the model drawing asks whether it is shown (like Gizmo.IsShown()).</summary>
    public static GumballTool InfoPanel => ViewOptions;

    // ---- Flags set around a change (moves, rotations) ----

    public static bool InTransformBatch
    {
        get => IsSliceEnabled;
        set => IsSliceEnabled = value;
    }

    public static bool IsBatchUpdating
    {
        get => IsSliceEnabled;
        set => IsSliceEnabled = value;
    }

    public static bool DrawFaceModSel
    {
        get => IsSliceEnabled;
        set => IsSliceEnabled = value;
    }

    public static bool IsSuspended() => IsSliceEnabled;

    public static bool SupportEnabled
    {
        get => IsSupportEnabled;
        set => IsSupportEnabled = value;
    }

    public static bool IsPickingPass
    {
        get => IsDrainEnabled;
        set => IsDrainEnabled = value;
    }

    // ---- Mesh-check overlays (Mesh draws a defect class while its flag is set) ----

    public static bool ShowNakedEdges { get => IsMeasuring; set => IsMeasuring = value; }
    public static bool ShowPlanarHoles { get => IsSnapping; set => IsSnapping = value; }
    public static bool ShowNonManifoldEdges { get => IsMoving; set => IsMoving = value; }
    public static bool ShowIntersectingFaces { get => IsRotating; set => IsRotating = value; }
    public static bool ShowInvertedNormals { get => IsScaling; set => IsScaling = value; }
    public static bool ShowDegenerateFaces { get => IsSelecting; set => IsSelecting = value; }
    public static bool ShowDuplicateFaces { get => IsDirty; set => IsDirty = value; }
    public static bool ShowDisjointParts { get => IsAutoArranging; set => IsAutoArranging = value; }
    public static bool ShowNonPlanarHoles { get => IsPreviewing; set => IsPreviewing = value; }
    public static IProfileManager GetPlatform() => GetSliceEngine();
    public static IProfileManager CurrentSlicer() => GetSliceEngine();

    // ---- Viewport (the 3D view the host registers) ----

    /// <summary>The gumball under the name the view's picks commit the selection by (SelectionController: RenderView.Invalidate, as PickCommand's CommitSelection).</summary>
    public static GumballTool RenderView => ViewOptions;
    /// <summary>The gumball too where the tool host recalculates before its view's redraw (ToolHostController: ViewState.Invalidate, then workspace.Redraw),
    /// so a selection made elsewhere (the object tree's click, a shortcut) moves its pivot.</summary>
    public static dynamic ViewState => ViewOptions;
    public static dynamic fGlcanvas() => AppHost.GetViewport();
    public static void InvalidateView() => AppHost.GetViewport().Invalidate();
    public static void Invalidate() => InvalidateView();
    public static void RedrawView() => AppHost.GetViewport().Redraw(true);

    /// <summary>
    /// The five Ctrl+F-key view chords: preset n shows the view direction n of ShadingMode
    /// (perspective, top, bottom, left, right); the caller redraws afterwards.
    /// </summary>
    public static void SetViewPreset(int a)
    {
        ViewMode = (ShadingMode)a;
    }

    // ---- Open document ----

    public static dynamic GetProject() => AppHost.Document;
    /// <summary>The settings the Stl link saves its chosen program in (StlLinkExporter.ExportMesh), as its twin saves SceneState.GetSettings().</summary>
    public static FCore.code.PelleRia GetActiveProject() => GetSettings();

    /// <summary>Recomputes the placement warnings after the scene changed (each undo/redo step).</summary>
    public static void RefreshStatus() => RefreshPrintState();

    // ---- Edit mode (the screen-protector editor sets it) ----

    private static bool designMode;

    public static void SetEditMode(bool a)
    {
        designMode = a;
    }

    // The view's clicks pick (publish points) instead of selecting while a tool is active, as the scene twin's click tests its non-default tool.
    public static bool IsDesignMode() => HasCustomTool();

    // ---- Interaction modes the tool host clears ----

    private static bool measuring;
    private static bool slicing;
    private static bool painting;

    public static void SetMeasuring(bool a) => measuring = a;
    public static void SetSlicing(bool a) => slicing = a;
    public static void SetPainting(bool a) => painting = a;

    // ---- Support placement run ----

    /// <summary>Set while the support placer runs: its moves collect as pending transforms (InTransformBatch).</summary>
    public static bool IsBusy
    {
        get => IsSliceEnabled;
        set => IsSliceEnabled = value;
    }

    /// <summary>The placer's moves become one undo step (RunWorkflowUpdate).</summary>
    public static void SetGroundProduced(bool a) => RunWorkflowUpdate(a);

    // ---- Exposure calibration (a pending request adds a calibration filter to the next export) ----

    private static bool calibrationPending;
    public static float CalibrationStart;
    public static float CalibrationStep;

    public static bool IsCalibrationPending() => calibrationPending;

    public static void SetCalibrationPending(bool a)
    {
        calibrationPending = a;
    }

    // ---- Light-mask test piece: base plate height and highest pillar, in mm ----

    public static float BaseHeight = 3f;
    public static float MaximumHeight = 10f;

    // ---- Ids ----

    /// <summary>A fresh picking id for a mesh that got a new Guid.</summary>
    public static uint GenerateHash(Guid a) => ReserveNextId(1);

    /// <summary>True while any gizmo drag, rotation or batch move is in progress.</summary>
    public static bool IsAnyTransforming() => IsSliceEnabled || ViewOptions.IsEngaged;

    /// <summary>Set while the gizmo is engaged (dragged).</summary>
    public static bool IsDragging => ViewOptions.IsEngaged;

    /// <summary>Applies the current settings to the print state (after start-up and on redraw requests).</summary>
    public static void ApplyChanges() => RefreshPrintState();

    /// <summary>The print profile the calibration pages are exposed with.</summary>
    public static FCore.pelleria.PrintProfile GetGcodeContent() => GetPrintProfile();

    /// <summary>The models' total volume in mm3 the export job hands to its file writer (the writers keep it as volume).</summary>
    public static float GetProgressTimerInterval() => GetTotalVolume();

    /// <summary>When set, attached meshes of linked copies are not rasterized.</summary>
    public static bool HideAttachedOnCopies;

    public static UndoRedoHistory ContextManager => UndoStack;

    public static FCore.pelleria.Machine GetMachine() => GetSelectedMachine();
    public static List<DataOptions> FListLayer => SupportObjects;
    public static bool ShowDialog(ModeBase a, bool zoomExtends) => SetTool(a, zoomExtends);

    /// <summary>The shading style meshes are drawn with.</summary>
    public static ViewStyle DefaultShader => RenderStyle;

    /// <summary>
    /// Tint of geometry outside the build table, bound into the shader by reference; its fourth
    /// component is cleared while the sliced-model pass draws.
    /// </summary>
    public static Plane OutsideBuildTableColor
    {
        get => OutsideBuildTableMargin;
        set => OutsideBuildTableMargin = value;
    }

    // ---- UV selection being edited (null while none is) ----

    private static IUvSelection uvSelection;

    public static IUvSelection GetUvSelection() => uvSelection;
}
