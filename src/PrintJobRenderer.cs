/*
 * For each model, RenderLayers builds a LayerCache and fills it in two passes. The mesh is rotated
 * −90° about Y and then 90° about X, sliced into one slab per X column and then one per Y row, and
 * each slab is rasterised in parallel into the cache as a base or support layer. After rendering,
 * a cache's start is mirrored for flipped axes and may be saved to disk per Z layer and released.
 * CopyLayerBytes and FillRow then read all caches row by row into a machine-sized byte image,
 * loading a cache layer on row 0 and removing it after the last row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.pelleria;
using FCore.objects;

/// <summary>
/// Slices models along X and Y into voxel caches and copies those caches into layer images
/// </summary>
internal sealed class PrintJobRenderer : ExposureInfo
{
    /// <summary>
    /// Machine grid in pixels; FillRow treats the image as bytes_number_Y rows of bytes_number_X
    /// bytes.
    /// </summary>
    private int bytes_number_X;
    private int bytes_number_Y;
    private float dimension_X_mm;
    private float dimension_Y_mm;
    /// <summary>
    /// When set, RenderLayers mirrors each cache's start on that axis and FillRow reverses the
    /// lookup inside the cache.
    /// </summary>
    private bool flip_Y;
    private bool flip_X;
    private float timeline_step;
    private Vector3 machine_offset;
    /// <summary>
    /// One cache per rendered model; FillRow reads them in list order.
    /// </summary>
    private List<LayerCache> layer_caches = new List<LayerCache>();
    private float slice_height = -1f;
    /// <summary>
    /// When true, each cache is saved per Z layer and its memory data released right after
    /// rendering.
    /// </summary>
    public bool cache_on_disk = true;

    public PrintJobRenderer(PrintProfile defaultPrintProfile, Machine defaultMachine)
        : base(ResourceStrings.GetString(1582509812), true)
    {
        // Slice spacing, grid, size, flips and offset for every cache come from the default
        // profile and machine given here.
        slice_height = defaultPrintProfile.LayerHeightMicrometers();

        bytes_number_X = defaultMachine.PixelsX;
        bytes_number_Y = defaultMachine.PixelsY;

        dimension_X_mm = defaultMachine.SizeX;
        dimension_Y_mm = defaultMachine.SizeY;
        flip_X = defaultMachine.FlipX;
        flip_Y = defaultMachine.FlipY;
        machine_offset = defaultMachine.GetOffset();
    }

    public override void RenderLayers(List<RenderContext> _stls)
    {
        Stopwatch sw_complete = StartStopwatch();
        foreach (RenderContext stl in _stls)
        {
            // Only Model items are sliced, and only through their first mesh; a null first mesh
            // skips the item.
            if (stl.GetKind() != ItemKind3.Model)
                continue;
            Mesh mesh = stl.GetMeshes().First();
            if (mesh == null)
                continue;

            LayerCache slice = new LayerCache(stl, slice_height, bytes_number_X, bytes_number_Y, dimension_X_mm, dimension_Y_mm, machine_offset, cache_on_disk);
            layer_caches.Add(slice);

            // Slabs along X: rotate −90° about Y, then shift Z by minus the rotated MinBounds Z;
            // rotationFirst is the inverse of both.
            Matrix4 rotateY = Matrix4.CreateRotationY(MathUtil.DegToRad * -90f);
            Vector3 minPoint = Vector3.Rotate(slice.MinBounds, rotateY);
            Matrix4 shift = Matrix4.CreateTranslation(0f, 0f, -minPoint.Z);
            Matrix4 transformX = rotateY * shift;
            Matrix4 rotationFirst = transformX.Inverted();
            stl.GetMeshes().First().SetTransform(transformX);

            List<BatchItem> items = new List<BatchItem>();
            // One batch item per X column at its centre height (x + 0.5)·PixelSizeX; a pixel of
            // 0.05 and x = 3 give 0.175.
            for (int x = 0; x < slice.CountX; x++)
                items.Add(new BatchItem(slice.PixelSizeX, (x + 0.5f) * slice.PixelSizeX, x));

            // transformX is applied only while the timeline is built, and its inverse right after.
            mesh.Transform(transformX);
            TimelineBuilder batch = new TimelineBuilder(items, true);
            batch.AddEntry(stl.Id, stl.PrintProfileId, stl.GetMeshes().First());
            batch.BuildTimeline(timeline_step);
            mesh.Transform(rotationFirst);
            // Each channel is rasterised separately by RenderSliceX, which maps its contours back
            // with rotationFirst before projecting them.
            ParallelRunner.RunFor(GetProgress(), true, ResourceStrings2.GetPrefix() + ResourceStrings.GetString(1582509725) + stl.Name, () => false, 0, batch.Channels.Count, (i, state) => RenderSliceX(batch, slice, rotationFirst, i));
            MemoryGuard.Check();

            // Second pass, slabs along Y: the same steps with a 90° turn about X, filling support
            // layers.
            Matrix4 rotateX = Matrix4.CreateRotationX(MathUtil.DegToRad * 90f);
            minPoint = Vector3.Rotate(slice.MinBounds, rotateX);
            shift = Matrix4.CreateTranslation(0f, 0f, -minPoint.Z);
            Matrix4 transformY = rotateX * shift;
            Matrix4 rotationSecond = transformY.Inverted();
            stl.GetMeshes().First().SetTransform(transformY);

            items = new List<BatchItem>();
            for (int y = 0; y < slice.CountY; y++)
                items.Add(new BatchItem(slice.PixelSizeY, (y + 0.5f) * slice.PixelSizeY, y));

            mesh.Transform(transformY);
            batch = new TimelineBuilder(items, true);
            batch.AddEntry(stl.Id, stl.PrintProfileId, stl.GetMeshes().First());
            batch.BuildTimeline(timeline_step);
            mesh.Transform(rotationSecond);
            ParallelRunner.RunFor(GetProgress(), true, ResourceStrings2.GetPrefix() + ResourceStrings.GetString(1582509718) + stl.Name, () => false, 0, batch.Channels.Count, (i, state) => RenderSliceY(batch, slice, rotationSecond, i));
            MemoryGuard.Check();

            slice.GetMemoryUsage();

            // Mirrors the start about half the grid: 2·half − StartX − CountX. With 100 px, StartX
            // 10 and CountX 20 this gives 70, so columns 10..29 become 70..89; for an odd width
            // the half is rounded down.
            if (flip_X)
            {
                int halfX = bytes_number_X / 2;
                slice.StartX = -1 * (slice.StartX - halfX) + halfX - slice.CountX;
            }
            if (flip_Y)
            {
                int halfY = bytes_number_Y / 2;
                slice.StartY = -1 * (slice.StartY - halfY) + halfY - slice.CountY;
            }

            // Saves each Z from StartZ over CountZ layers; ReleaseData is called only after RunFor
            // returns.
            if (cache_on_disk)
            {
                ParallelRunner.RunFor(GetProgress(), true, ResourceStrings2.GetPrefix() + ResourceStrings.GetString(1582509707) + stl.Name, () => false, slice.StartZ, slice.StartZ + slice.CountZ, (z, state) => slice.SaveToDisk(z));
                slice.ReleaseData();
            }

            GC.Collect();
            MemoryGuard.Check();
        }

        LogElapsed(sw_complete);
    }

    /// <summary>
    /// Rasterises batch channel index into one YZ plane of the cache, stored as base layer index.
    /// Contours are brought back with the inverse rotation, and Y and Z are taken relative to the
    /// centre of the cache box: MinBounds.Y 2, CountY 40 and PixelSizeY 0.05 give a centre of 3, so
    /// p.Y 3.5 becomes 0.5.
    /// </summary>
    private static void RenderSliceX(TimelineBuilder batch, LayerCache slice, Matrix4 rotation, int index)
    {
        Layer layer = batch.Channels[index];
        PathRenderer renderer = new PathRenderer(new DrawTarget(), ColorType.Gray8);
        renderer.AddRectangle(0d, 0d, slice.CountY, slice.CountZ);
        PartitionBuilder builder = new PartitionBuilder();
        MatchTableDecoder decoder = new MatchTableDecoder();

        foreach (Contour contour in layer.GetContours())
        {
            List<Vector3> points = contour.GetTransformedPoints(ref rotation);
            List<Point2D> projected = new List<Point2D>(points.Count);
            foreach (Vector3 p in points)
                projected.Add(new Point2D(p.Y - (slice.MinBounds.Y + slice.CountY * slice.PixelSizeY / 2f), p.Z - (slice.MinBounds.Z + slice.CountZ * slice.PixelSizeZ / 2f)));

            Vector2 size = new Vector2(slice.CountY * slice.PixelSizeY, slice.CountZ * slice.PixelSizeZ);
            IntPair resolution = new IntPair(slice.CountY, slice.CountZ);
            renderer.AddSegments(projected, size, resolution);
        }

        ScanlineBuffer buffer = new ScanlineBuffer(slice.CountY, slice.CountZ);
        builder.Rasterize(buffer, renderer, decoder, null, null, 0);
        slice.SetBaseLayer(buffer.GetRunLists(), buffer.GetValueLists(), index);
        renderer.Optimize();

        // Forces a collection on every 50th slice (0, 50, 100 …).
        if (index % 50 == 0)
            GC.Collect();
    }

    /// <summary>
    /// Same as RenderSliceX, but for the XZ plane: X and Z are centred on the cache box, and the
    /// result is stored as support layer index.
    /// </summary>
    private static void RenderSliceY(TimelineBuilder batch, LayerCache slice, Matrix4 rotation, int index)
    {
        Layer layer = batch.Channels[index];
        PathRenderer renderer = new PathRenderer(new DrawTarget(), ColorType.Gray8);
        renderer.AddRectangle(0d, 0d, slice.CountX, slice.CountZ);
        PartitionBuilder builder = new PartitionBuilder();
        MatchTableDecoder decoder = new MatchTableDecoder();

        foreach (Contour contour in layer.GetContours())
        {
            List<Vector3> points = contour.GetTransformedPoints(ref rotation);
            List<Point2D> projected = new List<Point2D>(points.Count);
            foreach (Vector3 p in points)
                projected.Add(new Point2D(p.X - (slice.MinBounds.X + slice.CountX * slice.PixelSizeX / 2f), p.Z - (slice.MinBounds.Z + slice.CountZ * slice.PixelSizeZ / 2f)));

            Vector2 size = new Vector2(slice.CountX * slice.PixelSizeX, slice.CountZ * slice.PixelSizeZ);
            IntPair resolution = new IntPair(slice.CountX, slice.CountZ);
            renderer.AddSegments(projected, size, resolution);
        }

        ScanlineBuffer buffer = new ScanlineBuffer(slice.CountX, slice.CountZ);
        builder.Rasterize(buffer, renderer, decoder, null, null, 0);
        slice.SetSupportLayer(buffer.GetRunLists(), buffer.GetValueLists(), index);
        renderer.Optimize();

        if (index % 50 == 0)
            GC.Collect();
    }

    /// <summary>
    /// Fills a whole image: row r starts at r·bytes_number_X, so row 3 of a 1440-wide grid starts
    /// at 4320. Rows go from 0 to the last in order, which the private FillRow needs to load and
    /// remove the cache layer.
    /// </summary>
    public override void CopyLayerBytes(byte[] bytes, int layer)
    {
        for (int row = 0; row < bytes_number_Y; row++)
        {
            int offset = row * bytes_number_X;
            FillRow(bytes, row, layer, offset);
        }
    }

    /// <summary>
    /// For a buffer holding one row, with offset 0; callers still have to pass rows 0 through
    /// bytes_number_Y − 1 in turn for each layer.
    /// </summary>
    public override void FillRow(byte[] bytes, int row, int layer)
    {
        FillRow(bytes, row, layer, 0);
    }

    private void FillRow(byte[] bytes, int row, int layer, int offset)
    {
        Stopwatch sw_complete = StartStopwatch();
        // layer is 1-based and cache Z is 0-based; image row 0 is the top, so with 1000 rows, row
        // 0 is y 999.
        int z = layer - 1;
        int y = bytes_number_Y - row - 1;

        // Row 0 loads this layer in every cache; RemoveLayer runs only when the last row is
        // requested.
        if (row == 0)
        {
            foreach (LayerCache cache in layer_caches)
                cache.LoadLayer(layer - 1);
        }

        foreach (LayerCache cache in layer_caches)
        {
            // A cache contributes when z and y fall inside its inclusive ranges and it is ready
            // and valid.
            if (z >= cache.StartZ && z <= cache.StartZ + cache.CountZ - 1
                && y >= cache.StartY && y <= cache.StartY + cache.CountY - 1
                && cache.IsReady() && cache.IsValid())
            {
                // Without flip_Y, rows inside the cache run the other way: CountY 20, StartY 10
                // and y 12 give localY 17, or 2 with flip_Y.
                int localY = cache.CountY - (y - cache.StartY) - 1;
                if (flip_Y)
                    localY = y - cache.StartY;

                for (int x = cache.StartX; x < cache.StartX + cache.CountX; x++)
                {
                    int localX = x - cache.StartX;
                    int index = offset + x;
                    // With flip_X, the column is read from the far end of the cache: CountX 20 and
                    // localX 3 give 16.
                    if (flip_X)
                        localX = cache.CountX - localX - 1;

                    byte value = cache.GetVoxel(ref localX, ref localY, ref z);
                    // Only values 1 to 254 are written; 0 and 255 keep the byte already there, and
                    // where caches overlap, the later one in the list wins.
                    if (value > 0 && value < 255)
                        bytes[index] = value;
                }
            }
        }

        if (row == bytes_number_Y - 1)
        {
            foreach (LayerCache cache in layer_caches)
                cache.RemoveLayer(layer - 1);
        }

        LogElapsed(sw_complete);
    }
}
