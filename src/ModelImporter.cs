/*
 * Turns a model file into placed parts as a ComputeTask. The constructor records the path and maps
 * three I/O exception types to one shared message. PrepareRun starts the timer and reports
 * progress, and OnRunFinished fills each part's cached area, volume and boxes from meshTriangles
 * before it invokes the result callback. FinishImport then walks importedObjects and sends each
 * part either to ReplaceExistingObject or through ShouldScaleImport, PlaceImportedPart and
 * QueueImportedObject, all into commandQueue, which becomes one undo step. The static
 * skipScaleDecided and autoScaleDecided flags are shared by all importers and cleared by every
 * constructor, so an answer given in the scale dialog holds for later parts until another importer
 * is built.
 */
using FCore.code;
using FCore.fmath;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Base for model-file importers. OnRunFinished derives per-part area, volume and bounds from
/// meshTriangles, and FinishImport then places, replaces or queues each part.
/// </summary>
internal abstract class ModelImporter : ComputeTask
{
    private string filePath;

    private string fileName;

    protected bool cancelled;

    /// <summary>
    /// Parts produced by the import; FinishImport looks up each part's triangle list by the part's
    /// position in this list.
    /// </summary>
    public List<RenderContext> importedObjects = new List<RenderContext>();

    /// <summary>
    /// Parts listed here are still queued by FinishImport, but they are neither scaled nor
    /// auto-arranged.
    /// </summary>
    public List<RenderContext> skippedObjects = new List<RenderContext>();

    /// <summary>
    /// Passed to RegenerateIds when imported meshes are not used; after all parts, each copy is
    /// shown, reset and queued.
    /// </summary>
    public List<FLinkedCopy> linkedCopies = new List<FLinkedCopy>();

    /// <summary>
    /// Set when the user picks KeepSize; while it is true, ShouldScaleImport returns false without
    /// checking sizes or asking.
    /// </summary>
    public static bool skipScaleDecided;

    /// <summary>
    /// Set by ScaleAll; while it is true, oversized parts are fitted without a dialog, the same as
    /// with the AutoScaleOnImport setting.
    /// </summary>
    public static bool autoScaleDecided;

    /// <summary>
    /// When true, OnRunFinished derives geometry from meshTriangles and FinishImport feeds the
    /// triangles to the tracer; when false, FinishImport regenerates ids instead.
    /// </summary>
    public bool useImportedMeshes;

    /// <summary>
    /// When true, every part goes to ReplaceExistingObject and skips scaling, placement and
    /// QueueImportedObject, and the final selection step falls to DeselectAll.
    /// </summary>
    public bool replaceExisting;

    /// <summary>
    /// When true and not replacing, parts are neither scaled, arranged nor queued.
    /// </summary>
    public bool skipPlacement;

    public bool refreshViewAfterImport;

    /// <summary>
    /// Per-importer switch; ShouldScaleImport also needs the global ScaleOnImport setting and a
    /// non-console host.
    /// </summary>
    public bool scaleOnImport = true;

    /// <summary>
    /// Auto-arrange runs only when this is true, exactly one part was imported and that part was
    /// not scaled.
    /// </summary>
    public bool autoArrangeParts = true;

    /// <summary>
    /// Holds flat triangle lists, three vertices per triangle, indexed in step with
    /// importedObjects. OnRunFinished and FinishImport assume the two lists line up by position.
    /// </summary>
    public List<Vector3[]> meshTriangles = new List<Vector3[]>();

    /// <summary>
    /// Started in PrepareRun and stopped at the end of FinishImport, so it spans the run and the
    /// finishing pass.
    /// </summary>
    public Stopwatch timer = new Stopwatch();

    /// <summary>
    /// Collects every add, replace and linked-copy command; FinishImport submits the whole batch as
    /// one undo step.
    /// </summary>
    public SupportBatch commandQueue = new SupportBatch();

    /// <summary>
    /// Keeps both the full path and its file-name part; IOException, UnauthorizedAccessException
    /// and DirectoryNotFoundException all map to the same message.
    /// </summary>
    public ModelImporter(CommandCallback a, LogCallback d, string o)
        : base(a, d)
    {
        SetFilePath(o);
        SetFileName(Path.GetFileName(o));
        GetErrorMessagesByType().Add(typeof(IOException), ResourceStrings2.ldk());
        GetErrorMessagesByType().Add(typeof(UnauthorizedAccessException), ResourceStrings2.ldk());
        GetErrorMessagesByType().Add(typeof(DirectoryNotFoundException), ResourceStrings2.ldk());
        // Clears the shared scale answers so that parts from this import are asked about again.
        skipScaleDecided = false;
        autoScaleDecided = false;
    }

