/*
 * Generates support structures for a list of object groups as a background job, one object at a
 * time. For each object, Execute captures the transformed normals and vertices and starts a
 * signed-distance grid build on a worker task. It then runs up to three stages chosen at start.
 * AnalyzeSurfaces records minima, overhang regions and crease chains as operations on the object's
 * PartSupports. PlaceSupportPoints turns those operations into nodes and colour-codes nodes that
 * are invalid, masked, probe negative in the grid or sit too close together. BuildSupports plans a
 * path per valid node, builds the profile's structure type into an export batch and commits it
 * through the undo history; placement and building wait on the sdfBuilding flag, and StopRequested
 * is polled throughout so remaining stages and objects are skipped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Background job that analyses the objects to print and generates their
/// support structures from the assigned support profile.
/// </summary>
internal sealed class SupportGenerator : BackgroundJob, IProgressReporter, System.IDisposable {
    /// <summary>
    /// Held by reference and shared with the caller: the constructor can change its
    /// SupportStructureType, and every diameter, threshold and switch below is read from it on each
    /// call.
    /// </summary>
    private FCore.pelleria.SupportProfile profile;
    /// <summary>
    /// The three stage switches set by Start or StartImmediate; Execute checks each one, and
    /// runAnalysis also decides whether the object may be lifted above the base.
    /// </summary>
    private bool runAnalysis;
    private bool placePoints;
    private bool buildStructures;
    private List<FCore.objects.ObjectGroup> objects;
    /// <summary>
    /// The object group whose PartSupports every stage reads and writes; Execute replaces it at the
    /// top of each loop pass.
    /// </summary>
    private FCore.objects.ObjectGroup currentObject;
    private MeshModel mesh;
    private Stopwatch stopwatch;
    /// <summary>
    /// Transformed per-triangle normals and per-vertex positions of the current mesh, captured in
    /// Execute before any stage runs and set back to null after each object; the detectors, the
    /// placers and the SDF task all read them through these fields.
    /// </summary>
    private Vector33[] triangleNormals;
    private Vector33[] vertices;
    /// <summary>
    /// One flag per transformed vertex, allocated and filled by FindSupportContacts during analysis
    /// and later handed to crease point placement.
    /// </summary>
    private bool[] contactFlags;
    private TimingLog timingLog;
    /// <summary>
    /// Z level passed to every operation's DrawGeometry; Execute sets it from the object's
    /// GetAngle() plus the slice level of layer 0.
    /// </summary>
    private float floorHeight;
    private TileGrid tileGrid;
    /// <summary>
    /// Collects the trackers and batches produced for the current object; BuildSupports commits it
    /// as one undo step.
    /// </summary>
    private CompositeGroup resultGroup;
    /// <summary>
    /// Built on the worker task that Execute starts; stages that need it call WaitForSdf first.
    /// </summary>
    private VoxelSdfGrid sdfGrid;
    /// <summary>
    /// True from just before the SDF task starts until BuildSdfGrid returns, including when the
    /// build throws, so the polling loops that watch it can end.
    /// </summary>
    private bool sdfBuilding;
    private bool busy;
    /// <summary>
    /// Read once per Execute. A triangle whose normal Z is at or below criticalOverhangCos counts
    /// as critical; one whose Z lies between criticalOverhangCos and nonCriticalOverhangCos counts
    /// as non-critical.
    /// </summary>
    private float criticalOverhangCos;
    private float nonCriticalOverhangCos;
    /// <summary>
    /// Running numbers appended to operation labels: crease chains of both kinds share
    /// flatSupportCount, and surface regions of both kinds share poleSupportCount. ClearGenerated
    /// resets both to zero.
    /// </summary>
    public int flatSupportCount;
    public int poleSupportCount;
    /// <summary>
    /// Incremented by ReportStep and reset to zero for each object, so the progress percentage
    /// restarts per object.
    /// </summary>
    private int progressStep;
    /// <summary>
    /// Set when an object is lifted above the base, and passed to the undo step that BuildSupports
    /// records.
    /// </summary>
    private bool objectMoved;
    /// <summary>
    /// Filled concurrently by the Apply calls on planned support paths in BuildSupports;
    /// BuildSupports replaces the bag at the start of every build, and split scaffolding receives a
    /// list snapshot of it.
    /// </summary>
    public ConcurrentBag<PartPair> connectionBodies = new ConcurrentBag<PartPair>();

    public SupportGenerator(LogCallback log, ExportContext2 context, List<FCore.objects.ObjectGroup> objects, FCore.pelleria.SupportProfile profile) : base(context, log) {
        SetObjects(objects);
        SetProfile(profile);
        SetStopwatch(new Stopwatch());
        SetTimingLog(new TimingLog(LocalizedStrings.LocalizedText2213()));
        // LargeLattice needs PowerLatticeCommand.HasLicense(); without it the shared profile
        // itself is switched to SplitScaffolding, so the caller sees the change as well.
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.LargeLattice) {
            if (!PowerLatticeCommand.HasLicense()) {
                GetProfile().SupportStructureType = FCore.pelleria.SupportStructureType.SplitScaffolding;
            }
        }
    }

    public static Stopwatch sharedStopwatch = new Stopwatch();

    /// <summary>
    /// Gets the support profile used for the generation.
    /// </summary>
    public FCore.pelleria.SupportProfile GetProfile() {
        return profile;
    }

    /// <summary>
    /// Sets the support profile used for the generation.
    /// </summary>
    public void SetProfile(FCore.pelleria.SupportProfile a) {
        profile = a;
    }

    /// <summary>
    /// Determines whether the surfaces are analysed for support points.
    /// </summary>
    public bool GetRunAnalysis() {
        return runAnalysis;
    }

    public void SetRunAnalysis(bool a) {
        runAnalysis = a;
    }

    /// <summary>
    /// Determines whether support points are placed.
    /// </summary>
    public bool GetPlacePoints() {
        return placePoints;
    }

    public void SetPlacePoints(bool a) {
        placePoints = a;
    }

    /// <summary>
    /// Determines whether the support structures are built.
    /// </summary>
    public bool GetBuildStructures() {
        return buildStructures;
    }

    public void SetBuildStructures(bool a) {
        buildStructures = a;
    }

    /// <summary>
    /// Gets the objects to be supported.
    /// </summary>
    public List<FCore.objects.ObjectGroup> GetObjects() {
        return objects;
    }

    public void SetObjects(List<FCore.objects.ObjectGroup> a) {
        objects = a;
    }

    /// <summary>
    /// Gets the object currently being processed.
    /// </summary>
    public FCore.objects.ObjectGroup GetCurrentObject() {
        return currentObject;
    }

    public void SetCurrentObject(FCore.objects.ObjectGroup a) {
        currentObject = a;
    }

    public MeshModel GetMesh() {
        return mesh;
    }

    public void SetMesh(MeshModel a) {
        mesh = a;
    }

    public Stopwatch GetStopwatch() {
        return stopwatch;
    }

    public void SetStopwatch(Stopwatch a) {
        stopwatch = a;
    }

    public Vector33[] GetTriangleNormals() {
        return triangleNormals;
    }

    public void SetTriangleNormals(Vector33[] a) {
        triangleNormals = a;
    }

    public Vector33[] GetVertices() {
        return vertices;
    }

    public void SetVertices(Vector33[] a) {
        vertices = a;
    }

    private bool[] GetContactFlags() {
        return contactFlags;
    }

    private void SetContactFlags(bool[] a) {
        contactFlags = a;
    }

    public TimingLog GetTimingLog() {
        return timingLog;
    }

    public void SetTimingLog(TimingLog a) {
        timingLog = a;
    }

    public float GetFloorHeight() {
        return floorHeight;
    }

    public void SetFloorHeight(float a) {
        floorHeight = a;
    }

    public TileGrid GetTileGrid() {
        return tileGrid;
    }

    public void SetTileGrid(TileGrid a) {
        tileGrid = a;
    }

    public CompositeGroup GetResultGroup() {
        return resultGroup;
    }

    public void SetResultGroup(CompositeGroup a) {
        resultGroup = a;
    }

    public VoxelSdfGrid GetSdfGrid() {
        return sdfGrid;
    }

    public void SetSdfGrid(VoxelSdfGrid a) {
        sdfGrid = a;
    }

    private bool GetSdfBuilding() {
        return sdfBuilding;
    }

    private void SetSdfBuilding(bool a) {
        sdfBuilding = a;
    }

    private bool GetBusy() {
        return busy;
    }

    /// <summary>
    /// Pauses the scene before the job starts; Execute unpauses it only after every object is
    /// handled. Start and StartImmediate differ only in the argument they pass to Start2.
    /// </summary>
    public void Start(bool analyze, bool place, bool build) {
        SetRunAnalysis(analyze);
        SetPlacePoints(place);
        SetBuildStructures(build);
        SceneState.SetPaused(true);
        base.Start2(false);
    }

    public void StartImmediate(bool analyze, bool place, bool build) {
        SetRunAnalysis(analyze);
        SetPlacePoints(place);
        SetBuildStructures(build);
        SceneState.SetPaused(true);
        base.Start2(true);
    }

    /// <summary>
    /// For each object: wait for its transform, optionally lift it above the base, capture the
    /// transformed geometry, and start the SDF build in the background. Then run analysis,
    /// placement and building in that order, each skipped once StopRequested is set.
    /// </summary>
    protected override void Execute() {
        if (Debugger.IsAttached) {
            DebugDraw.FlushAll();
        }
        // Progress and timing restart for each run before any object is processed.
        progressStep = 0;
        GetTimingLog().Reset();
        // Both thresholds are read once, so scene changes made while the job runs do not affect
        // this run.
        criticalOverhangCos = SceneState.GetCriticalOverhangCos();
        nonCriticalOverhangCos = SceneState.GetNonCriticalOverhangCos();
        // Objects reached after StopRequested is set are skipped, but the clean-up after the loop still
        // runs for all of them.
        foreach (FCore.objects.ObjectGroup obj in GetObjects()) {
            if (StopRequested) {
                continue;
            }
            // The null-conditional call lets objects without an overlay pass through.
            obj.overlay?.MarkStale();
            SetCurrentObject(obj);
            // An existing support set is disposed and then reused, while a missing one is created,
            // so PartSupports is non-null for every step that follows.
            if (GetCurrentObject().PartSupports != null) {
                GetCurrentObject().PartSupports.Dispose();
            } else {
                GetCurrentObject().PartSupports = new SupportObjectSet();
            }
            // Only the first mesh returned by GetAllMeshes is analysed and supported for this
            // object.
            SetMesh(obj.GetAllMeshes().First());
            // Polls every 50 ms until the transform finishes. Setting StopRequested ends the wait, but the
            // rest of the body still runs, with each stage skipped.
            while (obj.GetIsTransforming()) {
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032621505));
                Thread.Sleep(50);
                if (StopRequested) {
                    break;
                }
            }
            // Normals are recomputed after the transform wait so the transformed normals captured
            // below match the object's final pose.
            GetMesh().RecalcTriangleNormals();
            ReportStep(LocalizedStrings.ResourceText172());
            if (GetRunAnalysis()) {
                // The object's lowest Z is compared with the base height plus
                // PlaceAboveBaseAmount. With GetAngle() 0, amount 5 and a minimum Z of 3, offset
                // is 2, so the object is moved; a minimum Z of 5 gives offset 0 and nothing moves.
                float offset = GetCurrentObject().GetAngle() + GetProfile().PlaceAboveBaseAmount - GetCurrentObject().GetPrimaryBounds().GetMin().Z;
                if (GetProfile().PlaceAboveBase && Math.Abs(offset) > 0.001f) {
                    // BatchUpdateActive stays true only while ArrangeItems runs; ApplyMoveGroup is
                    // then called once the flag is cleared again.
                    SceneState.BatchUpdateActive = true;
                    obj.ArrangeItems(GetProfile().PlaceAboveBaseAmount);
                    SceneState.BatchUpdateActive = false;
                    SceneState.ApplyMoveGroup(false);
                    objectMoved = true;
                }
            }
            // Objects with children start from their selected items as the result group; others
            // start from an empty group.
            if (obj.GetChildren().Count > 0) {
                SetResultGroup(obj.GetSelectedItems(true, true));
            } else {
                SetResultGroup(new CompositeGroup());
            }
            Vector33 boundsMin = obj.GetPrimaryBounds().GetMin();
            obj.GetPrimaryBounds().GetMax();
            Vector33 extent = obj.GetPrimaryBounds().GetSize();
            SetFloorHeight(GetCurrentObject().GetAngle() + SceneState.GetSlicer().GetLayerAt(0).SliceLevel);
            SetTriangleNormals(GetMesh().GetTransformedNormals());
            SetVertices(GetMesh().GetTransformedVertices());
            // The tile grid covers the object's bounds from boundsMin over extent and is divided
            // as the profile's segment settings say; BuildSupports builds one pass per tile.
            SetTileGrid(new TileGrid(GetProfile().StructureSegments, GetProfile().StructureSegmentsX, GetProfile().StructureSegmentsY, ref boundsMin, ref extent));
            SetSdfBuilding(true);
            // The lambda captures this object's extent. The task reads the mesh, vertex and normal
            // fields set just above and clears sdfBuilding when it finishes.
            Task.Run(() => BuildSdfGrid(extent));
            // Closes the step reported before the lift and capture.
            EndStep();
            if (GetRunAnalysis() && !StopRequested) {
                // Earlier generated data is dropped only when analysis runs in this call;
                // placement-only or build-only runs work on what PartSupports already holds.
                ClearGenerated();
                AnalyzeSurfaces();
            }
            if (GetPlacePoints() && !StopRequested) {
                PlaceSupportPoints();
            }
            if (GetBuildStructures() && !StopRequested) {
                BuildSupports();
            }
            // After StopRequested, this waits with no timeout for both flags to clear before discarding the
            // object's generated data.
            if (StopRequested) {
                while (GetBusy()) {
                    DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032621547));
                    Thread.Sleep(100);
                }
                while (GetSdfBuilding()) {
                    DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032621394));
                    Thread.Sleep(100);
                }
                // Discards the object's indexes, operations and nodes once the worker task has
                // finished, then calls GetSelectedItems(false, true) on the object.
                ClearGenerated();
                obj.GetSelectedItems(false, true);
            }
            // The vertex and normal arrays are released after each object, and the next pass
            // captures fresh ones.
            SetTriangleNormals(null);
            SetVertices(null);
            progressStep = 0;
        }
        // After a stop, every object in the list has its display reset, including those never
        // processed.
        if (StopRequested) {
            foreach (FCore.objects.ObjectGroup obj in GetObjects()) {
                obj.ResetDisplay();
            }
        }
        SceneState.SetPaused(false);
        // Each object is notified, whether the run finished or stopped.
        foreach (FCore.objects.ObjectGroup obj in GetObjects()) {
            obj.OnSupportsGenerated();
        }
        // The callback receives StopRequested. isRunning is cleared only after the callback returns.
        completionCallback?.Invoke(StopRequested, null);
        isRunning = false;
        // Closes the timing log after the callback and the isRunning update.
        GetTimingLog().Stop2();
    }

    /// <summary>
    /// Reports the next progress step and starts timing it.
    /// </summary>
    public void ReportStep(string a) {
        // Each step advances progress by ten out of 100; the third step of an object reports 30.
        progressStep++;
        ProgressReporter.ReportStep(progressStep * 10, 100, a, GetCurrentObject());
        // Each reported step opens a timing lap that EndStep closes, so callers pair the two.
        GetTimingLog().BeginLap(a);
    }

    /// <summary>
    /// Ends timing of the current progress step.
    /// </summary>
    public void EndStep() {
        GetTimingLog().EndLap();
    }

    private bool ZMinimaEnabled() {
        return GetProfile().ZMinima;
    }

    private bool CriticalSurfaceEnabled() {
        return GetProfile().CriticalSurface;
    }

    private bool NonCriticalSurfaceEnabled() {
        return GetProfile().NonCriticalSurface;
    }

    private bool CreaseEnabled() {
        return GetProfile().Crease;
    }

    private float GetCreaseDensity() {
        return GetProfile().CreaseDensity;
    }

    private bool CreaseOffsetEnabled() {
        return GetProfile().CreaseOffset;
    }

    private float GetCreaseOffsetAmount() {
        return GetProfile().CreaseOffsetAmount;
    }

    private FCore.pelleria.PointSampling GetCriticalPointSampling() {
        return GetProfile().PointSampling;
    }

    private FCore.pelleria.PointSampling GetNonCriticalPointSampling() {
        return GetProfile().NonCriticalSurfacePointSampling;
    }

    private float GetCriticalDensity() {
        return GetProfile().CriticalSurfaceDensity;
    }

    private float GetNonCriticalDensity() {
        return GetProfile().NonCriticalSurfaceDensity;
    }

    private bool CriticalSampleBorder() {
        return GetProfile().CriticalSurfaceSampleBorder;
    }

    private bool NonCriticalSampleBorder() {
        return GetProfile().NonCriticalSurfaceSampleBorder;
    }

    private float GetCriticalOffset() {
        return GetProfile().CriticalSurfaceOffset;
    }

    private float GetNonCriticalOffset() {
        return GetProfile().NonCriticalSurfaceOffset;
    }

    private float GetMinCriticalArea() {
        // With a top diameter of 0.5 the base minimum is 18.84 × 0.25 = 4.71; with
        // IgnoreSmallSurfaces on and an amount of 10, regions under 10 are skipped.
        float area = 18.84f * GetTopDiameter() * GetTopDiameter();
        if (GetProfile().IgnoreSmallSurfaces) {
            return Math.Max(GetProfile().IgnoreSmallSurfacesAmount, area);
        }
        return area;
    }

    private float GetMinNonCriticalArea() {
        float area = 18.84f * GetTopDiameter() * GetTopDiameter();
        if (GetProfile().NonCriticalSurfaceIgnoreSmall) {
            return Math.Max(GetProfile().NonCriticalSurfaceMinSize, area);
        }
        return area;
    }

    private float GetMinCreaseLength() {
        // Crease chains must be longer than three top diameters: 1.5 for a diameter of 0.5, or
        // IgnoreSmallCreasesAmount when that is larger and the option is on.
        float length = 3f * GetTopDiameter();
        if (GetProfile().IgnoreSmallCreases) {
            return Math.Max(GetProfile().IgnoreSmallCreasesAmount, length);
        }
        return length;
    }

    /// <summary>
    /// Gets the top diameter of the supports for the selected structure type.
    /// </summary>
    public float GetTopDiameter() {
        // Each structure type keeps its own settings object; a type not listed falls through to
        // 0.5.
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.SplitScaffolding) {
            return GetProfile().SupportLatticeSplitSetting.DiameterTop;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.SinglePoles) {
            return GetProfile().SupportSingleSetting.DiameterTop;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.Lattice) {
            return GetProfile().SupportLatticeSetting.DiameterTop;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.CrossSupport) {
            return GetProfile().SupportCrossSettings.DiameterTop;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.LargeLattice) {
            return GetProfile().SupportLargeLatticeSettings.DiameterTop;
        }
        return 0.5f;
    }

    /// <summary>
    /// Gets the middle diameter of the supports for the selected structure
    /// type.
    /// </summary>
    public float GetMiddleDiameter() {
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.SplitScaffolding) {
            return GetProfile().SupportLatticeSplitSetting.Diameter;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.SinglePoles) {
            return GetProfile().SupportSingleSetting.DiameterMiddle;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.Lattice) {
            return GetProfile().SupportLatticeSetting.Diameter;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.CrossSupport) {
            return GetProfile().SupportLatticeSplitSetting.Diameter;
        }
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.LargeLattice) {
            // LargeLattice has no middle diameter setting, so its ColumnThickness is used.
            return GetProfile().SupportLargeLatticeSettings.ColumnThickness;
        }
        // Types not listed get 1, which then gives a bottom diameter of 4.
        return 1f;
    }

    /// <summary>
    /// Gets the bottom diameter of the supports, four times the middle
    /// diameter.
    /// </summary>
    public float GetBottomDiameter() {
        return GetMiddleDiameter() * 4f;
    }

    /// <summary>
    /// Finds the surfaces, minima and creases that need support.
    /// </summary>
    public void AnalyzeSurfaces() {
        ReportStep(LocalizedStrings.LocalizedText2032485025());
        // One contact flag per transformed vertex, all false until FindSupportContacts sets them.
        SetContactFlags(new bool[GetVertices().Length]);
        List<VertexRecord> contacts = GetMesh().FindSupportContacts(GetVertices(), GetTriangleNormals(), GetContactFlags(), false);
        // The indexes of the contact vertices become the candidate minima for the crease and
        // minima steps.
        GetCurrentObject().PartSupports.SetIndexesOne(contacts.Select(c => c.Index).ToList());
        EndStep();
        if (CriticalSurfaceEnabled()) {
            ReportStep(LocalizedStrings.LocalizedText2032484999());
            DetectCriticalSurfaces();
            EndStep();
        }
        if (NonCriticalSurfaceEnabled()) {
            ReportStep(LocalizedStrings.LocalizedText225());
            DetectNonCriticalSurfaces();
            EndStep();
        }
        if (CreaseEnabled()) {
            ReportStep(LocalizedStrings.rbk());
            // Vertex visit flags shared by both crease detectors, so a vertex claimed by a minima
            // chain is not traced again as an edge crease.
            bool[] visited = new bool[GetMesh().GetVertices().Length];
            // Crease lists are computed once with a 30 degree angle and reused by both detectors.
            List<IndexPair2>[] creases = GetMesh().ComputeCreasesByAngle(30f);
            EndStep();
            ReportStep(LocalizedStrings.rfr());
            DetectMinimaCreases(creases, visited);
            EndStep();
            ReportStep(LocalizedStrings.LocalizedText307());
            DetectEdgeCreases(creases, visited);
            EndStep();
            // The early return skips the copy below, because DetectMinimaCreases has already
            // filled IndexesTwo with the minima that did not join a chain.
            return;
        }
        // Without crease detection, every candidate minimum becomes a point minimum.
        GetCurrentObject().PartSupports.SetIndexesTwo(GetCurrentObject().PartSupports.GetIndexesOne().ToList());
    }

    /// <summary>
    /// Clears the generated support data of the current object.
    /// </summary>
    public void ClearGenerated() {
        // Clears index lists, operations and nodes, so later stages start empty until analysis or
        // placement refills them.
        GetCurrentObject().PartSupports.GetIndexesTwo().Clear();
        GetCurrentObject().PartSupports.GetIndexesOne().Clear();
        GetCurrentObject().PartSupports.GetOperations().Clear();
        GetCurrentObject().PartSupports.GetObjects().Clear();
        flatSupportCount = 0;
        poleSupportCount = 0;
    }

    private void DetectCriticalSurfaces() {
        List<ModelItem> items = new List<ModelItem>();
        // One visit flag per triangle, so each triangle starts at most one region.
        bool[] visited = new bool[GetMesh().GetTriangles().Length];
        MeshModel.Region region;
        float density = GetCriticalDensity();
        FCore.pelleria.PointSampling sampling = GetCriticalPointSampling();
        float offset = GetCriticalOffset();
        bool sampleBorder = CriticalSampleBorder();
        float minArea = GetMinCriticalArea();
        for (int i = 0; i < GetMesh().GetTriangles().Length; i++) {
            // On a stop the loop ends, but the regions already found are still added below.
            if (StopRequested) {
                break;
            }
            if (!visited[i]) {
                visited[i] = true;
                // Only triangles facing downward at least as steeply as the critical threshold
                // seed a region.
                if (!(GetTriangleNormals()[i].Z > criticalOverhangCos)) {
                    // BuildRegion takes a lower Z bound of -2, which is below any unit normal's Z,
                    // so only criticalOverhangCos limits how far the region grows.
                    region = GetMesh().BuildRegion(i, visited, -2f, criticalOverhangCos, GetTriangleNormals(), GetVertices());
                    // Regions smaller than GetMinCriticalArea are dropped and get no label number.
                    if (!(region.Area < minArea)) {
                        poleSupportCount++;
                        // The last argument is true for critical regions and false for the
                        // non-critical ones built in the next method.
                        PointFillElement element = new PointFillElement(LocalizedStrings.LocalizedText2873() + EncodedStringTable.LookupString(-2032513257) + poleSupportCount.ToString(), density, region, sampling, GetCurrentObject(), offset, sampleBorder, true);
                        items.Add(element);
                    }
                }
            }
        }
        GetCurrentObject().PartSupports.GetOperations().AddRange(items);
    }

    private void DetectNonCriticalSurfaces() {
        List<ModelItem> items = new List<ModelItem>();
        bool[] visited = new bool[GetMesh().GetTriangles().Length];
        MeshModel.Region region;
        float density = GetNonCriticalDensity();
        FCore.pelleria.PointSampling sampling = GetNonCriticalPointSampling();
        float offset = GetNonCriticalOffset();
        bool sampleBorder = NonCriticalSampleBorder();
        float minArea = GetMinNonCriticalArea();
        for (int i = 0; i < GetMesh().GetTriangles().Length; i++) {
            if (StopRequested) {
                break;
            }
            if (!visited[i]) {
                visited[i] = true;
                // A seed needs a normal Z between the two thresholds. With thresholds of -0.7 and
                // -0.3, Z -0.5 qualifies, -0.8 belongs to the critical pass and -0.1 is ignored.
                if (!(GetTriangleNormals()[i].Z > nonCriticalOverhangCos) && !(GetTriangleNormals()[i].Z < criticalOverhangCos)) {
                    // The region grows only over triangles inside the same band, bounded below by
                    // the critical threshold.
                    region = GetMesh().BuildRegion(i, visited, criticalOverhangCos, nonCriticalOverhangCos, GetTriangleNormals(), GetVertices());
                    if (!(region.Area < minArea)) {
                        poleSupportCount++;
                        PointFillElement element = new PointFillElement(LocalizedStrings.LocalizedText2873() + EncodedStringTable.LookupString(-2032513257) + poleSupportCount.ToString(), density, region, sampling, GetCurrentObject(), offset, sampleBorder, false);
                        items.Add(element);
                    }
                }
            }
        }
        GetCurrentObject().PartSupports.GetOperations().AddRange(items);
    }

    private void DetectMinimaCreases(List<IndexPair2>[] creases, bool[] visited) {
        float density = GetCreaseDensity();
        float minLength = GetMinCreaseLength();
        // Each candidate minimum from analysis is tried as the start of a crease chain.
        foreach (int index in GetCurrentObject().PartSupports.GetIndexesOne()) {
            if (StopRequested) {
                return;
            }
            // The true argument traces from a minimum vertex, while DetectEdgeCreases passes false
            // for its segment starts.
            List<List<HalfEdge>> chains = GetMesh().TraceCreaseChains(creases, visited, index, true, GetProfile().CriticalAngle, criticalOverhangCos, GetVertices(), GetTriangleNormals());
            float length = ConeMath.TotalLength(chains);
            // A chain set must be strictly longer than GetMinCreaseLength to become an operation.
            if (length > minLength) {
                EdgeChainSet chainSet = new EdgeChainSet(GetCurrentObject(), chains);
                flatSupportCount++;
                GetCurrentObject().PartSupports.GetOperations().Add(new CreaseChainItem(LocalizedStrings.rkg() + EncodedStringTable.LookupString(-2032513257) + flatSupportCount.ToString(), chainSet, PathMode.Minima, length, density, GetCurrentObject()));
                foreach (List<HalfEdge> chain in chains) {
                    foreach (HalfEdge edge in chain) {
                        visited[edge.StartIndex] = true;
                        visited[edge.EndIndex] = true;
                    }
                }
            } else {
                // Minima with no long enough chain go to IndexesTwo and later become single point
                // nodes.
                GetCurrentObject().PartSupports.GetIndexesTwo().Add(index);
            }
            // The start vertex is marked visited whether or not its chain was kept.
            visited[index] = true;
        }
    }

    /// <summary>
    /// For each vertex's crease list, only the first pair with both ends unvisited that yields a
    /// selected segment with IsCrease is traced. After that pair, accepted or not, the rest of the list
    /// is skipped. Vertices are marked visited only when a chain is accepted.
    /// </summary>
    private void DetectEdgeCreases(List<IndexPair2>[] creases, bool[] visited) {
        float density = GetCreaseDensity();
        float minLength = GetMinCreaseLength();
        for (int i = 0; i < creases.Length; i++) {
            List<IndexPair2> pairs = creases[i];
            // Vertices with no crease pairs have a null or empty list and are skipped.
            if (pairs == null || pairs.Count == 0) {
                continue;
            }
            foreach (IndexPair2 pair in pairs) {
                if (!visited[pair.FirstIndex] && !visited[pair.SecondIndex]) {
                    // CreateSegment judges the pair's edge with the two extra indexes, the
                    // critical angle and the critical threshold.
                    GridPosition segment = GetMesh().CreateSegment(pair.FirstIndex, pair.SecondIndex, pair.ThirdIndex, pair.FourthIndex, GetTriangleNormals(), GetVertices(), GetProfile().CriticalAngle, criticalOverhangCos);
                    if (segment.IsSelected && segment.IsCrease) {
                        // Tracing starts from the segment's Column vertex.
                        List<List<HalfEdge>> chains = GetMesh().TraceCreaseChains(creases, visited, segment.Column, false, GetProfile().CriticalAngle, criticalOverhangCos, GetVertices(), GetTriangleNormals());
                        float length = ConeMath.TotalLength(chains);
                        // A chain at or below the minimum length ends this vertex's list without
                        // marking anything visited.
                        if (!(length > minLength)) {
                            break;
                        }
                        EdgeChainSet chainSet = new EdgeChainSet(GetCurrentObject(), chains);
                        flatSupportCount++;
                        GetCurrentObject().PartSupports.GetOperations().Add(new CreaseChainItem(LocalizedStrings.rkg() + EncodedStringTable.LookupString(-2032513257) + flatSupportCount.ToString(), chainSet, PathMode.Edge, length, density, GetCurrentObject()));
                        foreach (List<HalfEdge> chain in chains) {
                            foreach (HalfEdge edge in chain) {
                                visited[edge.StartIndex] = true;
                                visited[edge.EndIndex] = true;
                            }
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the support structures for the placed support points.
    /// </summary>
    public void BuildSupports() {
        // Placement may have run without building, so the SDF grid is awaited here as well before
        // paths are planned.
        WaitForSdf();
        GetCurrentObject().Deselect(0u);
        // A fresh bag per build, so connection bodies from an earlier build are not reused.
        connectionBodies = new ConcurrentBag<PartPair>();
        // Transforms and sizes are applied again so nodes follow any move made since placement.
        foreach (Node node in GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid)) {
            node.ApplyTransform(GetMesh());
            node.Initialize(GetTopDiameter(), GetBottomDiameter(), GetProfile());
        }
        ReportStep(LocalizedStrings.LocalizedText2032494827());
        ExportBatch batch = null;
        SupportLattice lattice = null;
        // Every type except CrossSupport writes into one export batch under a single lattice
        // object; cross supports add their own trackers to the result group.
        if (GetProfile().SupportStructureType != FCore.pelleria.SupportStructureType.CrossSupport) {
            lattice = new SupportLattice(GetCurrentObject(), new FCore.objects.FAttachedObjectSettings(), EdgeLayer.Default, LocalizedStrings.LocalizedText2653());
            batch = new ExportBatch(lattice, null, null, null, false);
        }
        // LargeLattice is built once from all valid nodes and does not go through the per-node
        // path planning or the tile loop.
        if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.LargeLattice) {
            BuildLargeLattice(GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid).ToList(), batch);
        } else {
            float middleDiameter = GetMiddleDiameter();
            float topDiameter = GetTopDiameter();
            float bottomDiameter = GetBottomDiameter();
            foreach (Node node in GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid)) {
                // Each valid node gets a path planned through the SDF grid, and Apply writes it to
                // the node and may add connection bodies.
                PathPlanner.PlanSupportPath(ref node.Position, ref node.TransformedReference, GetCurrentObject(), GetSdfGrid(), GetProfile(), bottomDiameter, middleDiameter, topDiameter).Apply(node, GetCurrentObject(), connectionBodies);
            }
            // One build pass per tile of the grid made in Execute.
            foreach (SheetRegion region in GetTileGrid().cells) {
                if (StopRequested) {
                    // Returning here skips adding the batch, the undo step and the support feet;
                    // Execute then clears the object's data.
                    return;
                }
                // Split scaffolding and cross supports use the visible valid nodes, while single
                // poles and lattice get validNodes, which is filtered neither by tile nor by
                // visibility.
                List<Node> unlockedNodes = GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid && !n.IsHidden).ToList();
                List<Node> validNodes = GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid).ToList();
                // With segmentation on, only nodes whose resolved position lies in this tile stay
                // in the list.
                if (GetProfile().StructureSegments) {
                    unlockedNodes = unlockedNodes.Where(n => region.ContainsPoint(ref n.ResolvedPosition)).ToList();
                }
                // A tile is skipped only when it has no nodes and no connection bodies exist.
                if (unlockedNodes.Count != 0 || connectionBodies.Count != 0) {
                    if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.SplitScaffolding && batch != null) {
                        BuildLatticeSplit(unlockedNodes, batch);
                    } else if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.SinglePoles && batch != null) {
                        BuildSinglePoles(validNodes, batch);
                    } else if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.Lattice && batch != null) {
                        BuildLattice(validNodes, batch);
                    } else if (GetProfile().SupportStructureType == FCore.pelleria.SupportStructureType.CrossSupport) {
                        BuildCrossSupports(unlockedNodes);
                    }
                }
            }
        }
        // The lattice tracker and the batch are added only when the batch received content.
        if (batch != null && batch.HasContent()) {
            GetResultGroup().AddChild(new ObjectTracker(GetCurrentObject(), lattice));
            GetResultGroup().AddChild(batch);
        }
        // The whole result group becomes one undo step, flagged with whether an object was lifted.
        SceneState.undoHistory.RunStep(GetResultGroup(), objectMoved);
        // Feet are added as their own undo steps after the supports.
        AddSupportFeet();
        EndStep();
    }

    private void BuildLargeLattice(List<Node> nodes, ExportBatch batch) {
        string name = EncodedStringTable.LookupString(-2032513267);
        SupportLattice2 lattice = new SupportLattice2(name, GetCurrentObject(), GetProfile().SupportLargeLatticeSettings);
        // The lattice is laid out from the nodes, the SDF grid, the critical angle and the segment
        // settings before its elements are written into the batch lists.
        lattice.Build(nodes, GetSdfGrid(), GetProfile().CriticalAngle, GetProfile().StructureSegments, GetProfile().StructureSegmentsX, GetProfile().StructureSegmentsY);
        lattice.BuildElements(lattice, GetProfile().SupportLargeLatticeSettings, GetCurrentObject(), batch.Parts, batch.Supports, batch.Bases);
    }

    private void BuildLatticeSplit(List<Node> nodes, ExportBatch batch) {
        FCore.objects.FSupportLatticeSplitSettings settings = GetProfile().SupportLatticeSplitSetting;
        // Neighbour links must exist before occlusion filtering and the lattice build.
        LinkNeighbors(nodes);
        nodes = GeometryHelpers.FilterOccluded(nodes, GetProfile());
        // Connection bodies are passed as a list snapshot of the bag.
        SupportLatticeSplit.BuildLattice(nodes, connectionBodies.ToList(), GetProfile(), settings, GetCurrentObject(), batch.Parts, batch.Supports, batch.Bases, GetSdfGrid(), GetTileGrid());
    }

    private void BuildSinglePoles(List<Node> nodes, ExportBatch batch) {
        FCore.objects.FSupportSingleSettings settings = GetProfile().SupportSingleSetting;
        FCore.objects.FSupportInternalSettings internalSettings;
        List<Vector33> positions, directions;
        // The Brace setting is kept before being turned off for building and decides below whether
        // labels are arranged.
        bool brace = settings.Brace;
        settings.Brace = false;
        internalSettings = GetProfile().SupportInternalSetting;
        internalSettings.Brace = false;
        foreach (Node node in nodes) {
            if (StopRequested) {
                return;
            }
            // Clean nodes get one support from their position and direction.
            if (!node.IsDirty) {
                SingleSupport2.BuildSupport(ref node.Position, ref node.TransformedReference, settings, GetCurrentObject(), batch.Parts, batch.Supports, batch.Bases);
            } else if (node.Reactions.Count > 0) {
                positions = new List<Vector33>() { node.Position };
                directions = new List<Vector33>() { node.TransformedReference };
                foreach (Vector33 reaction in node.Reactions) {
                    positions.Add(reaction);
                    // Each reaction point is added with a straight-down direction, paired index by
                    // index with positions.
                    directions.Add(new Vector33(0f, 0f, -1f));
                }
                TipLayoutBuilder.BuildTipLayout(positions, directions, internalSettings, GetCurrentObject(), batch.Parts, batch.Supports, batch.Bases);
            }
        }
        // A stop returns before this, so labels are arranged only after every node is built.
        if (brace) {
            LabelLayout.ArrangeLabels(batch.Supports, batch.Bases, GetSdfGrid(), GetTileGrid());
        }
    }

    private void BuildLattice(List<Node> nodes, ExportBatch batch) {
        // Positions and directions are built from the same node order so their indexes match.
        List<Vector33> positions = nodes.Select(n => n.Position).ToList();
        FSupportLattice.GenerateLattice(positions, nodes.Select(n => n.TransformedReference).ToList(), GetProfile().SupportLatticeSetting, GetCurrentObject(), batch.Parts, batch.Supports, batch.Bases, GetTileGrid());
    }

    private void BuildCrossSupports(List<Node> nodes) {
        List<Vector33> positions, directions;
        Node node;
        bool surfaceBased;
        FCore.objects.FSupportCrossSettings settings = GetProfile().SupportCrossSettings;
        // Only clean nodes take part, grouped by the Id of the operation that created them.
        foreach (IGrouping<Guid, Node> group in nodes.Where(n => !n.IsDirty).GroupBy(n => n.Id)) {
            positions = new List<Vector33>();
            directions = new List<Vector33>();
            foreach (Node member in group) {
                positions.Add(member.Position);
                directions.Add(member.TransformedReference);
            }
            surfaceBased = false;
            // The group's source operation is found by matching its item id against the group key.
            ModelItem source = GetCurrentObject().PartSupports.GetOperations().Where(item => item.GetItemId().Equals(group.Key)).FirstOrDefault();
            // Surface sources give one cross object with all of the group's points in node order.
            if (source is PointFillElement || source is SampledSurface) {
                surfaceBased = true;
                SupportCrossObject cross = new SupportCrossObject(GetCurrentObject(), positions, directions, surfaceBased, settings);
                GetResultGroup().AddChild(new ObjectTracker(GetCurrentObject(), cross));
            } else if (source is CreaseChainItem) {
                Queue<Node> queue = new Queue<Node>(group);
                positions = new List<Vector33>();
                directions = new List<Vector33>();
                while (queue.Count > 0) {
                    node = queue.Dequeue();
                    if (positions.Count == 0) {
                        positions.Add(node.Position);
                        directions.Add(node.TransformedReference);
                    } else {
                        // A crease group is split into runs wherever Length() of the step from the
                        // last kept point exceeds 1.1 × crease density; density 2 splits above
                        // 2.2. Only runs with more than two points become cross objects. Points
                        // keep the group's node order.
                        if ((positions.Last() - node.Position).Length() > 1.1f * GetCreaseDensity()) {
                            if (positions.Count > 2) {
                                SupportCrossObject cross = new SupportCrossObject(GetCurrentObject(), positions, directions, surfaceBased, settings);
                                GetResultGroup().AddChild(new ObjectTracker(GetCurrentObject(), cross));
                            }
                            positions.Clear();
                            directions.Clear();
                        }
                        positions.Add(node.Position);
                        directions.Add(node.TransformedReference);
                    }
                }
                if (positions.Count > 2) {
                    SupportCrossObject cross = new SupportCrossObject(GetCurrentObject(), positions, directions, surfaceBased, settings);
                    GetResultGroup().AddChild(new ObjectTracker(GetCurrentObject(), cross));
                }
            }
        }
    }

    private void AddSupportFeet() {
        // A base plate and a feet connector are exclusive; any other foot type adds nothing.
        if (GetProfile().SupportFootType == FCore.pelleria.SupportFootType.BasePlate) {
            SupportRaft basePlate = new SupportRaft(LocalizedStrings.rea(), GetCurrentObject(), GetProfile().SupportBasePlateSetting);
            SceneState.undoHistory.RunStep(new ObjectTracker(GetCurrentObject(), basePlate), true);
            return;
        }
        if (GetProfile().SupportFootType == FCore.pelleria.SupportFootType.FeetConnector) {
            SupportFeetConnector connector = new SupportFeetConnector(GetCurrentObject(), GetProfile().SupportFeetConnectorSettings);
            SceneState.undoHistory.RunStep(new ObjectTracker(GetCurrentObject(), connector), true);
        }
    }

    private void LinkNeighbors(List<Node> nodes) {
        // Cells are six middle diameters wide and neighbours must lie closer than one cell in XY.
        // A middle diameter of 0.5 gives 3, so a 10 by 7 extent makes 4 columns by 3 rows.
        float cellSize = 6f * GetMiddleDiameter();
        float maxDistanceSquared = cellSize * cellSize;
        Vector33 extent = GetCurrentObject().GetPrimaryBounds().GetSize();
        Vector33 origin = GetCurrentObject().GetPrimaryBounds().GetMin();
        // Math.Max keeps at least one column and one row when the extent is zero along an axis.
        int columns = Math.Max(1, (int)Math.Ceiling((double)(extent.X / cellSize)));
        int rows = Math.Max(1, (int)Math.Ceiling((double)(extent.Y / cellSize)));
        BoundingBoxOutline[] cells = new BoundingBoxOutline[columns * rows];
        for (int row = 0; row < rows; row++) {
            for (int column = 0; column < columns; column++) {
                cells[row * columns + column] = new BoundingBoxOutline(origin + new Vector33(column * cellSize, row * cellSize, 0f), new Vector33(cellSize, cellSize, extent.Z));
            }
        }
        foreach (Node node in nodes) {
            Vector33 local = node.Position - origin;
            // Nodes outside the bounds are clamped into the edge cells.
            int column = MathUtil.ClampValue((int)Math.Floor((double)(local.X / cellSize)), 0, columns - 1);
            int row = MathUtil.ClampValue((int)Math.Floor((double)(local.Y / cellSize)), 0, rows - 1);
            cells[row * columns + column].segments.Add(node);
        }
        for (int column = 0; column < columns; column++) {
            for (int row = 0; row < rows; row++) {
                foreach (Node node in cells[row * columns + column].segments) {
                    // Each node checks the 3 by 3 cell block around it; the upper limits are
                    // exclusive and clipped to the grid.
                    int minColumn = Math.Max(0, column - 1);
                    int maxColumn = Math.Min(columns, column + 2);
                    int minRow = Math.Max(0, row - 1);
                    int maxRow = Math.Min(rows, row + 2);
                    for (int c = minColumn; c < maxColumn; c++) {
                        for (int r = minRow; r < maxRow; r++) {
                            foreach (Node other in cells[r * columns + c].segments) {
                                if (!ReferenceEquals(other, node)) {
                                    // Distance is tested in XY only, and each pair is found from
                                    // both sides, so both nodes list each other.
                                    if ((other.Position.Xy() - node.Position.Xy()).LengthSquared() < maxDistanceSquared) {
                                        node.ChildNodes.Add(other);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the support points on creases, surfaces and minima and filters
    /// them.
    /// </summary>
    public void PlaceSupportPoints() {
        // All nodes are discarded first, so placement always rebuilds from the current operations.
        GetCurrentObject().PartSupports.GetObjects().Clear();
        ReportStep(LocalizedStrings.LocalizedText2172());
        PlaceCreasePoints();
        EndStep();
        ReportStep(LocalizedStrings.LocalizedText2202());
        PlaceSurfacePoints();
        EndStep();
        // The grid is needed before FlagNodesBelowSurface samples it.
        WaitForSdf();
        ReportStep(LocalizedStrings.LocalizedText2032485093());
        PlaceMinimaPoints();
        // Every node is transformed, sized and bounds-checked before the filters run, and the
        // filters then look only at nodes that are still valid.
        InitializeNodes();
        MarkMaskedNodes();
        FlagNodesBelowSurface();
        ResolveContacts();
        EndStep();
    }

    private void PlaceCreasePoints() {
        // One height buffer is shared by all crease items in this pass.
        float[] heights = CreateHeightBuffer();
        foreach (ModelItem item in GetCurrentObject().PartSupports.GetOperations()) {
            if (StopRequested) {
                return;
            }
            if (item is CreaseChainItem) {
                if (item.GetVisible()) {
                    // Counting before and after shows how many nodes this item added, and that
                    // number is appended to its label.
                    int before = GetCurrentObject().PartSupports.GetObjects().Count;
                    item.DrawGeometry(GetMesh(), GetCurrentObject().PartSupports.GetObjects(), GetFloorHeight(), CreaseOffsetEnabled(), GetCreaseOffsetAmount(), CreaseEnabled(), GetTopDiameter(), GetVertices(), GetTriangleNormals(), heights, GetContactFlags());
                    int added = GetCurrentObject().PartSupports.GetObjects().Count - before;
                    item.SetLabel(item.GetLabel() + EncodedStringTable.LookupString(-2032513250) + added.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0812() + EncodedStringTable.LookupString(-2032509569));
                } else {
                    // Hidden items take their nodes back out of the node list.
                    item.RemoveOwnedItems(GetCurrentObject().PartSupports.GetObjects());
                }
            }
        }
    }

    private void PlaceSurfacePoints() {
        foreach (ModelItem item in GetCurrentObject().PartSupports.GetOperations()) {
            if (StopRequested) {
                return;
            }
            if (item is PointFillElement) {
                if (item.GetVisible()) {
                    int before = GetCurrentObject().PartSupports.GetObjects().Count;
                    // Surface items get no height buffer or contact flags.
                    item.DrawGeometry(GetMesh(), GetCurrentObject().PartSupports.GetObjects(), GetFloorHeight(), CreaseOffsetEnabled(), GetCreaseOffsetAmount(), CreaseEnabled(), GetTopDiameter(), GetVertices(), GetTriangleNormals(), null, null);
                    int added = GetCurrentObject().PartSupports.GetObjects().Count - before;
                    item.SetLabel(item.GetLabel() + EncodedStringTable.LookupString(-2032513250) + added.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText0812() + EncodedStringTable.LookupString(-2032509569));
                    continue;
                }
                item.RemoveOwnedItems(GetCurrentObject().PartSupports.GetObjects());
            }
        }
    }

    private void PlaceMinimaPoints() {
        if (!ZMinimaEnabled()) {
            return;
        }
        List<int>[] vertexFaces = GetMesh().GetVertexFaces();
        List<int> faces;
        Node node;
        // Each remaining point minimum becomes a Point node with an empty id and its position in
        // the list as its index.
        foreach (int index in GetCurrentObject().PartSupports.GetIndexesTwo()) {
            if (StopRequested) {
                return;
            }
            faces = vertexFaces[index].ToList();
            // The node is built from the untransformed mesh vertex and normal; InitializeNodes
            // applies the transform later.
            node = new Node(GetCurrentObject(), GetMesh().GetVertices()[index], GetMesh().GetVertexNormal(index), EdgeKind.Point, Guid.Empty, GetCurrentObject().PartSupports.GetObjects().Count, faces);
            GetCurrentObject().PartSupports.GetObjects().Add(node);
        }
    }

    private void InitializeNodes() {
        foreach (Node node in GetCurrentObject().PartSupports.GetObjects()) {
            node.ApplyTransform(GetMesh());
            node.Initialize(GetTopDiameter(), GetBottomDiameter(), GetProfile());
            // The node is checked against the current machine, and an invalid resolved position
            // marks it Invalid.
            node.ValidateBounds(SceneState.GetMachine());
            if (ListUtil.IsInvalid(node.ResolvedPosition)) {
                node.SetColorCode(ColorIndex.Invalid);
            }
        }
    }

    private float[] CreateHeightBuffer() {
        // Every entry starts at negative infinity, so any real height compares greater.
        float[] heights = new float[GetMesh().GetVertices().Length];
        for (int i = 0; i < GetMesh().GetVertices().Length; i++) {
            heights[i] = float.NegativeInfinity;
        }
        return heights;
    }

    /// <summary>
    /// Reports a step only when generation is still running, so the number of steps varies. It
    /// polls every 100 ms and stops waiting once StopRequested is set, which can leave the grid unfinished.
    /// </summary>
    private void WaitForSdf() {
        if (GetSdfBuilding()) {
            ReportStep(EncodedStringTable.LookupString(-2032621700));
            while (GetSdfBuilding()) {
                Thread.Sleep(100);
                if (StopRequested) {
                    break;
                }
            }
            EndStep();
        }
    }

    private void MarkMaskedNodes() {
        SupportSurface mask = GetCurrentObject().PartSupports.GetSupportSettings();
        // Without a mask, or with an empty one, nodes keep their colours.
        if (mask == null || !mask.HasElements()) {
            return;
        }
        List<Node> candidates = GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid).ToList();
        // Each parallel iteration colours only its own node, so iterations do not write to shared
        // nodes.
        ParallelRunner.TimedParallelFor(true, 0, candidates.Count, (index, state) => {
            foreach (int element in candidates[index].ElementIds) {
                if (mask.CanSelectElement(element)) {
                    continue;
                }
                // A node is masked when any one of its element ids cannot be selected.
                candidates[index].SetColorCode(ColorIndex.Masked);
            }
        });
    }

    private void FlagNodesBelowSurface() {
        List<Node> candidates = GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid).ToList();
        ParallelRunner.TimedParallelFor(false, 0, candidates.Count, (index, state) => {
            if (IsBelowSurface(candidates[index])) {
                candidates[index].SetColorCode(ColorIndex.Invalid);
            }
        });
    }

    private bool IsBelowSurface(Node node) {
        Vector33 direction = node.ResolvedPosition - node.Position;
        Vector33 normal = direction.Normalized();
        // The probe sits a quarter voxel from Position, along Normalized() of the direction to
        // ResolvedPosition; voxel 0.8 gives 0.2. A negative SDF sample flags the node invalid.
        Vector33 probe = node.Position + GetSdfGrid().VoxelSize / 4f * normal;
        if (GetSdfGrid().SampleValue(ref probe) < 0f) {
            return true;
        }
        return false;
    }

    private void ResolveContacts() {
        // The top diameter is used as the contact radius; a diameter of 0.5 gives a squared limit
        // of 0.25.
        float radius = GetTopDiameter();
        float radiusSquared = radius * radius;
        float contactDistance = radiusSquared;
        // Floor nodes are left out. The rest are ordered by ascending Z of
        // Position, and each cell keeps that order.
        List<Node> sorted = GetCurrentObject().PartSupports.GetObjects().Where(n => n.IsValid && !(n.NodeType == EdgeKind.Floor)).OrderBy(n => n.Position.Z).ToList();
        // Nodes are compared only with nodes in the same cell, so a pair split across two cells is
        // not compared.
        BoundingBoxOutline[] cells = BuildCells(sorted);
        ParallelRunner.TimedParallelFor(true, 0, cells.Length, (index, state) => ResolveContactsInCell(cells[index], radius, radiusSquared, contactDistance));
    }

    private void ResolveContactsInCell(BoundingBoxOutline cell, float radius, float radiusSquared, float contactDistance) {
        float distance;
        foreach (Node anchor in cell.segments) {
            if (StopRequested) {
                return;
            }
            if (!anchor.IsValid) {
                continue;
            }
            // A cheap box test within radius on every axis comes before the squared distance
            // check; validity is re-read each time the sequence is enumerated.
            IEnumerable<Node> neighbors = cell.segments.Where(n => n.IsValid
                && Math.Abs(n.Position.Z - anchor.Position.Z) < radius
                && Math.Abs(n.Position.X - anchor.Position.X) < radius
                && Math.Abs(n.Position.Y - anchor.Position.Y) < radius);
            foreach (Node other in neighbors) {
                if (ReferenceEquals(other, anchor)) {
                    continue;
                }
                // Squared distances avoid a square root. With radius 0.5, a neighbour 0.4 away
                // gives 0.16, which is within 0.25.
                distance = (other.Position - anchor.Position).LengthSquared();
                if (distance > radiusSquared) {
                    continue;
                }
                // For that neighbour, 0.16 is below 1.2 × 0.25 = 0.3, so it is marked TooClose.
                if (distance < contactDistance * 1.2f) {
                    other.SetColorCode(ColorIndex.TooClose);
                } else if (other.IsPinnedPoint() && anchor.IsPinnedPoint()) {
                    if (other.Id.Equals(anchor.Id) && !anchor.Id.Equals(Guid.Empty)) {
                        if (anchor.Position.Z > other.Position.Z) {
                            anchor.SetColorCode(ColorIndex.SameGroup);
                        } else {
                            other.SetColorCode(ColorIndex.SameGroup);
                        }
                    }
                } else if (other.IsPinnedPoint() && !anchor.IsPinnedPoint()) {
                    anchor.SetColorCode(ColorIndex.NearPinned);
                } else if (!other.IsPinnedPoint() && anchor.IsPinnedPoint()) {
                    other.SetColorCode(ColorIndex.PinnedNeighbor);
                } else if (anchor.NodeType == EdgeKind.Edge && other.NodeType != EdgeKind.Edge) {
                    anchor.SetColorCode(ColorIndex.EdgeAnchor);
                } else if (anchor.NodeType != EdgeKind.Edge && other.NodeType == EdgeKind.Edge) {
                    other.SetColorCode(ColorIndex.EdgeNeighbor);
                } else if (anchor.Position.Z > other.Position.Z) {
                    anchor.SetColorCode(ColorIndex.HigherAnchor);
                } else {
                    other.SetColorCode(ColorIndex.HigherNeighbor);
                }
            }
        }
    }

    /// <summary>
    /// Buckets nodes into an XY grid over the object bounds. Below 1000 nodes, one cell holds
    /// everything. Otherwise the grid LineColor at about 64 square cells: an 80 by 40 extent gives size
    /// √50 ≈ 7.07, so 12 columns by 6 rows, 72 cells. Nodes outside the bounds are clamped into the
    /// edge cells.
    /// </summary>
    private BoundingBoxOutline[] BuildCells(List<Node> nodes) {
        int targetCells = 64;
        // The cell count drops to one for small sets, so all nodes are compared against each
        // other.
        if (nodes.Count < 1000) {
            targetCells = 1;
        }
        Vector33 extent = GetCurrentObject().GetPrimaryBounds().GetSize();
        Vector33 origin = GetCurrentObject().GetPrimaryBounds().GetMin();
        float cellSize = (float)Math.Sqrt((double)(extent.X * extent.Y / targetCells));
        int columns = (int)Math.Ceiling((double)(extent.X / cellSize));
        int rows = (int)Math.Ceiling((double)(extent.Y / cellSize));
        BoundingBoxOutline[] cells = new BoundingBoxOutline[columns * rows];
        for (int row = 0; row < rows; row++) {
            for (int column = 0; column < columns; column++) {
                cells[row * columns + column] = new BoundingBoxOutline(origin + new Vector33(column * cellSize, row * cellSize, 0f), new Vector33(cellSize, cellSize, extent.Z));
            }
        }
        foreach (Node node in nodes) {
            Vector33 local = node.Position - origin;
            int column = MathUtil.ClampValue((int)Math.Floor((double)(local.X / cellSize)), 0, columns - 1);
            int row = MathUtil.ClampValue((int)Math.Floor((double)(local.Y / cellSize)), 0, rows - 1);
            // Cells are stored row by row, at index row × columns + column.
            cells[row * columns + column].segments.Add(node);
        }
        return cells;
    }

    private void BuildSdfGrid(Vector33 extent) {
        // Voxel size follows the largest extent divided by 150 and is clamped to 0.75 to 3 top
        // diameters. With diameter 0.5, an extent of 60 gives 0.4, while 300 gives 2, which is
        // clamped to 1.5.
        float largest = Math.Max(extent.X, Math.Max(extent.Y, extent.Z));
        float topDiameter = GetTopDiameter();
        float voxelSize = Math.Clamp(largest / 150, 0.75f * topDiameter, topDiameter * 3f);
        try {
            SetSdfGrid(new VoxelSdfGrid(GetMesh(), voxelSize, false, 0f, false, true, GetVertices(), GetTriangleNormals()));
            // The margin is set to the middle diameter before Generate runs.
            GetSdfGrid().Margin = GetMiddleDiameter();
            GetSdfGrid().Generate();
            // Build time is added to the timing log only when generation succeeds.
            GetTimingLog().Record(GetSdfGrid().GetElapsedMilliseconds(), EncodedStringTable.LookupString(-2032621108), true);
        } catch (Exception ex) {
            // Failures are logged with the exception message and not rethrown, so the flag below
            // is still cleared.
            DebugDraw.LogMessage(string.Concat(EncodedStringTable.LookupString(-2032621089), ex.Message));
        }
        SetSdfBuilding(false);
    }
}
