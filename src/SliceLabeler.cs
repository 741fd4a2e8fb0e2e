/*
 * Renders each layer of a sliced job to bytes and labels its 4-connected non-zero regions with a
 * breadth-first flood fill. Each region is marked if any of its pixels is non-zero at the same
 * position in the previous layer. Unmarked regions are added in red to the first region list of a
 * RegionFilter. Per-layer largest region size and total region size fill the filter's index
 * arrays, and regions above 95% of the overall largest are added in orange to the second list. The
 * filter becomes the job's Profile and is passed to the Context callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using System.Threading;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Collections;

internal sealed class SliceLabeler : ContextBase, IProgressReporter, IDisposable
{
    private SliceBase slice;
    private List<RangeTracker>[] blobs_by_algorithm = new List<RangeTracker>[0];
    private int[] max_blob_areas;
    private int[] blob_counts;
    private byte[] previous_layer;
    private RegionFilter clipper;
    private bool parallel = true;

    public SliceLabeler(LogCallback log, MessageCallback callback, PrintJob job) : base(callback, log)
    {
        slice = (SliceBase)job;
    }

    protected override void Execute()
    {
        clipper = new RegionFilter(slice.LayerCount);
        // Layer 0 is never processed in either path, so its entries stay null and zero; the null
        // check in the final loop depends on this.
        blobs_by_algorithm = new List<RangeTracker>[slice.LayerCount];
        max_blob_areas = new int[slice.LayerCount];
        blob_counts = new int[slice.LayerCount];
        if (parallel)
        {
            int counter = 0;
            // Runs layers 1 to LayerCount-1, each rendering its own previous layer, so iterations
            // do not depend on each other. The counter is incremented atomically because
            // iterations run on several threads.
            System.Threading.Tasks.Parallel.For(1, slice.LayerCount, delegate (int index)
            {
                if (!isCancelled)
                {
                    byte[] focus = slice.RenderSliceBytes(index - 1);
                    ProcessLayer(index, focus);
                    Interlocked.Add(ref counter, 1);
                    GetLogCallback().Invoke("Fitness Calc : " + counter + "/" + slice.LayerCount + "", counter, slice.LayerCount, string.Empty);
                }
            });
            // On failure the callback gets only the flag, and Profile is left unset.
            if (HasFailed())
            {
                Context.Invoke(true, null, null);
                return;
            }
        }
        else
        {
            // The sequential path renders layer 0 into previous_layer. ProcessLayer then replaces
            // it with each new layer, so every layer is rendered only once.
            for (int index = 0; index < slice.LayerCount; index++)
            {
                if (HasFailed())
                {
                    Context.Invoke(true, null, null);
                    return;
                }
                GetLogCallback().Invoke("Fitness Calc : " + index + "/" + slice.LayerCount + "", index, slice.LayerCount, string.Empty);
                if (index == 0)
                {
                    previous_layer = slice.RenderSliceBytes(index);
                }
                else
                {
                    ProcessLayer(index, previous_layer);
                }
            }
        }
        clipper.SetSecondIndices(max_blob_areas);
        clipper.SetFirstIndices(blob_counts);
        int total = max_blob_areas.Max();
        // Integer arithmetic: a largest region of 2000 gives threshold 1900. The comparison below
        // is strict, so only regions of 1901 or more are added.
        int threshold = 95 * total / 100;
        for (int i = 0; i < blobs_by_algorithm.Length; i++)
        {
            if (blobs_by_algorithm[i] == null)
            {
                continue;
            }
            foreach (RangeTracker blob in blobs_by_algorithm[i])
            {
                if (blob.Count > threshold)
                {
                    clipper.GetSecondRegions().Add(new BoundedPolyline(i, SKColors.Orange, blob));
                }
            }
        }
        slice.Profile = clipper;
        isRunning = false;
        Context.Invoke(isCancelled, slice, null);
    }
    private void ProcessLayer(int index, byte[] focus)
    {
        byte[] collections = slice.RenderSliceBytes(index);
        List<RangeTracker> blobs = ClipperBlobFinder2(slice.GetImageSize(), collections, focus).Item2;
        // Parallel iterations share the filter's region lists, so additions are made under the
        // lock. The per-layer arrays are written only at the iteration's own index.
        lock (SceneState.syncRoot)
        {
            foreach (RangeTracker blob in from blob in blobs where blob.Initialized == false select blob)
            {
                clipper.GetFirstRegions().Add(new BoundedPolyline(index, SKColors.Red, blob));
            }
            blobs_by_algorithm[index] = blobs;
            if (blobs.Count > 0)
            {
                // Layers with no regions keep 0 in both arrays.
                max_blob_areas[index] = blobs.Max(io => io.Count);
                blob_counts[index] = blobs.Sum(io => io.Count);
            }
        }
        if(!parallel)
        {
            previous_layer = collections;
        }
    }
    /// <summary>
    /// info.First is the width and info.Second the height. Labels use 0 for unvisited, -1 for zero
    /// pixels seen by the outer scan, -2 for queued pixels, and positive numbers for region labels.
    /// The outer scan goes column by column. Only the region list is used by ProcessLayer.
    /// </summary>
    private static Tuple<int[], List<RangeTracker>> ClipperBlobFinder2(IntPair info, byte[] col, byte[] previous)
    {
        int height = info.Second;
        int width = info.First;
        ImageCodec.Prepare(col);
        int[] labeling = new int[col.Length];
        int label_count = 0;
        List<RangeTracker> blobs = new List<RangeTracker>();
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int pos = j * width + i;
                if (labeling[pos] == 0)
                {
                    if (col[pos] == 0)
                    {
                        labeling[pos] = -1;
                        continue;
                    }
                    Queue<SKPointI> queue = new Queue<SKPointI>();
                    label_count++;
                    RangeTracker blob = new RangeTracker();
                    queue.Enqueue(new SKPointI(i, j));
                    while (queue.Count > 0)
                    {
                        var q = queue.Dequeue();
                        int current = width * q.Y + q.X;
                        if (col[current] == 0)
                        {
                            continue;
                        }

                        labeling[current] = label_count;
                        blob.IncludePoint(q.X, q.Y);
                        // One overlapping pixel is enough to mark the whole region.
                        if (!blob.Initialized && previous[current] > 0)
                        {
                            blob.Initialized = true;
                        }

                        int left_neighbour = current - 1;
                        int right_neighbour = current + 1;
                        int upper_neighbour = current - width;
                        int lower_neighbour = current + width;

                        // left neighbour
                        if ((q.X > 0) && col[left_neighbour] != 0 && labeling[left_neighbour] == 0)
                        {
                            queue.Enqueue(new SKPointI(q.X - 1, q.Y));
                            // Marking a pixel as queued when it is enqueued stops it from being
                            // enqueued again through another neighbour.
                            labeling[left_neighbour] = -2;
                        }
                        // right neighbour
                        if ((q.X < width - 1) && col[right_neighbour] != 0 && labeling[right_neighbour] == 0)
                        {
                            queue.Enqueue(new SKPointI(q.X + 1, q.Y));
                            labeling[right_neighbour] = -2;
                        }
                        // upper neighbour
                        if ((q.Y > 0) && col[upper_neighbour] != 0 && labeling[upper_neighbour] == 0)
                        {
                            queue.Enqueue(new SKPointI(q.X, q.Y - 1));
                            labeling[upper_neighbour] = -2;
                        }
                        // lower neighbour
                        if ((q.Y < height - 1) && col[lower_neighbour] != 0 && labeling[lower_neighbour] == 0)
                        {
                            queue.Enqueue(new SKPointI(q.X, q.Y + 1));
                            labeling[lower_neighbour] = -2;
                        }
                    }
                    blobs.Add(blob);
                }
            }
        }
        return new Tuple<int[], List<RangeTracker>>(labeling, blobs);
    }
}
