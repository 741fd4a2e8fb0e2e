using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FCore.objects;
using FCore.pelleria;

/// <summary>
/// 3D anti-aliasing for the part design (ObjectGroup / MeshModel): each part is also sliced
/// sideways, once per pixel column along X and once per pixel row along Y, into a voxel cache
/// (LayerCache). Layer images then take the grey values of that cache where a pixel is only
/// partly covered, which smooths the steps of sloped surfaces between layers. The counterpart of
/// PrintJobRenderer (RenderContext design); the sideways cuts use ModelSerializerHelper.
/// </summary>
internal sealed class AntiAlias3dFilter : ByteWriterBase
{
    private readonly int pixelsX;
    private readonly int pixelsY;
    private readonly float sizeX;
    private readonly float sizeY;
    private readonly bool flipX;
    private readonly bool flipY;
    private readonly float layerHeight;
    private readonly Vector3 machineOffset;
    private readonly List<LayerCache> caches = new List<LayerCache>();

    /// <summary>Caches are written to temporary files per layer and loaded back when a layer is drawn.</summary>
    public bool CacheOnDisk = true;

    public AntiAlias3dFilter(PrintProfile profile, Machine machine)
        : base(ResourceStrings.GetString(1582509812), true)
    {
        // The cache works in layer heights in mm, like the slice bands.
        layerHeight = profile.LayerThickness * 0.001f;
        pixelsX = machine.PixelsX;
        pixelsY = machine.PixelsY;
        sizeX = machine.SizeX;
        sizeY = machine.SizeY;
        flipX = machine.FlipX;
        flipY = machine.FlipY;
        machineOffset = machine.GetOffset();
    }

    /// <summary>Builds the voxel cache of every part (its first mesh; slice files are skipped).</summary>
    public override void CollectObjects(List<ObjectGroup> parts)
    {
        Stopwatch watch = StartTimer();
        foreach (ObjectGroup part in parts)
        {
            if (part is SliceObject)
            {
                continue;
            }
            MeshModel mesh = part.GetMeshes().FirstOrDefault();
            if (mesh == null || part.GetSecondaryBounds() == null)
            {
                continue;
            }
            BoundingBox2 partBounds = part.GetSecondaryBounds();
            LayerCache cache = new LayerCache(part.Id, new BoundingBox(partBounds.GetMin(), partBounds.GetMax()), layerHeight, pixelsX, pixelsY, sizeX, sizeY, machineOffset, CacheOnDisk);
            if (cache.CountX <= 0 || cache.CountY <= 0 || cache.CountZ <= 0)
            {
                continue;
            }
            caches.Add(cache);

            // Along X: the part is turned -90 degrees about Y and lifted so its lowest point sits
            // at Z = 0; X then is the slicing height, one band per pixel column.
            Matrix4 rotateY = Matrix4.CreateRotationY(MathUtil.DegToRad * -90f);
            Vector3 lowest = Vector3.Rotate(cache.MinBounds, rotateY);
            Matrix4 toX = rotateY * Matrix4.CreateTranslation(0f, 0f, -lowest.Z);
            List<BuildLayer> columns = CutSideways(part, mesh, toX, cache.CountX, cache.PixelSizeX);
            Matrix4 backX = toX.Inverted();
            ParallelRunner.RunFor(true, true, GetName() + " X " + part.Name, () => false, 0, columns.Count,
                (i, state) =>
                {
                    ScanlineBuffer buffer = Rasterize(columns[i], backX, cache, true);
                    cache.SetBaseLayer(buffer.GetRunLists(), buffer.GetValueLists(), i);
                });

            // Along Y: turned +90 degrees about X, one band per pixel row.
            Matrix4 rotateX = Matrix4.CreateRotationX(MathUtil.DegToRad * 90f);
            lowest = Vector3.Rotate(cache.MinBounds, rotateX);
            Matrix4 toY = rotateX * Matrix4.CreateTranslation(0f, 0f, -lowest.Z);
            List<BuildLayer> rows = CutSideways(part, mesh, toY, cache.CountY, cache.PixelSizeY);
            Matrix4 backY = toY.Inverted();
            ParallelRunner.RunFor(true, true, GetName() + " Y " + part.Name, () => false, 0, rows.Count,
                (i, state) =>
                {
                    ScanlineBuffer buffer = Rasterize(rows[i], backY, cache, false);
                    cache.SetSupportLayer(buffer.GetRunLists(), buffer.GetValueLists(), i);
                });

            // Mirrored machines mirror the cache's place on the image like the layers.
            if (flipX)
            {
                int halfX = pixelsX / 2;
                cache.StartX = -1 * (cache.StartX - halfX) + halfX - cache.CountX;
            }
            if (flipY)
            {
                int halfY = pixelsY / 2;
                cache.StartY = -1 * (cache.StartY - halfY) + halfY - cache.CountY;
            }
            if (CacheOnDisk)
            {
                ParallelRunner.RunFor(true, true, GetName() + " " + part.Name, () => false, cache.StartZ, cache.StartZ + cache.CountZ, (z, state) => cache.SaveToDisk(z));
                cache.ReleaseData();
            }
            GC.Collect();
        }
        StopTimer(watch);
    }

