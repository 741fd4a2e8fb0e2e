/*
 * Arranges selected models and linked copies on the build plate, one base height at a time, using
 * a Profiler2 engine. For each distinct base height, DoWork builds a fresh engine and gives it the
 * plate rectangle. It queues the selected parts and copies as movable shapes, and adds other
 * models, copies, the platform outline and sliced fixtures at that height as fixed obstacles. It
 * then calls ProcessNext until nothing is pending or the task is stopped, and ApplyPlacements
 * moves placed items to their offsets and lines failed ones up in a row. The Add methods all work
 * on the engine field, so they rely on DoWork having created it for the current level.
 */
using FCore;
using FCore.fobject;
using FCore.pelleria;
using FCore.objects;
using FCore.wrappers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class NestingTask : BackgroundTask
{
    /// <summary>
    /// Copies the export options into fields. rotationAngles stays null unless OnlyRotationAngles
    /// is set, and that null is passed on to BuildCandidateAngles for every movable part.
    /// </summary>
    public NestingTask(LogCallback log, NotifyHandler notify, ExportOptions options)
        : base(notify, log)
    {
        this.spacing = options.Gap;

        this.fastOutline = options.QuickOutline;

        this.rotationSteps = options.RotationSteps;

        this.parts = options.Parts;

        this.linkedCopies = options.LinkedCopyList;

        this.minX = options.MinX;

        this.maxX = options.MaxX;

        this.maxY = options.MaxY;

        this.minY = options.MinY;

        this.tightPacking = options.Tight;

        this.highPrecision = options.Precise;

        if (options.OnlyRotationAngles)
        {
            this.rotationAngles = options.Angles;
        }
        else
            this.rotationAngles = null;
        this.includePlatform = options.WithPlatform;

        // Center maps to NestOrigin2.None and returns early, after includePlatform is already set.
        // A Corner value that matches none of the branches below leaves origin at its default.
        if (options.Corner == NestOrigin.Center)
        {
            this.origin = NestOrigin2.None;

            return;
        }
        if (options.Corner == NestOrigin.LeftBottom)

            this.origin = NestOrigin2.LeftBottom;

        else if (options.Corner == NestOrigin.RightTop)

            this.origin = NestOrigin2.RightTop;

        else if (options.Corner == NestOrigin.BottomRight)

            this.origin = NestOrigin2.BottomRight;

        else if (options.Corner == NestOrigin.TopLeft)

            this.origin = NestOrigin2.TopLeft;
    }

    /// <summary>
    /// The plate rectangle from min/max X and Y is passed to the engine through SetActive, separately
    /// from obstacles (AddFinished) and movable parts (QueueInitial).
    /// </summary>
    private void AddBoundary()
    {

        // Returns without adding a boundary if no engine exists yet, so this call must follow
        // engine creation in DoWork.
        if (this.engine == null)

            return;
        // Corners run (minX,minY), (maxX,minY), (maxX,maxY), (minX,maxY), which is
        // counterclockwise when Y points up. For example, a plate from 0 to 200 by 0 to 100 gives
        // (0,0), (200,0), (200,100), (0,100).
        PathShape boundary = new PathShape(new List<Vector2>
        {
            new Vector2(this.minX, this.minY),

            new Vector2(this.maxX, this.minY),

            new Vector2(this.maxX, this.maxY),

            new Vector2(this.minX, this.maxY)
        }, ResourceStrings.GetString(1582400755), 0f, SKColors.Red, null);

        PathShape shape = boundary;

        this.engine.SetActive(shape);
    }

    private void AddPlatformOutline()
    {
        // The platform outline comes only from the preview cache. A missing file name, an uncached
        // entry or a null layer adds nothing.
        string platformStlFileName = AppSettings.GetSelectedMachine().PlatformStlFileName;

        if (string.IsNullOrEmpty(platformStlFileName) || !AppSettings.PreviewCache.ContainsKey(platformStlFileName))

            return;
        Layer2 platform = AppSettings.PreviewCache[platformStlFileName];

        if (platform == null)

            return;
        // num only numbers the shape names, so each platform contour gets a distinct name.
        int num = 0;

        foreach (List<Point2D> list in platform.GetPlainGroups())
        {
            List<Vector2> outline = list.Select((Point2D y) => new Vector2((float)y.X, (float)y.Y)).ToList<Vector2>();

            // Platform contours are reversed to the orientation that IsCounterClockwise accepts before they are
            // handed to the engine.
            if (!GeometryUtil.IsCounterClockwise(outline))

                outline.Reverse();
            PathShape shape = new PathShape(PathGeometry.SimplifyPath(outline, 0.1f), ResourceStrings.GetString(1582400741) + num.ToString(), 0f, SKColors.Red, null);

            this.engine.AddFinished(shape);
            num++;
        }
    }

    /// <summary>
    /// Slices a fixture model and adds each resulting non-support contour as a fixed obstacle for
    /// the current engine.
    /// </summary>
    private void AddSlicedObstacles(RenderContext stl, float level)

    {
        // A model without a first mesh yields no obstacles.
        if (stl.GetMeshList().FirstOrDefault<Mesh>() == null)

            return;
        TimelineBuilder builder = new TimelineBuilder(new List<BatchItem>
        {
            new BatchItem(1f, 0.5f, 0)
        }, AppSettings.GetAppSettings().CPUSlicingMultiThreaded)
        {
            // CancelCheck always returns false, so this slicing runs to completion even if the
            // task is being stopped.
            CancelCheck = (() => false),

            Processors = new List<ActionHandlerBase>
            {
                new DefaultModifier()
            },
            DefaultLayer = 1
        };
        builder.AddEntriesFromProvider(stl);

        builder.BuildTimeline(0f);
        // Only the contour list of Channels[0] is read after the build.
        List<Contour> contours = builder.Channels[0].GetContourList();

        int num = 0;

        foreach (Contour contour in contours)
        {
            // Contours flagged by IsSupportContour are not added as obstacles.
            if (contour.IsSupportContour())

                continue;
            PathShape shape = new PathShape(PathGeometry.SimplifyPath(contour.PointList.Select((Point2D z) => new Vector2((float)z.X, (float)z.Y)).ToList<Vector2>(), 0.1f), ResourceStrings.GetString(1582400670) + num.ToString(), 0f, SKColors.Red, null);

            this.engine.AddFinished(shape);
            num++;
        }
    }

    /// <summary>
    /// Models without a usable outline are skipped. Fixed parts go straight to Finished as
    /// obstacles, while movable ones are queued and then given candidate angles from rotationSteps
    /// and, when restricted, rotationAngles.
    /// </summary>
    private void AddPart(RenderContext stl, bool fixedPlacement)

    {
        PathShape shape = this.CreateShape(stl);

        if (shape == null)
            return;

        if (fixedPlacement)

            this.engine.AddFinished(shape);

        else

        {
            this.engine.QueueInitial(shape);

            shape.BuildCandidateAngles(this.rotationSteps, new LongVector(0L, 1L), this.rotationAngles);
        }
    }

    private PathShape CreateShape(RenderContext stl)

    {
        // Contours whose orientation fails IsCounterClockwise are treated as holes. The last contour that passes
        // becomes the outline, so a footprint with several outer contours keeps only one.
        List<List<Vector2>> contours = stl.GetBaseOutline(true, !this.fastOutline, out bool _, out float _, 300);

        List<Vector2> outline = null;

        List<Vector2[]> holes = new List<Vector2[]>();

        foreach (List<Vector2> contour in contours)
        {
            if (!GeometryUtil.IsCounterClockwise(contour))

                holes.Add(PathGeometry.SimplifyPath(contour, 0.1f).ToArray<Vector2>());
            else
            {
                // Only the outline gets the finer 0.01 tolerance under highPrecision; holes always
                // use 0.1.
                float tolerance = 0.1f;

                if (this.highPrecision)

                    tolerance = 0.01f;

                outline = PathGeometry.SimplifyPath(contour, tolerance);
            }
        }
        if (outline == null)

            return null;
        // Id is copied from the model so that ApplyPlacements and AddLinkedCopy can find it again
        // by Id.
        return new PathShape(outline, stl.ModelName, 0f, SKColors.Blue, holes)
        {
            Id = stl.Id

        };
    }

    /// <summary>
    /// Builds a copy's shape by shifting its source model's shape, not by reading geometry from the
    /// copy itself.
    /// </summary>
    private void AddLinkedCopy(FLinkedCopy copy, bool fixedPlacement)

    {
        RenderContext stl = AppSettings.LoadedModels.FirstOrDefault((RenderContext y) => y.Id.Equals(copy.GetLinkedId()));

        if (stl == null)

            return;
        // A source shape already queued at this level is reused, so IncrementCopyCount acts on the
        // engine's own shape. Otherwise a new shape is built that is never queued.
        PathShape source = this.engine.Pending.Where((PathShape y) => y.Id == copy.GetLinkedId()).FirstOrDefault<PathShape>();

        if (source == null)

            source = this.CreateShape(stl);

        if (source == null)
            return;
        // For example, a copy offset XY of (50, 20) and a source box centre of (10, 5) give (40,
        // 15), which is added to every outline and hole vertex.
        Vector2 offset = copy.GetOffset().Xy() - stl.GetSecondaryBox().Center().Xy();

        // ToArray makes new arrays, so shifting the vertices leaves the source shape's outline and
        // holes unchanged.
        Vector2[] outline = source.Outline.ToArray<Vector2>();

        for (int i = 0; i < outline.Length; i++)

            outline[i] += offset;
        List<Vector2[]> holes = new List<Vector2[]>();

        foreach (Vector2[] hole in source.Holes)
        {
            Vector2[] movedHole = hole.ToArray<Vector2>();

            for (int j = 0; j < movedHole.Length; j++)

                movedHole[j] += offset;
            holes.Add(movedHole);
        }
        // IsLinkedCopy and the copy's Id let ApplyPlacements move the FLinkedCopy rather than a
        // loaded model.
        PathShape shape = new PathShape(outline.ToList<Vector2>(), copy.DisplayName, 0f, SKColors.Green, holes)
        {
            Id = copy.Id,

            IsLinkedCopy = true
        };
        if (fixedPlacement)

            this.engine.AddFinished(shape);

        else

            this.engine.QueueInitial(shape);

        // The copy takes the source's GroupId and Priority, and IncrementCopyCount is then called on the source, linking
        // the two shapes in the engine.
        shape.GroupId = source.GroupId;

        shape.Priority = source.Priority;

        source.IncrementCopyCount();
    }

    private void ApplyPlacements()
    {
        // InTransformBatch stays set while the moves are applied and is cleared before the single RunWorkflowUpdate refresh,
        // so the moves are applied as a batch.
        AppSettings.InTransformBatch = true;

        foreach (PathShape placed in this.engine.Finished)
        {
            // Engine offsets are divided by scale: with scale 1000, an XRef of 25000 moves the
            // item by 25.
            Vector3 position = new Vector3((float)placed.PlacementOffset.XRef / this.scale, (float)placed.PlacementOffset.Y / this.scale, 0f);

            if (placed.IsLinkedCopy)
            {
                // Finished shapes whose Id matches no copy or model are skipped.
                FLinkedCopy linkedCopy = AppSettings.LinkedCopies.Where((FLinkedCopy y) => y.Id == placed.Id).FirstOrDefault<FLinkedCopy>();

                if (linkedCopy == null)
                    continue;

                linkedCopy.MoveBy(position);
            }
            else
            {
                RenderContext stl = AppSettings.LoadedModels.Where((RenderContext y) => y.Id == placed.Id).FirstOrDefault<RenderContext>();

                if (stl == null)
                    continue;

                // Rotation is applied about Vector3.Zero2 before the move, and only for models;
                // linked copies are only moved, never rotated.
                if (placed.Rotation != 0.0)

                {
                    stl.ApplyTransform(0f, 0f, (float)placed.Rotation, Vector3.Zero2);
                }
                stl.MoveBy(position);
            }
        }
        // Failed items are lined up left to right from (-SizeX/2, SizeY/2). Each is shifted so its
        // box minimum lands on the cursor, which then advances by its width plus twice the
        // spacing. With SizeX 200, SizeY 100, spacing 1 and a 30-wide first item, the row starts
        // at (-100, 50) and the next item starts at x = -68.
        Vector3 offset = new Vector3(-AppSettings.GetSelectedMachine().SizeX / 2f, AppSettings.GetSelectedMachine().SizeY / 2f, 0f);

        foreach (PathShape unplaced in this.engine.Failed)
        {
            if (unplaced.IsLinkedCopy)
            {
                FLinkedCopy linkedCopy = AppSettings.LinkedCopies.Where((FLinkedCopy y) => y.Id == unplaced.Id).FirstOrDefault<FLinkedCopy>();

                if (linkedCopy != null)
                {
                    linkedCopy.MoveBy(offset - linkedCopy.GetBoundingShape(true).GetMin());

                    offset += new Vector3(linkedCopy.GetBoundingShape(true).Size().X + this.spacing * 2f, 0f, 0f);
                }
            }
            else
            {
                RenderContext stl = AppSettings.LoadedModels.Where((RenderContext y) => y.Id == unplaced.Id).FirstOrDefault<RenderContext>();

                if (stl != null)
                {
                    stl.MoveBy(offset - stl.GetSecondaryBox().GetMin());

                    offset += new Vector3(stl.GetSecondaryBox().Size().X + this.spacing * 2f, 0f, 0f);
                }
            }
        }
        AppSettings.InTransformBatch = false;

        AppSettings.RunWorkflowUpdate(false);
    }

    protected override void DoWork()
    {
        // Levels are the distinct base heights of shown Model-mode parts. Everything else is
        // matched to a level by exact float equality.
        List<float> levels = this.parts.Where((RenderContext y) => y.GetMode() == ItemKind3.Model && y.IsShown).Select((RenderContext y) => y.GetBaseHeight()).Distinct<float>().ToList<float>();

        foreach (float level in levels)
        {
            // A new engine per level keeps shapes at one height out of the nesting at another.
            this.engine = new Profiler2(this.scale, this.spacing, this.origin, this.tightPacking, this.highPrecision);

            this.AddBoundary();

            // bounds spans the plate rectangle and the machine's full height, and only other items
            // that intersect it become obstacles.
            BoundingBox bounds = new BoundingBox(new Vector3(this.minX, this.minY, 0f), new Vector3(this.maxX, this.maxY, AppSettings.GetSelectedMachine().SizeZ));

            // This filter checks base height only, not mode or visibility.
            foreach (RenderContext stl in this.parts.Where((RenderContext y) => y.GetBaseHeight() == level))

            {
                this.AddPart(stl, false);
            }
            // Linked copies are matched to the level by GetWeight.
            foreach (FLinkedCopy linkedCopy in this.linkedCopies.Where((FLinkedCopy y) => y.GetWeight() == level))

            {
                this.AddLinkedCopy(linkedCopy, false);
            }
            foreach (RenderContext other in AppSettings.GetActiveModels())

            {
                if (other.GetBaseHeight() == level && !this.parts.Contains(other) && other.GetSecondaryBox().Intersects(bounds))

                {
                    this.AddPart(other, true);
                }
            }
            foreach (FLinkedCopy otherCopy in AppSettings.GetActiveCopies())

            {
                if (otherCopy.GetWeight() == level && !this.linkedCopies.Contains(otherCopy) && otherCopy.GetBoundingShape(true).Intersects(bounds))

                {
                    this.AddLinkedCopy(otherCopy, true);
                }
            }
            // The platform outline is added only at levels below 0.01.
            if (this.includePlatform && level < 0.01f)

                this.AddPlatformOutline();
            foreach (RenderContext fixture in AppSettings.LoadedModels.Where((RenderContext y) => y.IsShown && y.GetMode() == ItemKind3.Fixture && y.GetBaseHeight() == level))

            {
                this.AddSlicedObstacles(fixture, level);
            }
            int num = 0;

            int count = this.engine.Pending.Count;

            // Each ProcessNext call is expected to take at least one shape out of Pending. Progress is counted
            // per call against the starting count, so it reports calls made, not shapes placed.
            while (this.engine.Pending.Count > 0)

            {
                // Stopping ends the loop early, but the shapes placed so far are still applied
                // below.
                if (!this.runningFlag)

                    break;
                this.engine.ProcessNext();

                num++;

                ProgressReporter.Log(num, count, ResourceStrings2.mbm());
            }
            this.ApplyPlacements();
            // The stop check follows ApplyPlacements, so a stopped run keeps its partial result
            // and skips the remaining levels.
            if (!this.runningFlag)

                break;
        }
        // runningFlag is cleared and the callback receives (false, null) whether the run finished
        // or was stopped.
        this.runningFlag = false;

        NotifyHandler action = this.callback;

        if (action == null)

            return;
        action(false, null);
    }

    /// <summary>
    /// Engine for the current level; DoWork replaces it at the start of each level, and every Add
    /// method uses it.
    /// </summary>
    private Profiler2 engine;

    private List<RenderContext> parts;

    private bool fastOutline;

    private List<FLinkedCopy> linkedCopies;

    private float minX;

    private float maxX;

    private float minY;

    private float maxY;

    /// <summary>
    /// Null unless the options restrict rotation to a fixed list of angles.
    /// </summary>
    private List<float> rotationAngles;

    private bool includePlatform;

    private bool highPrecision;

    private NestOrigin2 origin;

    /// <summary>
    /// The initial values of spacing, rotationSteps and tightPacking are always replaced by the
    /// constructor.
    /// </summary>
    private float spacing = 1f;

    private int rotationSteps = 7;

    /// <summary>
    /// Scale handed to each engine; ApplyPlacements divides engine offsets by it to get model
    /// units.
    /// </summary>
    private long scale = 1000L;

    private bool tightPacking = true;
}
