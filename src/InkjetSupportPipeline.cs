/*
 * Adds support to sliced layer images: background under model or support from layers already
 * processed becomes support, textured by a repeating tile whose holes open with depth, walled at
 * region borders, optionally kept one pixel off the model, and a column of buckets is drawn at one
 * side. Layers run from the last slice index to the first, and supportDepthMask carries state
 * between them, so the mark, pattern and depth steps need that order. HandleInput runs a load,
 * process, encode and save pipeline over FIFO queues; HandleFrame runs every step on one layer.
 * Pixels are classified only by byte value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed partial class InkjetSupportPipeline : ScreenProcessor {
    /// <summary>
    /// Directory holding the layer files; LoadSlices reads each layer from here and SaveSlices
    /// writes the result back under the same file name.
    /// </summary>
    private string output_dir_string;
    /// <summary>
    /// One byte per screen pixel, kept across layers: UpdateSupportDepth sets it to 1 under model
    /// and raises it by one (capped at 255) each layer the pixel stays support, and
    /// MarkSupportUnderMask and ApplySupportPattern read it.
    /// </summary>
    private byte[] supportDepthMask;
    /// <summary>
    /// Per-layer scratch mask for the wall band around support borders; ApplySupportWalls clears it
    /// at the start of each call.
    /// </summary>
    private byte[] wallMask;
    /// <summary>
    /// Decode buffer reused by HandleFrame; the threaded path instead passes null to DecodeLayer
    /// and works on whatever array comes back.
    /// </summary>
    private byte[] frameBuffer;
    /// <summary>
    /// Round kernel built from wallThicknessPx; ApplySupportWalls only checks it for null or empty,
    /// so it acts as the switch that enables walls.
    /// </summary>
    private byte[] supportKernel;
    private int kernelSize;
    private int wallThicknessPx;
    /// <summary>
    /// Full tile used for support deeper than the step count.
    /// </summary>
    private byte[] supportPattern;
    /// <summary>
    /// patternStepCount tiles whose holes widen from the first step to the last, picked by depth
    /// for shallow support.
    /// </summary>
    private List<byte[]> supportPatternSteps;
    private int patternWidth;
    private int patternHeight;
    private int holeSizePx;
    /// <summary>
    /// Clamped to 0 or 1 in the constructor; a nonzero value turns on ErodeSupportEdges.
    /// </summary>
    private int supportOffsetPx;
    /// <summary>
    /// Counts finished layers in both paths and drives the compaction interval in
    /// CleanUpMemoryIfNeeded.
    /// </summary>
    private int processedLayerCount;
    private byte backgroundColor;
    private bool bucketEnabled;
    private bool bucketOnRight;
    private Func<bool> abortRequested;
    private SliceBase job;
    private Thread loadThread;
    private Thread processThread;
    private Thread encodeThread;
    /// <summary>
    /// Per-stage progress counters; each is written only by its own stage, and each stage loop
    /// stops once its counter reaches job.LayerCount.
    /// </summary>
    private int loadedCount;
    private int processedCount;
    private int encodedCount;
    private int savedCount;
    private int patternStepCount = 10;
    /// <summary>
    /// modelColor and supportColor are replaced in the constructor; innerSupportColor is not, so 63
    /// stays the value of hole regions.
    /// </summary>
    private byte modelColor = byte.MaxValue;
    private byte supportColor = 127;
    private byte innerSupportColor = 63;
    /// <summary>
    /// Bucket defaults in pixels; the constructor replaces each of them from the machine settings,
    /// converting millimetres through the pixel pitch.
    /// </summary>
    private int bucketCount = 8;
    private int bucketSupportWallWidth = 10;
    private int bucketModelWallWidth = 10;
    private int bucketWidth = 30;
    private int bucketPaddingX = 10;
    private int bucketPaddingY = 10;
    /// <summary>
    /// Limit each producer checks before adding to the next queue, so only a few layer buffers wait
    /// between any two stages.
    /// </summary>
    private int maxQueueLength = 5;
    private Queue<byte[]> loadedQueue = new Queue<byte[]>();
    private Queue<byte[]> processedQueue = new Queue<byte[]>();
    private Queue<byte[]> encodedQueue = new Queue<byte[]>();
    /// <summary>
    /// Static stage timers shared by every instance and reset by each constructor; they accumulate
    /// over all layers and both paths.
    /// </summary>
    private static Stopwatch readTimer = new Stopwatch();
    private static Stopwatch markTimer = new Stopwatch();
    private static Stopwatch patternTimer = new Stopwatch();
    private static Stopwatch depthTimer = new Stopwatch();
    private static Stopwatch wallTimer = new Stopwatch();
    private static Stopwatch erodeTimer = new Stopwatch();
    private static Stopwatch writeTimer = new Stopwatch();
    /// <summary>
    /// One lock per queue, guarding Enqueue and Dequeue on it.
    /// </summary>
    private static object loadedLock = new object();
    private static object processedLock = new object();
    private static object encodedLock = new object();

    public InkjetSupportPipeline(FCore.pelleria.Machine machine, string output_dir) : base(machine, LocalizedStrings.rcc()) {
        ShowOverlay = true;
        SetVisible(false);
        UseCache = true;
        output_dir_string = output_dir;
        backgroundColor = Math.Clamp((byte)machine.InkjetBgColor, (byte)0, (byte)255);
        modelColor = Math.Clamp((byte)machine.InkjetModelColor, (byte)0, (byte)255);
        supportColor = Math.Clamp((byte)machine.InkjetSupportColor, (byte)0, (byte)255);
        // Millimetres per pixel; every millimetre setting below is divided by this and truncated
        // toward zero, e.g. 1.0 mm at 0.25 mm per pixel gives 4 px.
        float pixelDimX = machine.SizeX / machine.PixelsX;
        int i, j;
        float pixelDimY = machine.SizeY / machine.PixelsY;
        // The tiny threshold treats zero or negative thickness as no walls; then, as with a
        // thickness that truncates to 0 px, supportKernel stays null and ApplySupportWalls does
        // nothing.
        if (machine.InkjetSupportWallThickness > 1e-06f) {
            wallThicknessPx = (int)(machine.InkjetSupportWallThickness / pixelDimX);
            if (wallThicknessPx > 0) {
                kernelSize = wallThicknessPx * 2;
                // Copies the 2-D kernel into a flat row-major array, swapping the indices so the
                // first index of aarr becomes the column.
                byte[,] aarr = ImageMath.CreateRoundKernel(wallThicknessPx, supportColor);
                supportKernel = new byte[kernelSize * kernelSize];
                for (i = 0; i < kernelSize; i++) {
                    for (j = 0; j < kernelSize; j++) {
                        supportKernel[i * kernelSize + j] = aarr[j, i];
                    }
                }
            }
        }
        holeSizePx = (int)(machine.InkjetSupportHoleSize / pixelDimX);
        supportOffsetPx = (int)(machine.InkjetSupportOffset / pixelDimX);
        // Any offset of one pixel or more becomes exactly 1, so edge erosion is either off or a
        // single-pixel gap.
        supportOffsetPx = Math.Clamp(supportOffsetPx, 0, 1);
        bucketEnabled = machine.InkjetBucketEnabled;
        bucketCount = machine.InkjetBucketCount;
        bucketOnRight = machine.InkjetBucketOnRight;
        bucketSupportWallWidth = (int)(machine.InkjetBucketSupportWallWidthMm / pixelDimX);
        bucketModelWallWidth = (int)(machine.InkjetBucketModelWallWidthMm / pixelDimX);
        bucketWidth = (int)(machine.InkjetBucketWidthMm / pixelDimX);
        bucketPaddingX = (int)(machine.InkjetBucketPaddingXDir / pixelDimX);
        bucketPaddingY = (int)(machine.InkjetBucketPaddingYDir / pixelDimY);
        readTimer.Reset();
        markTimer.Reset();
        patternTimer.Reset();
        depthTimer.Reset();
        wallTimer.Reset();
        erodeTimer.Reset();
        writeTimer.Reset();
        // Wall thickness doubles as the tile's panel size and hole size as its padding, so the
        // tile is wallThicknessPx + holeSizePx pixels on a side.
        BuildSupportPattern(wallThicknessPx, holeSizePx, machine.InkjetSupportShape);
    }

    /// <summary>
    /// Sets the tile size and fills supportPattern and supportPatternSteps for Square or Honeycomb;
    /// any other shape leaves supportPattern null, which makes ApplySupportPattern return at once.
    /// </summary>
    private void BuildSupportPattern(int size, int offset, FCore.pelleria.InkjetSupportShape shape) {
        patternWidth = size + offset;
        patternHeight = size + offset;
        if (shape == FCore.pelleria.InkjetSupportShape.Square) {
            BuildSquarePattern(size, offset);
        }
        else if (shape == FCore.pelleria.InkjetSupportShape.Honeycomb) {
            BuildHoneycombPattern(size, offset);
        }
    }

    private void BuildSquarePattern(int panelSize, int padding) {
        int y, x, hdim, i, j;
        int unprotectedSize = panelSize / 2;
        supportPattern = new byte[patternWidth * patternHeight];
        for (y = 0; y < patternHeight; y++) {
            for (x = 0; x < patternWidth; x++) {
                int pid = y * patternWidth + x;
                // A pixel is inner (63) only when both coordinates lie strictly between
                // unprotectedSize and the tile size minus unprotectedSize; the rest is border
                // (127). With panelSize 4 and padding 6 the tile is 10 wide, unprotectedSize is 2,
                // and x and y in 3..7 form a 5 by 5 hole.
                if (x < patternWidth - unprotectedSize) {
                    if (y < patternHeight - unprotectedSize && x > unprotectedSize && y > unprotectedSize) {
                        supportPattern[pid] = 63;
                        continue;
                    }
                }
                supportPattern[pid] = 127;
            }
        }
        supportPatternSteps = new List<byte[]>();
        for (i = 1; i <= patternStepCount; i++) {
            // Step i takes i/patternStepCount of the padding, truncated, as hole width and centres
            // it with dimInside. With width 10, padding 6 and 10 steps: i=1 gives hdim 0 and
            // dimInside 5, so no pixel qualifies and the tile is solid; i=5 gives dimInside 3 and
            // a 3-pixel hole (4..6); i=10 gives dimInside 2 and a 5-pixel hole.
            hdim = (int)((double)i / (double)patternStepCount * padding);
            int dimInside = (patternWidth - hdim) / 2;
            byte[] panel = new byte[patternWidth * patternHeight];
            for (j = 0; j < patternHeight; j++) {
                for (y = 0; y < patternWidth; y++) {
                    int idx = j * patternWidth + y;
                    if (y < patternWidth - dimInside && j < patternHeight - dimInside && y > dimInside && j > dimInside) {
                        panel[idx] = innerSupportColor;
                    }
                    else {
                        panel[idx] = supportColor;
                    }
                }
            }
            supportPatternSteps.Add(panel);
        }
    }

    /// <summary>
    /// Each CreateSizedTriangleGrid call overwrites patternWidth and patternHeight, so after the
    /// loop they hold the last step's values; that step is called with wid equal to offset and wei
    /// equal to panelSize, the same sizes as the full tile.
    /// </summary>
    private void BuildHoneycombPattern(int panelSize, int offset) {
        supportPattern = DrawingHelpers.CreateSizedTriangleGrid(offset, panelSize, out patternWidth, out patternHeight, innerSupportColor, supportColor);
        supportPatternSteps = new List<byte[]>();
        int pw = offset + panelSize;
        for (int i = 1; i <= patternStepCount; i++) {
            // The two sizes always add up to offset + panelSize; e.g. offset 6, panelSize 4 and
            // i=5 give 3 and 7.
            int wid = (int)((double)i / (double)patternStepCount * offset);
            int wei = pw - wid;
            byte[] panel = DrawingHelpers.CreateSizedTriangleGrid(wid, wei, out patternWidth, out patternHeight, innerSupportColor, supportColor);
            supportPatternSteps.Add(panel);
        }
    }

    /// <summary>
    /// Threaded path for a whole job: allocates the masks once per instance, starts the load,
    /// process and encode threads and runs the save stage on the calling thread, so this returns
    /// only when SaveSlices ends, after all layers are saved or run_abort returns true.
    /// </summary>
    public override void HandleInput(SliceBase start, Func<bool> run_abort) {
        abortRequested = run_abort;
        job = start;
        Stopwatch stopwatch = StartTimer();
        if (supportDepthMask == null) {
            supportDepthMask = new byte[ScreenWidth * ScreenHeight];
        }
        if (wallMask == null) {
            wallMask = new byte[ScreenWidth * ScreenHeight];
        }
        loadThread = new Thread(LoadSlices);
        processThread = new Thread(ProcessSlices);
        encodeThread = new Thread(EncodeSlices);
        loadThread.Start();
        processThread.Start();
        encodeThread.Start();
        SaveSlices();
        StopTimer(stopwatch);
    }

    /// <summary>
    /// Single-layer path running the same steps in the same order as the threaded stages.
    /// supportDepthMask carries over between calls, so results depend on the order layers arrive;
    /// the threaded path feeds them from the last slice to the first.
    /// </summary>
    public override void HandleFrame(SliceBase start, LayerWriter slice, int group_index) {
        Stopwatch stopwatch = StartTimer();
        if (supportDepthMask == null) {
            supportDepthMask = new byte[ScreenWidth * ScreenHeight];
        }
        if (frameBuffer == null) {
            frameBuffer = new byte[ScreenWidth * ScreenHeight];
        }
        if (wallMask == null) {
            wallMask = new byte[ScreenWidth * ScreenHeight];
        }
        readTimer.Start();
        // frameBuffer takes whatever array DecodeLayer returns.
        frameBuffer = slice.DecodeLayer(start, frameBuffer);
        readTimer.Stop();
        markTimer.Start();
        MarkSupportUnderMask(frameBuffer);
        markTimer.Stop();
        patternTimer.Start();
        ApplySupportPattern(frameBuffer);
        patternTimer.Stop();
        depthTimer.Start();
        UpdateSupportDepth(frameBuffer);
        depthTimer.Stop();
        wallTimer.Start();
        ApplySupportWalls(frameBuffer);
        wallTimer.Stop();
        erodeTimer.Start();
        ErodeSupportEdges(frameBuffer);
        erodeTimer.Stop();
        WriteBucketLayout(frameBuffer);
        writeTimer.Start();
        slice.EncodeLayer(frameBuffer, start);
        writeTimer.Stop();
        processedLayerCount++;
        CleanUpMemoryIfNeeded();
        StopTimer(stopwatch);
    }

    /// <summary>
    /// Loader thread: reads each layer file from output_dir_string, decodes it into its own array
    /// and queues it; that array then travels through all later queues. It polls without waiting
    /// while loadedQueue already holds maxQueueLength buffers.
    /// </summary>
    public void LoadSlices() {
        while (loadedCount < job.LayerCount && !abortRequested()) {
            if (loadedQueue.Count < maxQueueLength) {
                // loadedCount 0 maps to index LayerCount-1; SaveSlices uses the same formula with
                // savedCount, and since every queue is FIFO the nth buffer saved belongs to the
                // nth slice loaded.
                int index = job.LayerCount - loadedCount - 1;
                LayerWriter slice = (LayerWriter)job.Slices[index];
                using (FileStream fstream = new FileStream(output_dir_string + FileSystemHelper.GetSeparator() + slice.LayerFileName, FileMode.Open)) {
                    slice.ReadLayer(fstream, job);
                }
                byte[] panelGroup = slice.DecodeLayer(job, null);
                lock (loadedLock) {
                    loadedQueue.Enqueue(panelGroup);
                }
                loadedCount++;
            }
        }
    }

    /// <summary>
    /// Process thread: runs the three steps that read or write supportDepthMask. Keeping them on
    /// one thread, in load order, makes each layer see the depth left by the layer processed just
    /// before it.
    /// </summary>
    public void ProcessSlices() {
        while (processedCount < job.LayerCount && !abortRequested()) {
            if (processedQueue.Count < maxQueueLength && loadedQueue.Count > 0) {
                byte[] panelGroup = null;
                lock (loadedLock) {
                    panelGroup = loadedQueue.Dequeue();
                }
                markTimer.Start();
                MarkSupportUnderMask(panelGroup);
                markTimer.Stop();
                patternTimer.Start();
                ApplySupportPattern(panelGroup);
                patternTimer.Stop();
                depthTimer.Start();
                UpdateSupportDepth(panelGroup);
                depthTimer.Stop();
                lock (processedLock) {
                    processedQueue.Enqueue(panelGroup);
                }
                processedCount++;
            }
        }
    }

    /// <summary>
    /// Encode thread: walls, edge erosion and bucket drawing depend only on the current layer plus
    /// the wallMask scratch, so they can run while the next layer is being processed.
    /// </summary>
    public void EncodeSlices() {
        while (encodedCount < job.LayerCount && !abortRequested()) {
            if (encodedQueue.Count < maxQueueLength && processedQueue.Count > 0) {
                byte[] panelGroup = null;
                lock (processedLock) {
                    panelGroup = processedQueue.Dequeue();
                }
                ApplySupportWalls(panelGroup);
                ErodeSupportEdges(panelGroup);
                WriteBucketLayout(panelGroup);
                lock (encodedLock) {
                    encodedQueue.Enqueue(panelGroup);
                }
                encodedCount++;
            }
        }
    }

    /// <summary>
    /// Save stage on the thread that called HandleInput: encodes each finished buffer into its
    /// slice object and overwrites the layer file it came from, since FileMode.Create truncates an
    /// existing file.
    /// </summary>
    public void SaveSlices() {
        while (savedCount < job.LayerCount && !abortRequested()) {
            if (encodedQueue.Count > 0) {
                byte[] panelGroup = null;
                lock (encodedLock) {
                    panelGroup = encodedQueue.Dequeue();
                }
                int index = job.LayerCount - savedCount - 1;
                LayerWriter slice = (LayerWriter)job.Slices[index];
                slice.EncodeLayer(panelGroup, job);
                using (FileStream fstream = new FileStream(output_dir_string + FileSystemHelper.GetSeparator() + slice.LayerFileName, FileMode.Create)) {
                    slice.WriteLayer(fstream, job);
                }
                // Progress is logged before savedCount is incremented, so the first report is 0 of
                // LayerCount.
                ProgressReporter.Log(savedCount, job.LayerCount, GetName());
                savedCount++;
                // In the threaded path processedLayerCount only advances here, so compaction
                // follows saved layers.
                processedLayerCount++;
                CleanUpMemoryIfNeeded();
            }
        }
    }

    private void CleanUpMemoryIfNeeded() {
        // && binds tighter than ||, so each setting is paired with its own interval: every 10th
        // finished layer under Aggressive, every 50th under Default, never for other settings. The
        // counter is raised before this call, so the first compaction comes after layer 10 or 50.
        if (SceneState.GetSettings().SliceMemoryCleanUp == FCore.pelleria.SliceMemoryCleanUp.Aggressive && processedLayerCount % 10 == 0 || SceneState.GetSettings().SliceMemoryCleanUp == FCore.pelleria.SliceMemoryCleanUp.Default && processedLayerCount % 50 == 0) {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            MemoryCompactor.CompactMemory();
            // Logs how long the compaction took, timed by sw.
            DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032504336), sw);
        }
    }

    /// <summary>
    /// Turns each background pixel whose depth entry is nonzero into supportColor, extending
    /// support under model or support from earlier layers. supportDepthMask is indexed with the
    /// panel's block count, so the panel must not be longer than it. With 32-byte vectors and a
    /// 1000-byte panel the vector loop covers 31 blocks (992 bytes) and the scalar loop the last 8.
    /// </summary>
    private void MarkSupportUnderMask(byte[] panel) {
        int i, j;
        int stride = Vector<byte>.Count;
        int numVectors = panel.Length / stride;
        int remaining = numVectors * stride;
        Span<Vector<byte>> ips = MemoryMarshal.Cast<byte, Vector<byte>>(new Span<byte>(panel));
        ReadOnlySpan<Vector<byte>> mask = MemoryMarshal.Cast<byte, Vector<byte>>(new Span<byte>(supportDepthMask));
        Vector<byte> vmin = Vector<byte>.Zero;
        Vector<byte> vocolor = new Vector<byte>(backgroundColor);
        Vector<byte> voppcolor = new Vector<byte>(supportColor);
        for (i = 0; i < numVectors; i++) {
            // GreaterThan and Equals give all-ones lanes where true, so their AND makes
            // ConditionalSelect replace exactly the qualifying bytes.
            Vector<byte> maskVector = Vector.GreaterThan(mask[i], vmin);
            Vector<byte> compareVector = Vector.Equals(ips[i], vocolor);
            Vector<byte> mapVector = Vector.BitwiseAnd(maskVector, compareVector);
            ips[i] = Vector.ConditionalSelect(mapVector, voppcolor, ips[i]);
        }
        for (j = remaining; j < panel.Length; j++) {
            if (supportDepthMask[j] > 0 && panel[j] == backgroundColor) {
                panel[j] = supportColor;
            }
        }
    }

    /// <summary>
    /// Replaces every support pixel with the support pattern tiled over the screen. Where the
    /// support column below an overhang is still shallow (depth 1 to patternStepCount in
    /// supportDepthMask) the matching step tile is used, so the holes open gradually; deeper
    /// support uses the full pattern. Runs after MarkSupportUnderMask and before UpdateSupportDepth.
    /// </summary>
    private void ApplySupportPattern(byte[] panel) {
        if (supportPattern == null || patternWidth <= 0 || patternHeight <= 0) {
            return;
        }
        int width = ScreenWidth;
        // Height comes from the buffer length, so a buffer of ScreenWidth times ScreenHeight bytes
        // covers the whole screen.
        int height = panel.Length / width;
        for (int y = 0; y < height; y++) {
            int row = y * width;
            int py = y % patternHeight;
            for (int x = 0; x < width; x++) {
                int idx = row + x;
                // Only pixels still exactly supportColor take a tile value; model, background and
                // pixels already innerSupportColor are left as they are.
                if (panel[idx] != supportColor) {
                    continue;
                }
                byte[] tile = supportPattern;
                int depth = supportDepthMask[idx];
                // With 10 steps, depth 1 (the first layer below the model) uses step 0, which has
                // the smallest holes; depth 10 uses the last step; depth 0 or 11 and above use
                // supportPattern.
                if (supportPatternSteps != null && depth > 0 && depth <= supportPatternSteps.Count) {
                    tile = supportPatternSteps[depth - 1];
                }
                // The tile is anchored at the screen origin through x and y modulo its size, so
                // tiles line up across separate support regions and from layer to layer.
                int pid = py * patternWidth + (x % patternWidth);
                // A tile shorter than patternWidth times patternHeight leaves the pixel unchanged
                // instead of indexing past its end.
                if (pid < tile.Length) {
                    panel[idx] = tile[pid];
                }
            }
        }
    }

    /// <summary>
    /// Advances supportDepthMask after this layer's support is placed, so the next layer knows
    /// where support continues. In a block not entirely background, per lane: background sets depth
    /// 0, support or inner support adds one unless already 255, any other value, such as model,
    /// sets 1. A pixel under a model edge gets 1, is marked support on the next layer, takes step 0
    /// and becomes 2.
    /// </summary>
    private void UpdateSupportDepth(byte[] panel) {
        int i, j;
        byte val;
        int stride = Vector<byte>.Count;
        int numVectors = panel.Length / stride;
        int remaining = numVectors * stride;
        ReadOnlySpan<Vector<byte>> ips = MemoryMarshal.Cast<byte, Vector<byte>>(new Span<byte>(panel));
        Span<Vector<byte>> mask = MemoryMarshal.Cast<byte, Vector<byte>>(new Span<byte>(supportDepthMask));
        Vector<byte> filled = new Vector<byte>(byte.MaxValue);
        Vector<byte> inc = new Vector<byte>((byte)1);
        Vector<byte> zero = new Vector<byte>((byte)0);
        Vector<byte> vocolor = new Vector<byte>(backgroundColor);
        Vector<byte> voppcolor = new Vector<byte>(supportColor);
        Vector<byte> voppcolorInner = new Vector<byte>(innerSupportColor);
        for (i = 0; i < numVectors; i++) {
            if (ips[i] == vocolor) {
                continue;
            }
            Vector<byte> backgroundVector = Vector.Equals(ips[i], vocolor);
            Vector<byte> oppColorVector = Vector.BitwiseOr(Vector.Equals(ips[i], voppcolorInner), Vector.Equals(ips[i], voppcolor));
            Vector<byte> notFilledVector = Vector.LessThan(mask[i], filled);
            Vector<byte> _filled = Vector.ConditionalSelect(notFilledVector, Vector.Add(mask[i], inc), mask[i]);
            mask[i] = Vector.ConditionalSelect(backgroundVector, zero, Vector.ConditionalSelect(oppColorVector, _filled, inc));
        }
        // Leftover bytes one at a time: model sets the depth to 1 and support or inner support
        // raise it with the same cap of 255.
        for (j = remaining; j < panel.Length; j++) {
            val = panel[j];
            if (val == backgroundColor) {
                continue;
            }
            if (val == modelColor) {
                supportDepthMask[j] = 1;
                continue;
            }
            if (val != innerSupportColor && val != supportColor) {
                continue;
            }
            if (supportDepthMask[j] < 255) {
                supportDepthMask[j]++;
            }
        }
    }

    /// <summary>
    /// Gives support regions a solid border and turns the other inner pixels into holes.
    /// FloodFillRows marks border support pixels with 190; each ReplaceColorRegion pass grows that
    /// band one pixel with the next value. With wallThicknessPx 4 the loop runs for i = 190, 191,
    /// 192: three passes, steps 1 to 3, the last with blur, a band four pixels deep. Then inner
    /// pixels in the band become supportColor, those outside become background.
    /// </summary>
    private void ApplySupportWalls(byte[] panel) {
        if (supportKernel == null) {
            return;
        }
        if (supportKernel.Length == 0) {
            return;
        }
        Array.Clear(wallMask);
        int i;
        // Seed value for the band; each pass grows from the value the previous pass wrote, so the
        // values step up by one from here.
        byte ow = 190;
        int j;
        bool blur;
        FloodFillRows(panel, wallMask, ow);
        int maskColor = 1;
        for (i = ow; i < wallThicknessPx + ow - 1; i++) {
            // blur makes the last pass use the four edge neighbours whatever its step parity.
            blur = i == wallThicknessPx + ow - 2;
            ReplaceColorRegion(wallMask, (byte)i, (byte)(i + 1), maskColor, blur);
            maskColor++;
        }
        int stride = Vector<byte>.Count;
        int numVectors = panel.Length / stride;
        int remaining = numVectors * stride;
        Span<Vector<byte>> ips = MemoryMarshal.Cast<byte, Vector<byte>>(new Span<byte>(panel));
        ReadOnlySpan<Vector<byte>> mask = MemoryMarshal.Cast<byte, Vector<byte>>(new Span<byte>(wallMask));
        Vector<byte> vmin = Vector<byte>.Zero;
        Vector<byte> vocolor = new Vector<byte>(backgroundColor);
        Vector<byte> voppcolor = new Vector<byte>(supportColor);
        Vector<byte> voppcolorInner = new Vector<byte>(innerSupportColor);
        for (i = 0; i < numVectors; i++) {
            Vector<byte> imageCondition = Vector.Equals(ips[i], voppcolorInner);
            Vector<byte> maskCondition = Vector.GreaterThan(mask[i], vmin);
            ips[i] = Vector.ConditionalSelect(imageCondition, Vector.ConditionalSelect(maskCondition, voppcolor, vocolor), ips[i]);
        }
        for (j = remaining; j < panel.Length; j++) {
            if (panel[j] == innerSupportColor) {
                if (wallMask[j] > 0) {
                    panel[j] = supportColor;
                    continue;
                }
                panel[j] = backgroundColor;
            }
        }
    }

    /// <summary>
    /// Writes color into target at each support or inner support pixel that has model or background
    /// directly above, below, left or right, which is the outer edge of each support region. Rows 0
    /// and ScreenHeight-1 are skipped so the up and down reads stay inside the buffer.
    /// </summary>
    public void FloodFillRows(byte[] panel, byte[] target, byte color) {
        int y, i, k, _stride, _upi_vectorized;
        int stride = Vector<byte>.Count;
        int count = ScreenWidth / stride;
        _upi_vectorized = count * stride;
        Span<byte> ipsPtr = new Span<byte>(panel);
        Span<byte> wasPtr = new Span<byte>(target);
        Vector<byte> zero = Vector<byte>.Zero;
        Vector<byte> vocolor = new Vector<byte>(backgroundColor);
        Vector<byte> vomodelcolor = new Vector<byte>(modelColor);
        Vector<byte> voppcolor = new Vector<byte>(supportColor);
        Vector<byte> voppcolorInner = new Vector<byte>(innerSupportColor);
        Vector<byte> vmarkcolor = new Vector<byte>(color);
        byte left, right, up, down;
        Span<Vector<byte>> _vcur, _vup2, _vdown2, _vright2, _vleft2, map;
        for (y = 1; y < ScreenHeight - 1; y++) {
            _stride = y * ScreenWidth;
            _vcur = MemoryMarshal.Cast<byte, Vector<byte>>(ipsPtr.Slice(_stride, _upi_vectorized));
            _vup2 = MemoryMarshal.Cast<byte, Vector<byte>>(ipsPtr.Slice(_stride - ScreenWidth, _upi_vectorized));
            _vdown2 = MemoryMarshal.Cast<byte, Vector<byte>>(ipsPtr.Slice(_stride + ScreenWidth, _upi_vectorized));
            _vright2 = MemoryMarshal.Cast<byte, Vector<byte>>(ipsPtr.Slice(_stride + 1, _upi_vectorized));
            _vleft2 = MemoryMarshal.Cast<byte, Vector<byte>>(ipsPtr.Slice(_stride - 1, _upi_vectorized));
            map = MemoryMarshal.Cast<byte, Vector<byte>>(wasPtr.Slice(_stride, _upi_vectorized));
            for (i = 0; i < count; i++) {
                // Blocks that are all background, or hold no support, are skipped and keep what
                // target had, which is zero after the Array.Clear in ApplySupportWalls.
                if (_vcur[i] == vocolor) {
                    continue;
                }
                Vector<byte> isTarget = Vector.BitwiseOr(Vector.Equals(_vcur[i], voppcolor), Vector.Equals(_vcur[i], voppcolorInner));
                if (isTarget == zero) {
                    continue;
                }
                Vector<byte> up_f = Vector.BitwiseOr(Vector.Equals(_vup2[i], vomodelcolor), Vector.Equals(_vup2[i], vocolor));
                Vector<byte> down_f = Vector.BitwiseOr(Vector.Equals(_vdown2[i], vomodelcolor), Vector.Equals(_vdown2[i], vocolor));
                Vector<byte> right_f = Vector.BitwiseOr(Vector.Equals(_vright2[i], vomodelcolor), Vector.Equals(_vright2[i], vocolor));
                Vector<byte> left_f = Vector.BitwiseOr(Vector.Equals(_vleft2[i], vomodelcolor), Vector.Equals(_vleft2[i], vocolor));
                Vector<byte> upDownLeftRight = Vector.BitwiseOr(Vector.BitwiseOr(up_f, down_f), Vector.BitwiseOr(left_f, right_f));
                Vector<byte> isTargetWithUpDownLeftRight = Vector.BitwiseAnd(upDownLeftRight, isTarget);
                // Whole-block write: lanes that do not qualify get zero and the others get color.
                map[i] = Vector.ConditionalSelect(isTargetWithUpDownLeftRight, vmarkcolor, zero);
            }
            // Leftover columns at the end of the row check each of the four neighbours one by one.
            for (k = _upi_vectorized + _stride; k < ScreenWidth + _stride; k++) {
                if (ipsPtr[k] != supportColor && ipsPtr[k] != innerSupportColor) {
                    continue;
                }
                left = ipsPtr[k - 1];
                right = ipsPtr[k + 1];
                up = ipsPtr[k - ScreenWidth];
                down = ipsPtr[k + ScreenWidth];
                if (left == modelColor || left == backgroundColor) {
                    wasPtr[k] = color;
                }
                if (right == modelColor || right == backgroundColor) {
                    wasPtr[k] = color;
                }
                if (up == modelColor || up == backgroundColor) {
                    wasPtr[k] = color;
                }
                if (down == modelColor || down == backgroundColor) {
                    wasPtr[k] = color;
                }
            }
        }
    }

    /// <summary>
    /// Grows a region by one pixel: every zero neighbour of a fromColor pixel becomes toColor. Odd
    /// steps, or blur, use the four edge neighbours and even steps the four diagonal ones, so
    /// alternating passes grow a rounded band rather than a diamond. New pixels get toColor, so
    /// they are not grown again in the same pass even when the write lands in a row not yet
    /// visited.
    /// </summary>
    public void ReplaceColorRegion(byte[] panel, byte fromColor, byte toColor, int step, bool blur) {
        if (fromColor == toColor) {
            // Equal colors would let freshly painted pixels keep spreading down the rows within
            // one pass, so the call is rejected.
            throw new Exception(EncodedStringTable.LookupString(-2032504362));
        }
        int y, i, k, _stride, _upi_vectorized;
        int stride = Vector<byte>.Count;
        int count = ScreenWidth / stride;
        _upi_vectorized = count * stride;
        Span<byte> ips = new Span<byte>(panel);
        Vector<byte> zero = Vector<byte>.Zero;
        Vector<byte> vfrom = new Vector<byte>(fromColor);
        Vector<byte> vto = new Vector<byte>(toColor);
        byte left, right, up, down;
        Span<Vector<byte>> _vcur, _n1, _n2, _n3, _n4;
        // Starts at row 2 and stops two rows from the bottom, keeping every neighbour read and
        // write inside the buffer.
        for (y = 2; y < ScreenHeight - 2; y++) {
            _stride = y * ScreenWidth;
            _vcur = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride, _upi_vectorized));
            if (step % 2 == 1 | blur) {
                _n1 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride - ScreenWidth, _upi_vectorized));
                _n2 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride + ScreenWidth, _upi_vectorized));
                _n3 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride + 1, _upi_vectorized));
                _n4 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride - 1, _upi_vectorized));
            }
            else {
                _n1 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride - ScreenWidth - 1, _upi_vectorized));
                _n3 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride - ScreenWidth + 1, _upi_vectorized));
                _n2 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride + ScreenWidth - 1, _upi_vectorized));
                _n4 = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride + ScreenWidth + 1, _upi_vectorized));
            }
            for (i = 0; i < count; i++) {
                if (_vcur[i] == zero) {
                    continue;
                }
                Vector<byte> isFrom = Vector.Equals(_vcur[i], vfrom);
                _n1[i] = Vector.ConditionalSelect(Vector.BitwiseAnd(isFrom, Vector.Equals(_n1[i], zero)), vto, _n1[i]);
                _n2[i] = Vector.ConditionalSelect(Vector.BitwiseAnd(isFrom, Vector.Equals(_n2[i], zero)), vto, _n2[i]);
                _n3[i] = Vector.ConditionalSelect(Vector.BitwiseAnd(isFrom, Vector.Equals(_n3[i], zero)), vto, _n3[i]);
                _n4[i] = Vector.ConditionalSelect(Vector.BitwiseAnd(isFrom, Vector.Equals(_n4[i], zero)), vto, _n4[i]);
            }
            // The scalar tail always uses the four edge neighbours, whatever the step.
            for (k = _upi_vectorized + _stride; k < ScreenWidth + _stride; k++) {
                if (ips[k] == fromColor) {
                    left = ips[k - 1];
                    right = ips[k + 1];
                    up = ips[k - ScreenWidth];
                    down = ips[k + ScreenWidth];
                    if (left == 0) {
                        ips[k - 1] = toColor;
                    }
                    if (right == 0) {
                        ips[k + 1] = toColor;
                    }
                    if (up == 0) {
                        ips[k - ScreenWidth] = toColor;
                    }
                    if (down == 0) {
                        ips[k + ScreenWidth] = toColor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens a gap between support and model: any supportColor pixel with model directly above,
    /// below, left or right is cleared; the vector loop sets it to backgroundColor. Runs only when
    /// supportOffsetPx is 1. Clearing support never creates model, so a cleared pixel cannot
    /// trigger its neighbours and the gap stays one pixel wide whatever the scan order.
    /// </summary>
    public void ErodeSupportEdges(byte[] panel) {
        if (supportOffsetPx == 0) {
            return;
        }
        int y, i, k, _stride, _upi_vectorized;
        int stride = Vector<byte>.Count;
        int count = ScreenWidth / stride;
        _upi_vectorized = count * stride;
        Span<byte> ips = new Span<byte>(panel);
        // Equals gives 255 in true lanes, so comparing the OR-ed results with 255 turns them back
        // into a lane mask.
        Vector<byte> ten = new Vector<byte>(byte.MaxValue);
        Vector<byte> vocolor = new Vector<byte>(backgroundColor);
        Vector<byte> vomodelcolor = new Vector<byte>(modelColor);
        Vector<byte> vppcolor = new Vector<byte>(supportColor);
        byte right, up, down;
        Span<Vector<byte>> _up, _ln, _dn, _rt, map;
        for (y = 1; y < ScreenHeight - 1; y++) {
            _stride = y * ScreenWidth;
            _up = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride - ScreenWidth, _upi_vectorized));
            _ln = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride, _upi_vectorized));
            _dn = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride + ScreenWidth, _upi_vectorized));
            _rt = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride + 1, _upi_vectorized));
            // map is the row shifted one byte left, i.e. each pixel's left neighbour.
            map = MemoryMarshal.Cast<byte, Vector<byte>>(ips.Slice(_stride - 1, _upi_vectorized));
            for (i = 0; i < count; i++) {
                if (_ln[i] == vocolor) {
                    continue;
                }
                Vector<byte> vz1 = Vector.Equals(_ln[i], vppcolor);
                Vector<byte> vz2z3 = Vector.BitwiseOr(Vector.Equals(_dn[i], vomodelcolor), Vector.Equals(_up[i], vomodelcolor));
                Vector<byte> vz4z5 = Vector.BitwiseOr(Vector.Equals(_rt[i], vomodelcolor), Vector.Equals(map[i], vomodelcolor));
                Vector<byte> vz2_3_z4_5 = Vector.BitwiseOr(Vector.Equals(vz2z3, ten), Vector.Equals(vz4z5, ten));
                Vector<byte> vmask = Vector.BitwiseAnd(vz1, vz2_3_z4_5);
                _ln[i] = Vector.ConditionalSelect(vmask, vocolor, _ln[i]);
            }
            for (k = _upi_vectorized + _stride; k < ScreenWidth + _stride; k++) {
                if (ips[k] != supportColor) {
                    continue;
                }
                byte curVal = ips[k - 1];
                right = ips[k + 1];
                up = ips[k - ScreenWidth];
                down = ips[k + ScreenWidth];
                if (curVal == modelColor || right == modelColor || up == modelColor || down == modelColor) {
                    ips[k] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Draws a column of buckets beside one side edge on every row between the vertical paddings.
    /// Head rows are a model wall then solid support and form the walls between buckets; tail rows
    /// are model wall, support wall, empty interior and a second support wall. Row j gets the head
    /// when it falls in the first bucketSupportWallWidth rows of each supportBucketLength period,
    /// otherwise the tail.
    /// </summary>
    public void WriteBucketLayout(byte[] panel) {
        if (!bucketEnabled) {
            return;
        }
        int k, j;
        byte[] bucketHead;
        byte[] bucketTail;
        int bucketIndex, y, yf;
        // Interior height of one bucket after bucketCount + 1 dividing walls. With ScreenHeight
        // 1000, padding 10, 8 buckets and 10 px walls: (1000 - 20 - 90) / 8 = 111, so each period
        // is 121 rows.
        int xOffset = (ScreenHeight - 2 * bucketPaddingY - (bucketCount + 1) * bucketSupportWallWidth) / bucketCount;
        // Strip width: two support walls, the interior and the model wall; with 10, 30 and 10 px
        // that is 60.
        bucketIndex = bucketSupportWallWidth * 2 + bucketWidth + bucketModelWallWidth;
        bucketHead = new byte[bucketIndex];
        for (k = 0; k < bucketHead.Length; k++) {
            if (k < bucketModelWallWidth) {
                bucketHead[k] = modelColor;
            }
            else {
                bucketHead[k] = supportColor;
            }
        }
        bucketTail = new byte[bucketIndex];
        for (k = 0; k < bucketHead.Length; k++) {
            if (k < bucketModelWallWidth) {
                bucketTail[k] = modelColor;
            }
            else if (k >= bucketModelWallWidth && k < bucketModelWallWidth + bucketSupportWallWidth) {
                bucketTail[k] = supportColor;
            }
            else if (k >= bucketModelWallWidth + bucketSupportWallWidth && k < bucketModelWallWidth + bucketSupportWallWidth + bucketWidth) {
                bucketTail[k] = backgroundColor;
            }
            else {
                bucketTail[k] = supportColor;
            }
        }
        // Both strips have the model wall at index 0, which on the right edge is the side toward
        // the screen centre; for the left edge both pass through ReverseBytes before use.
        if (!bucketOnRight) {
            BinaryExtensions.ReverseBytes(bucketTail);
            BinaryExtensions.ReverseBytes(bucketHead);
        }
        int supportBucketLength, totalBuckets;
        Span<byte> head = new Span<byte>(bucketHead);
        Span<byte> tail = new Span<byte>(bucketTail);
        supportBucketLength = bucketSupportWallWidth + xOffset;
        j = 0;
        totalBuckets = ScreenHeight - 2 * bucketPaddingY;
        Span<byte> _shifter = default;
        for (y = bucketPaddingY; y < ScreenHeight - bucketPaddingY; y++) {
            yf = y * ScreenWidth;
            if (bucketOnRight) {
                // On the right the strip ends bucketPaddingX pixels before the row's end; on the
                // left it starts bucketPaddingX pixels in.
                _shifter = new Span<byte>(panel, yf + ScreenWidth - bucketIndex - bucketPaddingX, bucketIndex);
            }
            else {
                _shifter = new Span<byte>(panel, yf + bucketPaddingX, bucketIndex);
            }
            // The second clause closes the last bucket: with the numbers above, rows 978 and 979
            // would be interior by the modulo (978 % 121 = 10), but j > 970 makes them solid,
            // taking up the rows left over from the integer division.
            if (j % supportBucketLength < bucketSupportWallWidth || j > totalBuckets - bucketSupportWallWidth) {
                head.CopyTo(_shifter);
            }
            else {
                tail.CopyTo(_shifter);
            }
            j++;
        }
    }

    /// <summary>
    /// Builds text with one line per stage timer, read, mark, pattern, depth, wall, erode and
    /// write, each showing its elapsed milliseconds.
    /// </summary>
    public override void Reset() {
        string moduleName = string.Empty;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504806) + readTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504721) + markTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504711) + patternTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504761) + depthTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504662) + wallTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504641) + erodeTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
        moduleName = moduleName + EncodedStringTable.LookupString(-2032504699) + writeTimer.ElapsedMilliseconds + EncodedStringTable.LookupString(-2032502315) + Environment.NewLine;
    }
}