    /// <summary>
    /// Slices the mesh turned by transform into count bands of the given width, then turns it back.
    /// </summary>
    private static List<BuildLayer> CutSideways(ObjectGroup part, MeshModel mesh, Matrix4 transform, int count, float width)
    {
        List<Segment2> bands = new List<Segment2>(count);
        for (int i = 0; i < count; i++)
        {
            bands.Add(new Segment2(width, (i + 0.5f) * width, i));
        }
        mesh.MultiplyTransform(transform);
        try
        {
            ModelSerializerHelper slicer = new ModelSerializerHelper(bands, false);
            slicer.AddModel(part.Id, part.PrintProfileId, mesh);
            slicer.Slice(0f);
            return slicer.Layers;
        }
        finally
        {
            mesh.MultiplyTransform(transform.Inverted());
        }
    }

    /// <summary>
    /// Draws one sideways band into a scanline buffer: its outlines are turned back to the
    /// machine frame and projected on Y-Z (bands along X) or X-Z (bands along Y), centred on the
    /// cache box.
    /// </summary>
    private static ScanlineBuffer Rasterize(BuildLayer band, Matrix4 back, LayerCache cache, bool alongX)
    {
        int width = alongX ? cache.CountY : cache.CountX;
        float pixel = alongX ? cache.PixelSizeY : cache.PixelSizeX;
        float min = alongX ? cache.MinBounds.Y : cache.MinBounds.X;
        PathRenderer renderer = new PathRenderer(new DrawTarget(), ColorType.Gray8);
        renderer.AddRectangle(0d, 0d, width, cache.CountZ);
        Vector2 size = new Vector2(width * pixel, cache.CountZ * cache.PixelSizeZ);
        IntPair resolution = new IntPair(width, cache.CountZ);
        foreach (Chunk chunk in band.GetItems())
        {
            List<Point2D> projected = new List<Point2D>(chunk.Points.Count);
            foreach (DoublePoint point in chunk.Points)
            {
                Vector3 p = Vector3.TransformPosition(new Vector3((float)point.X, (float)point.Y, (float)chunk.Height), back);
                float across = alongX ? p.Y : p.X;
                projected.Add(new Point2D(across - (min + width * pixel / 2f), p.Z - (cache.MinBounds.Z + cache.CountZ * cache.PixelSizeZ / 2f)));
            }
            renderer.AddSegments(projected, size, resolution);
        }
        ScanlineBuffer buffer = new ScanlineBuffer(width, cache.CountZ);
        new PartitionBuilder().Rasterize(buffer, renderer, new MatchTableDecoder(), null, null, 0);
        renderer.Optimize();
        return buffer;
    }

    /// <summary>Whole layer image (layer is 1-based).</summary>
    public override void WriteBytes(byte[] image, int layer)
    {
        for (int row = 0; row < pixelsY; row++)
        {
            FillRow(image, row, layer, row * pixelsX);
        }
    }

    /// <summary>One image row; rows of a layer must come in order from 0, since the caches load the layer at row 0 and drop it after the last row.</summary>
    public override void WriteBytesRange(byte[] row, int rowIndex, int layer)
    {
        FillRow(row, rowIndex, layer, 0);
    }

    private void FillRow(byte[] bytes, int row, int layer, int offset)
    {
        Stopwatch watch = StartTimer();
        int z = layer - 1;
        // Row 0 is the top of the image: the highest Y of the cache.
        int y = pixelsY - row - 1;
        if (row == 0)
        {
            foreach (LayerCache cache in caches)
            {
                cache.LoadLayer(z);
            }
        }
        foreach (LayerCache cache in caches)
        {
            if (z < cache.StartZ || z > cache.StartZ + cache.CountZ - 1 || y < cache.StartY || y > cache.StartY + cache.CountY - 1 || !cache.IsReady() || !cache.IsValid())
            {
                continue;
            }
            int localY = flipY ? y - cache.StartY : cache.CountY - (y - cache.StartY) - 1;
            for (int x = cache.StartX; x < cache.StartX + cache.CountX; x++)
            {
                int index = offset + x;
                if (x < 0 || index >= bytes.Length)
                {
                    continue;
                }
                int localX = x - cache.StartX;
                if (flipX)
                {
                    localX = cache.CountX - localX - 1;
                }
                byte value = cache.GetVoxel(ref localX, ref localY, ref z);
                // Only partly covered voxels change the image; fully empty and fully solid ones
                // keep what the layer raster drew.
                if (value > 0 && value < 255)
                {
                    bytes[index] = value;
                }
            }
        }
        if (row == pixelsY - 1)
        {
            foreach (LayerCache cache in caches)
            {
                cache.RemoveLayer(z);
            }
        }
        StopTimer(watch);
    }
}
