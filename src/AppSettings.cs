/*
 * Holds the program-wide state of a static partial class and the operations that read and change
 * it: loaded models and linked copies, selected machine and profiles, workflow, active tool, view
 * transforms, slice range and placement warnings. Selecting a machine or print profile calls
 * RefreshPrintState, which checks placement, feeds the slice engine and then posts warnings to the
 * UI thread. Settings, machine and print profile fall back to SceneState while their own fields
 * are null. A background update check blocks on the version list, then downloads the machine list
 * and media information and reports results through notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;

/// <summary>
/// Shared state of the application: loaded models, selected machine and profiles,
/// workflow, active tool, slice range and placement warnings.
/// </summary>
internal static partial class AppSettings
{
    /// <summary>
    /// Null means no expiry: ExitIfLicenseExpired then does nothing and CheckServerLicense returns
    /// at once.
    /// </summary>
    private static DateTime? licenseExpiry;
    private static bool licenseVerified;
    /// <summary>
    /// Owned here while set: SetActiveView disposes it when it is cleared with null.
    /// </summary>
    private static IComputeJob activeView;
    private static Rect cameraState;
    /// <summary>
    /// SavedUndoStack holds the one history put aside by PushUndoStack until PopUndoStack puts it
    /// back.
    /// </summary>
    public static UndoRedoHistory UndoStack = new UndoRedoHistory();
    public static UndoRedoHistory SavedUndoStack;
    private static FCore.code.PelleRia settings;
    private static bool isRefreshing;
    private static bool isLoading;
    private static float zoomLevel;
    private static int colorIndex;
    private static bool gridVisible;
    private static bool axesVisible;
    private static bool shadowEnabled;
    public static Vector3 PointerPosition;
    public static Vector3 OriginPoint;
    public static Vector3 DragStartPosition;
    public static Vector3 DragOffset;
    public static Vector3 DragDistance;
    public static float ModelScale;
    public static bool IsMeasuring;
    public static bool IsSnapping;
    public static bool IsMoving;
    public static bool IsRotating;
    public static bool IsScaling;
    public static bool IsSelecting;
    public static bool IsDirty;
    public static bool IsAutoArranging;
    public static bool IsPreviewing;
    private static float totalVolume;
    private static float totalArea;
    private static float totalWeight;
    private static float totalCost;
    /// <summary>
    /// Replaced by UpdateSliceEngine whenever the print profile's layer calculator is of another
    /// type.
    /// </summary>
    private static IProfileManager sliceEngine;
    private static FCore.pelleria.Machine selectedMachine;
    private static FCore.pelleria.PrintProfile printProfile;
    /// <summary>
    /// Second print profile, set by SelectPendingPrintProfile; SelectMachineById sets it only for
    /// machines with more than one material.
    /// </summary>
    private static FCore.pelleria.PrintProfile pendingPrintProfile;
    private static FCore.pelleria.SupportProfile supportProfile;
    public static int currentVersion;
    public static int latestVersion;
    public static bool machineListReady;
    public static bool machineListFailed;
    public static bool hasNewVersion;
    public static bool hasUpdatedMachines;
    /// <summary>
    /// Machine list from the update server; null until a successful download, and read only once
    /// machineListReady is true.
    /// </summary>
    public static List<FCore.pelleria.FMachineListDto> MachineUpdates;
    public static List<FCore.fcode.versioncheck.PublishesDto> PublishedVersions;
    public static string LineSeparator = Environment.NewLine;
    public static float DefaultSpacing = 2f;
    public static float PlatformSpacing = 8.4f;

    /// <summary>
    /// The loaded models
    /// </summary>
    public static List<FCore.objects.RenderContext> LoadedModels = new List<FCore.objects.RenderContext>();

    /// <summary>
    /// The linked copies
    /// </summary>
    public static List<FCore.fobject.FLinkedCopy> LinkedCopies = new List<FCore.fobject.FLinkedCopy>();

    public static List<DataOptions> SupportObjects = new List<DataOptions>();
    /// <summary>
    /// Platform previews keyed by the machine's platform file name; LoadStlForPlatform fills it
    /// from a worker task and RemovePreviewModel empties an entry.
    /// </summary>
    public static ConcurrentDictionary<string, Layer2> PreviewCache = new ConcurrentDictionary<string, Layer2>();
    /// <summary>
    /// Names of platform previews still being built; LoadStlForPlatform removes a name once its
    /// preview is in PreviewCache.
    /// </summary>
    public static HashSet<string> PendingPreviews = new HashSet<string>();
    public static GumballTool ViewOptions = new GumballTool();

    private static FCore.pelleria.workflow.FWorkFlow activeWorkflow = null;
    private static FCore.pelleria.FWorkFlowStep activeWorkflowStep = null;

    public static bool IsSliceEnabled = false;
    public static bool IsSupportEnabled = false;
    public static bool IsRaftEnabled = false;
    public static bool IsDrainEnabled = false;
    public static bool IsMultiMaterial = false;
    public static float MinScale = 1f;
    public static float MaxScale = 1f;
    /// <summary>
    /// Base and extra transforms make up combinedTransform as base * extra; the saved pair is
    /// filled by SaveTransforms and read back by RestoreTransforms.
    /// </summary>
    private static Matrix4 baseTransform = Matrix4.None2;
    private static Matrix4 extraTransform = Matrix4.None2;
    private static Matrix4 combinedTransform = Matrix4.None2;
    private static Matrix4 savedBaseTransform = Matrix4.None2;
    private static Matrix4 savedExtraTransform = Matrix4.None2;
    public static ShadingMode ViewMode = ShadingMode.Default;
    public static ViewStyle RenderStyle = ViewStyle.Solid;
    public static List<FCore.objects.RenderContext> SelectedModels = new List<FCore.objects.RenderContext>();
    /// <summary>
    /// The placeholder mode stands for no tool; HasCustomTool compares against its type and SetTool
    /// falls back to it.
    /// </summary>
    public static ModeBase activeTool = new PlaceholderMode();
    public static SelectionMode Selection = SelectionMode.None;
    public static bool IsOverlayShown = false;
    /// <summary>
    /// Next free object id; ReserveNextId hands out blocks starting here, and ResetIdCounter sets
    /// it back to 11, not to its start of 1000.
    /// </summary>
    private static uint nextId = 1000u;
    public static List<Color> WinFormsColors = new List<Color>();
    /// <summary>
    /// Both palettes start empty and are filled on first use by NextModelColor and GetPaletteColor.
    /// </summary>
    public static List<SKColor> MaterialPalette = new List<SKColor>();
    public static List<SKColor> ObjectPalette = new List<SKColor>();
    public static bool IsUnitAutomatic = false;
    public static float SnapDistance = 0.1f;
    public static List<CultureInfo> Languages = new List<CultureInfo>();
    public static bool IsLanguageChanged = false;
    public static decimal CostTotal = 0;
    public static double PriceMultiplier = 0;
    public static float TravelLimitX = 0f;
    public static float TravelLimitY = 0f;
    public static float TravelLimitZ = 0f;
    public static Point2D PrimaryAxis = Point2D.Zero2;
    public static Point2D SecondaryAxis = Point2D.Zero2;

    /// <summary>
    /// Count and joined-name pairs for each placement warning; ResetWarnings clears them, the Check
    /// methods add to them and TrimWarningNames shortens the names before RefreshViews shows them.
    /// </summary>
    public static int partBelowPlatformCount = 0;
    public static string partBelowPlatformNames = string.Empty;
    public static int partOutsideXYCount = 0;
    public static string partOutsideXYNames = string.Empty;
    public static int overhangCount = 0;
    public static string overhangNames = string.Empty;
    public static int bridgeCount = 0;
    public static string bridgeNames = string.Empty;
    public static int brokenModelCount = 0;
    public static string brokenModelNames = string.Empty;
    public static int brokenPlatformCount = 0;
    public static string brokenPlatformNames = string.Empty;
    public static int unsupportedCount = 0;
    public static string unsupportedNames = string.Empty;
    /// <summary>
    /// Top of the highest model, copy or support, rebuilt by each RefreshPrintState; it starts
    /// below any real height so the first box always raises it.
    /// </summary>
    private static float maxModelHeight = float.MinValue;
    public static bool isInitialized = false;
    /// <summary>
    /// A shared lock object for callers; no method shown here takes it.
    /// </summary>
    public static object syncRoot = new object();

    /// <summary>
    /// This is parsed with the invariant culture when it is read. A string that does not match the
    /// format makes ParseExact throw there, not in the type initializer of AppSettings.
    /// </summary>
    public static DateTime ReleaseDate => DateTime.ParseExact(ResourceStrings.GetString(1582503090), ResourceStrings.GetString(1582503261), CultureInfo.InvariantCulture);

    /// <summary>
    /// Slice range state written by SetSliceRange: the limits hold layer heights and the indices
    /// hold layer numbers, with -1 when a side is unset.
    /// </summary>
    public static float SliceLowerLimit = 0f;
    public static float SliceUpperLimit = 0f;
    public static int lowerSliceIndex = 0;
    public static int upperSliceIndex = 0;
    public static bool hasLowerSlice = false;
    public static bool hasUpperSlice = false;
    /// <summary>
    /// Starts as a plane with the largest float; SelectMachineById replaces it from the machine's
    /// half usable size when the outside-table warning is on.
    /// </summary>
    public static Plane OutsideBuildTableMargin = new Plane(float.MaxValue);
    public static float DisabledSliceHeight = -1000000f;
    public static float SliceTolerance = 0.02f;
    public static Plane LowerSlicePlane = Plane.Zero2;
    public static Plane UpperSlicePlane = Plane.Zero2;
    public static Plane SliceSelection = Plane.Zero2;
    public static bool isSliceActive = false;
    public static bool IsSliceUpdating = false;
    /// <summary>
    /// Only while locked does GetSlicePlane return the lower and upper planes; otherwise it returns
    /// a zero plane.
    /// </summary>
    private static bool isSliceLocked = false;

    public static DateTime? GetLicenseExpiry()
    {
        return licenseExpiry;
    }

    public static void SetLicenseExpiry(DateTime? a)
    {
        licenseExpiry = a;
    }

    /// <summary>
    /// Compares the expiry with local time; past it, an error message is shown and the process ends
    /// with exit code 0.
    /// </summary>
    public static void ExitIfLicenseExpired()
    {
        var before = GetLicenseExpiry();
        if (before.HasValue)
        {
            var now = DateTime.Now;
            if (now > before.Value)
            {
                AppHost.GetMessenger().ShowError(ResourceStrings.GetString(1582503277));
                Environment.Exit(0);
            }
        }
    }

    /// <summary>
    /// Does nothing without an expiry date. With one, the process is shut down when the server
    /// license is absent and no debugger is attached, or when the expiry lies before local now;
    /// each exit shows a fatal message and calls AppHost.Shutdown first.
    /// </summary>
    public static void CheckServerLicense()
    {
        if (GetLicenseExpiry().HasValue == false)
        {
            return;
        }

        if (!(AppHost.GetLicense().HasLicense(LicenseType.ServerLicense) || Debugger.IsAttached))
        {
            AppHost.ShowFatalMessage(ResourceStrings.GetString(1582503422));
            AppHost.Shutdown();
            Environment.Exit(0);
        }

        if (GetLicenseExpiry().Value < DateTime.Now)
        {
            AppHost.ShowFatalMessage(ResourceStrings.GetString(1582503357) + AppHost.GetLicense().GetProductName() + ResourceStrings.GetString(1582503513));
            AppHost.Shutdown();
            Environment.Exit(0);
        }
    }

    public static bool GetLicenseVerified()
    {
        return licenseVerified;
    }

    public static void SetLicenseVerified(bool a)
    {
        licenseVerified = a;
    }

    public static IComputeJob GetActiveView()
    {
        return activeView;
    }

    /// <summary>
    /// Disposes the current job only when it is replaced by null; passing another job swaps the
    /// reference without disposing the old one.
    /// </summary>
    public static void SetActiveView(IComputeJob a)
    {
        if (a == null && activeView != null)
        {
            activeView.Dispose();
        }

        activeView = a;
    }

    public static Rect GetCameraState()
    {
        return cameraState;
    }

    public static void SetCameraState(Rect a)
    {
        cameraState = a;
    }

    /// <summary>
    /// Collects lower-cased names of every loaded model and linked copy, so the new name is chosen
    /// against all objects in the scene, and writes the unique name back onto the object.
    /// </summary>
    public static void MakeNamesUnique(EditableObject a)
    {
        List<string> ids = new List<string>();
        ids.AddRange(LoadedModels.Select(t => t.Name.ToLower()));
        ids.AddRange(LinkedCopies.Select(t => t.Name.ToLower()));
        a.Name = StringUtils.MakeUniqueName(ids, a.Name, false, true);
    }

    /// <summary>
    /// Leaves out the machine with the same Id, so a machine keeps its own name when only it uses
    /// that name; names are compared as stored, not lower-cased.
    /// </summary>
    public static void MakeMachineNameUnique(FCore.pelleria.Machine a)
    {
        List<string> ids = new List<string>();
        ids.AddRange(GetSettings().Machines2.Where(z => z.Id != a.Id).Select(t => t.Name));
        a.Name = StringUtils.MakeUniqueName(ids, a.Name, true, false);
    }

    /// <summary>
    /// Null or empty keys are ignored. The removed layer's meshes go to ScaleCache.AddEntryLocked
    /// only when the layer has at least one child.
    /// </summary>
    public static void RemovePreviewModel(string a)
    {
        if (string.IsNullOrEmpty(a) == true)
        {
            return;
        }

        if (PreviewCache.ContainsKey(a))
        {
            Layer2 helper;
            PreviewCache.TryRemove(a, out helper);
            if (helper != null && helper.GetChildren() != null && helper.GetChildren().Count > 0)
            {
                foreach (Mesh t in helper.GetMeshes())
                {
                    ScaleCache.AddEntryLocked(t);
                }
            }
        }
    }

    /// <summary>
    /// Returns when the machine has no platform file name or path; otherwise the file is loaded on
    /// a thread pool task so the caller is not blocked by decoding or importing.
    /// </summary>
    public static void LoadPlatformStl(FCore.pelleria.Machine a)
    {
        string docname = a.PlatformStlFileName;
        if (docname is null)
        {
            return;
        }

        string imgpath = a.GetPlatformStlPath();
        if (imgpath is null)
        {
            return;
        }

        Task.Run(() => LoadStlForPlatform(imgpath, docname, a));
    }

    /// <summary>
    /// Builds the platform preview for the machine and stores it under docname. Nothing is done
    /// when the file is missing or a preview with that name is already cached. Any exception is
    /// written to the debug log and not rethrown, so a bad file leaves no preview and no error
    /// dialog.
    /// </summary>
    private static void LoadStlForPlatform(string imgpath, string docname, FCore.pelleria.Machine a)
    {
        try
        {
            if (File.Exists(imgpath) == true && PreviewCache.ContainsKey(docname) == false)
            {
                string ext = Path.GetExtension(imgpath).ToLower();

                // Four extensions are treated as images: the bitmap becomes a textured shape
                // scaled to the machine's SizeX by SizeY, with a Z scale of 1.
                if (ext.Equals(ResourceStrings.GetString(1582502960)) || ext.Equals(ResourceStrings.GetString(1582502949)) || ext.Equals(ResourceStrings.GetString(1582503134)) || ext.Equals(ResourceStrings.GetString(1582503122)))
                {
                    SKBitmap x = SKBitmap.Decode(imgpath);

                    Layer2 nobj = new Layer2(docname);
                    TexturedShape biome = new TexturedShape(x, Matrix4.CreateScale(a.SizeX, a.SizeY, 1.0f));

                    nobj.GetChildren().Add(biome);
                    PreviewCache.TryAdd(docname, nobj);
                    PendingPreviews.Remove(docname);
                    // Publishing PreviewReadyEvent tells listeners that a new entry is in
                    // PreviewCache.
                    EventBus.Instance().Register<PreviewReadyEvent>(new PreviewReadyEvent());
                    return;
                }

                // The importer is chosen by extension from four model formats; any other extension
                // ends the method without a preview.
                ModelImporter importer = null;
                if (ext.Equals(ResourceStrings.GetString(1582503111)))
                {
                    importer = new CompressedStlImporter((CommandCallback)null, (LogCallback)null, imgpath);
                }
                else if (ext.Equals(ResourceStrings.GetString(1582503163)))
                {
                    importer = new ModelStlImporter((CommandCallback)null, (LogCallback)null, imgpath);
                }
                else if (ext.Equals(ResourceStrings.GetString(1582503148)))
                {
                    importer = new ObjImporter(null, null, imgpath);
                }
                else if (ext.Equals(ResourceStrings.GetString(1582503137)))
                {
                    importer = new AmfModelImporter(null, null, imgpath, true);
                }
                else
                {
                    return;
                }

                importer.Start(true);

                // Only the first mesh of the first imported object is used; an import with no
                // objects leaves the cache untouched.
                if (importer.importedObjects.Count() > 0)
                {
                    Layer2 nobj = new Layer2(docname);
                    FaceMesh mesh = (FaceMesh)importer.importedObjects.First().GetMeshes().First();
                    mesh.SetBusy(false);
                    mesh.IsLocked = true;
                    // Welding and neighbour assignment run only when the importer reports
                    // triangles, and bounds are recalculated afterwards for the auto-center steps
                    // below.
                    if (importer.meshTriangles.Count > 0)
                    {
                        mesh.WeldVertices(importer.meshTriangles[0], 30, 30, false, null);
                        mesh.AssignNeighbors(60, 35, false);
                    }

                    mesh.RecalculateBounds();
                    // The settings' platform color is the default; a color string on the machine
                    // replaces it.
                    SKColor color = GetSettings().BuildPlatformColor;
                    if (!string.IsNullOrEmpty(a.PlatformStlColor))
                    {
                        color = BitmapHelpers.ParseColor(a.PlatformStlColor);
                    }

                    mesh.SetColorSafe(color);
                    nobj.SetChildren(new List<Mesh>());
                    nobj.GetMeshes().Add(mesh);

                    // Auto-centering moves the mesh so its top sits just below zero, centers it in
                    // X and Y, and turns it a quarter turn when its long side crosses the
                    // machine's long side. Example: a top at 5 is moved by -5.0001, leaving the
                    // top at -0.0001.
                    if (a.PlatformAutoCenter)
                    {
                        // These bounds are taken before any move; the X/Y center and sizes read
                        // from them are not changed by the Z move.
                        BoundingBox bounds = mesh.GetBounds();
                        if (bounds.GetMax().Height != 0f)
                        {
                            mesh.Translate(0f, 0f, -bounds.GetMax().Height - 0.0001f);
                        }

                        if (mesh.GetBounds().Center().Xy() != Vector2.Zero2)
                        {
                            mesh.Translate(-bounds.Center().X, -bounds.Center().Y, 0f);
                        }

                        // Example: a 200 by 100 machine and a mesh 50 wide and 120 deep have
                        // opposite long sides, so the mesh is rotated 90 degrees about Z; a square
                        // machine never rotates it.
                        if ((a.SizeX > a.SizeY && bounds.Size().Y > bounds.Size().X) || (a.SizeX < a.SizeY && bounds.Size().Y < bounds.Size().X))
                        {
                            mesh.ApplyTransform(0f, 0f, 90f, Vector3.Zero2, false);
                        }
                    }

                    nobj.RebuildGroups();
                    PreviewCache.TryAdd(docname, nobj);
                    PendingPreviews.Remove(docname);
                    EventBus.Instance().Register<PreviewReadyEvent>(new PreviewReadyEvent());
                }
            }
        }
        catch (Exception ex)
        {
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582503066) + ex.Message);
        }
    }

    /// <summary>
    /// Regular models are the marked ones of kind Model; visibility is not checked here.
    /// </summary>
    public static List<FCore.objects.RenderContext> GetRegularModels()
    {
        return LoadedModels.Where(a => a.IsMarked()).Where(a => a.GetMode() == ItemKind3.Model).ToList();
    }

    public static List<FCore.fobject.FLinkedCopy> GetEnabledCopies()
    {
        return LinkedCopies.Where(a => a.IsMarked()).ToList();
    }

    /// <summary>
    /// Active models are the visible ones of kind Model, whether marked or not.
    /// </summary>
    public static List<FCore.objects.RenderContext> GetActiveModels()
    {
        return LoadedModels.Where(a => a.Visible).Where(a => a.GetMode() == ItemKind3.Model).ToList();
    }

    public static List<FCore.fobject.FLinkedCopy> GetActiveCopies()
    {
        return LinkedCopies.Where(a => a.Visible).ToList();
    }

    /// <summary>
    /// Picks visible models to slice, ordered by name: models, supports and rafts always, plus
    /// labels, bases and drains when the flag is true. A model is left out when its primary box
    /// misses the build volume. When its secondary box crosses the X or Y edge it is kept unless
    /// the setting says to ignore parts partly outside; Z is not part of that edge test.
    /// </summary>
    public static List<FCore.objects.RenderContext> GetSlicedModels(bool a)
    {
        List<FCore.objects.RenderContext> clippedOrAllSupports = new List<FCore.objects.RenderContext>();
        BoundingBox d = GetSelectedMachine().GetBuildVolumeBounds();
        List<ItemKind3> including = new List<ItemKind3>() { ItemKind3.Model, ItemKind3.Support, ItemKind3.Raft };
        if (a)
        {
            including.Add(ItemKind3.Label);
            including.Add(ItemKind3.Base);
            including.Add(ItemKind3.Drain);
        }

        foreach (FCore.objects.RenderContext mesh in LoadedModels.Where(z => z.Visible).Where(z => including.Contains(z.GetMode())).OrderBy(z => z.Name))
        {
            BoundingBox bbx = mesh.GetSecondaryBox();

            if (d.Intersects(mesh.GetPrimaryBox()))
            {
                if (bbx.GetMin().X < d.GetMin().X ||
                    bbx.GetMax().X > d.GetMax().X ||
                    bbx.GetMin().Y < d.GetMin().Y ||
                    bbx.GetMax().Y > d.GetMax().Y)
                {
                    if (GetSettings().SliceClipping != FCore.pelleria.SliceClippingOption.IgnorePartsPartiallyOutside)
                    {
                        clippedOrAllSupports.Add(mesh);
                    }
                }
                else
                {
                    clippedOrAllSupports.Add(mesh);
                }
            }
        }

        return clippedOrAllSupports;
    }

    /// <summary>
    /// Same rules as GetSlicedModels for visible linked copies, using each copy's bounding shape
    /// for both tests. Copies whose linked object cannot be found are skipped.
    /// </summary>
    public static List<FCore.fobject.FLinkedCopy> GetSlicedCopies()
    {
        List<FCore.fobject.FLinkedCopy> clippedOrAllCopies = new List<FCore.fobject.FLinkedCopy>();
        BoundingBox d = GetSelectedMachine().GetBuildVolumeBounds();

        foreach (FCore.fobject.FLinkedCopy copy in LinkedCopies.Where(a => a.Visible).OrderBy(z => z.Name))
        {
            if (copy.EnsureLinkedObject())
            {
                BoundingBox bbx = copy.GetBoundingShape(true);

                if (d.Intersects(bbx))
                {
                    if (bbx.GetMin().X < d.GetMin().X ||
                        bbx.GetMax().X > d.GetMax().X ||
                        bbx.GetMin().Y < d.GetMin().Y ||
                        bbx.GetMax().Y > d.GetMax().Y)
                    {
                        if (GetSettings().SliceClipping != FCore.pelleria.SliceClippingOption.IgnorePartsPartiallyOutside)
                        {
                            clippedOrAllCopies.Add(copy);
                        }
                    }
                    else
                    {
                        clippedOrAllCopies.Add(copy);
                    }
                }
            }
        }

        return clippedOrAllCopies;
    }

    /// <summary>
    /// One row per sliced model with a 15 by 15 icon in its first child's color, one row per sliced
    /// copy whose linked model is still loaded, and a final total row taken from
    /// ComputeModelTotals.
    /// </summary>
    public static List<PreviewItem2> BuildPreviewList()
    {
        List<PreviewItem2> r = new List<PreviewItem2>();

        foreach (FCore.objects.RenderContext x in GetSlicedModels(true))
        {
            SKBitmap icon = BitmapHelpers.CreateShapeIcon(x.GetChildren().First().GetColor(), 15, 15, false);
            r.Add(new PreviewItem2(x.Name, x.GetTotalSize(), x.GetInkjetSize(), icon));
        }

        foreach (FCore.fobject.FLinkedCopy obx in GetSlicedCopies())
        {
            FCore.objects.RenderContext linkelement = LoadedModels.FirstOrDefault(t => t.Id.Equals(obx.GetLinkedId()));
            if (linkelement is not null)
            {
                // The copy's row shows its own linked length and the linked model's inkjet size,
                // with the linked-copy tool icon.
                r.Add(new PreviewItem2(obx.Name, obx.GetLinkedLength(), linkelement.GetInkjetSize(), TypeHelper.GetIcon(typeof(LinkedCopyTool), null)));
            }
        }

        r.Add(new PreviewItem2(ResourceStrings2.TotalLabel(), ComputeModelTotals().Item1, ComputeModelTotals().Item2, null));
        return r;
    }

    public static int CountRegularModels()
    {
        return GetRegularModels().Count;
    }

    public static int CountEnabledCopies()
    {
        return GetEnabledCopies().Count;
    }

    public static int CountActiveModels()
    {
        return GetActiveModels().Count;
    }

    /// <summary>
    /// With no active models the count is 0 and with one it is 1; with two or more only marked
    /// models count. Example: three visible models of which two are marked give 2.
    /// </summary>
    public static int CountDisplayModels()
    {
        int ms = CountActiveModels();
        if (ms == 0)
        {
            return 0;
        }
        else if (ms == 1)
        {
            return 1;
        }
        else
        {
            return CountRegularModels();
        }
    }

    /// <summary>
    /// Uses the same rule as CountDisplayModels: with at most one active model the active list is
    /// returned, so a single model shows even when it is not marked.
    /// </summary>
    public static List<FCore.objects.RenderContext> GetDisplayModels()
    {
        if (CountActiveModels() <= 1)
        {
            return GetActiveModels();
        }
        else
        {
            return GetRegularModels();
        }
    }

    public static List<FCore.objects.RenderContext> GetPreviewModels()
    {
        if (CountActiveModels() <= 1)
        {
            return GetActiveModels();
        }
        else
        {
            return GetRegularModels();
        }
    }

    /// <summary>
    /// Only one history is put aside: a second push before a pop replaces the saved one, and
    /// PopUndoStack leaves SavedUndoStack null.
    /// </summary>
    public static void PushUndoStack()
    {
        SavedUndoStack = UndoStack;
        UndoStack = new UndoRedoHistory();
    }

    public static void PopUndoStack()
    {
        UndoStack = SavedUndoStack;
        SavedUndoStack = null;
    }

    /// <summary>
    /// An open preview panel or support settings panel supplies the angle directly, without
    /// clamping. Otherwise the support profile's critical angle is used, or 30 when there is no
    /// profile, clamped to 0 to 90 degrees.
    /// </summary>
    public static float GetOverhangAngle()
    {
        float a = 30.0f;

        if (AppHost.GetMainWindow() is not null)
        {
            PreviewComponent preview = AppHost.GetMainWindow().GetActivePanel() as PreviewComponent;
            if (preview != null)
            {
                return preview.ReadCriticalAngle();
            }

            SupportSettingsPanel panel = AppHost.GetMainWindow().GetActivePanel() as SupportSettingsPanel;
            if (panel != null)
            {
                return panel.ComputeCriticalAngle();
            }
        }

        if (GetSupportProfile() != null)
        {
            a = GetSupportProfile().CriticalAngle;
        }

        return MathUtil.Clamp(a, 0.0f, 90.0f);
    }

    /// <summary>
    /// Returns the negated cosine of the overhang angle. Example: 30 degrees gives about -0.866.
    /// </summary>
    public static float GetOverhangCosine()
    {
        float critAngel = GetOverhangAngle();

        return -1.0f * (float)Math.Cos(MathUtil.DegToRad * critAngel);
    }

    /// <summary>
    /// Adds 30 degrees to the overhang angle and clamps it. Example: 30 gives 60, and 80 gives 110
    /// which is clamped to 90.
    /// </summary>
    public static float GetSupportAngle()
    {
        return MathUtil.Clamp(GetOverhangAngle() + 30.0f, 0.0f, 90.0f);
    }

    /// <summary>
    /// Example: a support angle of 60 degrees gives -0.5, and 90 gives about zero.
    /// </summary>
    public static float GetSupportCosine()
    {
        float critAngel = GetSupportAngle();

        return -1.0f * (float)Math.Cos(MathUtil.DegToRad * critAngel);
    }

    public static void ResetPrinterState()
    {
        AppHost.GetMainWindow().ResetPrinter();
    }

    /// <summary>
    /// Stops with an error when the support profile may not be edited; otherwise resets the printer
    /// state, saves the settings and reports the profile name. Exceptions become an error message.
    /// </summary>
    public static void OnApplySupportProfile(object a, EventArgs d)
    {
        try
        {
            if (!CanEditSupportProfile())
            {
                AppHost.GetMessenger().ShowError(ResourceStrings2.SupportProfileLocked());
                return;
            }

            ResetPrinterState();
            ProjectActions.SaveSettings(GetSettings(), string.Empty);
            AppHost.GetMessenger().ShowInfo(ResourceStrings2.OkLabel() + ResourceStrings.GetString(1582503020) + GetSupportProfile().SName);
        }
        catch (Exception e)
        {
            AppHost.GetMessenger().ShowError(ResourceStrings2.ErrorLabel() + ResourceStrings.GetString(1582503551) + e.Message);
        }
    }

    /// <summary>
    /// The name dialog is prefilled with the current profile name and a copy suffix. A cancelled
    /// dialog ends quietly, and an empty name shows an error. The copy keeps the source's machine
    /// id, is unlocked, is added to the selected machine and selected, and then the settings are
    /// saved.
    /// </summary>
    public static void OnCreateSupportProfile(object a, EventArgs d)
    {
        try
        {
            NameInputDialog zz = new NameInputDialog(ResourceStrings2.InputLabel(), GetSupportProfile().SName + ResourceStrings.GetString(1582503020) + ResourceStrings2.CopySuffix());
            zz.Refresh();
            string text_ok = zz.GetPath();

            if (zz.IsConfirmed() == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(text_ok))
            {
                AppHost.GetMessenger().ShowError(ResourceStrings2.InputLabel());
                return;
            }

            FCore.pelleria.SupportProfile w = GetSupportProfile().Duplicate(GetSupportProfile().SMachineId, true, string.Empty);
            w.SName = text_ok;
            w.SLocked = false;
            GetSelectedMachine().supportprofiles.Add(w);
            Guid q1 = w.SId;
            SelectSupportProfileById(q1);
            ResetPrinterState();
            ProjectActions.SaveSettings(GetSettings(), string.Empty);
        }
        catch (Exception e)
        {
            AppHost.GetMessenger().ShowError(ResourceStrings2.ErrorLabel() + ResourceStrings.GetString(1582503551) + e.Message);
        }
    }

    /// <summary>
    /// Editing is refused when the support profile is locked or when the selected machine does not
    /// offer the Edit command for support profiles.
    /// </summary>
    public static bool CanEditSupportProfile()
    {
        bool result = true;

        List<FCore.fui.Configuration.Panels.SupportProfileCommand> building = GetSelectedMachine().GetSupportProfileCommands();

        if (GetSupportProfile().SLocked || building.Contains(FCore.fui.Configuration.Panels.SupportProfileCommand.Edit) == false)
        {
            result = false;
        }

        return result;
    }

    public static FCore.code.PelleRia GetSettings()
    {
        // One settings object for the program: SettingsManager.TryLoadSettings stores it in SceneState.
        return settings ?? SceneState.GetSettings();
    }

    /// <summary>The user's settings (the callers of the scene layer use these names).</summary>
    public static FCore.code.PelleRia Current() => GetSettings();

    public static FCore.code.PelleRia GetUserSettings() => GetSettings();

    public static FCore.code.PelleRia GetAppSettings() => GetSettings();

    public static void SetSettings(FCore.code.PelleRia a)
    {
        settings = a;
    }

    /// <summary>
    /// Gets the active workflow.
    /// </summary>
    public static FCore.pelleria.workflow.FWorkFlow ActiveWorkflow
    {
        get
        {
            return activeWorkflow;
        }

        private set
        {
            activeWorkflow = value;
        }
    }

    /// <summary>
    /// Gets the active workflow step.
    /// </summary>
    public static FCore.pelleria.FWorkFlowStep ActiveWorkflowStep
    {
        get
        {
            return activeWorkflowStep;
        }

        private set
        {
            activeWorkflowStep = value;
        }
    }

    /// <summary>
    /// Publishes WorkflowChangedEvent, tells the main window whether a workflow exists, logs the
    /// change and refreshes the toolbar's workflow display. A main window must exist.
    /// </summary>
    public static void SetActiveWorkflow(FCore.pelleria.workflow.FWorkFlow a)
    {
        ActiveWorkflow = a;

        EventBus.Instance().Register<WorkflowChangedEvent>(new WorkflowChangedEvent());
        if (a == null)
        {
            AppHost.GetMainWindow().SetNoWorkflow(true);
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582503543));
        }
        else
        {
            AppHost.GetMainWindow().SetNoWorkflow(false);
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582503444) + a.Name);
        }

        AppHost.GetMainWindow().Toolbar.RefreshWorkflow();
    }

    /// <summary>
    /// Selects the first step whose name equals the given one; nothing happens for an empty name,
    /// with no workflow, or when no step matches.
    /// </summary>
    public static void SelectWorkflowStepByName(string a)
    {
        if (string.IsNullOrEmpty(a) == true)
        {
            return;
        }

        if (ActiveWorkflow == null)
        {
            return;
        }

        for (int i = 0; i < ActiveWorkflow.Steps.Count; i++)
        {
            if (ActiveWorkflow.Steps[i].Name.Equals(a))
            {
                SelectWorkflowStepByIndex(i);
                return;
            }
        }
    }

    /// <summary>
    /// The step is cleared first, so an index out of range leaves no step selected and is logged.
    /// The main window and toolbar are refreshed with the given index in every case.
    /// </summary>
    public static void SelectWorkflowStepByIndex(int a)
    {
        ActiveWorkflowStep = null;
        if (ActiveWorkflow != null)
        {
            if (ListBounds.IsIndexValid<FCore.pelleria.FWorkFlowStep>(ActiveWorkflow.Steps, a))
            {
                ActiveWorkflowStep = ActiveWorkflow.Steps[a];
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582503481) + ActiveWorkflowStep.Name + ResourceStrings.GetString(1582503020) + a.ToString());
            }
        }

        if (ActiveWorkflowStep == null)
        {
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582503646) + a.ToString());
        }

        AppHost.GetMainWindow().RefreshWorkflowStep();
        AppHost.GetMainWindow().Toolbar.SelectWorkflowStep(a);
    }

    /// <summary>
    /// Gathers the pending transforms of every loaded model and copy into one batch and pushes it
    /// onto the undo history, passing the flag through.
    /// </summary>
    public static void RunWorkflowUpdate(bool a)
    {
        SupportBatch b = BuildChangeSet(null);
        UndoStack.Push(b, a);
    }

    /// <summary>
    /// Builds a batch from the pending transform of each mesh, each child mesh and each linked
    /// copy, using all loaded models when the list is null. Zero and None2 transforms are skipped.
    /// </summary>
    public static SupportBatch BuildChangeSet(List<FCore.objects.RenderContext> a)
    {
        SupportBatch q = new SupportBatch();

        List<FCore.objects.RenderContext> exl = LoadedModels;
        if (a != null)
        {
            exl = a;
        }

        Matrix4? lastTransform = null;

        foreach (FCore.objects.RenderContext t in exl)
        {
            // Both flags are reset for each model but lastTransform is not, so a child is compared
            // with the last transform seen, even one from an earlier model.
            bool isIdentity = false;
            bool isPlanar = false;

            foreach (Mesh z in t.GetMeshes())
            {
                Matrix4 m = z.TakePendingTransform();

                if (m != Matrix4.Zero && m != Matrix4.None2)
                {
                    // A 3x3 part equal to the identity marks the transform as identity and planar.
                    // Once set, a flag stays set for the rest of that model's meshes.
                    if (m.M12() == 0f && m.M21() == 0f && m.M31() == 0f && m.M13() == 0f && m.M23() == 0f && m.M32() == 0f && m.M11() == 1f && m.M22() == 1f && m.M33() == 1f)
                    {
                        isIdentity = true;
                        isPlanar = true;
                    }

                    // Non-zero XY entries with zero Z-coupling entries and M33 of 1 mark a
                    // transform that only works in the XY plane.
                    if (m.M11() != 0f && m.M21() != 0f && m.M12() != 0f && m.M22() != 0f && m.M13() == 0f && m.M23() == 0f && m.M33() == 1f && m.M31() == 0f && m.M32() == 0f)
                    {
                        isPlanar = true;
                    }

                    lastTransform = m;
                    q.Add(new ObjectTransformer(m, z, t, isIdentity, isPlanar));
                }
            }

            foreach (ChildItem eg in t.GetChildren())
            {
                foreach (Mesh fl in eg.GetChildren())
                {
                    Matrix4 c = fl.TakePendingTransform();
                    if (c != Matrix4.Zero && c != Matrix4.None2)
                    {
                        // A child transform that differs from the last mesh transform clears both
                        // flags, so this and later children of the model are recorded as neither
                        // identity nor planar.
                        if ((isIdentity | isPlanar) && lastTransform.HasValue && c != lastTransform.Value)
                        {
                            isIdentity = false;
                            isPlanar = false;
                        }

                        q.Add(new ObjectTransformer(c, fl, eg, isIdentity, isPlanar));
                    }
                }
            }
        }

        foreach (FCore.fobject.FLinkedCopy p in LinkedCopies)
        {
            Matrix4 d = p.TakePendingTransform();
            if (d != Matrix4.Zero && d != Matrix4.None2)
            {
                CopyTransformItem ei = new CopyTransformItem(d, p);
                q.Add(ei);
            }
        }

        return q;
    }

    public static Matrix4 GetBaseTransform()
    {
        return baseTransform;
    }

    /// <summary>
    /// Each setter recomputes combinedTransform as base * extra, so the combined value stays in
    /// step with both parts.
    /// </summary>
    public static void SetBaseTransform(Matrix4 a)
    {
        baseTransform = a;
        combinedTransform = baseTransform * extraTransform;
    }

    public static Matrix4 GetExtraTransform()
    {
        return extraTransform;
    }

    public static void SetExtraTransform(Matrix4 a)
    {
        extraTransform = a;
        combinedTransform = baseTransform * extraTransform;
    }

    /// <summary>
    /// Returned by reference; a write through it is lost at the next SetBaseTransform or
    /// SetExtraTransform, which recompute the value.
    /// </summary>
    public static ref Matrix4 GetCombinedTransformRef()
    {
        return ref combinedTransform;
    }

    /// <summary>
    /// Stores both transforms and resets them to None2; RestoreTransforms puts the stored pair back
    /// and recomputes the combined transform.
    /// </summary>
    public static void SaveTransforms()
    {
        savedBaseTransform = GetBaseTransform();
        savedExtraTransform = GetExtraTransform();
        SetBaseTransform(Matrix4.None2);
        SetExtraTransform(Matrix4.None2);
    }

    public static void RestoreTransforms()
    {
        SetBaseTransform(savedBaseTransform);
        SetExtraTransform(savedExtraTransform);
    }

    /// <summary>
    /// Compares the exact runtime type, so a subclass of the given type does not match.
    /// </summary>
    public static bool IsToolOfType(Type a)
    {
        bool b = activeTool.GetType().Equals(a);
        return b;
    }

    public static bool HasCustomTool()
    {
        return !activeTool.GetType().Equals(typeof(PlaceholderMode));
    }

    public static bool IsSameTool(ModeBase a)
    {
        bool b = activeTool.GetId().Equals(a.GetId());
        return b;
    }

    public static void ResetTool()
    {
        SetTool(new PlaceholderMode(), false);
    }

    /// <summary>
    /// Activates a tool; activating the current tool again switches back to the placeholder mode.
    /// </summary>
    public static bool SetTool(ModeBase a, bool zoomExtends)
    {
        AppHost.GetMainWindow().Toolbar.CloseMenus();
        AppHost.GetMainWindow().Toolbar.ClosePopups();
        AppHost.GetMainWindow().Toolbar.ClearHighlights();

        CommandRegistry.SelectCommand.Execute();
        bool b = true;
        if (a.Equals(activeTool))
        {
            a = new PlaceholderMode();
            b = false;
        }

        activeTool.Deactivate(zoomExtends);

        activeTool = a;
        activeTool.Subscribe();

        EventBus.Instance().Register<RefreshEvent>(new RefreshEvent());
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, true, false, true));

        return b;
    }

    /// <summary>
    /// Each command group is enabled or disabled by the flag. Save, Undo and Select are then
    /// enabled whatever the flag, and the undo state flags are updated before Undo is enabled.
    /// </summary>
    public static void RefreshSceneViews(bool aa)
    {
        AppHost.GetMainWindow().RefreshViews(aa);

        foreach (CommandBase x in CommandRegistry.FileCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        CommandRegistry.SaveCommand.SetEnabled(true);

        foreach (CommandBase x in CommandRegistry.EditCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        UndoStack.UpdateStateFlags();
        CommandRegistry.UndoCommand.SetEnabled(true);
        CommandRegistry.SelectCommand.SetEnabled(true);

        foreach (CommandBase x in CommandRegistry.ViewCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        foreach (CommandBase x in CommandRegistry.ModelCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        foreach (CommandBase x in CommandRegistry.SupportCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        foreach (CommandBase x in CommandRegistry.SliceCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        foreach (CommandBase x in CommandRegistry.ExportCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }

        foreach (CommandBase x in CommandRegistry.ArrangeCommands.GetCommands())
        {
            x.IsEnabled(aa);
        }
    }

    public static void ResetModelStates()
    {
        foreach (FCore.objects.RenderContext stl in LoadedModels)
        {
            stl.Render();
        }

        foreach (FCore.fobject.FLinkedCopy copy in LinkedCopies)
        {
            copy.Reset();
        }
    }

    /// <summary>
    /// Redraws every visible model from its current state.
    /// </summary>
    public static void ClearModelSelection()
    {
        foreach (FCore.objects.RenderContext stl in LoadedModels.Where(a => a.Visible))
        {
            stl.DrawByState();
        }
    }

    /// <summary>
    /// Renders each mesh of the visible models with no slice header.
    /// </summary>
    public static void ResetSelectedMaterials()
    {
        foreach (FCore.objects.RenderContext x in LoadedModels)
        {
            if (!x.Visible)
            {
                continue;
            }

            foreach (Mesh y in x.GetMeshes())
            {
                y.Render(default(SliceHeader?), null);
            }
        }
    }

    public static void RefreshModelBounds()
    {
        foreach (FCore.objects.RenderContext stl in LoadedModels)
        {
            stl.UpdateRenderState();
        }

        foreach (FCore.fobject.FLinkedCopy copy in LinkedCopies)
        {
            copy.PrintOutline();
        }
    }

    public static void ResetSupportObjects()
    {
        foreach (DataOptions d in SupportObjects)
        {
            d.Reset();
        }
    }

    public static bool GetIsRefreshing()
    {
        return isRefreshing;
    }

    public static void SetIsRefreshing(bool a)
    {
        isRefreshing = a;
    }

    public static bool GetIsLoading()
    {
        return isLoading;
    }

    public static void SetIsLoading(bool a)
    {
        isLoading = a;
    }

    public static float GetZoomLevel()
    {
        return zoomLevel;
    }

    public static void SetZoomLevel(float a)
    {
        zoomLevel = a;
    }

    /// <summary>
    /// Returns the first id of a block of the given size and moves the counter past it. Example:
    /// with 1000 stored and a size of 5 it returns 1000 and stores 1005.
    /// </summary>
    public static uint ReserveNextId(int a)
    {
        uint id = nextId;
        nextId = (uint)((int)nextId + a);
        return id;
    }

    public static uint GetNextId()
    {
        return nextId;
    }

    public static void ResetIdCounter()
    {
        nextId = 11u;
    }

    public static int GetColorIndex()
    {
        return colorIndex;
    }

    public static void SetColorIndex(int a)
    {
        colorIndex = a;
    }

    /// <summary>
    /// The index runs 1 to 8 and wraps from 9 back to 1, so the random choice reads palette entries
    /// 0 to 7; from a start of 0 the first call gives entry 0. Material colors take precedence over
    /// random colors, and the settings' default color is used when neither is on.
    /// </summary>
    public static SKColor NextModelColor()
    {
        SetColorIndex(GetColorIndex() + 1);
        if (GetColorIndex() == 9)
        {
            SetColorIndex(1);
        }

        if (MaterialPalette.Count == 0)
        {
            MaterialPalette.Add(SKColors.DodgerBlue);
            MaterialPalette.Add(SKColors.LimeGreen);
            MaterialPalette.Add(SKColors.DarkMagenta);
            MaterialPalette.Add(SKColors.LightCoral);
            MaterialPalette.Add(SKColors.Violet);
            MaterialPalette.Add(SKColors.Khaki);
            MaterialPalette.Add(SKColors.DarkSeaGreen);
            MaterialPalette.Add(SKColors.OliveDrab);
            MaterialPalette.Add(SKColors.YellowGreen);
        }

        if (GetSettings().UseMaterialColors)
        {
            return GetPrintProfile().GetSkColor();
        }

        if (GetSettings().RandomColors)
        {
            return MaterialPalette[GetColorIndex() - 1];
        }

        return GetSettings().ObjectDefaultColor;
    }

    /// <summary>
    /// The index wraps by the palette size of 18. Example: 20 gives entry 2.
    /// </summary>
    public static SKColor GetPaletteColor(int a)
    {
        if (ObjectPalette.Count == 0)
        {
            ObjectPalette.Add(SKColors.Yellow);
            ObjectPalette.Add(SKColors.Orange);
            ObjectPalette.Add(SKColors.Red);
            ObjectPalette.Add(SKColors.Green);
            ObjectPalette.Add(SKColors.Blue);
            ObjectPalette.Add(SKColors.Purple);
            ObjectPalette.Add(SKColors.Pink);
            ObjectPalette.Add(SKColors.Brown);
            ObjectPalette.Add(SKColors.DarkBlue);
            ObjectPalette.Add(SKColors.Aqua);
            ObjectPalette.Add(SKColors.Magenta);
            ObjectPalette.Add(SKColors.Maroon);
            ObjectPalette.Add(SKColors.DarkGray);
            ObjectPalette.Add(SKColors.DarkOliveGreen);
            ObjectPalette.Add(SKColors.MidnightBlue);
            ObjectPalette.Add(SKColors.MediumSeaGreen);
            ObjectPalette.Add(SKColors.Lime);
            ObjectPalette.Add(SKColors.CadetBlue);
        }

        return ObjectPalette[a % ObjectPalette.Count];
    }

    public static bool GetGridVisible()
    {
        return gridVisible;
    }

    public static void SetGridVisible(bool a)
    {
        gridVisible = a;
    }

    public static bool GetAxesVisible()
    {
        return axesVisible;
    }

    public static void SetAxesVisible(bool a)
    {
        axesVisible = a;
    }

    public static bool GetShadowEnabled()
    {
        return shadowEnabled;
    }

    public static void SetShadowEnabled(bool a)
    {
        shadowEnabled = a;
    }

    /// <summary>
    /// Per-axis absolute distance between pointer and drag start; UpdateDragOffset stores the
    /// signed offset and the same absolute value.
    /// </summary>
    public static Vector3 GetDragDistance()
    {
        return (PointerPosition - DragStartPosition).Abs();
    }

    public static void UpdateDragOffset()
    {
        DragOffset = PointerPosition - DragStartPosition;
        DragDistance = DragOffset.Abs();
    }

    /// <summary>
    /// Factor that turns one unit into millimeters. Example: 2 inches times 25.4 gives 50.8 mm.
    /// Unknown units return 1.
    /// </summary>
    public static float GetUnitScale(FCore.pelleria.FUnit a)
    {
        switch (a)
        {
            case FCore.pelleria.FUnit.Millimeters:
                return 1f;
            case FCore.pelleria.FUnit.Micrometers:
                return 0.001f;
            case FCore.pelleria.FUnit.Nanometers:
                return 1e-06f;
            case FCore.pelleria.FUnit.Meters:
                return 1000f;
            case FCore.pelleria.FUnit.Centimeters:
                return 10f;
            case FCore.pelleria.FUnit.Inches:
                return 25.4f;
            case FCore.pelleria.FUnit.Micro_inches:
                return 2.54e-05f;
            case FCore.pelleria.FUnit.Feet:
                return 304.8f;
            case FCore.pelleria.FUnit.Yards:
                return 914.4f;
            default:
                return 1f;
        }
    }

    /// <summary>
    /// Adds thirteen cultures by name and sorts the list by display name; each call adds to the
    /// existing list.
    /// </summary>
    public static void LoadLanguages()
    {
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503674)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582501524)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503662)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503650)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503574)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503562)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503614)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503602)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503590)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503770)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503758)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503746)));
        Languages.Add(new CultureInfo(ResourceStrings.GetString(1582503798)));
        Languages = Languages.OrderBy(a => a.DisplayName).ToList();
    }

    /// <summary>
    /// Sums volume and area over visible models, supports, rafts, drains, labels and bases,
    /// counting each once plus once per visible linked copy. Example: a model of size 500 with two
    /// visible copies adds 1500. Weight is density times volume / 1000 and cost is cost times
    /// volume / 1e6, so a volume of 2000 gives density × 2 and cost × 0.002. The totals are stored,
    /// published and returned; without a print profile all four are 0 and nothing is published.
    /// </summary>
    public static Tuple<float, float, float, float> ComputeModelTotals()
    {
        if (GetPrintProfile() == null)
        {
            return new Tuple<float, float, float, float>(0f, 0f, 0f, 0f);
        }

        float volume = 0f;
        float area = 0f;

        foreach (FCore.objects.RenderContext model in LoadedModels.Where(a => a.Visible && (a.GetMode() == ItemKind3.Raft || a.GetMode() == ItemKind3.Support || a.GetMode() == ItemKind3.Model || a.GetMode() == ItemKind3.Drain || a.GetMode() == ItemKind3.Label || a.GetMode() == ItemKind3.Base)))
        {
            int count = 1 + LinkedCopies.Count(c => c.GetLinkedId().Equals(model.Id) && c.Visible);
            volume += count * model.GetTotalSize();
            area += count * model.GetInkjetSize();
        }

        bool hasDirtyModels = LoadedModels.Count(a => a.IsDirty()) > 0;
        SetTotalVolume(volume);
        SetTotalArea(area);
        SetTotalWeight(GetPrintProfile().Density * (volume / 1000f));
        SetTotalCost(GetPrintProfile().Cost * volume / 1e+06f);

        string costText = string.Concat(new string[]
        {
            ResourceStrings2.CostLabel(),
            ResourceStrings.GetString(1582503020),
            GetTotalCost().ToString(ResourceStrings.GetString(1582503786)),
            ResourceStrings.GetString(1582503709),
            GetPrintProfile().CostCurrency,
            ResourceStrings.GetString(1582503700),
        });
        string weightText = GetTotalWeight().ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582503687);

        EventBus.Instance().Register<ShaderParameter>(new ShaderParameter(volume, area, costText, weightText, hasDirtyModels));
        return new Tuple<float, float, float, float>(volume, area, GetTotalWeight(), GetTotalCost());
    }

    public static float GetTotalVolume()
    {
        return totalVolume;
    }

    public static void SetTotalVolume(float a)
    {
        totalVolume = a;
    }

    public static float GetTotalArea()
    {
        return totalArea;
    }

    public static void SetTotalArea(float a)
    {
        totalArea = a;
    }

    public static float GetTotalWeight()
    {
        return totalWeight;
    }

    public static void SetTotalWeight(float a)
    {
        totalWeight = a;
    }

    public static float GetTotalCost()
    {
        return totalCost;
    }

    public static void SetTotalCost(float a)
    {
        totalCost = a;
    }

    /// <summary>
    /// Joins the secondary boxes of all active models. With no active models the start values stay
    /// unchanged and a zero box is returned.
    /// </summary>
    public static BoundingBox ComputeBuildBounds()
    {
        Vector3 initialMin = new Vector3(float.MaxValue);
        Vector3 initialMax = new Vector3(float.MinValue);
        Vector3 min = new Vector3(float.MaxValue);
        Vector3 max = new Vector3(float.MinValue);

        foreach (FCore.objects.RenderContext model in GetActiveModels())
        {
            max = Vector3.Max(model.GetSecondaryBox().GetMax(), max);
            min = Vector3.Min(model.GetSecondaryBox().GetMin(), min);
        }

        if (!min.Equals(initialMin) && !max.Equals(initialMax))
        {
            return new BoundingBox(min, max);
        }

        return new BoundingBox(Vector3.Zero2, Vector3.Zero2);
    }

    public static IProfileManager GetSliceEngine()
    {
        return sliceEngine;
    }

    public static void SetSliceEngine(IProfileManager a)
    {
        sliceEngine = a;
    }

    /// <summary>
    /// Returns true when the engine was replaced, so RefreshPrintState applies the profile even if
    /// the new engine reports itself disabled.
    /// </summary>
    private static bool UpdateSliceEngine()
    {
        bool changed = false;
        IProfileManager calculator = GetPrintProfile().GetLayerCalculator();
        if (GetSliceEngine() == null || GetSliceEngine().GetType() != calculator.GetType())
        {
            SetSliceEngine(calculator);
            changed = true;
        }

        return changed;
    }

    /// <summary>
    /// The build area is centered on the origin and the dead zones shrink it only when the machine
    /// has them turned on. Example: SizeX 200 with a minimum X dead zone of 10 requires min X of at
    /// least -90. A top above SizeZ also counts as outside, and a bottom below -0.0001 counts as
    /// below the platform.
    /// </summary>
    private static void CheckModelPlacement()
    {
        FCore.pelleria.Machine machine = GetSelectedMachine();
        float deadXmin = machine.SectionDeadZone ? machine.DeadzoneXmin : 0f;
        float deadXmax = machine.SectionDeadZone ? machine.DeadzoneXmax : 0f;
        float deadYmin = machine.SectionDeadZone ? machine.DeadzoneYmin : 0f;
        float deadYmax = machine.SectionDeadZone ? machine.DeadzoneYmax : 0f;
        float halfX = machine.SizeX / 2f;
        float halfY = machine.SizeY / 2f;
        float maxZ = machine.SizeZ;

        foreach (FCore.objects.RenderContext model in GetActiveModels())
        {
            if (model.GetSecondaryBox() == null)
            {
                model.RefreshBoxes();
            }

            Vector3 min = model.GetSecondaryBox().GetMin();
            Vector3 max = model.GetSecondaryBox().GetMax();
            if (max.Height > maxModelHeight)
            {
                maxModelHeight = max.Height;
            }

            if (min.X < -halfX + deadXmin || max.X > halfX - deadXmax || min.Y < -halfY + deadYmin || max.Y > halfY - deadYmax || max.Height > maxZ)
            {
                partOutsideXYCount++;
                partOutsideXYNames = partOutsideXYNames + model.Name + ResourceStrings.GetString(1582499431);
            }

            if (min.Height < -0.0001f)
            {
                partBelowPlatformCount++;
                partBelowPlatformNames = partBelowPlatformNames + model.Name + ResourceStrings.GetString(1582499431);
            }

            // Analysis counts are used only when analysis is complete and not running. Overhang
            // and bridge counts add the number found, while the unsupported count goes up by one
            // per model.
            if (model.GetMode() == ItemKind3.Model && model.Analysis != null && model.Analysis.IsComplete() && !model.Analysis.IsRunning)
            {
                int overhangs = model.Analysis.GetOverhangCount();
                if (overhangs > 0)
                {
                    overhangCount += overhangs;
                    overhangNames = overhangNames + model.Name + ResourceStrings.GetString(1582503739) + overhangs.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.OverhangsLabel() + ResourceStrings.GetString(1582499431);
                }

                int bridges = model.Analysis.GetBridgeCount();
                if (bridges > 0)
                {
                    bridgeCount += bridges;
                    bridgeNames = bridgeNames + model.Name + ResourceStrings.GetString(1582503739) + bridges.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.BridgesLabel() + ResourceStrings.GetString(1582499431);
                }

                int unsupported = model.Analysis.GetUnsupportedCount();
                if (unsupported > 0)
                {
                    unsupportedCount++;
                    unsupportedNames = unsupportedNames + model.Name + ResourceStrings.GetString(1582503739) + unsupported.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.UnsupportedLabel() + ResourceStrings.GetString(1582499431);
                }

                if (model.Analysis.IsBroken())
                {
                    brokenModelCount++;
                    brokenModelNames = brokenModelNames + model.Name + ResourceStrings.GetString(1582499431);
                }
            }

            // A first mesh with overlays counts as broken on the platform, only when that warning
            // is on in the settings.
            if (model.GetMode() == ItemKind3.Model && GetSettings().WarnForBrokenModelsOnPlatform && model.GetMeshes().Count > 0 && model.GetMeshes()[0].HasOverlays())
            {
                brokenPlatformCount++;
                brokenPlatformNames = brokenPlatformNames + model.Name + ResourceStrings.GetString(1582499431);
            }
        }
    }

    /// <summary>
    /// Applies the same area and below-platform tests as CheckModelPlacement to visible linked
    /// copies, skipping those without a bounding shape; copies get no analysis warnings.
    /// </summary>
    private static void CheckCopyPlacement()
    {
        FCore.pelleria.Machine machine = GetSelectedMachine();
        float deadXmin = machine.SectionDeadZone ? machine.DeadzoneXmin : 0f;
        float deadXmax = machine.SectionDeadZone ? machine.DeadzoneXmax : 0f;
        float deadYmin = machine.SectionDeadZone ? machine.DeadzoneYmin : 0f;
        float deadYmax = machine.SectionDeadZone ? machine.DeadzoneYmax : 0f;
        float halfX = machine.SizeX / 2f;
        float halfY = machine.SizeY / 2f;
        float maxZ = machine.SizeZ;

        foreach (FCore.fobject.FLinkedCopy copy in LinkedCopies.Where(a => a.Visible))
        {
            BoundingBox box = copy.GetBoundingShape(true);
            if (box != null)
            {
                Vector3 min = box.GetMin();
                Vector3 max = box.GetMax();
                if (max.Height > maxModelHeight)
                {
                    maxModelHeight = max.Height;
                }

                if (min.X < -halfX + deadXmin || max.X > halfX - deadXmax || min.Y < -halfY + deadYmin || max.Y > halfY - deadYmax || max.Height > maxZ)
                {
                    partOutsideXYCount++;
                    partOutsideXYNames = partOutsideXYNames + copy.Name + ResourceStrings.GetString(1582499431);
                }

                if (min.Height < -0.0001f)
                {
                    partBelowPlatformCount++;
                    partBelowPlatformNames = partBelowPlatformNames + copy.Name + ResourceStrings.GetString(1582499431);
                }
            }
        }
    }

    /// <summary>
    /// Height of the tallest support is its slice count times the layer thickness in millimeters.
    /// Example: 400 slices at 0.05 give 20.
    /// </summary>
    private static void UpdateSupportHeight()
    {
        if (SupportObjects.Count > 0)
        {
            maxModelHeight = Math.Max(SupportObjects.Max(a => a.SliceCount) * GetPrintProfile().GetLayerThicknessMm(), maxModelHeight);
        }
    }

    private static void ResetWarnings()
    {
        partBelowPlatformCount = 0;
        partBelowPlatformNames = string.Empty;
        partOutsideXYCount = 0;
        partOutsideXYNames = string.Empty;
        overhangCount = 0;
        overhangNames = string.Empty;
        bridgeCount = 0;
        bridgeNames = string.Empty;
        brokenModelCount = 0;
        brokenModelNames = string.Empty;
        brokenPlatformCount = 0;
        brokenPlatformNames = string.Empty;
        unsupportedCount = 0;
        unsupportedNames = string.Empty;
    }

    /// <summary>
    /// Drops the last two characters of each name list and truncates it to 60.
    /// </summary>
    private static void TrimWarningNames()
    {
        partBelowPlatformNames = StringUtils.Truncate(StringUtils.RemoveLastChars(partBelowPlatformNames, 2), 60);
        partOutsideXYNames = StringUtils.Truncate(StringUtils.RemoveLastChars(partOutsideXYNames, 2), 60);
        bridgeNames = StringUtils.Truncate(StringUtils.RemoveLastChars(bridgeNames, 2), 60);
        overhangNames = StringUtils.Truncate(StringUtils.RemoveLastChars(overhangNames, 2), 60);
        brokenModelNames = StringUtils.Truncate(StringUtils.RemoveLastChars(brokenModelNames, 2), 60);
        unsupportedNames = StringUtils.Truncate(StringUtils.RemoveLastChars(unsupportedNames, 2), 60);
        brokenPlatformNames = StringUtils.Truncate(StringUtils.RemoveLastChars(brokenPlatformNames, 2), 60);
    }

    /// <summary>
    /// Needs both a machine and a print profile, else does nothing. Warnings and the height are
    /// rebuilt from scratch; an empty scene, or a height of zero or less, takes the machine's
    /// SizeZ. The slice engine gets the sliced models when enabled or just replaced. Events and
    /// warnings go out only when a main window exists, and the warnings are shown on the UI thread.
    /// </summary>
    public static void RefreshPrintState()
    {
        if (GetSelectedMachine() == null || GetPrintProfile() == null)
        {
            return;
        }

        bool aa = UpdateSliceEngine();
        maxModelHeight = float.MinValue;

        ResetWarnings();

        if (LoadedModels.Count == 0 && SupportObjects.Count == 0)
        {
            maxModelHeight = GetSelectedMachine().SizeZ;
        }
        else
        {
            CheckModelPlacement();
            CheckCopyPlacement();
            UpdateSupportHeight();
        }

        if (maxModelHeight <= 0.0f)
        {
            maxModelHeight = GetSelectedMachine().SizeZ;
        }

        if (GetSliceEngine().IsEnabled() | aa)
        {
            GetSliceEngine().ApplyProfile(GetSlicedModels(true), GetPrintProfile());
        }

        TrimWarningNames();

        if (AppHost.GetMainWindow() != null)
        {
            EventBus.Instance().Register<PrintStateChangedEvent>(new PrintStateChangedEvent());
            ShowWarnings();
        }
    }

    private static void ShowWarnings()
    {
        Profiler.RunOnUi(RefreshViews);
    }

    public static void RefreshViews()
    {
        // Before the toolbar is ready, the layer count and notifications are skipped (the console's, which has no window, never is).
        if (AppHost.GetMainWindow().Toolbar == null)
        {
            return;
        }

        if (AppHost.GetMainWindow().Toolbar.IsReady() != true)
        {
            return;
        }

        // Each category below is passed to Validate before a new message for it is loaded. Parts
        // below the platform and outside the area are reported only when their settings are on;
        // broken models and broken platforms are errors, the rest warnings.
        AppHost.GetMainWindow().Toolbar.SetLayerCount(GetSliceEngine().GetCount());
        if (AppHost.GetNotifications() == null)
        {
            return;
        }

        AppHost.GetNotifications().Validate(ValidationResult.PartBelowPlatform);
        if (partBelowPlatformCount > 0 && GetSettings().WarningPartBelowBuidPlatform)
        {
            AppHost.GetNotifications().LoadFile(ResourceStrings2.PartsBelowPlatformLabel() + ResourceStrings.GetString(1582503029) + partBelowPlatformNames + ResourceStrings.GetString(1582499342), ItemKind.Error, ValidationResult.PartBelowPlatform);
        }

        AppHost.GetNotifications().Validate(ValidationResult.PartOutsideXY);
        if (partOutsideXYCount > 0 && GetSettings().WarningPartOutsideXYPlatform)
        {
            AppHost.GetNotifications().LoadFile(ResourceStrings2.PartsOutsideLabel() + ResourceStrings.GetString(1582503029) + partOutsideXYNames + ResourceStrings.GetString(1582499342), ItemKind.Warning, ValidationResult.PartOutsideXY);
        }

        AppHost.GetNotifications().Validate(ValidationResult.Overhangs);
        if (overhangCount > 0)
        {
            AppHost.GetNotifications().LoadFile(overhangCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.OverhangPartsLabel() + ResourceStrings.GetString(1582503029) + overhangNames + ResourceStrings.GetString(1582499342), ItemKind.Warning, ValidationResult.Overhangs);
        }

        AppHost.GetNotifications().Validate(ValidationResult.Bridges);
        if (bridgeCount > 0)
        {
            AppHost.GetNotifications().LoadFile(bridgeCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.BridgePartsLabel() + ResourceStrings.GetString(1582503029) + bridgeNames + ResourceStrings.GetString(1582499342), ItemKind.Warning, ValidationResult.Bridges);
        }

        AppHost.GetNotifications().Validate(ValidationResult.BrokenModels);
        if (brokenModelCount > 0)
        {
            AppHost.GetNotifications().LoadFile(brokenModelCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.BrokenModelsLabel() + ResourceStrings.GetString(1582503029) + brokenModelNames + ResourceStrings.GetString(1582499342), ItemKind.Error, ValidationResult.BrokenModels);
        }

        AppHost.GetNotifications().Validate(ValidationResult.BrokenPlatform);
        if (brokenPlatformCount > 0)
        {
            AppHost.GetNotifications().LoadFile(brokenPlatformCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.BrokenPlatformLabel() + ResourceStrings.GetString(1582503029) + brokenPlatformNames + ResourceStrings.GetString(1582499342), ItemKind.Error, ValidationResult.BrokenPlatform);
        }

        AppHost.GetNotifications().Validate(ValidationResult.Unsupported);
        if (unsupportedCount > 0)
        {
            AppHost.GetNotifications().LoadFile(unsupportedCount.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.UnsupportedPartsLabel() + ResourceStrings.GetString(1582503029) + unsupportedNames + ResourceStrings.GetString(1582499342), ItemKind.Warning, ValidationResult.Unsupported);
        }
    }

    public static FCore.pelleria.Machine GetSelectedMachine()
    {
        // The start and the machine commands of the scene layer select the machine in SceneState.
        return selectedMachine ?? SceneState.GetMachine();
    }

    public static void SetSelectedMachine(FCore.pelleria.Machine a)
    {
        selectedMachine = a;
    }

    public static FCore.pelleria.PrintProfile GetPrintProfile()
    {
        // The start and the print profile lists of the scene layer select the profile in SceneState.
        return printProfile ?? SceneState.GetPrintProfile();
    }

    public static void SetPrintProfile(FCore.pelleria.PrintProfile a)
    {
        printProfile = a;
    }

    public static FCore.pelleria.PrintProfile PendingPrintProfile
    {
        get
        {
            return pendingPrintProfile;
        }

        set
        {
            pendingPrintProfile = value;
        }
    }

    /// <summary>
    /// Falls back to the selected machine's first support profile on first use, which needs at
    /// least one profile, and caches scale data as SelectSupportProfileById does.
    /// </summary>
    public static FCore.pelleria.SupportProfile GetSupportProfile()
    {
        if (supportProfile == null)
        {
            supportProfile = GetSelectedMachine().supportprofiles.First();

            ScaleCache.CacheScale();
            return supportProfile;
        }

        return supportProfile;
    }

    /// <summary>
    /// An unknown id selects the first machine. Print state is refreshed before the profiles are
    /// chosen and again by SelectPrintProfileById. Default profiles come first, then by name, and a
    /// pending print profile is set only for machines with more than one material.
    /// </summary>
    public static void SelectMachineById(Guid a)
    {
        SetSelectedMachine(GetSettings().Machines2.Where(o => o.Id.Equals(a)).FirstOrDefault());

        if (selectedMachine == null)
        {
            SetSelectedMachine(GetSettings().Machines2.FirstOrDefault());
        }

        RefreshPrintState();
        ViewRefresher.RefreshAll();

        if (GetSettings().DrawOutsideBuildTableWarning == true)
        {
            OutsideBuildTableMargin = new Plane(GetSelectedMachine().GetHalfUsableSize(), 1.0f);
        }

        GetSelectedMachine().EnsureDefaultProfiles();

        SelectSupportProfileById(GetSelectedMachine().supportprofiles.OrderByDescending(o => o.Default).ThenBy(o => o.SName).First().SId);

        SelectPrintProfileById(GetSelectedMachine().printprofiles.OrderByDescending(o => o.Default).ThenBy(o => o.PName).First().PId);

        if (GetSelectedMachine().MaterialCount > 1)
        {
            SelectPendingPrintProfile(GetSelectedMachine().printprofiles.OrderByDescending(o => o.Default).ThenBy(o => o.PName).First().PId);
        }

        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
        EventBus.Instance().Register<MachineChangedEvent>(new MachineChangedEvent());
    }

    /// <summary>
    /// An id not found on the selected machine changes nothing and publishes no event.
    /// </summary>
    public static void SelectSupportProfileById(Guid a)
    {
        FCore.pelleria.SupportProfile m = GetSelectedMachine().supportprofiles.Where(o => o.SId.Equals(a)).FirstOrDefault();
        if (m == null)
        {
            return;
        }

        supportProfile = m;

        ScaleCache.CacheScale();

        EventBus.Instance().Register<ProfileLoadedEvent>(new ProfileLoadedEvent());
    }

    /// <summary>
    /// After the profile is set the print state is refreshed and views are marked stale. With
    /// material colors on, the first mesh of every loaded model takes the profile color. The
    /// preferred support profile is looked up first by id, then by unique key, and left as is when
    /// neither matches.
    /// </summary>
    public static void SelectPrintProfileById(Guid a)
    {
        FCore.pelleria.PrintProfile m = GetSelectedMachine().printprofiles.Where(o => o.PId.Equals(a)).FirstOrDefault();
        if (m == null)
        {
            return;
        }

        SetPrintProfile(m);
        RefreshPrintState();
        ViewRefresher.IsUpToDate = false;
        if (GetSettings().UseMaterialColors == true)
        {
            foreach (FCore.objects.RenderContext ay in LoadedModels)
            {
                ay.GetMeshes().First().SetColorSafe(GetPrintProfile().GetSkColor());
            }
        }

        EventBus.Instance().Register<PrintProfileChangedEvent>(new PrintProfileChangedEvent());

        FCore.pelleria.SupportProfile cs = null;
        if (m.SupportProfileIdPreferred.HasValue == true)
        {
            cs = GetSelectedMachine().supportprofiles.FirstOrDefault(o => o.SId.Equals(m.SupportProfileIdPreferred.Value));
        }

        if (cs == null && string.IsNullOrEmpty(m.SupportProfileUniqueKeyPreferred) == false)
        {
            cs = GetSelectedMachine().supportprofiles.FirstOrDefault(o => o.SUniqueKey.Equals(m.SupportProfileUniqueKeyPreferred));
        }

        if (cs != null)
        {
            SelectSupportProfileById(cs.SId);
        }
    }

    public static void SelectPendingPrintProfile(Guid a)
    {
        FCore.pelleria.PrintProfile m = GetSelectedMachine().printprofiles.Where(o => o.PId.Equals(a)).FirstOrDefault();
        if (m == null)
        {
            return;
        }

        PendingPrintProfile = m;
        EventBus.Instance().Register<PendingProfileChangedEvent>(new PendingProfileChangedEvent());
    }

    /// <summary>
    /// An index at or past the end of the list is ignored.
    /// </summary>
    public static void SelectSupportProfileByIndex(int a)
    {
        if (a >= GetSelectedMachine().supportprofiles.Count)
        {
            return;
        }

        SelectSupportProfileById(GetSelectedMachine().supportprofiles[a].SId);
    }

    /// <summary>
    /// Looks up the print profile by its unique key on the selected machine; an empty key or no
    /// match changes nothing.
    /// </summary>
    public static void SelectPrintProfileByKey(string a)
    {
        if (string.IsNullOrEmpty(a) == true)
        {
            return;
        }

        FCore.pelleria.PrintProfile m = GetSelectedMachine().printprofiles.FirstOrDefault(o => o.PUniqueKey.Equals(a));
        if (m != null)
        {
            SelectPrintProfileById(m.PId);
        }
    }

    /// <summary>
    /// Removes a resource string from the file version and parses the rest as an integer; any
    /// failure leaves currentVersion unchanged.
    /// </summary>
    public static void ReadAssemblyVersion()
    {
        try
        {
            int version = int.Parse(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.Replace(ResourceStrings.GetString(1582499358), string.Empty));
            currentVersion = version;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The query carries the number d, the white label, the current version and the OS name and
    /// version. A leading marker is removed from the path. If the path contains the first separator
    /// but does not end with it, that separator goes in front of the query; if it contains the
    /// second but does not end with it, the first separator goes in front; with neither present,
    /// the second goes in front unless the path ends with it.
    /// </summary>
    public static string BuildVersionQuery(string a, int d)
    {
        string query = ResourceStrings.GetString(1582503730) + d.ToString();
        query = query + ResourceStrings.GetString(1582503714) + ThemeConfig.GetWhiteLabel().ToString();
        query = query + ResourceStrings.GetString(1582503887) + currentVersion.ToString();
        query = query + ResourceStrings.GetString(1582503935) + AppHost.OsName.ToString();
        query = query + ResourceStrings.GetString(1582503918) + AppHost.OsVersion.ToString();

        if (a.StartsWith(ResourceStrings.GetString(1582503838)))
        {
            a = StringUtils.RemoveFirstChars(a, 1);
        }

        if (a.Contains(ResourceStrings.GetString(1582501236)))
        {
            if (a.EndsWith(ResourceStrings.GetString(1582501236)) == false)
            {
                query = ResourceStrings.GetString(1582501236) + query;
            }
        }
        else if (a.Contains(ResourceStrings.GetString(1582503830)))
        {
            if (a.EndsWith(ResourceStrings.GetString(1582503830)) == false)
            {
                query = ResourceStrings.GetString(1582501236) + query;
            }
        }
        else if (a.EndsWith(ResourceStrings.GetString(1582503830)) == false)
        {
            query = ResourceStrings.GetString(1582503830) + query;
        }

        // A set web service address (VendorWebService.BaseUrl, from RESINPREP_WEB_URL) takes the place of the built-in one.
        return VendorWebService.Address(ResourceStrings.GetString(1582503244)) + a + query;
    }

    /// <summary>
    /// True only when the machine list is ready and not empty, an entry with the same TypeId is
    /// newer than the machine, and that entry has a comment.
    /// </summary>
    public static bool IsMachineUpdateAvailable(FCore.pelleria.Machine a)
    {
        if (a == null)
        {
            DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582503822));
            return false;
        }

        if (machineListReady == false)
        {
            return false;
        }

        if (MachineUpdates == null)
        {
            return false;
        }

        if (MachineUpdates.Count == 0)
        {
            return false;
        }

        FCore.pelleria.FMachineListDto w = MachineUpdates.FirstOrDefault(o => o.TypeId == a.TypeId);
        if (w != null && a.LastUpdated < w.LastUpdate && string.IsNullOrEmpty(w.LastUpdateComment) == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the comment label with the update date and, when there is a comment, a blank line
    /// and the comment; returns empty when the list is not ready, empty or has no newer entry for
    /// the machine.
    /// </summary>
    public static string GetMachineUpdateNote(FCore.pelleria.Machine a)
    {
        if (machineListReady == false)
        {
            return string.Empty;
        }

        if (MachineUpdates == null)
        {
            return string.Empty;
        }

        if (MachineUpdates.Count == 0)
        {
            return string.Empty;
        }

        FCore.pelleria.FMachineListDto w = MachineUpdates.FirstOrDefault(o => o.TypeId == a.TypeId);
        if (w != null)
        {
            if (a.LastUpdated < w.LastUpdate)
            {
                if (string.IsNullOrEmpty(w.LastUpdateComment) == false)
                {
                    return ResourceStrings2.CommentLabel() + ResourceStrings.GetString(1582503739) + w.LastUpdate.ToString() + Environment.NewLine + Environment.NewLine + w.LastUpdateComment;
                }

                return ResourceStrings2.CommentLabel() + ResourceStrings.GetString(1582503739) + w.LastUpdate.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Waits one second, then blocks until the version check finishes before starting the machine
    /// list download and the media information download. Any exception marks the machine list as
    /// failed.
    /// </summary>
    public static void CheckForUpdates()
    {
        Thread.Sleep(1000);
        try
        {
            WaitForVersionCheck();
            ProjectActions zpw = new ProjectActions();
            zpw.BeginDownloadText(0, null, OnMachineListReceived, false);
            DownloadLastUpdateInfo();
        }
        catch (Exception)
        {
            machineListFailed = true;
        }
    }

    /// <summary>
    /// The first argument is the failure flag. On success the list is stored and hasUpdatedMachines
    /// is set when any configured machine has a newer entry with a comment. machineListReady is set
    /// after a failure too, but not when the loop throws, since that exception is logged and
    /// rethrown.
    /// </summary>
    private static void OnMachineListReceived(bool z, object m, string d)
    {
        if (z == true)
        {
            machineListFailed = true;
        }
        else
        {
            MachineUpdates = (List<FCore.pelleria.FMachineListDto>)m;

            try
            {
                foreach (FCore.pelleria.Machine machine in GetSettings().Machines2)
                {
                    FCore.pelleria.FMachineListDto machinedto = MachineUpdates.FirstOrDefault(o => o.TypeId == machine.TypeId);
                    if (machinedto != null && machine.LastUpdated < machinedto.LastUpdate && string.IsNullOrEmpty(machinedto.LastUpdateComment) == false)
                    {
                        hasUpdatedMachines = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        machineListReady = true;
        if (AppHost.GetMainWindow() != null)
        {
            Profiler.RunOnUi(ShowUpdateNotifications);
        }
    }

    /// <summary>
    /// Registers a notification for a newer application version and another for machine updates,
    /// each with its own action; nothing is registered without a notification host.
    /// </summary>
    private static void ShowUpdateNotifications()
    {
        if (hasNewVersion)
        {
            string msg = ResourceStrings2.UpdateAvailableLabel() + ResourceStrings.GetString(1582503012) + latestVersion.ToString() + ResourceStrings.GetString(1582502942) + currentVersion.ToString() + ResourceStrings.GetString(1582502920);

            IFileLoader c = AppHost.GetNotifications();
            if (c is not null)
            {
                c.Register(msg, typeof(UpdatePanel), true, (zzz, a) =>
                {
                    CommandRegistry.UpdateCommand.Execute();
                });
            }
        }

        if (hasUpdatedMachines)
        {
            IFileLoader c = AppHost.GetNotifications();
            if (c is null)
            {
                return;
            }

            c.Register(ResourceStrings2.PrinterUpdatesLabel(), typeof(UpdatePanel), true, (zzz, a) =>
            {
                CommandRegistry.ConfigurationPanel.OpenPanel(ResourceStrings.GetString(1582502915), null);
            });
        }
    }

    /// <summary>
    /// Waits until the list of published versions has been received.
    /// </summary>
    private static void WaitForVersionCheck()
    {
        // Polls every 50 ms until the callback runs, so the calling thread is blocked until the
        // check ends. The first stable entry in the returned order is compared with the current
        // version.
        bool isWaiting = true;
        new VersionCheckTask((failed, result, message) =>
        {
            if (!failed)
            {
                PublishedVersions = (List<FCore.fcode.versioncheck.PublishesDto>)result;
                List<FCore.fcode.versioncheck.PublishesDto> stable = PublishedVersions.Where(p => p.Stable).ToList();
                if (stable.Count > 0)
                {
                    if (stable[0].Version > currentVersion)
                    {
                        latestVersion = stable[0].Version;
                        hasNewVersion = true;
                    }
                }
            }

            isWaiting = false;
        }, null, ThemeConfig.GetWhiteLabel()).Start(true);

        while (isWaiting == true)
        {
            Thread.Sleep(50);
        }
    }

    /// <summary>
    /// Starts an asynchronous download of the last update information, with 401 as the query
    /// number; OnLastUpdateDownloaded handles the result.
    /// </summary>
    private static void DownloadLastUpdateInfo()
    {
        using (var wc = new System.Net.WebClient())
        {
            wc.Encoding = System.Text.Encoding.UTF8;
            wc.DownloadDataCompleted += OnLastUpdateDownloaded;

            try
            {
                wc.DownloadDataAsync(new Uri(BuildVersionQuery(ResourceStrings.GetString(1582503848), 401)));
            }
            catch (Exception)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Starts an asynchronous download of the product media list, with 400 as the query number;
    /// OnProductMediaDownloaded handles the result.
    /// </summary>
    private static void DownloadProductMedia()
    {
        using (var wc = new System.Net.WebClient())
        {
            wc.Encoding = System.Text.Encoding.UTF8;
            wc.DownloadDataCompleted += OnProductMediaDownloaded;

            try
            {
                wc.DownloadDataAsync(new Uri(BuildVersionQuery(ResourceStrings.GetString(1582501970), 400)));
            }
            catch (Exception)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The response is decrypted with the white label and deserialized; media are downloaded only
    /// when the server's time is newer than the stored one. Errors end the method quietly.
    /// </summary>
    private static void OnLastUpdateDownloaded(object a, System.Net.DownloadDataCompletedEventArgs d)
    {
        if (d.Error != null)
        {
            return;
        }

        try
        {
            LastUpdateDto info = JsonSerializer.Deserialize<LastUpdateDto>(Crypto.DecryptToString(d.Result, ThemeConfig.GetWhiteLabel()), PropertyAccess.CreateOptions(false));
            if (IsNewerThanLastMediaUpdate(info.LastUpdatedUtc))
            {
                DownloadProductMedia();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The update time is saved before stored media are cleared and each item is saved again.
    /// Download errors and parse failures end the method quietly.
    /// </summary>
    private static void OnProductMediaDownloaded(object a, System.Net.DownloadDataCompletedEventArgs d)
    {
        if (d.Error != null)
        {
            return;
        }

        try
        {
            List<FCore.pelleria.ProductMediaDto> media = JsonSerializer.Deserialize<List<FCore.pelleria.ProductMediaDto>>(Crypto.DecryptToString(d.Result, ThemeConfig.GetWhiteLabel()), PropertyAccess.CreateOptions(false));
            SaveMediaUpdateTime();
            FCore.pelleria.ProductMediaDto.ClearStorage();
            foreach (FCore.pelleria.ProductMediaDto item in media)
            {
                item.Save();
            }
        }
        catch (Exception)
        {
        }
    }

    private static string GetMediaUpdateFilePath()
    {
        return AppHost.GetAppDataPath() + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582502005);
    }

    /// <summary>
    /// With no stored time, anything newer than nine years before now counts as newer. A file that
    /// does not parse leaves DateTime.MinValue, so any date counts as newer.
    /// </summary>
    private static bool IsNewerThanLastMediaUpdate(DateTime a)
    {
        DateTime b = DateTime.Now;
        DateTime q = b.AddYears(-9);

        if (File.Exists(GetMediaUpdateFilePath()))
        {
            DateTime.TryParse(File.ReadAllText(GetMediaUpdateFilePath()), out q);
        }

        return a > q;
    }

    /// <summary>
    /// Writes the current UTC time as text; IsNewerThanLastMediaUpdate reads it back with
    /// DateTime.TryParse.
    /// </summary>
    private static void SaveMediaUpdateTime()
    {
        string f = GetMediaUpdateFilePath();
        DateTime a = DateTime.UtcNow;

        string q = a.ToString();
        File.WriteAllText(f, q);
    }

    /// <summary>
    /// Index 1 gives the upper plane and 0 the lower; any other index, or an unlocked slice, gives
    /// a zero plane.
    /// </summary>
    public static Plane GetSlicePlane(int a)
    {
        if (isSliceLocked == false)
        {
            return Plane.Zero2;
        }

        if (a == 1)
        {
            return UpperSlicePlane;
        }

        if (a == 0)
        {
            return LowerSlicePlane;
        }

        return Plane.Zero2;
    }

    /// <summary>
    /// With the double track bar, heights outside the range count. Example: limits 2 and 5 make 6
    /// count and 3 not. With a single bar, any height above the lower limit counts.
    /// </summary>
    public static bool IsInSliceRange(Vector3 a)
    {
        if (isSliceActive == false)
        {
            return false;
        }

        if (GetSettings().SliceTrackBarDouble == true)
        {
            if (a.Height < SliceLowerLimit || a.Height > SliceUpperLimit)
            {
                return true;
            }
        }
        else
        {
            if (a.Height > SliceLowerLimit)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// With the flag set, a positive height is moved down by half a layer, and a match needs a
    /// distance under LayerThickness / 10000. Example: thickness 50 moves 2.025 to 2.0 and allows
    /// 0.005, so a lower limit of 2.0 matches.
    /// </summary>
    public static bool IsAtSliceLayer(float a, bool d)
    {
        if (isSliceActive == false)
        {
            return false;
        }

        if (a > 0f & d == true)
        {
            a = a - 0.5f * (GetPrintProfile().LayerThickness / 1000.0f);
        }

        float f = (float)GetPrintProfile().LayerThickness / 10000.0f;
        if (hasLowerSlice == true)
        {
            if (Math.Abs(a - SliceLowerLimit) < f)
            {
                return true;
            }
        }

        if (hasUpperSlice == true && Math.Abs(a - SliceUpperLimit) < f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears the range first, so a missing layer profile leaves that side inactive; int.MinValue
    /// and int.MaxValue mean no limit. The limit fields keep old values when their side is not set.
    /// </summary>
    public static void SetSliceRange(int a, int d)
    {
        isSliceActive = false;
        hasLowerSlice = false;
        hasUpperSlice = false;

        LowerSlicePlane = Plane.Zero2;
        UpperSlicePlane = Plane.Zero2;
        lowerSliceIndex = -1;
        upperSliceIndex = -1;

        if (GetSettings().SliceTrackBarDouble == true)
        {
            if (a != int.MinValue)
            {
                BatchItem a1 = GetSliceEngine().GetProfile(a);
                if (a1 != null)
                {
                    isSliceActive = true;
                    SliceLowerLimit = a1.Height;
                    lowerSliceIndex = a;
                    // Example: lower layer 10 at height 0.5 gives the plane (0, 0, 1, -0.5); the
                    // upper plane faces the other way, and the single-bar lower plane also faces
                    // down.
                    LowerSlicePlane = new Plane(0f, 0f, 1f, -SliceLowerLimit);
                    hasLowerSlice = true;
                }
            }

            if (d != int.MaxValue)
            {
                BatchItem a1 = GetSliceEngine().GetProfile(d);
                if (a1 != null)
                {
                    isSliceActive = true;
                    SliceUpperLimit = a1.Height;
                    upperSliceIndex = d;
                    UpperSlicePlane = new Plane(0f, 0f, -1f, SliceUpperLimit);
                    hasUpperSlice = true;
                }
            }
        }
        else
        {
            if (a != int.MinValue)
            {
                BatchItem a1 = GetSliceEngine().GetProfile(a);
                if (a1 != null)
                {
                    isSliceActive = true;
                    SliceLowerLimit = a1.Height;
                    lowerSliceIndex = a;
                    LowerSlicePlane = new Plane(0f, 0f, -1f, SliceLowerLimit);
                    hasLowerSlice = true;
                }
            }
        }
    }

    public static void UnlockSlice()
    {
        isSliceLocked = false;
    }

    public static void LockSlice()
    {
        isSliceLocked = true;
    }
}
