/*
 * Searches a mesh for objects that match a reference object and finds the rotation about Z that
 * best aligns each one with it. Triangle weights from the first mesh are summed per object through
 * objectIds. Objects within deltaVolume percent of the reference weight are selected, or only the
 * forced object is selected when one is given. Each candidate is then scored in parallel by
 * comparing 10×10×10 weight grids across a set of angles. Each matched candidate gets a transform
 * and mapped box corners, and the reference object plus every matched candidate are passed to
 * ProgressNotifier.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FCore.objects;

internal sealed class OrientationOptimizer : ComputeTask, IComputeJob, IDisposable
{
    private RenderContext model;
    private int originalIndex;
    private int[] objectIds;
    private Vector3[] modelVertices;
    /// <summary>
    /// Tolerance in percent: a candidate's weight must differ from the reference weight by less
    /// than this share of the reference weight.
    /// </summary>
    private float deltaVolume = 1f;
    /// <summary>
    /// -1 means no forced object; any other value selects only that object besides the reference
    /// and skips the weight test.
    /// </summary>
    private int forcedIndex = -1;
    private int objectCount = -1;
    private AngleSet optimizationMethod = AngleSet.Standard;

    public OrientationOptimizer(LogCallback callback, CommandCallback visualization, AngleSet optimizationMethod, RenderContext model, Vector3[] vertices, float deltaVolume, int originalIndex, int[] objectIds, int objectCount, int forcedIndex = -1)
        : base(visualization, callback)
    {
        // Initialize the object, choose user-defined settings
        this.model = model;
        this.deltaVolume = deltaVolume;
        this.originalIndex = originalIndex;
        this.forcedIndex = forcedIndex;
        this.objectCount = objectCount;
        this.objectIds = objectIds;
        modelVertices = vertices;
        this.optimizationMethod = optimizationMethod;
    }

    protected override void DoWork()
    {
        // Reports the start of the job as step 0 of 10.
        GetContext().Invoke(ResourceStrings2.kzm(), 0, 10, string.Empty);
        var sourcePart = model.GetMeshList().First();
        var sourceVertices = sourcePart.GetTransformedVertices();
        var vertices = modelVertices;

        // One solid-angle weight per triangle of the first mesh; these weights are what both the
        // per-object sums and the grids are built from.
        var objectWeights = new float[sourcePart.CountTriangles()];
        for (var i = 0; i < sourcePart.CountTriangles(); i++)
        {
            objectWeights[i] = sourcePart.GetTriangles()[i].ComputeSolidAngle(vertices, sourceVertices[i]);
        }

        // On failure the notifier gets true with no results, and the job ends before any object is
        // built.
        if (IsFailed())
        {
            ProgressNotifier.Invoke(true, null, null);
            return;
        }

        // Every value in objectIds, and originalIndex, must be below objectCount, or the indexing
        // below throws.
        var objects = new ItemRecord[objectCount];
        for (var i = 0; i < objects.Length; i++)
        {
            objects[i] = new ItemRecord(i);
        }

        var baseObject = objects[originalIndex];

        // For each object accumulate its count and its weight
        for (var i = 0; i < objectIds.Length; i++)
        {
            // objectIds runs parallel to the triangles: entry i names the object that triangle i
            // belongs to.
            var tid = objectIds[i];
            objects[tid].TriangleCount++;
            objects[tid].Weight += objectWeights[i];
        }

        var selectedCount = 0;

        // Discard the objects whose weight is not within the user limit from the original object's weight
        for (var i = 0; i < objects.Length; i++)
        {
            // The reference object counts toward selectedCount but is not accepted, and the
            // parallel loop skips it; it goes into the results unchanged.
            if (i == originalIndex)
            {
                objects[i].IsAccepted = false;
                objects[i].IsSelected = true;
                selectedCount++;
            }
            else if (forcedIndex != -1)
            {
                // When an object is forced, only that one is selected; the other objects keep
                // their constructed state.
                if (i == forcedIndex)
                {
                    objects[i].IsSelected = true;
                    objects[i].IsAccepted = true;
                    objects[i].IsForced = true;
                    selectedCount++;
                }
            }
            else
            {
                objects[i].IsAccepted = false;

                var currentWeight = objects[i].Weight;
                var originalWeight = objects[originalIndex].Weight;
                // Relative difference in percent: reference 10 and candidate 10.4 give
                // |0.4/10|×100 = 4, which is selected when deltaVolume is 5. A reference weight of
                // zero gives infinity or NaN, and then no candidate passes.
                if (MathUtil.Absolute((currentWeight - originalWeight) / originalWeight) * 100f < deltaVolume)
                {
                    objects[i].IsSelected = true;
                    objects[i].IsAccepted = true;
                    selectedCount++;
                }
                else
                {
                    objects[i].IsSelected = false;
                }
            }
        }

        // Bounds grow only for selected objects; each of a triangle's three corners comes from the
        // model vertices.
        for (var i = 0; i < objectIds.Length; i++)
        {
            var tid = objectIds[i];
            if (objects[tid].IsSelected)
                for (var j = 0; j < 3; j++)
                {
                    var v = vertices[sourcePart.GetTriangles()[i].CornerIndices[j]];

                    objects[tid].BoundsMin = Vector3.ComponentMin(objects[tid].BoundsMin, v);
                    objects[tid].BoundsMax = Vector3.ComponentMax(objects[tid].BoundsMax, v);
                }
        }

        for (var i = 0; i < objects.Length; i++)
        {
            if (objects[i].IsSelected)
                objects[i].Bounds = new BoundingBox(objects[i].BoundsMin, objects[i].BoundsMax);
        }

        if (IsFailed())
        {
            ProgressNotifier.Invoke(true, null, null);
            return;
        }

        // With resolution 10, factor is 0.2 and cellSize is 5, and each grid has 1000 cells.
        var resolution = 10;

        float factor = 2f / resolution;
        var cellSize = 1f / factor;

        // The reference grid is filled once from the unrotated vertices, and every candidate is
        // compared against it.
        baseObject.FillWeightGrid(resolution, objectIds, sourceVertices, objectWeights, cellSize);

        // A ConcurrentBag is used because workers add to it at the same time; the reference object
        // is added first.
        var results = new ConcurrentBag<ItemRecord>();
        results.Add(baseObject);

        var angles = GetAngles(optimizationMethod);

        var processedCount = 0;

        // Each object index is handled by one worker, and each worker writes only to its own
        // candidate, so candidate fields need no locking.
        ParallelRunner.TimedParallelFor(true, 0, objectCount, (i, state) =>
        {
            if (IsFailed())
            {
                state.Break();
                return;
            }

            if (!objects[i].IsSelected || i == originalIndex)
                return;

            // The counter is shared by all workers, so it is incremented atomically for progress
            // reports.
            Interlocked.Add(ref processedCount, 1);

            GetContext().Invoke($"{ResourceStrings2.kzm()}{ResourceStrings.GetString(1582503020)}{processedCount}{ResourceStrings.GetString(1582503838)}{selectedCount}", processedCount, selectedCount, string.Empty);

            var candidate = objects[i];
            // Each candidate uses its own buffer, since every angle rewrites all rotated vertices.
            var tempBuffer = new Vector3[sourceVertices.Length];

            // Only a strictly smaller distance replaces the best, so on a tie the angle that comes
            // first in the list wins.
            foreach (var angle in angles)
            {
                var rotation = Matrix4.CreateRotationZ(angle * MathUtil.Deg2Rad);

                for (var k = 0; k < sourceVertices.Length; k++)
                    tempBuffer[k] = Vector3.Rotate(sourceVertices[k], rotation);

                candidate.FillWeightGrid(resolution, objectIds, tempBuffer, objectWeights, cellSize);

                // Sum of absolute differences over all 1000 cells; 0 means identical grids.
                float distance = 0.0f;
                for (var r = 0; r < resolution; ++r)
                {
                    for (var g = 0; g < resolution; ++g)
                    {
                        for (var b = 0; b < resolution; ++b)
                        {
                            distance += Math.Abs(candidate.WeightGrid[r, g, b] - baseObject.WeightGrid[r, g, b]);
                        }
                    }
                }

                if (distance < candidate.BestDistance)
                {
                    candidate.BestDistance = distance;
                    candidate.BestAngle = angle;
                }
            }

            // These matrices are local to this worker, so no other thread can overwrite them.
            var rotationX = Matrix4.CreateTranslation(-baseObject.Bounds.Center());
            var rotationY = Matrix4.CreateRotationZ(-candidate.BestAngle * MathUtil.Deg2Rad);
            var rotationZ = Matrix4.CreateTranslation(candidate.Bounds.Center());
            // Composes, in the order written, the move of the reference bounds centre to the
            // origin, the rotation by minus the best angle, and the move to the candidate's bounds
            // centre.
            var combinedRotation = rotationX * rotationY * rotationZ;

            // Maps all eight corners of the reference bounds with the combined transform, which
            // places the reference box onto the candidate.
            for (var j = 0; j < 8; j++)
            {
                candidate.MatchedCorners[j] = Vector3.Rotate(baseObject.Bounds.GetCorners()[j], combinedRotation);
            }

            candidate.MatchTransform = combinedRotation;
            candidate.IsAccepted = true;
            results.Add(candidate);
        });

        IsJobRunning = false;
        // Failed is passed along with every result collected, reference object included.
        ProgressNotifier.Invoke(Failed, results.ToList(), null);
    }

    /// <summary>
    /// Quick gives 8 angles and Standard gives 40. Any other method starts from the Standard list
    /// and adds 5-degree steps through AddIfAbsent, so the coarse angles stay first and win ties.
    /// </summary>
    internal static List<float> GetAngles(AngleSet optimizationMethod)
    {
        if (optimizationMethod == AngleSet.Quick)
            return new List<float>
            {
                0f, 90f, 180f, 270f,
                45f, 135f, 225f, 315f
            };
        if (optimizationMethod == AngleSet.Standard)
            return new List<float>
            {
                0f, 90f, 180f, 270f,
                45f, 135f, 225f, 315f,
                10f, 20f, 30f, 40f, 50f, 60f, 70f, 80f,
                100f, 110f, 120f, 130f, 140f, 150f, 160f, 170f,
                190f, 200f, 210f, 220f, 230f, 240f, 250f, 260f,
                280f, 290f, 300f, 310f, 320f, 330f, 340f, 350f
            };

        var result = new List<float>
        {
            0f, 90f, 180f, 270f,
            45f, 135f, 225f, 315f,
            10f, 20f, 30f, 40f, 50f, 60f, 70f, 80f,
            100f, 110f, 120f, 130f, 140f, 150f, 160f, 170f,
            190f, 200f, 210f, 220f, 230f, 240f, 250f, 260f,
            280f, 290f, 300f, 310f, 320f, 330f, 340f, 350f
        };

        // The float counter holds exact values, since multiples of 5 up to 355 are representable,
        // so the loop runs 72 times from 0 to 355.
        for (var i = 0f; i < 360; i += 5f) GeometryExtensions.AddIfAbsent(result, i);

        return result;
    }
}
