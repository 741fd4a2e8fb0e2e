/*
 * Holds a voxelized model as run-length data and turns it into byte slices, one per layer. The
 * constructor snaps the model bounds to a pixel grid on the platform, and callers fill per-column
 * base runs and per-row support runs through SetBaseLayer and SetSupportLayer under LayerLock.
 * BuildLayerBytes renders one layer into a ChunkHeader chunk, blending support over base, and
 * GetVoxel reads those chunks. With the disk cache on, SaveToDisk re-encodes a layer to a temp
 * file and frees its chunk, and LoadLayer restores it through LoadFromDisk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

sealed class LayerCache
{
    public int StartX;
    public int StartY;
    public int StartZ;
    public int CountX;
    public int CountY;
    public int CountZ;
    public float PixelSizeX;
    public float PixelSizeY;
    public float PixelSizeZ;
    public Vector3 MinBounds;
    public Vector3 MaxBounds;
    public Guid CacheId;
    public Guid ModelId;
    /// <summary>
    /// The lock is static, so every LayerCache instance shares it. The setters hold it while they
    /// swap a whole outer-array entry.
    /// </summary>
    public static readonly object LayerLock = new object();

    /// <summary>
    /// baseRuns is indexed by column x and then by slice, with run positions counting along Y.
    /// supportRuns is indexed by row and then by slice, with positions along X. The two value
    /// arrays hold single-pixel entries in the same layout.
    /// </summary>
    private List<RepeatRun>[][] baseRuns;
    private List<RepeatRun>[][] supportRuns;
    private List<ValueRun>[][] baseValues;
    private List<ValueRun>[][] supportValues;
    private bool useDiskCache;
    private ChunkHeader chunks;

    public LayerCache(RenderContext model, float layerHeight, int pixelsX, int pixelsY, float platformWidth, float platformDepth, Vector3 limit, bool useDiskCache)
        : this(model.Id, model.GetBoundingBox(), layerHeight, pixelsX, pixelsY, platformWidth, platformDepth, limit, useDiskCache)
    {
    }

    /// <summary>A cache for the model with this id and bounds (either model design).</summary>
    public LayerCache(Guid modelId, BoundingBox bounds, float layerHeight, int pixelsX, int pixelsY, float platformWidth, float platformDepth, Vector3 limit, bool useDiskCache)
    {
        ModelId = modelId;
        CacheId = Guid.NewGuid();
        // Bounds are clamped to the box from -limit to +limit before snapping, so geometry outside
        // that box gets no grid cells.
        bounds.SetMax(Vector3.Min(limit, bounds.GetMax()));
        bounds.SetMin(Vector3.Max(-limit, bounds.GetMin()));
        int padding = 0;
        PixelSizeX = platformWidth / pixelsX;
        PixelSizeY = platformDepth / pixelsY;
        PixelSizeZ = layerHeight;

        // For example, platformWidth 128 and pixelsX 256 give PixelSizeX 0.5. A min X of -10 maps
        // to (-10+64)/0.5 = 108 and a max X of 10 maps to 148, so CountX is 40. The cast truncates
        // any fractional position.
        StartX = (int)((bounds.GetMin().X + platformWidth / 2f) / PixelSizeX);
        int endX = (int)((bounds.GetMax().X + platformWidth / 2f) / PixelSizeX);
        CountX = endX - StartX + padding;

        StartY = (int)((bounds.GetMin().Y + platformDepth / 2f) / PixelSizeY);
        int endY = (int)((bounds.GetMax().Y + platformDepth / 2f) / PixelSizeY);
        CountY = endY - StartY + padding;

        // Adding half a layer before dividing rounds non-negative heights to the nearest layer.
        // With layerHeight 0.25, heights 0 and 10 give 0.125/0.25 → 0 and 10.125/0.25 → 40, so
        // CountZ is 40.
        StartZ = (int)((bounds.GetMin().Height + layerHeight / 2f) / layerHeight);
        int endZ = (int)((bounds.GetMax().Height + layerHeight / 2f) / layerHeight);
        CountZ = endZ - StartZ + padding;

        // Only the outer arrays are allocated here. Each inner per-slice array stays null until
        // SetBaseLayer or SetSupportLayer stores it.
        baseRuns = new List<RepeatRun>[CountX][];
        supportRuns = new List<RepeatRun>[CountY][];
        baseValues = new List<ValueRun>[CountX][];
        supportValues = new List<ValueRun>[CountY][];

        MinBounds = Vector3.Zero2;
        MaxBounds = Vector3.Zero2;
        // These are the snapped grid edges converted back to world units. In the X example,
        // MinBounds.X is -64 + 108*0.5 = -10.
        MinBounds.X = -platformWidth / 2f + StartX * PixelSizeX;
        MinBounds.Y = -platformDepth / 2f + StartY * PixelSizeY;
        MinBounds.Height = StartZ * layerHeight;
        MaxBounds.X = -platformWidth / 2f + (endX + padding) * PixelSizeX;
        MaxBounds.Y = -platformDepth / 2f + (endY + padding) * PixelSizeY;
        MaxBounds.Height = (endZ + padding) * layerHeight;

        // ChunkHeader gets the layer count and the byte size of one slice, which matches the
        // y*CountX+x offsets used by BuildLayerBytes and GetVoxel.
        chunks = new ChunkHeader(CountZ, CountX * CountY);
        this.useDiskCache = useDiskCache;
        // The per-cache folder has to exist before SaveToDisk writes into it. CacheId in its name
        // keeps separate caches from sharing files.
        if (useDiskCache)
        {
            DebugTrace.Write(ResourceStrings.GetString(1582506439) + CacheId.ToString());
            Directory.CreateDirectory(string.Concat(AppHost.GetTempFolder(), ResourceStrings.GetString(1582506439), CacheId.ToString()));
        }
    }

    /// <summary>
    /// Estimates memory from entry counts only: stored runs and single values times their per-entry
    /// Size(), without list or array overhead. Null per-slice lists are skipped.
    /// </summary>
    public long GetMemoryUsage()
    {
        long runCount = 0;
        long valueCount = 0;

        if (baseRuns != null)
        {
            foreach (var columns in baseRuns)
                foreach (var runs in columns)
                    if (runs != null)
                        runCount += runs.Count;
        }

        if (supportRuns != null)
        {
            foreach (var rows in supportRuns)
                foreach (var runs in rows)
                    if (runs != null)
                        runCount += runs.Count;
        }

        if (baseValues != null)
        {
            foreach (var columns in baseValues)
                foreach (var values in columns)
                    if (values != null)
                        valueCount += values.Count;
        }

        if (supportValues != null)
        {
            foreach (var rows in supportValues)
                foreach (var values in rows)
                    if (values != null)
                        valueCount += values.Count;
        }

        return RepeatRun.Size() * runCount + ValueRun.Size() * valueCount;
    }

    public void ReleaseData()
    {
        baseRuns = null;
        supportRuns = null;
        baseValues = null;
        supportValues = null;
    }

    public string BuildFilePath(int layer)
    {
        // The path is made of the temp folder, the cache folder created in the constructor, a
        // separator, the layer number and a resource-string suffix. SaveToDisk and LoadFromDisk
        // both use it, so they always agree on the file.
        return string.Concat(AppHost.GetTempFolder(), ResourceStrings.GetString(1582506439), CacheId.ToString(), FileUtils.GetSeparator(), layer.ToString(), ResourceStrings.GetString(1582506491));
    }

    public void LoadFromDisk(int layer)
    {
        // Layers outside StartZ to StartZ+CountZ-1 are ignored without any error.
        int index = layer - StartZ;
        if (index < 0 || index >= CountZ)
            return;

        using (FileStream stream = File.Open(BuildFilePath(layer), FileMode.Open))
        using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, false))
        {
            // The layout matches SaveToDisk: an Int32 run count, the runs, an Int32 value count,
            // then the single values.
            int runCount = reader.ReadInt32();
            var runs = new List<RepeatRun>(runCount);
            for (int i = 0; i < runCount; i++)
            {
                RepeatRun run = default(RepeatRun);
                run.Read(reader);
                runs.Add(run);
            }

            int valueCount = reader.ReadInt32();
            var values = new List<ValueRun>(runCount);
            for (int i = 0; i < valueCount; i++)
            {
                ValueRun value = default(ValueRun);
                value.Read(reader);
                values.Add(value);
            }

            var chunk = chunks.GetChunk(index);
            // Only positions covered by a run or a value are written; every other byte keeps
            // whatever the chunk already holds.
            DecodeRuns(runs, values, chunk.Data);
        }
    }

    public byte[] BuildLayerBytes(int layer)
    {
        int index = layer - StartZ;
        if (index < 0 || index >= CountZ)
            return null;

        var chunk = chunks.GetChunk(index);
        byte[] data = chunk.Data;
        // Slices are stored top-first. With CountZ 40, layer StartZ (index 0) reads slice 39 and
        // the top layer reads slice 0.
        int slice = CountZ - index - 1;
        int x = 0;
        int y = 0;

        foreach (var column in baseRuns)
        {
            if (column[slice] != null)
            {
                foreach (RepeatRun run in column[slice])
                {
                    for (int i = run.Start; i < run.End(); i++)
                    {
                        // Base positions run along Y and are flipped, so position 0 lands in row
                        // CountY-1.
                        y = CountY - i - 1;
                        data[CountX * y + x] = run.Value;
                    }
                }
            }
            x++;
        }

        x = 0;
        foreach (var column in baseValues)
        {
            if (column[slice] != null)
            {
                foreach (ValueRun value in column[slice])
                {
                    y = CountY - value.Position - 1;
                    data[CountX * y + x] = value.Value;
                }
            }
            x++;
        }

        // The first support row maps to y = CountY-1, and each later one sits a row lower. Support
        // goes after base because Blend mixes it with what base already wrote.
        y = CountY - 1;
        foreach (var row in supportRuns)
        {
            if (row[slice] != null)
            {
                foreach (RepeatRun run in row[slice])
                {
                    for (int i = run.Start; i < run.End(); i++)
                    {
                        x = i;
                        data[CountX * y + x] = Blend(data[CountX * y + x], run.Value);
                    }
                }
            }
            y--;
        }

        y = CountY - 1;
        foreach (var row in supportValues)
        {
            if (row[slice] != null)
            {
                foreach (ValueRun value in row[slice])
                {
                    x = value.Position;
                    data[CountX * y + x] = Blend(data[CountX * y + x], value.Value);
                }
            }
            y--;
        }

        return data;
    }

    /// <summary>
    /// Averages by halving each side first: 200 and 100 give 100 + 50 = 150, and 255 with 255 gives
    /// 254. A pixel holding 0 takes the new value unchanged.
    /// </summary>
    private static byte Blend(byte current, byte value)
    {
        if (current != 0)
            return (byte)((value >> 1) + (current >> 1));
        return value;
    }

    public void SaveToDisk(int layer)
    {
        // Null means the layer is outside the grid, so no file is written.
        byte[] data = BuildLayerBytes(layer);
        if (data == null)
            return;

        string path = BuildFilePath(layer);
        var runs = new List<RepeatRun>();
        var values = new List<ValueRun>();
        EncodeRuns(data, runs, values);

        using (FileStream stream = File.Open(path, FileMode.Create))
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(runs.Count);
            foreach (RepeatRun run in runs)
                run.Write(writer);
            writer.Write(values.Count);
            foreach (ValueRun value in values)
                value.Write(writer);
        }

        // Once the layer is on disk, its chunk is released; LoadFromDisk rebuilds it later.
        RemoveLayer(layer);
    }

    public void LoadLayer(int layer)
    {
        // With the disk cache on, the layer is read from its file, which File.Open requires
        // SaveToDisk to have created. Otherwise the layer is rendered from the run arrays.
        if (useDiskCache)
        {
            LoadFromDisk(layer);
            return;
        }
        BuildLayerBytes(layer);
    }

    public void RemoveLayer(int layer)
    {
        int index = layer - StartZ;
        if (index < 0 || index >= CountZ)
            return;
        chunks.Release(index);
    }

    public byte GetVoxel(ref int x, ref int y, ref int z)
    {
        // z is an absolute layer number that is turned into a chunk index. x and y index the slice
        // directly, with no StartX or StartY shift.
        int index = z - StartZ;
        int offset = y * CountX + x;
        int slot = chunks.IndexOf(index);
        return chunks.Chunks[slot].Data[offset];
    }

    public bool IsReady()
    {
        return true;
    }

    public bool IsValid()
    {
        return true;
    }

    public void SetSupportLayer(List<RepeatRun>[] runs, List<ValueRun>[] values, int index)
    {
        lock (LayerLock)
        {
            // index selects a row of supportRuns, and the given arrays replace every per-slice
            // list for that row.
            supportRuns[index] = runs;
            supportValues[index] = values;
        }
    }

    public void SetBaseLayer(List<RepeatRun>[] runs, List<ValueRun>[] values, int index)
    {
        lock (LayerLock)
        {
            // index selects a column of baseRuns, and the given arrays replace every per-slice
            // list for that column.
            baseRuns[index] = runs;
            baseValues[index] = values;
        }
    }

    /// <summary>
    /// For example, bytes [0,0,7,7,7,9,0] give RepeatRun(2,3,7) and ValueRun(5,9), and AddRun drops
    /// the runs of 0. The i &gt; 0 test keeps the first byte from closing an empty run, and the
    /// call after the loop flushes the last run. Empty input adds nothing.
    /// </summary>
    public static void EncodeRuns(byte[] data, List<RepeatRun> runs, List<ValueRun> values)
    {
        int length = 0;
        byte current = 0;
        int start = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] != current && i > 0)
            {
                AddRun(runs, values, start, length, current);
                length = 0;
                start = i;
            }
            current = data[i];
            length++;
        }
        AddRun(runs, values, start, length, current);
    }

    private static void AddRun(List<RepeatRun> runs, List<ValueRun> values, int start, int length, byte value)
    {
        // Values 0 and 255 are never stored, so decoding leaves those pixels as the target buffer
        // already has them.
        if (length <= 0 || value == 0 || value == 255)
            return;
        if (length == 1)
        {
            values.Add(new ValueRun(start, value));
            return;
        }
        // Longer runs are split into pieces of at most 255, so a length of 600 becomes 255, 255
        // and 90.
        while (length > 255)
        {
            runs.Add(new RepeatRun(start, 255, value));
            start += 255;
            length -= 255;
        }
        runs.Add(new RepeatRun(start, length, value));
    }

    public static void DecodeRuns(List<RepeatRun> runs, List<ValueRun> values, byte[] data)
    {
        // EncodeRuns gives runs and single values disjoint positions, so the order in which they
        // are applied does not change the result.
        foreach (RepeatRun run in runs)
        {
            for (int i = run.Start; i < run.End(); i++)
                data[i] = run.Value;
        }
        foreach (ValueRun value in values)
        {
            data[value.Position] = value.Value;
        }
    }
}