    /// <summary>
    /// Leaves filePath and fileName null until the setters are called; it also clears the shared
    /// scale answers.
    /// </summary>
    public ModelImporter(CommandCallback a, LogCallback d)
        : base(a, d)
    {
        skipScaleDecided = false;
        autoScaleDecided = false;
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public void SetFilePath(string a)
    {
        filePath = a;
    }

    public string GetFileName()
    {
        return fileName;
    }

    public void SetFileName(string a)
    {
        fileName = a;
    }

    public override void PrepareRun()
    {
        base.PrepareRun();
        timer.Start();
        // The context callback, when there is one, gets progress 0 of 100.
        GetContext()?.Invoke(ResourceStrings2.myu(), 0, 100, null);
    }

    public override void OnRunFinished()
    {
        ProgressReporter.Log(100, 100, ResourceStrings2.lva());
        if (meshTriangles != null)
        {
            // Geometry is derived only for imported meshes; otherwise the method goes straight to
            // the result callback.
            if (meshTriangles.Count > 0 && useImportedMeshes)
            {
                for (int i = 0; i < meshTriangles.Count; i++)
                {
                    // A part with no meshes gets no cached values, and of the others only the
                    // first mesh is updated.
                    if (importedObjects[i].GetMeshList().Count > 0)
                    {
                        Vector3 min = new Vector3(float.MaxValue);
                        Vector3 max = new Vector3(float.MinValue);
                        Mesh mesh = importedObjects[i].GetMeshList().First();
                        mesh.VolumeDirty = false;
                        mesh.AreaDirty = false;
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        Triangle2[] triangles = mesh.TriangleArray;
                        // Three vertices per triangle, so a length that is not a multiple of three
                        // drops the remainder through integer division.
                        int triangleCount = meshTriangles[i].Length / 3;
                        float areaSum = 0f;
                        float volumeSum = 0f;
                        float crossLength = 0f;
                        float projection = 0f;
                        Vector3 v0 = Vector3.Zero;
                        Vector3 v1 = Vector3.Zero;
                        Vector3 v2 = Vector3.Zero;
                        Vector3 normal = Vector3.Zero;
                        for (int j = 0; j < triangleCount; j++)
                        {
                            v0 = meshTriangles[i][j * 3];
                            v1 = meshTriangles[i][j * 3 + 1];
                            v2 = meshTriangles[i][j * 3 + 2];
                            // Normals come from the mesh's TriangleArray, so entry j must belong
                            // to the triangle formed by vertices 3j to 3j+2.
                            normal = triangles[j].Normal;
                            // Bounds take in every vertex, including those of triangles that the
                            // NaN check below leaves out of area and volume.
                            max = Vector3.ComponentMax(v0, max);
                            min = Vector3.ComponentMin(v0, min);
                            max = Vector3.ComponentMax(v1, max);
                            min = Vector3.ComponentMin(v1, min);
                            max = Vector3.ComponentMax(v2, max);
                            min = Vector3.ComponentMin(v2, min);
                            if (!float.IsNaN(normal.X) && !float.IsNaN(normal.Y) && !float.IsNaN(normal.Height))
                            {
                                // The cross length is twice the triangle's area, and the normal
                                // dotted with v0 is the plane's distance from the origin, so with
                                // a unit outward normal their product is six times the signed
                                // volume of the tetrahedron spanned from the origin. For example,
                                // (0,0,2),(1,0,2),(0,1,2) with normal (0,0,1) gives cross length 1
                                // and projection 2, which adds 0.5 area and 1/3 volume after the
                                // divisions below.
                                crossLength = Vector3.Cross(v1 - v0, v2 - v0).Length();
                                projection = normal.X * v0.X + normal.Y * v0.Y + normal.Height * v0.Height;
                                if (!float.IsNaN(crossLength) && !float.IsNaN(projection))
                                {
                                    areaSum += crossLength;
                                    volumeSum += crossLength * projection;
                                }
                            }
                        }
                        // Removes the factor of six here and the factor of two for the area below.
                        volumeSum /= 6f;
                        mesh.SetCachedVolume(volumeSum);
                        mesh.SetCachedArea(areaSum / 2f);
                        // Original size, mesh bounds and both boxes all get the same box from the
                        // raw vertices; with no triangles, min stays at float.MaxValue and max at
                        // float.MinValue.
                        importedObjects[i].SetOriginalSize(max - min);
                        mesh.StoreBounds(new BoundingBox(min, max));
                        importedObjects[i].SetPrimaryBox(new BoundingBox(min, max));
                        importedObjects[i].SetSecondaryBox(new BoundingBox(min, max));
                        mesh.PublishCornerPositions(meshTriangles[i]);
                        stopwatch.Stop();
                    }
                }
            }
        }
        // Invoked with false and the current errorMessage whether or not any geometry was
        // computed.
        this.ResultCallback?.Invoke(false, this, errorMessage);
    }

    /// <summary>
    /// Per part: mark it, attach its geometry, ensure it has bounds, then either replace, or place
    /// and queue it. After the loop, linked copies are queued, and the batch is submitted only when
    /// HasAny() reports queued work.
    /// </summary>
    public virtual void FinishImport()
    {
        foreach (RenderContext item in importedObjects)
        {
            // Parts are shown first, which includes those that are skipped just below for having
            // no triangles.
            item.IsShown = true;
            foreach (ChildItem child in item.GetChildren())
            {
                child.IsShown = true;
            }
            if (useImportedMeshes && meshTriangles != null)
            {
                // A part with an empty triangle list gets a warning and is neither replaced nor
                // queued.
                if (meshTriangles[importedObjects.IndexOf(item)].Length == 0)
                {
                    Warnings.Add(item.ModelName + ResourceStrings.GetString(1582409136));
                    continue;
                }
                // A console host calls TraceSelection directly; any other host uses
                // RebuildTracerAsync.
                if (AppHost.RunsInConsole)
                {
                    item.TraceSelection(meshTriangles[importedObjects.IndexOf(item)]);
                }
                else
                {
                    item.RebuildTracerAsync(meshTriangles[importedObjects.IndexOf(item)]);
                }
            }
            else
            {
                importedObjects[importedObjects.IndexOf(item)].RegenerateIds(linkedCopies);
                if (item.GetMode() == ItemKind3.rw)
                {
                    item.RebuildTracerDefaultAsync();
                }
            }
            // Boxes and bounds are filled only when missing, because OnRunFinished may already
            // have set them from the triangles.
            if (item.GetPrimaryBox() == null)
            {
                item.RefreshBoxes();
            }
            foreach (Mesh item2 in item.GetMeshList())
            {
                if (item2.GetBounds() == null)
                {
                    item2.RecalculateBounds();
                }
            }
            if (replaceExisting)
            {
                ReplaceExistingObject(item);
                continue;
            }
            if (!skipPlacement)
            {
                if (!skippedObjects.Contains(item))
                {
                    // ShouldScaleImport may fit the part and return true; a scaled part is queued
                    // but not auto-arranged.
                    bool scaled = ShouldScaleImport(item);
                    if (autoArrangeParts && importedObjects.Count == 1 && !scaled)
                    {
                        List<Placement> placements = new List<Placement>();
                        // The XY rectangles from the secondary boxes of the shown models of kind
                        // rw are passed to the placer as occupied areas.
                        foreach (RenderContext item3 in AppSettings.LoadedModels.Where((RenderContext a) => a.IsShown && a.GetMode() == ItemKind3.rw))
                        {
                            placements.Add(new Placement(item3.GetSecondaryBox().GetMin().Xy(), item3.GetSecondaryBox().GetMax()
                                .Xy()));
                        }
                        PlaceImportedPart(item, AppSettings.GetAppSettings().ImportPlacement, placements);
                    }
                }
                QueueImportedObject(item);
            }
        }
        // Linked copies are queued after all parts, even when parts were replaced or placement was
        // skipped.
        foreach (FLinkedCopy item4 in linkedCopies)
        {
            item4.IsShown = true;
            item4.ResetIdentity();
            commandQueue.Add(new LinkedCopyWrapper(item4));
        }
        // With nothing queued, no undo step is added and the selection and view are left
        // unchanged.
        if (commandQueue.HasAny())
        {
            AppSettings.UndoHistory.AddStep(commandQueue, false);
            // ClearSelectionMasks receives the imported parts only when the setting asks for it,
            // parts were added rather than replaced, and the host is not a console; in every other
            // case DeselectAll(true) runs.
            if (AppSettings.GetAppSettings().SelectImportedObject && !replaceExisting && !AppHost.RunsInConsole)
            {
                CommandRegistry.PartSelection.ClearSelectionMasks(importedObjects);
            }
            else
            {
                CommandRegistry.Deselect.DeselectAll(true);
            }
            if (refreshViewAfterImport)
            {
                ViewRefresher.RefreshAll();
            }
        }
        timer.Stop();
    }

    /// <summary>
    /// Returns a tolerance comparer only for a VertexIndexingTolerance in the range (0, 0.1], and
    /// null with no settings or a tolerance outside it; for example, 0.05 yields a comparer, while
    /// 0 and 0.2 yield null.
    /// </summary>
    public static System.Collections.Generic.IEqualityComparer<Vector3> CreateVertexComparer()
    {
        if (AppSettings.GetAppSettings() == null)
        {
            return null;
        }
        if (AppSettings.GetAppSettings().VertexIndexingTolerance <= 0f)
        {
            return null;
        }
        if (AppSettings.GetAppSettings().VertexIndexingTolerance > 0.1f)
        {
            return null;
        }
        return new VertexComparer(AppSettings.GetAppSettings().VertexIndexingTolerance);
    }

    /// <summary>
    /// Returns true only when the part was fitted here; only parts of kind rw whose first mesh's
    /// bounds exceed the machine's usable size on some axis are considered.
    /// </summary>
    public bool ShouldScaleImport(RenderContext a)
    {
        if (!AppSettings.GetAppSettings().ScaleOnImport || AppHost.RunsInConsole)
        {
            return false;
        }
        if (scaleOnImport && !skipScaleDecided)
        {
            Vector3 buildVolume = AppSettings.GetSelectedMachine().GetUsableSize();
            Vector3 size = a.GetMeshList().First()
                .GetBounds()
                .Size();
            if (a.GetMode() == ItemKind3.rw)
            {
                // One axis is enough; for example, a width of 250 against a usable X of 200
                // triggers scaling, even if Y and height fit.
                if (size.X > buildVolume.X || size.Y > buildVolume.Y || size.Height > buildVolume.Height)
                {
                    if (AppSettings.GetAppSettings().AutoScaleOnImport || autoScaleDecided)
                    {
                        a.FitToView(1f, true, 1, false);
                        return true;
                    }
                    MessageDialog dialog = new MessageDialog(ResourceStrings2.lzq(), ResourceStrings2.mpa() + ResourceStrings.GetString(1582503029) + a.ModelName + ResourceStrings.GetString(1582499342));
                    dialog.__na237b08343d77cf55d1a1ba0();
                    ConflictChoice choice = dialog.GetChoice();
                    // A choice other than KeepSize, ScaleAll or Scale leaves the part unscaled, and the
                    // same question comes up again for the next part.
                    if (choice == ConflictChoice.KeepSize)
                    {
                        skipScaleDecided = true;
                        return false;
                    }
                    if (choice == ConflictChoice.ScaleAll || choice == ConflictChoice.Scale)
                    {
                        if (choice == ConflictChoice.ScaleAll)
                        {
                            autoScaleDecided = true;
                        }
                        a.FitToView(1f, true, 1, false);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the XY footprint the part had before it was moved, or null when a RenderContext has
    /// no meshes or its first mesh has no bounds.
    /// </summary>
    public static Placement PlaceImportedPart(EditableObject a, ImportPartPlacement d, List<Placement> o) {
        RenderContext r = (a as RenderContext);
        Vector3 offset = Vector3.Zero2;
        BoundingBox box = null;
        if (r != null)
        {
            if (r.GetMeshList() == null)
            {
                return null;
            }
            if (r.GetMeshList().Count < 1)
            {
                return null;
            }
            if (r.GetMeshList().First().GetBounds() == null)
            {
                return null;
            }
            // Prefers the secondary box; without one, it uses the first mesh's bounds transformed
            // by its active transform.
            box = r.GetSecondaryBox();
            if (box == null)
            {
                box = r.GetMeshList().First().GetBounds()
                    .Clone();
                box.TransformCorners(r.GetMeshList().First()
                    .GetActiveTransform(false));
            }
        }
        else if (a is FLinkedCopy fLinkedCopy)
        {
            box = fLinkedCopy.GetBoundingShape(true)
                .Clone();
        }
        Vector3 corner = box.GetMin();
        Vector2 minCorner = corner.Xy();
        corner = box.GetMax();
        Placement c = new Placement(minCorner, corner.Xy());
        // Moves the footprint centre to X,Y zero and the lowest point to height zero; for example,
        // a box from (10,20,5) to (30,40,15) gives (-20,-30,-5).
        Vector3 centerOffset = new Vector3(-c.CenterPoint.X, -c.CenterPoint.Y, -box.GetMin().Height);
        if (d == ImportPartPlacement.Center || d == ImportPartPlacement.None)
        {
            offset = ((d == ImportPartPlacement.Center) ? centerOffset : Vector3.Zero2);
        }
        else
        {
            Placement bedArea = AppSettings.GetSelectedMachine().GetBuildArea();
            // Any mode not matched below nests from the centre.
            NestOrigin origin = NestOrigin.Center;
            if (d == ImportPartPlacement.AutoArrangeBottomLeft)
            {
                origin = NestOrigin.LeftBottom;
            }
            if (d == ImportPartPlacement.AutoArrangeBottomRight)
            {
                origin = NestOrigin.BottomRight;
            }
            if (d == ImportPartPlacement.AutoArrangeTopRight)
            {
                origin = NestOrigin.RightTop;
            }
            if (d == ImportPartPlacement.AutoArrangeTopLeft)
            {
                origin = NestOrigin.TopLeft;
            }
            NestPlacer placer = new NestPlacer(c, o, bedArea, origin, 3f);
            Vector2 position = placer.Place();
            // The nest position is added after centring, so the footprint's centre ends up at that
            // position.
            offset = centerOffset + new Vector3(position.X, position.Y, 0f);
        }
        if (offset.Length() > 0f)
        {
            RenderContext fStl = a as RenderContext;
            if (fStl != null)
            {
                foreach (Mesh item in fStl.GetMeshList())
                {
                    item.TranslateBy(offset);
                }
                // Meshes and boxes are moved by the same offset, so the boxes stay in step with
                // the geometry.
                fStl.ApplyTransformToBoxes(Matrix4.CreateTranslation(offset));
            }
            else if (a is FLinkedCopy fLinkedCopy2)
            {
                fLinkedCopy2.Translate(offset.X, offset.Y, offset.Height);
            }
        }
        return c;
    }

    public virtual void QueueImportedObject(RenderContext a) {
        commandQueue.Add(new StlItemHolder(a));
    }

    /// <summary>
    /// With exactly one target id, the model with that Id is replaced; with zero or several ids,
    /// the first loaded model with the same ModelName is replaced instead.
    /// </summary>
    public virtual void ReplaceExistingObject(RenderContext a)
    {
        List<Guid> targetIds = CommandRegistry.ReplaceCommand.TargetIds;
        RenderContext fStl = null;
        fStl = ((targetIds.Count != 1) ? AppSettings.LoadedModels.FirstOrDefault((RenderContext o) => o.ModelName.Equals(a.ModelName)) : AppSettings.LoadedModels.FirstOrDefault((RenderContext o) => o.Id == targetIds[0]));
        if (fStl != null)
        {
            // When the names differ and the prompt returns true, the old model takes the new
            // part's name.
            if (!a.ModelName.Equals(fStl.ModelName) && AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(ResourceStrings2.mgj() + ResourceStrings.GetString(1582503029) + a.ModelName + ResourceStrings.GetString(1582499342), ResourceStrings2.mgi()))
            {
                fStl.ModelName = a.ModelName;
            }
            // Blocks the calling thread in 100 ms steps until both IsInverted() and IsTracing() report false.
            while (a.IsInverted() || a.IsTracing())
            {
                Thread.Sleep(100);
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582409293));
                ProgressReporter.Log(100, 100, ResourceStrings2.lof());
            }
            // With one mesh on each side, the new mesh has the old mesh's active transform applied
            // to it.
            if (fStl.GetMeshList().Count == 1 && a.GetMeshList().Count == 1)
            {
                a.GetMeshList()[0].ApplyMatrix(fStl.GetMeshList()[0].GetActiveTransform(false));
            }
            // The replacement is queued as a DocumentJob holding the old model and the new meshes.
            DocumentJob t = new DocumentJob(fStl, a.GetMeshList());
            commandQueue.Add(t);
        }
        else
        {
            // When no model matches, an error is reported and nothing is queued.
            AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.mgk() + ResourceStrings.GetString(1582503029) + a.ModelName + ResourceStrings.GetString(1582499342));
        }
    }
}
