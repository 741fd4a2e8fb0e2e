/*
 * Chooses a new orientation and placement for the first mesh of each target model, based on the
 * configured optimization goal, then rotates and moves that mesh on the build platform. DoWork
 * runs as the background task. For most goals it scores a fixed set of angle pairs in parallel,
 * recording each candidate's extents, footprint, height and goal-specific cost in a LayerBounds.
 * The largest-flat-surface goal instead uses FindDominantNormalOrientation to turn the dominant
 * face normal straight down, and FindSupportIslands supplies the island-count scores. The winning
 * rotation is applied after undoing the current transform except its scale, then the mesh is
 * centred, clamped into the print volume and lifted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FCore.pelleria;

internal sealed class OrientationOptimizer2 : BackgroundTask, IComputeJob, IDisposable
{
    private AutoOrientateOptimization rotateOptimization;
    
    /// <summary>
    /// Sets the angle step in DoWork as 360 divided by this value, using integer division.
    /// </summary>
    private int discSampleHalf;
    
    /// <summary>
    /// Maximum angle in degrees between a face normal and straight down for the face to count in
    /// the Surface and island scores.
    /// </summary>
    private double overhangAngle;
    
    /// <summary>
    /// Height above zero that the lowest point of each optimized mesh is moved to.
    /// </summary>
    private float spacingBetweenObjects;
    
    /// <summary>
    /// Usable build size. Candidates must fit strictly inside it, and final XY placement is clamped
    /// to plus or minus half of it around the origin.
    /// </summary>
    private Vector3 printVolume;
    
    private List<RenderContext> objects;
    
    private bool isFirstRun = true;

    public OrientationOptimizer2(LogCallback log, NotifyHandler notifier, Machine machineSettings, AutoOrientateSettings settings)
        : base(notifier, log)
    {
        rotateOptimization = settings.OptimizeOrientationFor;
        discSampleHalf = settings.AmountOfCalculations;
        spacingBetweenObjects = settings.MoveToHeightAbovePlatform;
        overhangAngle = settings.CriticalBuildAngle;
        objects = settings.TargetModels;
        printVolume = machineSettings.GetUsableSize();
    }

    protected override void DoWork()
    {
        // Integer division happens before the conversion, so 360 / 7 gives 51, not 51.43. A value
        // of 12 gives a 30 degree step.
        float step = 360 / discSampleHalf;
        // This constant is 180 divided by pi.
        double radiansToDegrees = 57.29577951308232;
        foreach (var obj in objects)
        {
            // Only the first mesh of each model is scored and transformed.
            Mesh mesh = obj.GetMeshList().First();
            // Runs before scoring because the island search walks AdjacentTriangles.
            mesh.EnsureNeighbors();
            float[] areas = new float[mesh.GetTriangles().Length];
            // Face areas are filled only for the Surface goal, the one branch that reads them; for
            // every other goal they stay zero.
            if (rotateOptimization == AutoOrientateOptimization.Surface)
            {
                for (int t = 0; t < mesh.GetTriangles().Length; t++)
                {
                    areas[t] = mesh.GetLocalFaceArea(t);
                }
            }
            List<LayerBounds> results = new List<LayerBounds>();
            List<Vector2> rotations = new List<Vector2>();
            // The seven axis-aligned orientations go first. The grid below skips every pair whose
            // two angles are both multiples of 90, so these seven are not duplicated, and other
            // right-angle pairs such as (90, 90) are never tried.
            rotations.Add(new Vector2(0f, 0f));
            rotations.Add(new Vector2(90f, 0f));
            rotations.Add(new Vector2(180f, 0f));
            rotations.Add(new Vector2(270f, 0f));
            rotations.Add(new Vector2(0f, 90f));
            rotations.Add(new Vector2(0f, 180f));
            rotations.Add(new Vector2(0f, 270f));
            // With a 30 degree step both loops take 12 values, giving 144 pairs. Sixteen are
            // right-angle pairs and are skipped, so 128 are added, for 135 candidates in total.
            for (float x = 0f; x < 360f; x += step)
            {
                for (float y = 0f; y < 360f; y += step)
                {
                    if (x % 90f != 0f || y % 90f != 0f)
                    {
                        rotations.Add(new Vector2(x, y));
                    }
                }
            }
            ProgressReporter.Log(0, rotations.Count, ResourceStrings2.kpf(), obj);
            // This goal skips the candidate grid and produces a single result.
            if (rotateOptimization == AutoOrientateOptimization.LargestFlatSurface)
            {
                LayerBounds flatSurface = FindDominantNormalOrientation(mesh, obj);
                results.Add(flatSurface);
            }
            else
            {
                int progress = 0;
                int candidateCount = rotations.Count;
                // Only the scale of the current transform is kept for scoring, so candidates are
                // measured from the mesh's local vertices without its present rotation.
                Matrix4 baseRotation = Matrix4.CreateScale(mesh.GetActiveTransform(false).ExtractScale());
                // Iterations run concurrently and share results and progress, which is why the Add
                // is locked and the counter is incremented with Interlocked.
                ParallelRunner.TimedParallelFor(true, 0, candidateCount, delegate (int i, ParallelLoopState state)
                {
                    // Clearing runningFlag stops further candidates; a stopped run also skips
                    // applying any result below.
                    if (!runningFlag)
                    {
                        state?.Break();
                        return;
                    }
                    Vector2 angles = rotations[i];
                    // angles.X turns about the Y axis and angles.Y about the X axis, combined in
                    // this multiplication order.
                    Matrix4 rotationX = Matrix4.CreateRotationY(angles.X * MathUtil.Deg2Rad);
                    Matrix4 rotationY = Matrix4.CreateRotationX(angles.Y * MathUtil.Deg2Rad);
                    Matrix4 rotation = rotationX * rotationY;
                    Matrix4 inverse = Matrix4.Invert(rotation);
                    LayerBounds candidate = new LayerBounds();
                    candidate.mesh = rotation;
                    // minX and minY here hold the candidate's two angles, not coordinates.
                    candidate.minX = angles.X;
                    candidate.minY = angles.Y;
                    Vector3[] transformed = new Vector3[mesh.GetVertices().Length];
                    for (int p = 0; p < mesh.GetVertices().Length; p++)
                    {
                        transformed[p] = Vector3.Rotate(mesh.GetVertices()[p], baseRotation * rotation);
                        candidate.minBounds = Vector3.ComponentMin(transformed[p], candidate.minBounds);
                        candidate.maxBounds = Vector3.ComponentMax(transformed[p], candidate.maxBounds);
                    }
                    // origin holds the extent of the rotated bounding box, not a position.
                    candidate.origin = candidate.maxBounds - candidate.minBounds;
                    // Comparisons are strict, so a part exactly as large as the volume along any
                    // axis is not marked as fitting.
                    if (candidate.origin.X < printVolume.X &&
                        candidate.origin.Y < printVolume.Y &&
                        candidate.origin.Height < printVolume.Height)
                    {
                        candidate.isSupported = true;
                    }
                    // maxY is the build height and maxX the XY footprint area; extents of 20 by 30
                    // by 50 give 50 and 600.
                    candidate.maxY = candidate.origin.Height;
                    candidate.maxX = candidate.origin.X * candidate.origin.Y;
                    if (rotateOptimization == AutoOrientateOptimization.Surface)
                    {
                        Vector3 faceNormal = Vector3.Zero2;
                        for (int f = 0; f < mesh.GetTriangles().Length; f++)
                        {
                            Vector3.TransformNormalByInverse(ref mesh.GetTriangles()[f].NormalVector, ref inverse, out faceNormal);
                            // The arccosine of the negated vertical component is the angle from
                            // straight down. A downward normal gives 0 degrees and a vertical wall
                            // 90, so with a limit of 45 only faces tilted at most 45 degrees from
                            // facing down add their area to minZ.
                            if (MathUtil.ArcCosineClamped(-faceNormal.Height) * radiansToDegrees <= overhangAngle)
                            {
                                candidate.minZ += areas[f];
                            }
                        }
                    }
                    else if (rotateOptimization == AutoOrientateOptimization.MinimizeIslandCount)
                    {
                        Vector3[] normals = new Vector3[mesh.CountTriangles()];
                        for (int f = 0; f < normals.Length; f++)
                        {
                            Vector3.TransformNormalByInverse(ref mesh.GetTriangles()[f].NormalVector, ref inverse, out normals[f]);
                        }
                        // Fills this candidate's island and contour lists.
                        FindSupportIslands(mesh, transformed, normals, candidate);
                    }
                    else if (rotateOptimization == AutoOrientateOptimization.MinimizeUnsupportedVolume)
                    {
                        Vector3 faceNormal = Vector3.Zero2;
                        Vector3 corner1 = Vector3.Zero2;
                        Vector3 corner2 = Vector3.Zero2;
                        Vector3 corner3 = Vector3.Zero2;
                        for (int f = 0; f < mesh.GetTriangles().Length; f++)
                        {
                            Vector3.TransformNormalByInverse(ref mesh.GetTriangles()[f].NormalVector, ref inverse, out faceNormal);
                            // Written as a negated comparison so that faces whose normal has a
                            // negative or a NaN vertical component are both counted.
                            if (!(faceNormal.Height >= 0f))
                            {
                                corner1 = transformed[mesh.GetTriangles()[f].CornerIndices[0]];
                                corner2 = transformed[mesh.GetTriangles()[f].CornerIndices[1]];
                                corner3 = transformed[mesh.GetTriangles()[f].CornerIndices[2]];
                                // Each downward face adds its centroid height above the lowest
                                // point times its XY projected area, which approximates the column
                                // beneath it. A face 10 above the bottom with projected area 2
                                // adds 20.
                                float faceHeight = 0.3333333f * (corner1.Height + corner2.Height + corner3.Height) - candidate.minBounds.Height;
                                candidate.supportRadius += faceHeight * mesh.GetTriangles()[f].ComputeXYArea(ref corner1, ref corner2, ref corner3);
                            }
                        }
                    }
                    lock (AppSettings.syncRoot)
                    {
                        results.Add(candidate);
                    }
                    Interlocked.Add(ref progress, 1);
                    ProgressReporter.Log(progress, candidateCount, ResourceStrings2.kpf(), obj);
                });
            }
            if (!failedFlag && runningFlag)
            {
                // Candidates that do not fit are dropped. If none fits, the whole set is kept and
                // a message naming the model is queued in preCommands.
                List<LayerBounds> feasible = results.Where((LayerBounds s) => s.isSupported).ToList();
                if (feasible.Count > 0)
                {
                    results = feasible;
                }
                else
                {
                    preCommands.Add(ResourceStrings2.mgh() + ResourceStrings.GetString(1582503739) + obj.ModelName);
                }
                LayerBounds best = null;
                // OrderBy is stable, so ties go to the candidate added first, and that order
                // depends on when the parallel iterations finished.
                if (rotateOptimization == AutoOrientateOptimization.MaximumObjects)
                {
                    best = results.OrderBy((LayerBounds a) => a.maxX).First();
                }
                else if (rotateOptimization == AutoOrientateOptimization.Speed)
                {
                    best = results.OrderBy((LayerBounds a) => a.maxY).First();
                }
                else if (rotateOptimization == AutoOrientateOptimization.MinimizeUnsupportedVolume)
                {
                    best = results.OrderBy((LayerBounds a) => a.supportRadius).First();
                }
                else if (rotateOptimization == AutoOrientateOptimization.LargestFlatSurface)
                {
                    best = results.First();
                }
                else if (rotateOptimization == AutoOrientateOptimization.MinimizeIslandCount)
                {
                    // The fewest supported islands plus contour seeds wins, then the smallest
                    // total island area.
                    best = results.OrderBy((LayerBounds a) => a.supportWeights.Count + a.contourIndices.Count).ThenBy((LayerBounds a) => a.heightOffset).First();
                }
                else
                {
                    // Surface and any other goal pick the smallest overhang area summed in minZ.
                    best = results.OrderBy((LayerBounds a) => a.minZ).First();
                }

                // InTransformBatch brackets the matrix and translation changes and is cleared
                // before the workflow update is triggered.
                AppSettings.InTransformBatch = true;
                Vector3 midPoint = obj.GetPrimaryBox().Center();
                Matrix4 currentInverse = mesh.GetActiveTransform(false).GetInverse();
                // Undoes the mesh's active transform, reapplies only its scale, then applies the
                // chosen rotation, matching how candidates were measured.
                Matrix4 transform = currentInverse * Matrix4.CreateScale(mesh.GetActiveTransform(false).ExtractScale()) * best.mesh;
                Vector3 boundsCenter = (best.maxBounds + best.minBounds) / 2f;
                // Moves the XY centre of the rotated bounds onto the centre of the model's current
                // primary box.
                Vector2 offset = midPoint.Xy() - boundsCenter.Xy();
                Vector2 posMax = best.maxBounds.Xy() + offset;
                Vector2 posMin = best.minBounds.Xy() + offset;
                float shiftX = 0f;
                // The volume is treated as centred on the origin: with width 200 and a shifted
                // right edge at 120, the part moves by -20. If both edges overflow, the left-edge
                // correction is assigned last and wins.
                if (posMax.X > printVolume.X / 2f)
                {
                    shiftX = printVolume.X / 2f - posMax.X;
                }

                if (posMin.X < -printVolume.X / 2f)
                {
                    shiftX = -printVolume.X / 2f - posMin.X;
                }

                float shiftY = 0f;
                if (posMax.Y > printVolume.Y / 2f)
                {
                    shiftY = printVolume.Y / 2f - posMax.Y;
                }

                if (posMin.Y < -printVolume.Y / 2f)
                {
                    shiftY = -printVolume.Y / 2f - posMin.Y;
                }

                mesh.ApplyMatrix(transform);
                // The Z translation puts the lowest rotated point at spacingBetweenObjects above
                // zero.
                mesh.Translate(offset.X + shiftX, offset.Y + shiftY, -best.minBounds.Height + spacingBetweenObjects);
                AppSettings.InTransformBatch = false;
                AppSettings.RunWorkflowUpdate(false);
            }
        }
        // Reached after every model has been looped, whether or not any was changed.
        runningFlag = false;
        callback?.Invoke(false, null);
    }

    /// <summary>
    /// Groups edge-connected triangles whose normals are within 0.001 per component of a seed
    /// triangle's normal and picks the group with the largest summed area. It returns a rotation
    /// that turns that normal straight down about the model's primary box centre, together with the
    /// rotated bounds.
    /// </summary>
    public LayerBounds FindLargestFlatRegion(Mesh mesh, RenderContext fstl)
    {
        Matrix4 matrix = Matrix4.CreateScale(mesh.GetActiveTransform(false).ExtractScale());
        int num = mesh.CountTriangles();
        bool[] array = new bool[num];
        int num2 = 0;
        Queue<int> queue = new Queue<int>();
        // The progress step is one hundredth of the triangle count. With fewer than 100 triangles
        // the step is zero and every seed reports.
        int num3 = num / 100;
        int num4 = 0;
        var stopwatch = new Stopwatch();
        stopwatch.Start();
        float[] array2 = new float[num];
        for (int i = 0; i < num; i++)
        {
            array2[i] = mesh.GetTriangles()[i].ComputeArea(mesh.GetVertices());
        }
        stopwatch.Stop();
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582508183) + stopwatch.Elapsed.ToString());
        FaceCluster largest = null;
        // array marks visited triangles and num2 counts them; each pass of this loop builds one
        // cluster.
        while (num2 < array.Length)
        {
            int num5 = -1;
            // The scan keeps the last unvisited index, so seeds are taken from the end of the
            // triangle list.
            for (int j = 0; j < array.Length; j++)
            {
                if (!array[j])
                {
                    num5 = j;
                }
            }
            if (num5 == -1)
            {
                break;
            }
            queue.Enqueue(num5);
            num2++;
            array[num5] = true;
            var vertex = mesh.GetTriangles()[num5].NormalVector;
            float num6 = array2[num5];
            if (num4 * num3 < num2)
            {
                num4++;
                ProgressReporter.Log(num4, 100, ResourceStrings2.kpf(), fstl);
            }
            while (queue.Count > 0)
            {
                int num7 = queue.Dequeue();
                for (int k = 0; k < 3; k++)
                {
                    int num8 = mesh.GetTriangles()[num7].AdjacentTriangles[k];
                    if (num8 != -1 && !array[num8])
                    {
                        // Neighbours are compared with the seed's normal, not with the triangle
                        // they were reached from, so a cluster cannot drift across a gradual
                        // curve.
                        var vertex2 = mesh.GetTriangles()[num8].NormalVector - vertex;
                        if (Math.Abs(vertex2.X) < 0.001f && Math.Abs(vertex2.Y) < 0.001f && Math.Abs(vertex2.Height) < 0.001f)
                        {
                            queue.Enqueue(num8);
                            num2++;
                            array[num8] = true;
                            num6 += array2[num8];
                        }
                    }
                }
            }
            // The strict comparison below keeps the earlier cluster when areas are equal.
            if (largest == null)
            {
                largest = new FaceCluster
                {
                    LargestFaceIndex = num5,
                    Normal = vertex,
                    TotalArea = num6
                };
            }
            else if (num6 > largest.TotalArea)
            {
                largest.LargestFaceIndex = num5;
                largest.TotalArea = num6;
                largest.Normal = vertex;
            }
            if (failedFlag)
            {
                break;
            }
        }
        var result = new LayerBounds();
        result.isSupported = true;
        // Rotates the chosen normal onto negative Z about the primary box centre, so the flat
        // region faces the platform.
        result.mesh = MatrixFactory.AlignVectorsRotation(largest.Normal, new Vector3(0f, 0f, -1f), fstl.GetPrimaryBox().Center());
        for (int l = 0; l < mesh.GetVertices().Length; l++)
        {
            // Bounds use scale times rotation, as in the candidate scoring in DoWork.
            var vertex3 = Vector3.Rotate(mesh.GetVertices()[l], matrix * result.mesh);
            result.minBounds = Vector3.ComponentMin(vertex3, result.minBounds);
            result.maxBounds = Vector3.ComponentMax(vertex3, result.maxBounds);
        }
        return result;
    }

    /// <summary>
    /// Sorts every valid triangle normal into a 10 by 10 by 10 grid spanning -1 to 1 per component,
    /// weighted by triangle area, and takes the heaviest bin. It splits that bin into groups of
    /// nearly equal normals and turns the normal of the group with the largest area straight down.
    /// </summary>
    public LayerBounds FindDominantNormalOrientation(Mesh mesh, RenderContext fstl)
    {
        Matrix4 matrix = Matrix4.CreateScale(mesh.GetActiveTransform(false).ExtractScale());
        int numberoftriangle = mesh.CountTriangles();
        int resultcache = numberoftriangle / 100;
        int num2 = 0;
        float[] areaSurfacebytriangle = new float[numberoftriangle];
        for (int i = 0; i < numberoftriangle; i++)
        {
            areaSurfacebytriangle[i] = mesh.GetTriangles()[i].ComputeArea(mesh.GetVertices());
        }
        int ratio = 10;
        // Bins are 0.2 wide, and jcpercent is 5, the number of bins per unit.
        var icpercent = 2f / ratio;
        var jcpercent = 1f / icpercent;
        var valuecontainer = new float[ratio, ratio, ratio];
        var indexcontainer = new List<int>[ratio, ratio, ratio];
        for (int i = 0; i < ratio; i++)
        {
            for (int j = 0; j < ratio; j++)
            {
                for (int k = 0; k < ratio; k++)
                {
                    indexcontainer[i, j, k] = new List<int>();
                }
            }
        }
        for (int triangle = 0; triangle < numberoftriangle; triangle++)
        {
            var vertex3 = mesh.GetTriangles()[triangle].NormalVector;

            // Triangles with any NaN normal component are left out of every bin.
            if (float.IsNaN(vertex3.Height) || float.IsNaN(vertex3.X) || float.IsNaN(vertex3.Y))
            {
                continue;
            }

            // A component of -0.35 maps to floor(0.65 * 5) = 3. A component of exactly 1 maps to
            // 10 and is clamped into the last bin, 9.
            int num4 = Math.Min((int)((vertex3.X + 1f) * jcpercent), ratio - 1);
            int num5 = Math.Min((int)((vertex3.Y + 1f) * jcpercent), ratio - 1);
            int num6 = Math.Min((int)((vertex3.Height + 1f) * jcpercent), ratio - 1);
            valuecontainer[num4, num5, num6] += areaSurfacebytriangle[triangle];
            indexcontainer[num4, num5, num6].Add(triangle);
            if (num2 * resultcache < triangle)
            {
                num2++;
                ProgressReporter.Log(num2, 100, ResourceStrings2.kpf(), fstl);
            }
        }
        List<int> point = null;
        float num8 = -1f;
        for (int i = 0; i < ratio; i++)
        {
            for (int j = 0; j < ratio; j++)
            {
                for (int k = 0; k < ratio; k++)
                {
                    // The strict comparison keeps the first heaviest bin in i, j, k order. Because
                    // the start value is -1, even an all-empty grid selects bin (0, 0, 0).
                    if (valuecontainer[i, j, k] > num8)
                    {
                        num8 = valuecontainer[i, j, k];
                        point = indexcontainer[i, j, k];
                    }
                }
            }
        }

        List<FaceCluster> accumulatearray = new List<FaceCluster>();

        foreach (int item in point)
        {
            bool flag = false;
            var vertex4 = mesh.GetTriangles()[item].NormalVector;
            // Each triangle is added to every group whose first normal lies within 0.0001 per
            // component, and starts its own group only when none matches.
            foreach (var item2 in accumulatearray)
            {
                var vertex5 = item2.Normal - vertex4;
                if (Math.Abs(vertex5.X) < 0.0001f && Math.Abs(vertex5.Y) < 0.0001f && Math.Abs(vertex5.Height) < 0.0001f)
                {
                    item2.TotalArea += areaSurfacebytriangle[item];
                    item2.FaceCount++;
                    flag = true;
                    // LargestFaceIndex tracks the largest single face in the group.
                    if (areaSurfacebytriangle[item] > areaSurfacebytriangle[item2.LargestFaceIndex])
                    {
                        item2.LargestFaceIndex = item;
                    }
                }
            }
            if (!flag)
            {
                var cluster = new FaceCluster();
                cluster.TotalArea = areaSurfacebytriangle[item];
                cluster.Normal = vertex4;
                cluster.LargestFaceIndex = item;
                cluster.FaceCount = 1;
                accumulatearray.Add(cluster);
            }
        }
        // The later sort by area is stable, so this face-count order decides between groups of
        // equal area.
        accumulatearray = accumulatearray.OrderByDescending((FaceCluster a) => a.FaceCount).ToList();

        var returnstatement = new LayerBounds();
        var largest = accumulatearray.OrderByDescending((FaceCluster a) => a.TotalArea).FirstOrDefault();
        returnstatement.isSupported = true;
        // Uses the same downward alignment and bounds computation as FindLargestFlatRegion.
        returnstatement.mesh = MatrixFactory.AlignVectorsRotation(largest.Normal, new Vector3(0f, 0f, -1f), fstl.GetPrimaryBox().Center());

        for (int l = 0; l < mesh.GetVertices().Length; l++)
        {
            var vertex6 = Vector3.Rotate(mesh.GetVertices()[l], matrix * returnstatement.mesh);
            returnstatement.minBounds = Vector3.ComponentMin(vertex6, returnstatement.minBounds);
            returnstatement.maxBounds = Vector3.ComponentMax(vertex6, returnstatement.maxBounds);
        }
        return returnstatement;
    }

    /// <summary>
    /// Scores one candidate for the island-count goal by flood-filling from lowest-vertex seeds,
    /// then stores the seed lists and island areas in bounds.
    /// </summary>
    private void FindSupportIslands(Mesh mesh, Vector3[] transformed, Vector3[] normals, LayerBounds bounds)
    {
        // Seeds are vertex indices into neighbours, the per-vertex face lists.
        List<int> seeds = mesh.FindLowestVertices(transformed, normals);
        List<float> islandAreas = new List<float>();
        List<int> unsupportedSeeds = new List<int>();
        List<int>[] neighbours = mesh.GetVertexFaces();
        // Face states are 0 for unvisited, 1 for taken into an island and 2 for rejected. The
        // array is shared across all seeds, so no face is counted twice.
        byte[] faceState = new byte[mesh.CountTriangles()];
        foreach (int seed in seeds)
        {
            Queue<int> queue = new Queue<int>();
            float area = 0f;
            int touched = 0;
            foreach (int neighbour in neighbours[seed])
            {
                // Uses the same angle-from-down test as the Surface goal in DoWork.
                bool overhang = MathUtil.ArcCosineClamped(-normals[neighbour].Height) * MathUtil.Rad2Deg <= overhangAngle;
                if (faceState[neighbour] == 0)
                {
                    if (overhang)
                    {
                        faceState[neighbour] = 1;
                        area += mesh.GetFaceArea(neighbour);
                        queue.Enqueue(neighbour);
                    }
                    else
                    {
                        faceState[neighbour] = 2;
                    }
                }
                else if (overhang)
                {
                    // A qualifying face that was already visited belongs to an earlier seed's
                    // island, since only qualifying faces get state 1.
                    touched++;
                }
            }
            while (queue.Count > 0)
            {
                int face = queue.Dequeue();
                for (int k = 0; k < 3; k++)
                {
                    int adjacent = mesh.GetTriangles()[face].AdjacentTriangles[k];
                    if (adjacent != -1 && faceState[adjacent] == 0)
                    {
                        if (MathUtil.ArcCosineClamped(-normals[adjacent].Height) * MathUtil.Rad2Deg <= overhangAngle)
                        {
                            faceState[adjacent] = 1;
                            area += mesh.GetFaceArea(adjacent);
                            queue.Enqueue(adjacent);
                        }
                        else
                        {
                            faceState[adjacent] = 2;
                        }
                    }
                }
            }
            // A seed that grew new area starts an island. A seed whose qualifying faces were all
            // claimed earlier adds nothing. A seed with no qualifying face at all is kept for the
            // second pass.
            if (area > 0f)
            {
                islandAreas.Add(area);
            }
            else if (touched == 0)
            {
                unsupportedSeeds.Add(seed);
            }
        }
        bounds.contourIndices = new List<int>();
        if (unsupportedSeeds.Count > 0)
        {
            // The second pass restarts with cleared states and accepts any face whose normal
            // points downward at all.
            Array.Clear(faceState, 0, faceState.Length);
            foreach (int seed in unsupportedSeeds)
            {
                Queue<int> queue = new Queue<int>();
                float area = 0f;
                foreach (int neighbour in neighbours[seed])
                {
                    if (faceState[neighbour] == 0)
                    {
                        if (normals[neighbour].Height < 0f)
                        {
                            faceState[neighbour] = 1;
                            area += mesh.GetFaceArea(neighbour);
                            queue.Enqueue(neighbour);
                        }
                        else
                        {
                            faceState[neighbour] = 2;
                        }
                    }
                }
                while (queue.Count > 0)
                {
                    int face = queue.Dequeue();
                    for (int k = 0; k < 3; k++)
                    {
                        int adjacent = mesh.GetTriangles()[face].AdjacentTriangles[k];
                        if (adjacent != -1 && faceState[adjacent] == 0)
                        {
                            if (normals[adjacent].Height < 0f)
                            {
                                faceState[adjacent] = 1;
                                area += mesh.GetFaceArea(adjacent);
                                queue.Enqueue(adjacent);
                            }
                            else
                            {
                                faceState[adjacent] = 2;
                            }
                        }
                    }
                }
                // States are not reset between these seeds, so a seed that reaches only faces
                // claimed by an earlier one is not recorded.
                if (area > 0f)
                {
                    bounds.contourIndices.Add(seed);
                }
            }
        }
        bounds.supportIndices = seeds;
        bounds.supportWeights = islandAreas;
        // heightOffset is the total island area; in DoWork it breaks ties after the island and
        // contour counts.
        bounds.heightOffset = islandAreas.Sum();
    }
}
