/*
 * Holds the program's shared scene state as static fields of one partial class: parts, linked
 * copies, extra print jobs, the active tool, view transforms, placement warnings, slice-preview
 * bounds, the chosen machine and profiles, and update-check results. Several view fields are ref
 * properties onto AppSettings, so writing them here changes the window's own state. Selecting a
 * machine cascades: SelectMachine reruns RefreshSlicing and RefreshPreview, then selects support,
 * print and secondary profiles, and each selection refreshes again and publishes on the
 * MessageBus. RefreshSlicing clears the warning counters, refills them from placement checks,
 * replans layers when needed, and posts the warnings on the UI thread. Update checks block their
 * calling thread while published versions download, then let callbacks set static flags. Apart
 * from the ConcurrentDictionary thumbnail cache, the members here take no locks.
 */
using SkiaSharp;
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
using FCore.code;
using FCore.fcode.versioncheck;
using FCore.fobject;
using FCore.pelleria;
using FCore.pelleria.public_objects;
using FCore.pelleria.workflow;
using FCore.fui.Configuration.Panels;
using FCore.objects;

internal static partial class SceneState
{
    // Licensing
    private static DateTime? licenseExpiry;

    /// <summary>
    /// Read and written only through IsLicensed and SetLicensed; no member of this class checks it.
    /// </summary>
    private static Boolean licensed;

    // End licensing

    private static IProgressReporter activeWorkspace;

    #region Nest
    /// <summary>
    /// Stays null until SetNestAreas stores a list, and GetNestAreas hands back whatever is stored,
    /// null included.
    /// </summary>
    private static List<NestArea> nestAreas;
    #endregion

    /// <summary>
    /// The live undo registry. PushUndoHistory parks it in savedUndoHistory and installs an empty
    /// one, and PopUndoHistory puts the parked one back.
    /// </summary>
    public static ProfileRegistry undoHistory = new ProfileRegistry();
    /// <summary>
    /// Non-null only between PushUndoHistory and PopUndoHistory; a single slot, so a second push
    /// overwrites the first parked registry.
    /// </summary>
    public static ProfileRegistry savedUndoHistory;

    /// <summary>
    /// GetSettings returns this field, and many members here dereference the result without a null
    /// check, so SetSettings has to run before them.
    /// </summary>
    private static PelleRia currentSettings;

    #region Partlist
    public static string lineBreak = Environment.NewLine; // delimiter for part and copy names
    #endregion

    public static float defaultLineWidth = 2;
    public static float defaultSpacing = 8.4f;

    /// <summary>
    /// The master part list. Most queries here filter it by IsShown or GetSelected and by
    /// GetAlignment, and BuildUndoCommands, RefreshPreview and the placement checks walk it.
    /// </summary>
    public static List<ObjectGroup> stlObjects = new List<ObjectGroup>(); // parts in build
    /// <summary>
    /// Each copy points at a source part through GetSourceId; RefreshPreview counts a part's
    /// visible copies into its quantity, and BuildPreviewItems lists a copy only while its source
    /// part is in stlObjects.
    /// </summary>
    public static List<FLinkedCopy> linkedCopies = new List<FLinkedCopy>(); // copies of parts
    /// <summary>
    /// Print jobs that are only counted by layers: CheckExtraObjectHeight turns their largest
    /// LayerCount into a height, and NotifyExtraObjectsChanged resets each job.
    /// </summary>
    public static List<PrintJob> extraObjects = new List<PrintJob>();
    /// <summary>
    /// Keyed by the machine's PlatformStlFileName. LoadPlatformModelAsync writes to it from
    /// Task.Run threads, and RemoveThumbnail takes entries out, which is why a concurrent
    /// dictionary is used here.
    /// </summary>
    public static ConcurrentDictionary<string, ObjectThumbnail> thumbnailCache = new ConcurrentDictionary<string, ObjectThumbnail>();
    /// <summary>
    /// LoadPlatformModelAsync removes a key from this set once the thumbnail for that key has been
    /// added to the cache.
    /// </summary>
    public static HashSet<string> pendingThumbnails = new HashSet<string>();
    public static GumballTool objectSelection = new GumballTool();

    // workflow 
    private static FWorkFlow activeWorkFlow = null; // active workflow
    /// <summary>
    /// Set through SetActiveWorkFlowStep, which clears it to null before looking up the new step,
    /// so an invalid index leaves no step active.
    /// </summary>
    private static FWorkFlowStep activeWorkFlowStep = null; // active workflow step
    public static bool featureFlag1 = false;
    public static bool featureFlag2 = false;
    public static bool featureFlag3 = false;
    public static bool featureFlag4 = false;
    public static bool featureFlag5 = false;

    #region DrawMode
    public static float tolerance = 0.001f;
    public static float floorOffset = -0.01f;
    // The view state is the window's view state (AppSettings, which the 3D view reads): the view
    // commands of this layer set it under these names.
    public static ref float renderScale => ref AppSettings.MinScale;
    public static ref float textScale => ref AppSettings.MaxScale;
    public static float viewDistance = 300f;

    /// <summary>
    /// The live view offset and scale. Their setters recompute combinedTransform as offset times
    /// scale, so both should only be changed through SetCurrentOffset and SetCurrentScale.
    /// </summary>
    private static Matrix42 currentOffset = Matrix42.IdentityTransform;
    private static Matrix42 currentScale = Matrix42.IdentityTransform;
    /// <summary>
    /// Only the two setters write this field; GetCombinedScaleRef exposes it by reference to
    /// callers.
    /// </summary>
    private static Matrix42 combinedTransform = Matrix42.IdentityTransform;
    /// <summary>
    /// The pair kept by SaveTransform for RestoreTransform. Both start as identity, so a restore
    /// without an earlier save sets identity offset and scale.
    /// </summary>
    private static Matrix42 savedOffset = Matrix42.IdentityTransform;
    private static Matrix42 savedScale = Matrix42.IdentityTransform;

    public static ref LayoutMode viewMode => ref AppSettings.ViewMode;
    public static ref CameraModeKind cameraMode => ref AppSettings.RenderStyle;
    public static List<ObjectGroup> selectedObjects = new List<ObjectGroup>();
    /// <summary>
    /// Starts as an EmptyCommand; SetTool swaps it, calling Exit on the old tool and Enter on the
    /// new one, and HasNonDefaultTool compares its exact type with EmptyCommand.
    /// </summary>
    public static ScreenBase activeMode = new EmptyCommand();
    // The support draw mode is the window's one too (AppSettings.Selection, which the supports' drawing reads):
    // DisplayMode2 holds its values under this layer's names.
    public static DisplayMode2 displayMode { get => (DisplayMode2)AppSettings.Selection; set => AppSettings.Selection = (SelectionMode)value; }
    public static bool showGrid = false;
    #endregion

    #region ColorCollections
    public static List<Color> objectColors = new List<Color>();
    /// <summary>
    /// Empty until the first NextObjectColor call fills it with nine colours; only the first eight
    /// positions are read there, because the colour index runs from 1 to 8.
    /// </summary>
    public static List<SKColor> defaultObjectColors = new List<SKColor>(); // palette for new objects
    /// <summary>
    /// Filled with eighteen colours on the first GetSliceColor call and indexed modulo its length.
    /// </summary>
    public static List<SKColor> sliceColors = new List<SKColor>(); // palette for slices
    public static bool colorsInitialized = false;
    #endregion

    #region LocalSettings
    private static bool busy;
    private static bool paused;
    private static float progress;
    /// <summary>
    /// Advanced by NextObjectColor before each use and wrapped from 9 back to 1, so after the first
    /// call it stays between 1 and 8.
    /// </summary>
    private static int colorIndex;
    private static bool rendering;
    private static bool previewVisible;
    private static bool overlayVisible;
    #endregion

    #region ViewLogic
    public static ref Vector33 pickPosition => ref AppSettings.PointerPosition;
    public static ref Vector33 pickPositionDown => ref AppSettings.OriginPoint;
    public static ref Vector33 pickOrigin => ref AppSettings.DragStartPosition;
    /// <summary>
    /// Both are written only by UpdateMoveDelta: pickDelta is the raw pointer travel since the drag
    /// origin, and pickDirection is its normalized form.
    /// </summary>
    public static Vector33 pickDelta;
    public static Vector33 pickDirection;
    public static float zoomStep = 0.1f;

    public static float heightLimit;
    public static Boolean displayFlag1;
    public static Boolean displayFlag2;
    public static Boolean displayFlag3;
    public static Boolean displayFlag4;
    public static Boolean displayFlag5;
    public static Boolean displayFlag6;
    public static Boolean displayFlag7;
    public static Boolean displayFlag8;
    public static Boolean displayFlag9;
    #endregion

    #region OtherSettings
    /// <summary>
    /// Filled by InitCultures, which appends and then sorts; a second call adds the same thirteen
    /// entries again.
    /// </summary>
    public static List<CultureInfo> cultures = new List<CultureInfo>();

    public static Boolean useSystemCulture = false;
    public static decimal modelCost = default(decimal);
    public static Double modelWeight = 0d;

    public static float offsetX = 0f;
    public static float offsetY = 0f;
    public static float offsetZ = 0f;

    public static DoublePoint primaryAxis = DoublePoint.Zero;
    public static DoublePoint secondaryAxis = DoublePoint.Zero;
    #endregion

    #region Warnings
    /// <summary>
    /// The warning counters and name lists below are cleared by ResetWarnings, filled by
    /// CheckObjectPlacement and CheckLinkedCopyPlacement, cut down by TrimWarnings and shown by
    /// ShowWarnings, all in that order within RefreshSlicing.
    /// </summary>
    public static int belowPlateCount = 0;
    public static string belowPlateNames = string.Empty;
    public static int outsideXyCount = 0;
    public static string outsideXyNames = string.Empty;
    /// <summary>
    /// A sum of the overlays' first issue counts, so two parts with 3 and 4 issues give 7;
    /// warnCount instead rises by one per part, whatever that part's count.
    /// </summary>
    public static int supportVolumeTotal = 0;
    public static string supportNames = string.Empty;

    public static int extraCount = 0;
    public static string extraNames = string.Empty;

    public static int floatingCount = 0;
    public static string floatingNames = string.Empty;

    public static int brokenModelCount = 0;
    public static string brokenModelNames = string.Empty;

    public static int warnCount = 0;
    public static string warnNames = string.Empty;
    #endregion

    /// <summary>
    /// RefreshSlicing resets this to float.MinValue, lets the checks raise it, and falls back to
    /// the machine's SizeZ when nothing lifts it above zero.
    /// </summary>
    private static float maxObjectHeight = float.MinValue;

    public static bool isDirty = false;

    public static object syncRoot = new object();
    public static bool isBusyFlag = false;
    public static bool isReady = false;

    /// <summary>
    /// RefreshPreview resets and refills it from the shown parts, and BuildPreviewItems reads its
    /// Volume and VolumeSupport for the totals row.
    /// </summary>
    public static PreviewBuilder previewBuilder = new PreviewBuilder();

    /// <summary>
    /// Replaced by UpdateSlicerType only when the print profile's layer model has a different
    /// runtime type, so an existing slicer of the same type keeps its state.
    /// </summary>
    private static ILayerSource slicer;
    private static FCore.pelleria.Machine machine;
    private static FCore.pelleria.PrintProfile printProfile; // current printer profile
    private static FCore.pelleria.PrintProfile secondaryPrintProfile;
    /// <summary>
    /// GetSupportProfile fills this lazily with the machine's first support profile;
    /// SelectSupportProfile overwrites it.
    /// </summary>
    private static FCore.pelleria.SupportProfile supportProfile; // current support profile 

    /// <summary>
    /// Created by EnsureMaterialSets when null; ResetMaterialSets sets both back to null so the
    /// next profile selection or preview refresh builds new ones.
    /// </summary>
    public static ReportBuilder primaryMaterialSet;
    public static ReportBuilder secondaryMaterialSet;

    #region Update
    /// <summary>
    /// Parsed from the assembly's file version by LoadVersion and left at its previous value, 0 at
    /// start, when parsing fails. latestVersion is set only when a newer stable version is found.
    /// </summary>
    public static int installedVersion;
    public static int latestVersion;

    /// <summary>
    /// These flags are written by the update callbacks: machineListLoaded once the machine list
    /// request finishes, failed or not, and the others when newer versions or machine data exist.
    /// </summary>
    public static Boolean machineListLoaded;
    public static Boolean machineListFailed;
    public static Boolean newVersionAvailable;
    public static Boolean machineUpdateAvailable;

    public static List<FMachineListDto> machineListDtos;
    public static List<PublishesDto> publishedVersions;

    /// <summary>
    /// Parsed when it is read. A string that does not match the format makes ParseExact throw
    /// there, not in the type initializer of SceneState.
    /// </summary>
    public static DateTime buildDate => DateTime.ParseExact(EncodedStringTable.LookupString(-2032513067), EncodedStringTable.LookupString(-2032513498), CultureInfo.InvariantCulture);

    private static string baseAddress = EncodedStringTable.LookupString(-2032513481);
    #endregion

    #region SlicePreview
    /// <summary>
    /// UpdateSliceRange sets these bounds to the centre heights of the chosen layers and the
    /// indexes to those layer numbers, or the indexes to -1 when a marker is absent.
    /// </summary>
    public static float sliceLowerBound = 0;
    public static float sliceUpperBound = 0;
    public static int lowerSliceIndex = 0;
    public static int upperSliceIndex = 0;
    public static Boolean hasLowerSlice = false;
    public static Boolean hasUpperSlice = false;
    /// <summary>
    /// Starts with every component at float.MaxValue; SelectMachine replaces it with the machine's
    /// usable volume and a fourth component of 1 when DrawOutsideBuildTableWarning is set.
    /// </summary>
    public static Vector4 buildTableBounds = new Vector4(float.MaxValue);
    public static float lowestSliceHeight = -1000000f;
    public static float sliceTolerance = 0.02f;
    /// <summary>
    /// Each plane is stored as (a, b, c, d) with a·x + b·y + c·z + d = 0; UpdateSliceRange builds
    /// them only along Z, with the sign of c choosing the side that is kept.
    /// </summary>
    public static Vector4 lowerSlicePlane = Vector4.Zero;
    public static Vector4 upperSlicePlane = Vector4.Zero;
    public static Vector4 activeSlicePlane = Vector4.Zero;
    public static Boolean sliceActive = false;
    public static Boolean sliceVisible = false;
    /// <summary>
    /// While false, GetSliceMarkerPlane returns zero planes for every index; EnableSliceLock and
    /// DisableSliceLock switch it.
    /// </summary>
    private static Boolean sliceLocked = false;
    #endregion

    // Licensing
    public static DateTime? GetLicenseExpiry() => licenseExpiry;

    /// <summary>
    /// A null expiry means no limit: CheckLicenseExpiry and VerifyLicense both return without
    /// acting.
    /// </summary>
    public static void SetLicenseExpiry(DateTime? a) => licenseExpiry = a;

    /// <summary>
    /// Compares local time with the stored expiry; once the expiry has passed it shows an error
    /// through the error logger and ends the process with exit code 0.
    /// </summary>
    public static void CheckLicenseExpiry()
    {
        DateTime? expiry = GetLicenseExpiry();
        if (expiry.HasValue)
        {
            DateTime now = DateTime.Now;
            if (now > expiry.Value)
            {
                AppStartup.GetErrorLogger().ShowError(EncodedStringTable.LookupString(-2032513514)); // expired
                Environment.Exit(0);
            }
        }
    }

    /// <summary>
    /// Used on the console path. With an expiry set, it first needs the app controller's
    /// ServerLicense check to pass or a debugger to be attached, otherwise it logs a message, calls
    /// ReadConsole and exits. Past the expiry it logs a message that includes a value from the app
    /// controller and exits the same way.
    /// </summary>
    public static void VerifyLicense()
    {
        if (!GetLicenseExpiry().HasValue) { return; }

        if (!(AppStartup.GetAppController().__n1b4f0f0f452360c6f44e822a(LicenseType.ServerLicense) || Debugger.IsAttached))
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032513407));
            AppStartup.ReadConsole();
            Environment.Exit(0);
        }

        if (GetLicenseExpiry().Value < DateTime.Now)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032513338) + AppStartup.GetAppController().__ned9bb3f84ea1a35f21de24cf() + EncodedStringTable.LookupString(-2032513758));
            AppStartup.ReadConsole();
            Environment.Exit(0);
        }
    }

    public static Boolean IsLicensed() => licensed;

    public static void SetLicensed(Boolean value) => licensed = value;

    public static IProgressReporter GetActiveWorkspace()
    {
        return activeWorkspace;
    }

    /// <summary>
    /// Clearing the workspace with null disposes the old one first; setting a new non-null
    /// workspace replaces the old one without disposing it.
    /// </summary>
    public static void SetActiveWorkspace(IProgressReporter value)
    {
        if (value == null && activeWorkspace != null)
            activeWorkspace.Dispose();

        activeWorkspace = value;
    }

    #region Nest
    public static List<NestArea> GetNestAreas() => nestAreas;

    public static void SetNestAreas(List<NestArea> value) => nestAreas = value;
    #endregion

    #region Partlist
    /// <summary>
    /// Makes the name of the given copy unique among all parts and linked copies
    /// </summary>
    public static void SortObjectNames(ObjectCopy targetmachine)
    {
        // Gathers the lowercased labels of all parts and the lowercased copy names of all linked
        // copies, then replaces the target's label with the name StringUtil.GetUniqueName derives
        // from that list.
        List<string> names = new List<string>();
        names.AddRange(stlObjects.Select(io => io.Label.ToLower()));
        names.AddRange(linkedCopies.Select(ui => ui.CopyName.ToLower()));
        targetmachine.Label = StringUtil.GetUniqueName(names, targetmachine.Label, false, true);
    }

    /// <summary>
    /// Unlike SortObjectNames, the names are passed as stored, without lowercasing, and the two
    /// GetUniqueName flags are given the other way round.
    /// </summary>
    public static void EnsureUniqueMachineName(FCore.pelleria.Machine targetmachine)
    {
        List<string> names = new List<string>();
        // The machine itself is left out by Id, so its own current name is not in the list passed
        // to StringUtil.GetUniqueName.
        names.AddRange(GetSettings().Machines2.Where(a => a.Id != targetmachine.Id).Select(a => a.Name));
        targetmachine.Name = StringUtil.GetUniqueName(names, targetmachine.Name, true, false);
    }

    public static void RemoveThumbnail(string key)
    {
        // A null or empty key is ignored, so nothing reaches TryRemove or the render queue.
        if (string.IsNullOrEmpty(key)) { return; }

        if (thumbnailCache.ContainsKey(key))
        {
            // TryRemove can still find nothing if another thread removed the key after
            // ContainsKey; the thumbnail is then null and the check below skips it. Each removed
            // mesh is handed to RenderQueue.Enqueue.
            thumbnailCache.TryRemove(key, out var thumbnail);
            if (thumbnail != null && thumbnail.GetMeshes() != null && thumbnail.GetMeshes().Count > 0)
            {
                foreach (MeshModel mesh in thumbnail.GetMeshes())
                {
                    RenderQueue.Enqueue(mesh);
                }
            }
        }
    }

    /// <summary>
    ///  This function is launched externally by multiple threads
    /// </summary>
    public static void LoadPlatformModelAsync(FCore.pelleria.Machine computermachine)
    {
        // The key and path are read once here, before the task starts; the size, colour and
        // auto-centre settings are read from the same machine object later, when the task runs.
        FCore.pelleria.Machine machine = computermachine; // local copy
        string uniquekey = machine.PlatformStlFileName; // local copy
        // A machine without a platform file name, or without a resolvable path, starts no task and
        // caches nothing.
        if (uniquekey == null) { return; }
        string filepath = machine.GetPlatformStlPath();
        if (filepath == null) { return; }

        Task.Run(() =>
                {
                    try
                    {
                        // The cache check runs inside the task, so two calls for the same key can
                        // both build a thumbnail; TryAdd then keeps the first one added.
                        if (File.Exists(filepath) && !thumbnailCache.ContainsKey(uniquekey))
                        {
                            string ext = Path.GetExtension(filepath).ToLower();
                            // Extensions in this first group are decoded as bitmaps with
                            // SKBitmap.Decode; the comparison is against the lowercased extension.
                            if (ext.Equals(EncodedStringTable.LookupString(-2032513189)) ||
                                ext.Equals(EncodedStringTable.LookupString(-2032513106)) ||
                                ext.Equals(EncodedStringTable.LookupString(-2032513119)) ||
                                ext.Equals(EncodedStringTable.LookupString(-2032513099)))
                            {
                                #region from picture

                                var image = SKBitmap.Decode(filepath);

                                ObjectThumbnail texture = new ObjectThumbnail(uniquekey);

                                // The bitmap texture is built with a scale of SizeX by SizeY by 1,
                                // so the image is sized to the machine's platform.
                                BitmapTexture background = new BitmapTexture(image, Matrix42.CreateScale(machine.SizeX, machine.SizeY, 1));
                                texture.GetMeshes().Add(background);

                                // Published only after the cache holds the thumbnail, so receivers
                                // of ThumbnailReadyMessage can find it there.
                                thumbnailCache.TryAdd(uniquekey, texture);
                                pendingThumbnails.Remove(uniquekey);

                                MessageBus.GetInstance().Publish(new ThumbnailReadyMessage());

                                #endregion
                            }
                            else
                            {
                                // Each remaining extension picks one importer; any other extension
                                // leaves the task without caching anything.
                                ImportOperation part = null;

                                if (ext.Equals(EncodedStringTable.LookupString(-2032513144)))
                                {
                                    part = new StlcImporter((MessageCallback)null, (LogCallback)null, filepath);
                                }
                                else if (ext.Equals(EncodedStringTable.LookupString(-2032513124)))
                                {
                                    part = new StlImporter((MessageCallback)null, (LogCallback)null, filepath);
                                }
                                else if (ext.Equals(EncodedStringTable.LookupString(-2032513129)))
                                {
                                    part = new ObjFileImporter(null, null, filepath);
                                }
                                else if (ext.Equals(EncodedStringTable.LookupString(-2032513046)))
                                {
                                    part = new AmfImporter(null, null, filepath, true);
                                }
                                else
                                {
                                    return;
                                }

                                part.Start2(true);

                                // Only an import that produced objects gives a thumbnail;
                                // otherwise nothing is cached and the key stays in
                                // pendingThumbnails.
                                if (part.Objects.Count() > 0)
                                {
                                    ObjectThumbnail texture = new ObjectThumbnail(uniquekey); // buffers for platform and background
                                    // Only the first mesh of the first imported object becomes the
                                    // platform.
                                    MeshModel platform = part.Objects.First().GetAllMeshes().First();

                                    platform.SetUpdating(false);
                                    platform.HideCreases = true;
                                    // When the importer kept triangle lists, the mesh is rebuilt
                                    // from the first list and finished with the given numeric
                                    // arguments before its bounds are recalculated.
                                    if (part.MeshTriangles.Count > 0)
                                    {
                                        platform.BuildFromTriangleSoup(part.MeshTriangles[0], 30, 30, false, null);
                                        platform.FinishBuild(60, 35, false);
                                    }

                                    platform.RecalcBounds();

                                    // The settings' BuildPlatformColor is used unless the machine
                                    // gives a non-empty PlatformStlColor, which is parsed by
                                    // DrawingHelpers.ParseColor.
                                    SKColor color = GetSettings().BuildPlatformColor;
                                    if (!string.IsNullOrEmpty(machine.PlatformStlColor))
                                        color = DrawingHelpers.ParseColor(machine.PlatformStlColor);

                                    platform.SetVisibleColor(color);
                                    texture.SetMeshes(new List<MeshModel>());
                                    texture.GetMeshes().Add(platform);

                                    // Auto-centring passes negated bound values to ApplyScale and
                                    // may rotate by 90. Example: a mesh whose top is at Z 5 gets
                                    // -5.0001 as the Z argument; on a 200 by 120 machine, a mesh
                                    // 100 wide and 150 deep has Y larger than X while the machine
                                    // has X larger than Y, so it is rotated.
                                    if (machine.PlatformAutoCenter)
                                    {
                                        var bounds = platform.GetBounds();
                                        if (bounds.GetMax().Z != 0)
                                        {
                                            platform.ApplyScale(0, 0, -bounds.GetMax().Z - 0.0001f);
                                        }
                                        if (platform.GetBounds().GetCenter().Xy() != Vector2.Zero)
                                        {
                                            platform.ApplyScale(-bounds.GetCenter().X, -bounds.GetCenter().Y, 0f);
                                        }
                                        if (machine.SizeX > machine.SizeY && bounds.GetSize().Y > bounds.GetSize().X ||
                                            machine.SizeX < machine.SizeY && bounds.GetSize().Y < bounds.GetSize().X)
                                        {
                                            platform.ApplyTransform(0f, 0f, 90, Vector33.Zero, false);
                                        }
                                    }

                                    // As with the image path, the thumbnail enters the cache
                                    // before ThumbnailReadyMessage is published.
                                    texture.FinishPlacement();

                                    thumbnailCache.TryAdd(uniquekey, texture);
                                    pendingThumbnails.Remove(uniquekey);

                                    MessageBus.GetInstance().Publish(new ThumbnailReadyMessage());
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On any exception the message is logged, and the key is neither cached
                        // nor taken out of pendingThumbnails.
                        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032513027) + ex.Message);
                    }
                });
    }
    #endregion

    /// <summary>
    /// "Active" means selected through GetSelected and on the Single layer; GetSelectedObjects
    /// below uses IsShown instead of GetSelected.
    /// </summary>
    public static List<ObjectGroup> GetActiveObjects() => stlObjects.Where(a => a.GetSelected()).Where(a => a.GetAlignment() == DisplayLayer.Single).ToList<ObjectGroup>();

    /// <summary>
    /// Linked copies for which IsMarked is true.
    /// </summary>
    public static List<FLinkedCopy> GetActiveLinkedCopies() => linkedCopies.Where(a => a.IsMarked()).ToList<FLinkedCopy>();

    /// <summary>
    /// Shown parts on the Single layer. CountSelectionSize, GetBoundingBox and CheckObjectPlacement
    /// all work from this list.
    /// </summary>
    public static List<ObjectGroup> GetSelectedObjects() => stlObjects.Where(a => a.IsShown).Where(a => a.GetAlignment() == DisplayLayer.Single).ToList<ObjectGroup>();

    public static List<FLinkedCopy> GetSelectedLinkedCopies() => linkedCopies.Where(a => a.IsVisible).ToList<FLinkedCopy>();

    /// <summary>The window's parts on the plate (AppSettings.GetObjects), each as AutoSupportJob.ToGroup's group of it, as the slice session takes them.</summary>
    public static List<ObjectGroup> GetWindowParts() => AppSettings.GetObjects(true).Select(model => AutoSupportJob.ToGroup(model, true)).ToList();

    /// <summary>
    ///  retrieves the selected parts that lie on the build table, optionally including auxiliary parts
    /// </summary>
    public static List<ObjectGroup> GetSliceableParts(Boolean onlybuildpart)
    {
        // The flag adds the Script, Clamp and Service layers to the Single, Leader and Support
        // ones. A shown part is kept when its primary bounds lie in the build bounds; when its
        // secondary bounds cross an X or Y edge, it is kept only if SliceClipping is not
        // IgnorePartsPartiallyOutside.
        List<ObjectGroup> result = new List<ObjectGroup>();

        BoundingBox2 buildBounds = GetMachine().GetBuildBounds();

        List<DisplayLayer> layers = new List<DisplayLayer>();
        layers.Add(DisplayLayer.Single);
        layers.Add(DisplayLayer.Leader);
        layers.Add(DisplayLayer.Support);
        if (onlybuildpart)
        {
            layers.Add(DisplayLayer.Script);
            layers.Add(DisplayLayer.Clamp);
            layers.Add(DisplayLayer.Service);
        }

        // Parts are visited in label order, so the returned list, and the slicer's input, is
        // sorted by label.
        foreach (var part in stlObjects.Where(a => a.IsShown).Where(f => layers.Contains(f.GetAlignment())).OrderBy(b => b.Label))
        {
            var bounds = part.GetSecondaryBounds();

            // Containment is checked on the primary bounds, while the edge test uses the secondary
            // bounds read above.
            if (buildBounds.ContainsBox(part.GetPrimaryBounds()))
            {
                if (bounds.GetMin().X < buildBounds.GetMin().X ||
                    bounds.GetMax().X > buildBounds.GetMax().X ||
                    bounds.GetMin().Y < buildBounds.GetMin().Y ||
                    bounds.GetMax().Y > buildBounds.GetMax().Y)
                {
                    if (GetSettings().SliceClipping != FCore.pelleria.SliceClippingOption.IgnorePartsPartiallyOutside)
                        result.Add(part);
                }
                else
                    result.Add(part);
            }
        }

        return result;
    }

    /// <summary>
    ///  retrieves the selected linked copies that lie on the build table
    /// </summary>
    public static List<FLinkedCopy> GetSliceableLinkedCopies()
    {
        // A copy counts only when ResolveSourceModel succeeds; its CreateLabel(true) box is used
        // both for containment and for the same partly-outside rule as parts, in copy-name order.
        List<FLinkedCopy> result = new List<FLinkedCopy>();

        BoundingBox2 buildBounds = GetMachine().GetBuildBounds();
        foreach (FLinkedCopy copy in linkedCopies.Where(a => a.IsVisible).OrderBy(g => g.CopyName))
        {
            if (copy.ResolveSourceModel())
            {
                var bounds = copy.CreateLabel(true);

                if (buildBounds.ContainsBox(bounds))
                {
                    if (bounds.MinCorner().X < buildBounds.GetMin().X ||
                        bounds.GetMax().X > buildBounds.GetMax().X ||
                        bounds.MinCorner().Y < buildBounds.GetMin().Y ||
                        bounds.GetMax().Y > buildBounds.GetMax().Y)
                    {
                        if (GetSettings().SliceClipping != FCore.pelleria.SliceClippingOption.IgnorePartsPartiallyOutside)
                            result.Add(copy);
                    }
                    else
                        result.Add(copy);
                }
            }
        }

        return result;
    }

    public static List<LayerPreview> BuildPreviewItems()
    {
        // RefreshPreview runs first so the previewBuilder totals in the last row match the current
        // scene.
        RefreshPreview();

        List<LayerPreview> items = new List<LayerPreview>();

        // The window's parts (AppSettings.GetObjects) beside the scene's, as the slice session takes them.
        foreach (ObjectGroup f in GetSliceableParts(true).Concat(GetWindowParts()))
        {
            var icon = DrawingHelpers.CreateShapeIcon(f.GetAllMeshes().First().GetColor(), 15, 15, false);
            items.Add(new LayerPreview(f.Label, f.ComputeVolume(), f.GetInkjetHeight(), icon));
        }

        foreach (FLinkedCopy c in GetSliceableLinkedCopies())
        {
            // A copy whose source part is not in stlObjects gets no row.
            var source = stlObjects.FirstOrDefault(a => a.Id.Equals(c.GetSourceId()));
            if (source != null)
                items.Add(new LayerPreview(c.CopyName, c.GetSourceHeight(), source.GetInkjetHeight(), IconCache.GetIcon(typeof(ArcSymbolDrawing), null)));
        }
        // The closing row always follows, even for an empty scene, carrying the preview builder's
        // volume and support volume.
        items.Add(new LayerPreview(LocalizedStrings.ResourceText0342(), previewBuilder.Volume, previewBuilder.VolumeSupport, null));
        return items;
    }

    public static int CountActiveObjects() => GetActiveObjects().Count;

    public static int CountActiveLinkedCopies() => GetActiveLinkedCopies().Count;

    public static int CountSelectedObjects() => GetSelectedObjects().Count;

    /// <summary>
    /// 0 if nothing is selected, 1 for a single selection, otherwise the number of active objects
    /// </summary>
    public static int CountSelectionSize()
    {
        // Example: with three shown Single parts of which two are selected, selected is 3 and the
        // result is 2.
        int selected = CountSelectedObjects();
        if (selected == 0)
            return 0;
        else if (selected == 1)
            return 1;
        else
            return CountActiveObjects();
    }

    /// <summary>
    /// At most one shown part returns that list, which may be empty; with more, only those also
    /// selected through GetSelected are returned. GetCurrentSelection uses the same rule.
    /// </summary>
    public static List<ObjectGroup> GetSelectionForEdit()
    {
        if (CountSelectedObjects() <= 1)
            return GetSelectedObjects();
        return GetActiveObjects();
    }

    public static List<ObjectGroup> GetCurrentSelection()
    {
        if (CountSelectedObjects() <= 1)
            return GetSelectedObjects();
        return GetActiveObjects();
    }

    /// <summary>
    /// Only one level is kept. A PopUndoHistory without an earlier push sets undoHistory to null,
    /// since savedUndoHistory is then null.
    /// </summary>
    public static void PushUndoHistory()
    {
        savedUndoHistory = undoHistory;
        undoHistory = new ProfileRegistry();
    }

    public static void PopUndoHistory()
    {
        undoHistory = savedUndoHistory;
        savedUndoHistory = null;
    }

    /// <summary>
    /// When the main window's active tool is a SupportController, the value from ReadTopDiameter is
    /// returned at once and unclamped; otherwise the profile's CriticalAngle, or 30 without a
    /// profile, is clamped to 0 through 90.
    /// </summary>
    public static float GetCriticalAngle()
    {
        float angle = 30f;
        if (AppStartup.GetMainWindow() != null)
        {
            SupportController controller = AppStartup.GetMainWindow().GetActiveTool() as SupportController;
            if (controller != null)
                return controller.ReadTopDiameter();
        }
        if (GetSupportProfile() != null)
            angle = GetSupportProfile().CriticalAngle;
        return MathUtil.ClampValue(angle, 0f, 90f);
    }

    public static float GetNonCriticalAngle()
    {
        // Here the controller value overrides the profile value. The result is passed through
        // MathUtil.ClampValue with GetCriticalAngle() and 90 as bounds.
        float angle = 60f;
        if (GetSupportProfile() != null)
            angle = GetSupportProfile().NonCriticalAngle;
        if (AppStartup.GetMainWindow() != null)
        {
            SupportController controller = AppStartup.GetMainWindow().GetActiveTool() as SupportController;
            if (controller != null)
                angle = controller.ReadBottomDiameter();
        }
        // Example: with a critical angle of 45, a non-critical value of 30 becomes 45, and 120
        // becomes 90.
        return MathUtil.ClampValue(angle, GetCriticalAngle(), 90f);
    }

    /// <summary>
    /// The result is the negated cosine: 30 degrees gives about -0.866 and 60 degrees gives -0.5.
    /// GetNonCriticalOverhangCos does the same with the non-critical angle.
    /// </summary>
    public static float GetCriticalOverhangCos()
    {
        float angle = GetCriticalAngle();
        return -1f * (float)Math.Cos(MathUtil.DegToRadFactor * angle);
    }

    public static float GetNonCriticalOverhangCos()
    {
        float angle = GetNonCriticalAngle();
        return -1f * (float)Math.Cos(MathUtil.DegToRadFactor * angle);
    }

    public static void ResetSettingsCache()
    {
        // Asks the main window to SaveAttachedSettings; both profile handlers call this before
        // SettingsManager.SaveSettings.
        AppStartup.GetMainWindow().SaveAttachedSettings();
    }

    /// <summary>
    /// The window's attached settings come first. When those are null, the public fields of
    /// SupportProfile whose type is exactly T are read from the current profile, the last match
    /// winning. A missing value, or one whose runtime type is not exactly T, gives default(T), so a
    /// subclass of T is not returned.
    /// </summary>
    public static T GetAttachedSettings<T>() where T : FAttachedObjectSettings
    {
        FAttachedObjectSettings attached = AppStartup.GetMainWindow().GetAttachedSettings();
        if (attached == null)
        {
            foreach (FieldInfo field in typeof(FCore.pelleria.SupportProfile).GetFields())
            {
                if (field.FieldType.Equals(typeof(T)))
                    attached = field.GetValue(GetSupportProfile()) as FAttachedObjectSettings;
            }
        }
        if (attached == null || attached.GetType() != typeof(T))
            return default(T);
        return (T)attached;
    }

    public static void OnSaveSupportProfile(object sender, EventArgs e)
    {
        try
        {
            // A locked profile, or a machine without the Edit command, gets an error message and
            // nothing is saved.
            if (!CanEditSupportProfile())
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.rgx());
                return;
            }
            ResetSettingsCache();
            SettingsManager.SaveSettings(GetSettings(), string.Empty);
            ColorPalette.SupportProfileSavedHandler?.Invoke(GetSupportProfile());
            // The success message names the profile; any exception along the way is caught below
            // and shown with its message.
            AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText3242() + EncodedStringTable.LookupString(-2032513257) + GetSupportProfile().SName);
        }
        catch (Exception ex)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513792) + ex.Message);
        }
    }

    public static void OnAddSupportProfile(object sender, EventArgs e)
    {
        try
        {
            // The dialog's default name is the current profile name, a looked-up separator and a
            // localized suffix.
            OptionRow row = new OptionRow(LocalizedStrings.LocalizedText0622(), GetSupportProfile().SName + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.rjn());
            row.ShowWindow();
            string name = row.GetLabel();
            // Cancelling returns silently; an empty name is confirmed with an error instead.
            if (!row.IsChecked())
                return;
            if (string.IsNullOrEmpty(name))
            {
                AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText0622());
                return;
            }
            // The copy keeps the current profile's machine id and is always unlocked, so it can be
            // edited even when the profile it came from is locked.
            FCore.pelleria.SupportProfile profile = GetSupportProfile().Duplicate(GetSupportProfile().SMachineId, true, string.Empty);
            profile.SName = name;
            profile.SLocked = false;
            GetMachine().supportprofiles.Add(profile);
            ColorPalette.SupportProfileAddedHandler?.Invoke(profile);
            // The new profile is selected before the settings are saved, so the saved settings
            // already include it.
            SelectSupportProfile(profile.SId);
            ResetSettingsCache();
            SettingsManager.SaveSettings(GetSettings(), string.Empty);
        }
        catch (Exception ex)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032513792) + ex.Message);
        }
    }

    /// <summary>
    /// Editable only when the current support profile is unlocked and the machine's command list
    /// contains Edit.
    /// </summary>
    public static bool CanEditSupportProfile()
    {
        bool canEdit = true;
        List<SupportProfileCommand> commands = GetMachine().GetSupportProfileCommands();
        if (GetSupportProfile().SLocked || !commands.Contains(SupportProfileCommand.Edit))
            canEdit = false;
        return canEdit;
    }

    public static PelleRia GetSettings() => currentSettings;

    public static void SetSettings(PelleRia value) => currentSettings = value;

    public static FWorkFlow ActiveWorkFlow
    {
        get { return activeWorkFlow; }
        private set { activeWorkFlow = value; }
    }

    public static FWorkFlowStep ActiveWorkFlowStep
    {
        get { return activeWorkFlowStep; }
        private set { activeWorkFlowStep = value; }
    }

    public static void SetActiveWorkFlow(FWorkFlow workflow)
    {
        // Publishes WorkflowHolder for the new workflow, disables the toolbars while a workflow is
        // active and enables them when it is cleared, then rebuilds the scene view's workflow
        // widgets; the main window must exist.
        ActiveWorkFlow = workflow;
        MessageBus.GetInstance().Publish(new WorkflowHolder(workflow));
        if (workflow == null)
        {
            AppStartup.GetMainWindow().SetToolbarsEnabled(true);
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032513768));
        }
        else
        {
            AppStartup.GetMainWindow().SetToolbarsEnabled(false);
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032513665) + workflow.Name);
        }
        AppStartup.GetMainWindow().SceneView.BuildWorkFlowWidgets();
    }

    /// <summary>
    /// The name must match exactly with case-sensitive Equals; the first matching step wins, and an
    /// unknown name leaves the current step unchanged.
    /// </summary>
    public static void SetActiveWorkFlowStepByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;
        if (ActiveWorkFlow == null)
            return;
        for (int i = 0; i < ActiveWorkFlow.Steps.Count; i++)
        {
            if (ActiveWorkFlow.Steps[i].Name.Equals(name))
            {
                SetActiveWorkFlowStep(i);
                return;
            }
        }
    }

    public static void SetActiveWorkFlowStep(int index)
    {
        // Cleared first, so an invalid index or a missing workflow leaves no step and logs the
        // index. The active tool is closed and command widgets are shown for the index in every
        // case.
        ActiveWorkFlowStep = null;
        if (ActiveWorkFlow != null)
        {
            if (ListExtensions.IsValidIndex(ActiveWorkFlow.Steps, index))
            {
                ActiveWorkFlowStep = ActiveWorkFlow.Steps[index];
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032513726) + ActiveWorkFlowStep.Name + EncodedStringTable.LookupString(-2032513257) + index.ToString());
            }
        }
        if (ActiveWorkFlowStep == null)
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032513631) + index.ToString());
        AppStartup.GetMainWindow().CloseActiveTool();
        AppStartup.GetMainWindow().SceneView.ShowCommandWidgets(index);
    }

    // View

    public static void ApplyMoveGroup(Boolean onlyactive)
    {
        // Collects all pending transforms of parts, children and linked copies into one composite
        // and runs it as a single undo step.
        CompositeGroup commands = BuildUndoCommands(null);

        undoHistory.RunStep(commands, onlyactive);
    }

    /// <summary>
    /// Builds one composite undo step from pending changes: each mesh's TakePendingTransform, each
    /// lattice's resultScale, and each linked copy's ConsumeTransform. The inputoptional list
    /// replaces stlObjects as the parts walked; linked copies are always all visited.
    /// </summary>
    public static CompositeGroup BuildUndoCommands(List<ObjectGroup> inputoptional)
    {
        Matrix42 transform;
        CompositeGroup result = new CompositeGroup();

        List<ObjectGroup> objects = stlObjects;
        if (inputoptional != null)
            objects = inputoptional;

        Matrix42? lastTransform = null;
        foreach (ObjectGroup part in objects)
        {
            Boolean identity = false;
            Boolean translationOnly = false;

            foreach (MeshModel mesh in part.GetAllMeshes())
            {
                transform = mesh.TakePendingTransform();
                // Matrix42.ZeroMatrix skips this mesh and Matrix42.IdentityTransform produces no command. Only other
                // values become an ObjectPicker.
                if (transform == Matrix42.ZeroMatrix)
                    continue;
                else if (transform != Matrix42.IdentityTransform)
                {
                    // All nine upper-left entries match the identity, so only translation remains:
                    // the command is marked both identity and translationOnly. A move of 5 along X
                    // passes this test.
                    if (transform.Row0Y() == 0 &&
                        transform.Row1X() == 0 &&
                        transform.Row2X() == 0 &&
                        transform.Row0Z() == 0 &&
                        transform.Row1Z() == 0 &&
                        transform.Row2Y() == 0 &&
                        transform.Row0X() == 1 &&
                        transform.Row1Y() == 1 &&
                        transform.Row2Z() == 1)
                    {
                        identity = true;
                        translationOnly = true;
                    }

                    // Non-zero X and Y entries with Z left untouched mark translationOnly alone.
                    // Example: entries 0.866, 0.5, -0.5, 0.866 pass, while a turn of exactly 90,
                    // whose cosine entries are 0, fails.
                    if (transform.Row0X() != 0 &&
                        transform.Row1X() != 0 &&
                        transform.Row0Y() != 0 &&
                        transform.Row1Y() != 0 &&
                        transform.Row0Z() == 0 &&
                        transform.Row1Z() == 0 &&
                        transform.Row2Z() == 1 &&
                        transform.Row2X() == 0 &&
                        transform.Row2Y() == 0)
                    {
                        translationOnly = true;
                    }
                    // Declared outside the part loop, so it holds the last mesh transform seen in
                    // any earlier part too; child meshes compare against it.
                    lastTransform = transform;
                    result.AddChild(new ObjectPicker(transform, mesh, part, identity, translationOnly));
                }
            }

            foreach (AttachedObjectGroup child in part.GetChildren())
            {
                // Lattices carry their change in resultScale rather than through mesh transforms;
                // other children are read mesh by mesh like the part itself.
                if (child is SupportLattice lattice)
                {
                    // resultScale is passed by ref into the command and reset to Matrix42.IdentityTransform at
                    // the end of this block. Without the reset, the same change would become a
                    // second command on the next call.
                    if (lattice.resultScale != Matrix42.IdentityTransform)
                    {
                        // With only plates active, an ItemNudger moves them; otherwise a
                        // TransformApplier moves the active nodes. A lattice that is not partly
                        // selected is moved whole with no node list.
                        if (lattice.IsPartlySelected())
                        {
                            if (lattice.GetActiveNodes().Count == 0 && lattice.GetActivePlates().Count > 0)
                            {
                                result.AddChild(new ItemNudger(ref lattice.resultScale, lattice, part, lattice.GetActivePlates(), true));
                            }
                            else
                            {
                                result.AddChild(new TransformApplier(ref lattice.resultScale, lattice, part, lattice.GetActiveNodes(), true));
                                // For each selected beam ending in a Pillar, every unattached
                                // adjacent line has its Inserted braces to that beam removed and
                                // new ones placed by LabelLayout.PlaceLabelPair; the removal batch
                                // is added before the addition batch.
                                if (lattice.needsRefresh)
                                {
                                    List<BraceElement> removed = new List<BraceElement>();
                                    List<BraceElement> added = new List<BraceElement>();
                                    foreach (NodeLine line in lattice.GetSelectedBeams().Where(a => a.EndKind == BeamKind.Pillar))
                                    {
                                        foreach (NodeLine adjacent in line.GetAdjacentLines())
                                        {
                                            if (!adjacent.GetIsAttached())
                                            {
                                                foreach (var brace in line.Branches.Where(a => ReferenceEquals(a.StartBeam, adjacent) || ReferenceEquals(a.EndBeam, adjacent)).Where(a => a.EndStyle == ConnectionKind.Inserted))
                                                {
                                                    removed.Add(brace);
                                                }
                                                LabelLayout.PlaceLabelPair(line, new List<NodeLine>() { adjacent }, added, null, null, null, null, null, null, null);
                                            }
                                        }
                                    }
                                    result.AddChild(new ExportBatch(lattice, new List<StructuralMember>(), new List<NodeLine>(), removed, true));
                                    result.AddChild(new ExportBatch(lattice, new List<StructuralMember>(), new List<NodeLine>(), added, false));

                                    // Hover registration changes at once rather than through the
                                    // undo commands, and needsRefresh is cleared so the braces are
                                    // rebuilt only once.
                                    foreach (BraceElement brace in removed)
                                    {
                                        brace.UnregisterHover(lattice);
                                    }
                                    foreach (BraceElement brace in added)
                                    {
                                        brace.RegisterHover(lattice);
                                    }
                                    lattice.needsRefresh = false;
                                }
                            }
                        }
                        else
                        {
                            result.AddChild(new TransformApplier(ref lattice.resultScale, lattice, part, null, false));
                        }
                        lattice.resultScale = Matrix42.IdentityTransform;
                    }
                }
                else
                {
                    foreach (MeshModel mesh in child.GetAllMeshes())
                    {
                        transform = mesh.TakePendingTransform();
                        if (transform == Matrix42.ZeroMatrix)
                            continue;
                        else if (transform != Matrix42.IdentityTransform)
                        {
                            // A child mesh whose transform differs from the last one seen clears
                            // both flags; they are per-part locals, so later children of the same
                            // part stay unflagged.
                            if ((identity || translationOnly) && lastTransform.HasValue && transform != lastTransform.Value)
                            {
                                identity = false;
                                translationOnly = false;
                            }
                            result.AddChild(new ObjectPicker(transform, mesh, child, identity, translationOnly));
                        }
                    }
                }
            }
        }
        // Copies follow the same ZeroMatrix/IdentityTransform rule as meshes, read through ConsumeTransform.
        foreach (FLinkedCopy copy in linkedCopies)
        {
            // A zero matrix skips the copy and an identity matrix adds nothing; any other value
            // becomes a LinkedCopyCommand.
            transform = copy.ConsumeTransform();
            if (transform == Matrix42.ZeroMatrix)
                continue;
            else if (transform != Matrix42.IdentityTransform)
            {
                LinkedCopyCommand command = new LinkedCopyCommand(transform, copy);
                result.AddChild(command);
            }
        }

        return result;
    }

    public static Matrix42 GetCurrentOffset() => currentOffset;

    /// <summary>
    /// Recomputes the combined matrix as offset times scale; SetCurrentScale does the same with the
    /// new scale.
    /// </summary>
    public static void SetCurrentOffset(Matrix42 value)
    {
        currentOffset = value;
        combinedTransform = currentOffset * currentScale;
    }

    public static Matrix42 GetCurrentScale() => currentScale;

    public static void SetCurrentScale(Matrix42 value)
    {
        currentScale = value;
        combinedTransform = currentOffset * currentScale;
    }

    /// <summary>
    /// combination of offset and scale
    /// </summary>
    public static ref Matrix42 GetCombinedScaleRef()
    {
        // The reference aliases the field, so a write through it lasts until the next
        // SetCurrentOffset or SetCurrentScale recomputes the product.
        return ref combinedTransform;
    }

    public static void SaveTransform()
    {
        // Only one level is kept here too. A second SaveTransform before RestoreTransform loses
        // the first saved pair, and both live values are set to Matrix42.IdentityTransform while saved.
        savedOffset = GetCurrentOffset();
        savedScale = GetCurrentScale();
        SetCurrentOffset(Matrix42.IdentityTransform);
        SetCurrentScale(Matrix42.IdentityTransform);
    }

    public static void RestoreTransform()
    {
        // Applies the saved offset, then the saved scale, each through its setter, so the combined
        // matrix is rebuilt both times.
        SetCurrentOffset(savedOffset);
        SetCurrentScale(savedScale);
    }

    /// <summary>
    /// Compares exact runtime types, so a subclass of the given type does not match.
    /// </summary>
    public static Boolean IsToolOfType(Type instancetype) => activeMode.GetType().Equals(instancetype);

    public static Boolean HasNonDefaultTool() => !activeMode.GetType().Equals(typeof(EmptyCommand));

    /// <summary>
    /// Two tools count as the same when their GetId values are equal, even when they are different
    /// instances.
    /// </summary>
    public static Boolean IsSameTool(ScreenBase value) => activeMode.GetId().Equals(value.GetId());

    public static void ResetTool()
    {
        SetTool(new EmptyCommand(), false);
    }

    /// <summary>
    /// Activates the given tool; activating the current tool again switches back to the empty tool
    /// </summary>
    /// <returns>false if the current tool was switched off</returns>
    public static bool SetTool(ScreenBase value, Boolean seitenadaptation)
    {
        // The grid and notes are cleared and the log is refreshed before any switch, including a
        // switch off.
        AppStartup.GetMainWindow().SceneView.RegisterPluginTypes();
        AppStartup.GetMainWindow().SceneView.ClearGrid3D();
        AppStartup.GetMainWindow().SceneView.ClearNotes();
        AppHost.log.Refresh();

        bool retvalue = true;
        // Activating the tool that is already active swaps in an EmptyCommand and returns false,
        // so a second click toggles the tool off.
        if (value.Equals(activeMode))
        {
            value = new EmptyCommand();
            retvalue = false;
        }

        // The old tool exits with the caller's flag before the new one enters; refresh and option
        // messages follow for both cases.
        activeMode.Exit(seitenadaptation);
        activeMode = value;
        activeMode.Enter();

        MessageBus.GetInstance().Publish(new RefreshArgs());
        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));

        return retvalue;
    }

    public static void ApplyViewSettings(Boolean onlyactive)
    {
        // Every command of the listed groups gets onlyactive as its hidden state, while lnr, lof
        // and log are hidden whatever the flag is.
        AppStartup.GetMainWindow().SetMachineViewActive(onlyactive);

        foreach (ElementBase2 element in AppHost.lnc.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        AppHost.lnr.SetHidden(true);

        foreach (ElementBase2 element in AppHost.lnw.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        // The undo state is refreshed between the command groups, so undo and redo buttons reflect
        // the current history.
        undoHistory.RefreshUndoState();

        AppHost.lof.SetHidden(true);
        AppHost.log.SetHidden(true);

        foreach (ElementBase2 element in AppHost.lpy.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        foreach (ElementBase2 element in AppHost.lqr.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        foreach (ElementBase2 element in AppHost.lss.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        foreach (ElementBase2 element in AppHost.ltc.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        foreach (ElementBase2 element in AppHost.ltx.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
        foreach (ElementBase2 element in AppHost.lry.GetCommands())
        {
            element.SetHidden(onlyactive);
        }
    }

    public static void NotifyObjectsChanged()
    {
        foreach (ObjectGroup part in stlObjects)
        {
            part.OnObjectsChanged();
        }
        foreach (FLinkedCopy copy in linkedCopies)
        {
            copy.Render();
        }
    }

    public static void RefreshActiveObjects()
    {
        // Only shown parts redraw their children; NotifyObjectsChanged instead visits every part
        // and every linked copy.
        foreach (ObjectGroup part in stlObjects.Where(a => a.IsShown))
        {
            part.DrawChildren();
        }
    }

    public static void ProcessActiveObjectParts()
    {
        foreach (ObjectGroup part in stlObjects)
        {
            if (!part.IsShown)
                continue;

            foreach (MeshModel mesh in part.GetAllMeshes())
            {
                // Each mesh of a shown part is rendered with no options and a null second
                // argument.
                mesh.Render(default(DrawOptions?), null);
            }
        }
    }

    public static void NotifyObjectsSaved()
    {
        foreach (ObjectGroup part in stlObjects)
        {
            part.ClearPick();
        }
        foreach (FLinkedCopy copy in linkedCopies)
        {
            copy.PrintOutline();
        }
    }

    public static void NotifyExtraObjectsChanged()
    {
        foreach (PrintJob job in extraObjects)
        {
            job.Reset();
        }
    }

    // End View

    #region Settings

    public static Boolean GetBusy() => busy;

    public static void SetBusy(Boolean value) => busy = value;

    public static Boolean GetPaused() => paused;

    public static void SetPaused(Boolean value) => paused = value;

    public static float GetProgress() => progress;

    public static void SetProgress(float value) => progress = value;

    public static int GetColorIndex() => colorIndex;

    public static void SetColorIndex(int value) => colorIndex = value;

    public static SKColor NextObjectColor()
    {
        // The index moves before the palette is read and wraps 9 to 1. Example: from 8 it becomes
        // 9, is reset to 1, and with random colours the first entry, DodgerBlue, is returned. It
        // advances even when random colours are off.
        SetColorIndex(GetColorIndex() + 1);
        if (GetColorIndex() == 9)
            SetColorIndex(1);

        if (defaultObjectColors.Count == 0)
        {
            #region FillColorList

            defaultObjectColors.Add(SKColors.DodgerBlue);
            defaultObjectColors.Add(SKColors.LimeGreen);
            defaultObjectColors.Add(SKColors.DarkMagenta);
            defaultObjectColors.Add(SKColors.LightCoral);
            defaultObjectColors.Add(SKColors.Violet);
            defaultObjectColors.Add(SKColors.Khaki);
            defaultObjectColors.Add(SKColors.DarkSeaGreen);
            defaultObjectColors.Add(SKColors.OliveDrab);
            defaultObjectColors.Add(SKColors.YellowGreen);

            #endregion
        }

        // Material colours win and take the print profile's background colour; otherwise random
        // colours read the palette at index minus 1, and plain mode returns the settings'
        // ObjectDefaultColor.
        if (!GetSettings().UseMaterialColors)
        {
            if (GetSettings().RandomColors)
            {
                return defaultObjectColors[GetColorIndex() - 1];
            }
            else
            {
                return GetSettings().ObjectDefaultColor;
            }
        }
        else
        {
            return GetPrintProfile().GetBackgroundColor();
        }
    }

    public static SKColor GetSliceColor(int index)
    {
        if (sliceColors.Count == 0)
        {
            #region FillColorList
            sliceColors.Add(SKColors.Yellow);
            sliceColors.Add(SKColors.Orange);
            sliceColors.Add(SKColors.Red);
            sliceColors.Add(SKColors.Green);
            sliceColors.Add(SKColors.Blue);
            sliceColors.Add(SKColors.Purple);
            sliceColors.Add(SKColors.Pink);
            sliceColors.Add(SKColors.Brown);
            sliceColors.Add(SKColors.DarkBlue);
            sliceColors.Add(SKColors.Aqua);
            sliceColors.Add(SKColors.Magenta);
            sliceColors.Add(SKColors.Maroon);
            sliceColors.Add(SKColors.DarkGray);
            sliceColors.Add(SKColors.DarkOliveGreen);
            sliceColors.Add(SKColors.MidnightBlue);
            sliceColors.Add(SKColors.MediumSeaGreen);
            sliceColors.Add(SKColors.Lime);
            sliceColors.Add(SKColors.CadetBlue);
            #endregion
        }

        // Example: index 20 gives 20 % 18 = 2, which is Red. A negative index gives a negative
        // remainder in C#, which the list indexer rejects.
        return sliceColors[index % sliceColors.Count];
    }

    public static Boolean IsRendering() => rendering;

    public static void SetRendering(Boolean value) => rendering = value;

    public static Boolean IsPreviewVisible() => previewVisible;

    public static void SetPreviewVisible(Boolean value) => previewVisible = value;

    public static Boolean IsOverlayVisible() => overlayVisible;

    public static void SetOverlayVisible(Boolean value) => overlayVisible = value;

    #endregion

    #region ViewLogic

    /// <summary>
    /// Computed on each call without storing anything. UpdateMoveDelta stores both the raw
    /// difference and its Normalized result.
    /// </summary>
    public static Vector33 GetMoveDelta() => (pickPosition - pickOrigin).Normalized();

    public static void UpdateMoveDelta()
    {
        pickDelta = pickPosition - pickOrigin;
        pickDirection = pickDelta.Normalized();
    }

    /// <summary>
    /// The factor converts a value in the given unit to millimetres: 2 inches give 2 × 25.4 = 50.8.
    /// Units not listed give 1.
    /// </summary>
    public static float GetUnitScale(FUnit value)
    {
        switch (value)
        {
            case FUnit.Millimeters: return 1;
            case FUnit.Micrometers: return 0.001f;
            case FUnit.Nanometers: return 0.000001f;
            case FUnit.Meters: return 1000;
            case FUnit.Centimeters: return 10;
            case FUnit.Inches: return 25.4f;
            case FUnit.Micro_inches: return 0.0000254f;
            case FUnit.Feet: return 304.8f;
            case FUnit.Yards: return 914.4f;
            default: return 1;
        }
    }

    /// <summary>
    /// The culture of a name from the string table; a name the runtime does not know as a culture
    /// (as the stand-in string table gives) is the invariant culture.
    /// </summary>
    private static CultureInfo CultureOrInvariant(string name)
    {
        // Only CultureNotFoundException is caught; a null name raises a different exception and is
        // not handled here.
        try
        {
            return new CultureInfo(name);
        }
        catch (CultureNotFoundException)
        {
            return CultureInfo.InvariantCulture;
        }
    }

    /// <summary>
    /// Thirteen looked-up names are resolved, unknown ones to the invariant culture, so several
    /// invariant entries can appear; the list is then replaced by a copy sorted by DisplayName.
    /// </summary>
    public static void InitCultures()
    {
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513635)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032511515)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513647)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513563)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513543)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513587)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513599)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513579)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032514007)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513987)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032513999)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032514043)));
        cultures.Add(CultureOrInvariant(EncodedStringTable.LookupString(-2032514023)));
        cultures = cultures.OrderBy(c => c.DisplayName).ToList();
    }

    /// <summary>
    /// Grows a box over the secondary bounds of the shown Single parts; with none, min and max keep
    /// their sentinels and a zero box at the origin is returned.
    /// </summary>
    public static BoundingBox2 GetBoundingBox()
    {
        Vector33 initialMin = new Vector33(float.MaxValue);
        Vector33 initialMax = new Vector33(float.MinValue);
        Vector33 min = new Vector33(float.MaxValue);
        Vector33 max = new Vector33(float.MinValue);
        foreach (ObjectGroup part in GetSelectedObjects())
        {
            max = Vector33.ComponentMax(part.GetSecondaryBounds().GetMax(), max);
            min = Vector33.ComponentMin(part.GetSecondaryBounds().GetMin(), min);
        }
        if (!min.Equals(initialMin) && !max.Equals(initialMax))
            return new BoundingBox2(min, max);
        return new BoundingBox2(Vector33.Zero, Vector33.Zero);
    }
    #endregion

    #region Slicing

    public static ILayerSource GetSlicer() => slicer;

    public static void SetSlicer(ILayerSource value) => slicer = value;

    /// <summary>
    /// A new layer model is created on each call but only stored when there is no slicer or its
    /// type differs; the return value tells RefreshSlicing to replan.
    /// </summary>
    private static bool UpdateSlicerType()
    {
        bool changed = false;
        ILayerSource model = GetPrintProfile().CreateLayerModel();
        if (GetSlicer() == null || GetSlicer().GetType() != model.GetType())
        {
            SetSlicer(model);
            changed = true;
        }
        return changed;
    }

    private static void CheckObjectPlacement()
    {
        // Dead zones count only when SectionDeadZone is set. The platform is centred on the
        // origin. Example: SizeX 120 and DeadzoneXmin 5 require min X of at least -55.
        float deadXmin = GetMachine().SectionDeadZone ? GetMachine().DeadzoneXmin : 0f;
        float deadXmax = GetMachine().SectionDeadZone ? GetMachine().DeadzoneXmax : 0f;
        float deadYmin = GetMachine().SectionDeadZone ? GetMachine().DeadzoneYmin : 0f;
        float deadYmax = GetMachine().SectionDeadZone ? GetMachine().DeadzoneYmax : 0f;
        float halfX = GetMachine().SizeX / 2f;
        float halfY = GetMachine().SizeY / 2f;
        float sizeZ = GetMachine().SizeZ;

        foreach (ObjectGroup part in GetSelectedObjects())
        {
            // A part without secondary bounds is reset first, so the bounds read below exist.
            if (part.GetSecondaryBounds() == null)
                part.ResetDisplay();

            Vector33 min = part.GetSecondaryBounds().GetMin();
            Vector33 max = part.GetSecondaryBounds().GetMax();
            if (max.Z > maxObjectHeight)
                maxObjectHeight = max.Z;

            // A top above SizeZ is counted among the outside-X/Y warnings, not in a category of
            // its own.
            if (min.X < -halfX + deadXmin || max.X > halfX - deadXmax ||
                min.Y < -halfY + deadYmin || max.Y > halfY - deadYmax ||
                max.Z > sizeZ)
            {
                outsideXyCount++;
                outsideXyNames = outsideXyNames + part.Label + EncodedStringTable.LookupString(-2032509674);
            }
            // A tolerance of 0.0001 below zero counts as on the plate, while the floating test
            // further down uses strictly above 0. A Single part with min Z 0.00005 is reported as
            // floating.
            if (min.Z < -0.0001f)
            {
                belowPlateCount++;
                belowPlateNames = belowPlateNames + part.Label + EncodedStringTable.LookupString(-2032509674);
            }
            // Overlay counts are used only for Single parts whose overlay is analysed and not
            // stale.
            if (part.GetAlignment() == DisplayLayer.Single && part.overlay != null && part.overlay.IsAnalysed() && !part.overlay.IsStale)
            {
                int supportCount = part.overlay.GetFirstIssueCount();
                if (supportCount > 0)
                {
                    supportVolumeTotal += supportCount;
                    supportNames = supportNames + part.Label + EncodedStringTable.LookupString(-2032513939) + supportCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032495304() + EncodedStringTable.LookupString(-2032509674);
                }
                int extra = part.overlay.GetSecondIssueCount();
                if (extra > 0)
                {
                    extraCount += extra;
                    extraNames = extraNames + part.Label + EncodedStringTable.LookupString(-2032513939) + extra.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText237() + EncodedStringTable.LookupString(-2032509674);
                }
                int warnings = part.overlay.GetThirdIssueCount();
                if (warnings > 0)
                {
                    warnCount++;
                    warnNames = warnNames + part.Label + EncodedStringTable.LookupString(-2032513939) + warnings.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText274() + EncodedStringTable.LookupString(-2032509674);
                }
            }
            if (part.GetAlignment() == DisplayLayer.Single && part.GetSecondaryBounds().GetMin().Z > 0f)
            {
                floatingCount++;
                floatingNames = floatingNames + part.Label + EncodedStringTable.LookupString(-2032509674);
            }
            // The broken-model check reads only the first mesh's HasMarks and runs only when
            // WarnForBrokenModelsOnPlatform is set.
            if (part.GetAlignment() == DisplayLayer.Single && GetSettings().WarnForBrokenModelsOnPlatform && part.GetAllMeshes().Count > 0 && part.GetAllMeshes()[0].HasMarks())
            {
                brokenModelCount++;
                brokenModelNames = brokenModelNames + part.Label + EncodedStringTable.LookupString(-2032509674);
            }
        }
    }

    /// <summary>
    /// Copies get only the outside and below-plate checks, with the same limits as parts; a copy
    /// without bounds from CreateLabel(true) is skipped, and copies add no floating, overlay or
    /// broken warnings.
    /// </summary>
    private static void CheckLinkedCopyPlacement()
    {
        float deadXmin = GetMachine().SectionDeadZone ? GetMachine().DeadzoneXmin : 0f;
        float deadXmax = GetMachine().SectionDeadZone ? GetMachine().DeadzoneXmax : 0f;
        float deadYmin = GetMachine().SectionDeadZone ? GetMachine().DeadzoneYmin : 0f;
        float deadYmax = GetMachine().SectionDeadZone ? GetMachine().DeadzoneYmax : 0f;
        float halfX = GetMachine().SizeX / 2f;
        float halfY = GetMachine().SizeY / 2f;
        float sizeZ = GetMachine().SizeZ;

        foreach (FLinkedCopy copy in linkedCopies.Where(a => a.IsVisible))
        {
            BoundingBox2 bounds = copy.CreateLabel(true);
            if (bounds != null)
            {
                Vector33 min = bounds.GetMin();
                Vector33 max = bounds.GetMax();
                if (max.Z > maxObjectHeight)
                    maxObjectHeight = max.Z;

                if (min.X < -halfX + deadXmin || max.X > halfX - deadXmax ||
                    min.Y < -halfY + deadYmin || max.Y > halfY - deadYmax ||
                    max.Z > sizeZ)
                {
                    outsideXyCount++;
                    outsideXyNames = outsideXyNames + copy.CopyName + EncodedStringTable.LookupString(-2032509674);
                }
                if (min.Z < -0.0001f)
                {
                    belowPlateCount++;
                    belowPlateNames = belowPlateNames + copy.CopyName + EncodedStringTable.LookupString(-2032509674);
                }
            }
        }
    }

    private static void CheckExtraObjectHeight()
    {
        if (extraObjects.Count > 0)
        {
            // The tallest job's layer count times the layer thickness in mm: 400 layers at 0.05
            // give 20, used if higher than the parts' top.
            maxObjectHeight = Math.Max(extraObjects.Max(a => a.LayerCount) * GetPrintProfile().GetLayerThicknessMm(), maxObjectHeight);
        }
    }

    private static void ResetWarnings()
    {
        belowPlateCount = 0;
        belowPlateNames = string.Empty;
        outsideXyCount = 0;
        outsideXyNames = string.Empty;
        supportVolumeTotal = 0;
        supportNames = string.Empty;
        extraCount = 0;
        extraNames = string.Empty;
        floatingCount = 0;
        floatingNames = string.Empty;
        brokenModelCount = 0;
        brokenModelNames = string.Empty;
        warnCount = 0;
        warnNames = string.Empty;
    }

    private static void TrimWarnings()
    {
        // Each list loses its last two characters and is then shortened to 60 characters by
        // StringUtil.Shorten.
        belowPlateNames = StringUtil.Shorten(StringUtil.TrimEndChars(belowPlateNames, 2), 60);
        outsideXyNames = StringUtil.Shorten(StringUtil.TrimEndChars(outsideXyNames, 2), 60);
        extraNames = StringUtil.Shorten(StringUtil.TrimEndChars(extraNames, 2), 60);
        supportNames = StringUtil.Shorten(StringUtil.TrimEndChars(supportNames, 2), 60);
        floatingNames = StringUtil.Shorten(StringUtil.TrimEndChars(floatingNames, 2), 60);
        warnNames = StringUtil.Shorten(StringUtil.TrimEndChars(warnNames, 2), 60);
        brokenModelNames = StringUtil.Shorten(StringUtil.TrimEndChars(brokenModelNames, 2), 60);
    }

    public static void RefreshSlicing()
    {
        // Without a machine or print profile nothing runs, so the previous warnings and slicer
        // stay as they were.
        if (GetMachine() == null || GetPrintProfile() == null)
            return;

        bool slicerChanged = UpdateSlicerType();
        maxObjectHeight = float.MinValue;
        ResetWarnings();
        // An empty scene takes the machine's full height without running any placement check.
        if (stlObjects.Count == 0 && extraObjects.Count == 0)
        {
            maxObjectHeight = GetMachine().SizeZ;
        }
        else
        {
            CheckObjectPlacement();
            CheckLinkedCopyPlacement();
            CheckExtraObjectHeight();
        }
        if (maxObjectHeight <= 0f)
            maxObjectHeight = GetMachine().SizeZ;

        // The non-short-circuit | evaluates GetOutdated even when the slicer was just replaced;
        // either case replans with GetSliceableParts(true) and the current print profile.
        if (GetSlicer().GetOutdated() | slicerChanged)
            GetSlicer().PlanLayers(GetSliceableParts(true), GetPrintProfile());

        // Trimming happens after planning and before the warnings are posted, so the messages use
        // the shortened name lists.
        TrimWarnings();
        previewBuilder?.UpdatePrintTime();
        if (AppStartup.GetMainWindow() != null)
        {
            MessageBus.GetInstance().Publish(new LocaleChangedMessage());
            ShowWarnings();
        }
    }

    /// <summary>
    /// Runs on the UI thread and stops when there is no scene view, the view is not active, or no
    /// application timer exists. Each category is passed to AddEntity, then gets a named message
    /// when its count is positive; below-plate, floating and broken are errors, the rest warnings,
    /// and only the first two also depend on a setting.
    /// </summary>
    private static void ShowWarnings()
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            if (AppStartup.GetMainWindow().SceneView == null)
                return;
            if (!AppStartup.GetMainWindow().SceneView.IsActive())
                return;
            AppStartup.GetMainWindow().SceneView.SetSliceCount(GetSlicer().GetSliceCount());
            if (AppStartup.GetApplicationTimer() == null)
                return;

            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.BelowPlatform);
            if (belowPlateCount > 0 && GetSettings().WarningPartBelowBuidPlatform)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(LocalizedStrings.ResourceText242() + EncodedStringTable.LookupString(-2032513250) + belowPlateNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Error, SceneEntity.BelowPlatform);
            }
            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.OutsidePlatform);
            if (outsideXyCount > 0 && GetSettings().WarningPartOutsideXYPlatform)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(LocalizedStrings.LocalizedText147() + EncodedStringTable.LookupString(-2032513250) + outsideXyNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Warning, SceneEntity.OutsidePlatform);
            }
            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.SupportIssues);
            if (supportVolumeTotal > 0)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(supportVolumeTotal.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032495309() + EncodedStringTable.LookupString(-2032513250) + supportNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Warning, SceneEntity.SupportIssues);
            }
            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.ExtraIssues);
            if (extraCount > 0)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(extraCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText238() + EncodedStringTable.LookupString(-2032513250) + extraNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Warning, SceneEntity.ExtraIssues);
            }
            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.FloatingParts);
            if (floatingCount > 0)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(floatingCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText005() + EncodedStringTable.LookupString(-2032513250) + floatingNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Error, SceneEntity.FloatingParts);
            }
            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.BrokenModels);
            if (brokenModelCount > 0)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(brokenModelCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0232() + EncodedStringTable.LookupString(-2032513250) + brokenModelNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Error, SceneEntity.BrokenModels);
            }
            AppStartup.GetApplicationTimer().AddEntity(SceneEntity.OverlayWarnings);
            if (warnCount > 0)
            {
                AppStartup.GetApplicationTimer().AddNamedEntity(warnCount.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0222() + EncodedStringTable.LookupString(-2032513250) + warnNames + EncodedStringTable.LookupString(-2032509569), MessageButtons.Warning, SceneEntity.OverlayWarnings);
            }
        });
    }
    #endregion

    #region Machines and Profiles

    public static FCore.pelleria.Machine GetMachine() => machine;

    public static void SetMachine(FCore.pelleria.Machine value) => machine = value;

    public static FCore.pelleria.PrintProfile GetPrintProfile() => printProfile;

    public static void SetPrintProfile(FCore.pelleria.PrintProfile value) => printProfile = value;

    public static FCore.pelleria.PrintProfile SecondaryPrintProfile
    {
        get { return secondaryPrintProfile; }
        set { secondaryPrintProfile = value; }
    }

    /// <summary>
    /// Lazily takes the first support profile of the current machine and refreshes the render
    /// queue; this needs a machine with at least one support profile, since First() throws on an
    /// empty list.
    /// </summary>
    public static FCore.pelleria.SupportProfile GetSupportProfile()
    {
        if (supportProfile == null)
        {
            supportProfile = GetMachine().supportprofiles.First();
            RenderQueue.Refresh();
            return supportProfile;
        }
        return supportProfile;
    }

    public static void SelectMachine(Guid id)
    {
        // An unknown id falls back to the first machine in the settings.
        SetMachine(GetSettings().Machines2.Where(a => a.Id.Equals(id)).FirstOrDefault());
        if (GetMachine() == null)
            SetMachine(GetSettings().Machines2.FirstOrDefault());

        // These refreshes run while the previous profiles are still selected; SelectPrintProfile
        // below refreshes again with the new one.
        RefreshSlicing();
        RefreshPreview();
        SceneOverlay.RequestRebuild();
        if (GetSettings().DrawOutsideBuildTableWarning)
            buildTableBounds = new Vector4(GetMachine().GetUsableVolume(), 1f);

        GetMachine().EnsureDefaultProfiles();
        // Default profiles sort first and ties go by name: a default "B" is chosen over a
        // non-default "A".
        SelectSupportProfile(GetMachine().supportprofiles.OrderByDescending(a => a.Default).ThenBy(a => a.SName).First().SId);
        SelectPrintProfile(MachineSettingsHelper.GetPrimaryProfiles(GetMachine()).First().PId);
        // A secondary print profile is chosen only for machines with more than one material;
        // otherwise it is cleared.
        if (GetMachine().MaterialCount > 1)
            SelectSecondaryPrintProfile(MachineSettingsHelper.GetSecondaryProfiles(GetMachine()).First().PId);
        else
            SecondaryPrintProfile = null;

        MessageBus.GetInstance().Publish(new OptionFlags());
        MessageBus.GetInstance().Publish(new ModelUnloadedMessage());
    }

    public static void SelectSupportProfile(Guid id)
    {
        // An id that is not on the current machine changes nothing and publishes nothing.
        FCore.pelleria.SupportProfile profile = GetMachine().supportprofiles.Where(a => a.SId.Equals(id)).FirstOrDefault();
        if (profile == null)
            return;

        supportProfile = profile;
        RenderQueue.Refresh();
        MessageBus.GetInstance().Publish(new ProfileLoadedArgs());
    }

    public static void SelectPrintProfile(Guid id)
    {
        FCore.pelleria.PrintProfile profile = GetMachine().printprofiles.Where(a => a.PId.Equals(id)).FirstOrDefault();
        if (profile == null)
            return;

        // Sets the profile, makes sure material sets exist, refreshes slicing and preview, marks
        // overlay labels for rebuild and, with material colours on, recolours the first mesh of
        // each part before publishing the change.
        SetPrintProfile(profile);
        EnsureMaterialSets();
        RefreshSlicing();
        RefreshPreview();
        SceneOverlay.labelsBuilt = false;
        if (GetSettings().UseMaterialColors)
        {
            foreach (ObjectGroup part in stlObjects)
            {
                part.GetAllMeshes().First().SetVisibleColor(GetPrintProfile().GetBackgroundColor());
            }
        }
        MessageBus.GetInstance().Publish(new PrintProfileChangedMessage());

        FCore.pelleria.SupportProfile preferred = null;
        // The preferred support profile is looked up by id first and by unique key only when that
        // fails; profiles with a null unique key are skipped in the key search.
        if (profile.SupportProfileIdPreferred.HasValue)
            preferred = GetMachine().supportprofiles.FirstOrDefault(a => a.SId.Equals(profile.SupportProfileIdPreferred.Value));
        if (preferred == null && !string.IsNullOrEmpty(profile.SupportProfileUniqueKeyPreferred))
            preferred = GetMachine().supportprofiles.Where(a => a.SUniqueKey != null).FirstOrDefault(a => a.SUniqueKey.Equals(profile.SupportProfileUniqueKeyPreferred));
        if (preferred != null)
            SelectSupportProfile(preferred.SId);
    }

    public static void SelectSecondaryPrintProfile(Guid id)
    {
        FCore.pelleria.PrintProfile profile = GetMachine().printprofiles.Where(a => a.PId.Equals(id)).FirstOrDefault();
        if (profile == null)
            return;

        // Only the preview is refreshed here; the slicer is planned from the primary profile and
        // is left alone.
        SecondaryPrintProfile = profile;
        EnsureMaterialSets();
        RefreshPreview();
        MessageBus.GetInstance().Publish(new SecondaryPrintProfileChangedMessage());
    }

    public static void SelectSupportProfileByIndex(int index)
    {
        // Indexes outside the machine's support profile list are ignored.
        if (index < 0 || index >= GetMachine().supportprofiles.Count)
            return;
        SelectSupportProfile(GetMachine().supportprofiles[index].SId);
    }

    public static void SelectPrintProfileByKey(string key)
    {
        if (string.IsNullOrEmpty(key))
            return;
        FCore.pelleria.PrintProfile profile = GetMachine().printprofiles.FirstOrDefault(a => a.PUniqueKey.Equals(key));
        if (profile != null)
            SelectPrintProfile(profile.PId);
    }

    /// <summary>
    /// Needs both a print profile and a machine. Each shown part on the listed layers that is not
    /// transforming is added with a quantity of 1 plus its visible linked copies: a part with three
    /// visible copies counts 4.
    /// </summary>
    public static void RefreshPreview()
    {
        if (GetPrintProfile() == null || GetMachine() == null)
            return;

        EnsureMaterialSets();
        previewBuilder.Reset();
        foreach (ObjectGroup part in stlObjects.Where(a => a.IsShown &&
                                                           (a.GetAlignment() == DisplayLayer.Support ||
                                                            a.GetAlignment() == DisplayLayer.Leader ||
                                                            a.GetAlignment() == DisplayLayer.Single ||
                                                            a.GetAlignment() == DisplayLayer.Service ||
                                                            a.GetAlignment() == DisplayLayer.Script ||
                                                            a.GetAlignment() == DisplayLayer.Clamp)))
        {
            if (!part.GetIsTransforming())
            {
                int count = 1 + linkedCopies.Count(c => c.GetSourceId().Equals(part.Id) && c.IsVisible);
                previewBuilder.AddStlPart(part, count);
            }
        }
        previewBuilder.UpdateCostAndTime();

        // Publishes true when any part, shown or not, reports GetIsSuspended.
        bool suspended = stlObjects.Count(a => a.GetIsSuspended()) > 0;
        MessageBus.GetInstance().Publish(new BoolOption(suspended));
    }

    private static void EnsureMaterialSets()
    {
        if (primaryMaterialSet == null)
            primaryMaterialSet = new ReportBuilder(ReportBuilder.SourceTypes.ToArray());
        if (secondaryMaterialSet == null)
            secondaryMaterialSet = new ReportBuilder(ReportBuilder.SourceTypes.ToArray());
    }

    public static void ResetMaterialSets()
    {
        primaryMaterialSet = null;
        secondaryMaterialSet = null;
    }
    #endregion

    #region Update

    public static void LoadVersion()
    {
        try
        {
            // The file version, with one looked-up substring removed, is parsed as an integer; any
            // failure is swallowed and installedVersion keeps its previous value.
            installedVersion = int.Parse(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.Replace(EncodedStringTable.LookupString(-2032509585), string.Empty));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Appends request type, white label, installed version, platform and console mode to the query
    /// under looked-up keys. One leading character is trimmed from a path starting with a looked-up
    /// prefix, and the query is joined with one of two looked-up separators, chosen by whether the
    /// path already contains or ends with them.
    /// </summary>
    public static string BuildDownloadUrl(string path, int requestType)
    {
        string query = EncodedStringTable.LookupString(-2032513946) + requestType.ToString();
        query = query + EncodedStringTable.LookupString(-2032513930) + ColorPalette.GetCurrentWhiteLabel().ToString();
        query = query + EncodedStringTable.LookupString(-2032513983) + installedVersion.ToString();
        query = query + EncodedStringTable.LookupString(-2032513967) + AppStartup.currentPlatform.ToString();
        query = query + EncodedStringTable.LookupString(-2032513886) + AppStartup.consoleMode.ToString();

        if (path.StartsWith(EncodedStringTable.LookupString(-2032513870)))
            path = StringUtil.TrimStartChars(path, 1);

        if (path.Contains(EncodedStringTable.LookupString(-2032511483)))
        {
            if (!path.EndsWith(EncodedStringTable.LookupString(-2032511483)))
                query = EncodedStringTable.LookupString(-2032511483) + query;
        }
        else if (path.Contains(EncodedStringTable.LookupString(-2032513910)))
        {
            if (!path.EndsWith(EncodedStringTable.LookupString(-2032513910)))
                query = EncodedStringTable.LookupString(-2032511483) + query;
        }
        else if (!path.EndsWith(EncodedStringTable.LookupString(-2032513910)))
        {
            query = EncodedStringTable.LookupString(-2032513910) + query;
        }
        // A set web service address (VendorWebService.BaseUrl, from RESINPREP_WEB_URL) takes the place of the built-in one.
        return VendorWebService.Address() + path + query;
    }

    public static Boolean IsMachineUpdateAvailable(FCore.pelleria.Machine machine)
    {
        // A null machine is logged and gives false.
        if (machine == null)
        {
            DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032513918));
            return false;
        }

        // Until a non-empty machine list has been loaded the answer is false; then it is true only
        // when the list entry for the machine's TypeId is newer and has a non-empty comment.
        if (!machineListLoaded)
            return false;

        if (machineListDtos == null)
            return false;

        if (machineListDtos.Count == 0)
            return false;

        FMachineListDto dto = machineListDtos.FirstOrDefault(a => a.TypeId == machine.TypeId);
        if (dto != null && machine.LastUpdated < dto.LastUpdate && !string.IsNullOrEmpty(dto.LastUpdateComment))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The machine must not be null here. Unlike IsMachineUpdateAvailable, a newer entry without a
    /// comment still gives a message, just without the comment text.
    /// </summary>
    public static string GetMachineUpdateMessage(FCore.pelleria.Machine machine)
    {
        if (!machineListLoaded)
            return string.Empty;

        if (machineListDtos == null)
            return string.Empty;

        if (machineListDtos.Count == 0)
            return string.Empty;

        FMachineListDto dto = machineListDtos.FirstOrDefault(a => a.TypeId == machine.TypeId);
        if (dto != null)
        {
            if (machine.LastUpdated < dto.LastUpdate)
            {
                if (!string.IsNullOrEmpty(dto.LastUpdateComment))
                {
                    return LocalizedStrings.ResourceText0602() + EncodedStringTable.LookupString(-2032513939) + dto.LastUpdate.ToString() + Environment.NewLine + Environment.NewLine + dto.LastUpdateComment;
                }
                else
                {
                    return LocalizedStrings.ResourceText0602() + EncodedStringTable.LookupString(-2032513939) + dto.LastUpdate.ToString();
                }
            }
        }

        return string.Empty;
    }

    public static void CheckForUpdates()
    {
        // Blocks the calling thread: a one-second sleep, then the wait inside
        // FetchPublishedVersions. Any exception marks the machine list as failed.
        Thread.Sleep(1000);

        try
        {
            FetchPublishedVersions();

            SettingsManager manager = new SettingsManager();
            manager.DownloadMachineList(0, null, new MessageCallback(OnMachineListFetched), false);

            CheckProductMedia();
        }
        catch (Exception)
        {
            machineListFailed = true;
        }
    }

    private static void OnMachineListFetched(bool failed, object data, string message)
    {
        if (failed)
        {
            machineListFailed = true;
        }
        else
        {
            // The callback's data is cast straight to the list type; machineUpdateAvailable is set
            // when any configured machine has a newer entry with a comment.
            machineListDtos = (List<FMachineListDto>)data;

            try
            {
                foreach (FCore.pelleria.Machine machine in GetSettings().Machines2)
                {
                    FMachineListDto dto = machineListDtos.FirstOrDefault(a => a.TypeId == machine.TypeId);
                    if (dto != null && machine.LastUpdated < dto.LastUpdate && !string.IsNullOrEmpty(dto.LastUpdateComment))
                    {
                        machineUpdateAvailable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                // An exception while scanning machines is written to the console and rethrown, so
                // machineListLoaded is not set in that case.
                throw;
            }
        }
        // Set after failure too, so the update queries treat the list as loaded while it may still
        // be null.
        machineListLoaded = true;
        if (AppStartup.GetMainWindow() != null)
        {
            SelectionHelper.InvokeOnUiThread(ShowUpdateNotice);
        }
    }

    private static void ShowUpdateNotice()
    {
        // Each notice needs the application timer; a missing timer skips the new-version widget
        // and stops before the machine-update widget.
        if (newVersionAvailable)
        {
            string message = LocalizedStrings.ResourceText0612() +
                             EncodedStringTable.LookupString(-2032513169) + latestVersion.ToString() +
                             EncodedStringTable.LookupString(-2032513183) + installedVersion.ToString() +
                             EncodedStringTable.LookupString(-2032513165);
            ApplicationTimer timer = AppStartup.GetApplicationTimer();
            if (timer != null)
            {
                timer.AddCommandWidget(message, typeof(ArcGaugeDrawer), true, delegate (object sender, EventArgs e) { AppHost.lsp.Refresh(); });
            }
        }
        if (machineUpdateAvailable)
        {
            ApplicationTimer timer = AppStartup.GetApplicationTimer();
            if (timer == null)
                return;
            timer.AddCommandWidget(LocalizedStrings.ResourceText0672(), typeof(ArcGaugeDrawer), true, delegate (object sender, EventArgs e) { AppHost.lns.ndp(EncodedStringTable.LookupString(-2032513212), null); });
        }
    }

    private static void FetchPublishedVersions()
    {
        // Polls every 50 ms until the download callback clears the flag; the loop ends only when
        // the callback runs, failed or not.
        bool waiting = true;
        new ListDownloader(new MessageCallback(delegate (bool failed, object data, string message)
        {
            if (!failed)
            {
                publishedVersions = (List<PublishesDto>)data;
                List<PublishesDto> stable = publishedVersions.Where(v => v.Stable).ToList();
                // Only the first stable entry in list order is compared. Example: installed 120
                // and first stable 125 set latestVersion to 125 and raise the flag.
                if (stable.Count > 0 && stable[0].Version > installedVersion)
                {
                    latestVersion = stable[0].Version;
                    newVersionAvailable = true;
                }
            }
            waiting = false;
        }), null, ColorPalette.GetCurrentWhiteLabel()).Start2(true);

        while (waiting)
        {
            Thread.Sleep(50);
        }
    }

    private static void CheckProductMedia()
    {
        // Requests the media stamp with request type 401; the reply is decrypted with the white
        // label and deserialized, and a newer LastUpdatedUtc starts DownloadProductMedia. Any
        // error leaves things as they are.
        using (System.Net.WebClient webClient = new System.Net.WebClient())
        {
            webClient.Encoding = System.Text.Encoding.UTF8;
            webClient.DownloadDataCompleted += delegate (object a, System.Net.DownloadDataCompletedEventArgs d)
            {
                if (d.Error != null)
                {
                    return;
                }
                try
                {
                    var info = JsonSerializer.Deserialize<ProductMediaInfo>(Cipher.DecryptToString(d.Result, ColorPalette.GetCurrentWhiteLabel()), JsonFile.CreateJsonOptions(false));
                    if (IsMediaOutdated(info.LastUpdatedUtc))
                    {
                        DownloadProductMedia();
                    }
                }
                catch (Exception) { return; }
            };

            try
            {
                System.Uri url = new System.Uri(BuildDownloadUrl(EncodedStringTable.LookupString(-2032513796), 401));
                webClient.DownloadDataAsync(url);
            }
            catch (Exception) { return; }
        }
    }

    private static void DownloadProductMedia()
    {
        // Uses request type 400. Only a non-null list replaces the stored media: the stamp is
        // written first, then storage is cleared and each entry is saved.
        using (System.Net.WebClient webClient = new System.Net.WebClient())
        {
            webClient.Encoding = System.Text.Encoding.UTF8;
            webClient.DownloadDataCompleted += delegate (object a, System.Net.DownloadDataCompletedEventArgs d)
            {
                List<ProductMediaDto> productMedias = null;

                if (d.Error != null)
                {
                    return;
                }
                try
                {
                    productMedias = JsonSerializer.Deserialize<List<ProductMediaDto>>(Cipher.DecryptToString(d.Result, ColorPalette.GetCurrentWhiteLabel()), JsonFile.CreateJsonOptions(false));
                    if (productMedias != null)
                    {
                        SaveMediaStamp();
                        ProductMediaDto.ClearStorage();
                        foreach (ProductMediaDto p in productMedias)
                        {
                            p.Save();
                        }
                    }
                }
                catch (Exception) { }
            };

            try
            {
                System.Uri url = new System.Uri(BuildDownloadUrl(EncodedStringTable.LookupString(-2032513850), 400));
                webClient.DownloadDataAsync(url);
            }
            catch (Exception) { return; }
        }
    }

    private static string GetMediaStampPath()
    {
        return AppStartup.GetDataFolder() + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032514257);
    }

    /// <summary>
    /// Without a stamp file, the reference is nine years before now. A stamp that fails to parse
    /// sets it to DateTime.MinValue, so any update time counts as newer. The stamp is written with
    /// ToString in the current culture and read back with TryParse in the same culture.
    /// </summary>
    private static bool IsMediaOutdated(DateTime lastUpdated)
    {
        DateTime now = DateTime.Now;
        DateTime last = now.AddYears(-9);
        if (File.Exists(GetMediaStampPath()))
        {
            DateTime.TryParse(File.ReadAllText(GetMediaStampPath()), out last);
        }
        return lastUpdated > last;
    }

    private static void SaveMediaStamp()
    {
        File.WriteAllText(GetMediaStampPath(), DateTime.UtcNow.ToString());
    }
    #endregion

    #region SliceView
    /// <summary>
    /// Returns the clipping plane of the lower (0) or upper (1) slice marker
    /// </summary>
    public static Vector4 GetSliceMarkerPlane(int index)
    {
        // While unlocked, every index gives a zero plane; locked, 0 gives the lower plane, 1 the
        // upper, and any other index zero.
        if (!sliceLocked)
        {
            return Vector4.Zero;
        }

        if (index == 1)
            return upperSlicePlane;

        if (index == 0)
            return lowerSlicePlane;

        return Vector4.Zero;
    }

    /// <summary>
    /// true if the point lies outside the visible slice range
    /// </summary>
    public static Boolean IsAtSliceLimit(Vector33 value)
    {
        // An inactive slice view clips nothing. In double mode a point outside lower to upper is
        // at the limit (lower 2 and upper 5: Z 6 is); in single mode any point above the lower
        // bound is.
        if (!sliceActive)
            return false;

        if (GetSettings().SliceTrackBarDouble)
        {
            if ((value.Z < sliceLowerBound) || (value.Z > sliceUpperBound))
            {
                return true;
            }
        }
        else
        {
            if (value.Z > sliceLowerBound)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// true if the height lies on one of the slice markers
    /// </summary>
    public static Boolean IsAtSliceHeight(float height, Boolean prep)
    {
        if (!sliceActive)
            return false;

        // With prep set, positive heights move down half a layer. LayerThickness 50 gives a shift
        // of 0.025 and a match tolerance of 50 / 10000 = 0.005, so 1.025 matches a marker at 1.0.
        if (height > 0 & prep)
            height = height - (0.5f * (((float)GetPrintProfile().LayerThickness) / 1000));

        float 
           min = ((float)GetPrintProfile().LayerThickness) / 10000;
        if (hasLowerSlice)
        {
            if (Math.Abs(height - sliceLowerBound) < min)
                return true;
        }
        if (hasUpperSlice)
        {
            if (Math.Abs(height - sliceUpperBound) < min)
                return true;
        }
        return false;
    }

    public static void UpdateSliceRange(int min, int max)
    {
        // Everything is cleared first; the bounds keep old values but the flags and indexes say no
        // marker is set. int.MinValue and int.MaxValue mean "no marker", and a layer that
        // GetLayerAt cannot find also leaves the marker unset.
        sliceActive = false;
        hasLowerSlice = false;
        hasUpperSlice = false;

        lowerSlicePlane = Vector4.Zero;
        upperSlicePlane = Vector4.Zero;
        lowerSliceIndex = -1;
        upperSliceIndex = -1;

        if (GetSettings().SliceTrackBarDouble)
        {
            if (min != int.MinValue)
            {
                Segment2 layer = GetSlicer().GetLayerAt(min);

                if (layer != null)
                {
                    sliceActive = true;
                    sliceLowerBound = layer.Center;
                    lowerSliceIndex = min;
                    // The lower plane z - bound = 0 faces up and the upper plane faces down: a
                    // centre of 3.2 gives (0, 0, 1, -3.2) below and (0, 0, -1, 3.2) above.
                    lowerSlicePlane = new Vector4(0f, 0f, 1f, -sliceLowerBound);
                    hasLowerSlice = true;
                }
            }
            if (max != int.MaxValue)
            {
                Segment2 layer = GetSlicer().GetLayerAt(max);

                if (layer != null)
                {
                    sliceActive = true;
                    sliceUpperBound = layer.Center;
                    upperSliceIndex = max;
                    upperSlicePlane = new Vector4(0f, 0f, -1f, sliceUpperBound);
                    hasUpperSlice = true;
                    return;
                }
            }
        }
        else
        {
            if (min != int.MinValue)
            {
                Segment2 layer = GetSlicer().GetLayerAt(min);

                if (layer != null)
                {
                    sliceActive = true;
                    sliceLowerBound = layer.Center;
                    lowerSliceIndex = min;
                    // In single mode the lower marker uses the downward-facing form that double
                    // mode gives the upper marker.
                    lowerSlicePlane = new Vector4(0f, 0f, -1f, sliceLowerBound);
                    hasLowerSlice = true;
                }
            }
        }
    }

    public static void DisableSliceLock()
    {
        sliceLocked = false;
    }

    public static void EnableSliceLock()
    {
        sliceLocked = true;
    }
    #endregion
}
