/*
 * Rasterizes a print job's layer slices, runs post-processing byte writers and report collectors
 * over each slice, and draws preview tiles of single slices. FilterLayers must run before
 * WriteSlices, because WriteSlices reads the two layer lists it fills. The timing counters are
 * shared by all iterations of a loop that may run in parallel, so they are only added to through
 * Interlocked. The preview keeps one tile that follows SceneState.lowerSliceIndex and a list of
 * tiles added by BeginSlice. Selection, highlighting and statistics find tiles by a pick hash.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FCore.pelleria;
using SkiaSharp;

public abstract class SliceBase : PrintJob
{
    /// <summary>
    /// Image size in pixels: First is the width and Second is the height, as GetPixelSize and the
    /// pool size use them.
    /// </summary>
    private IntPair __tmpSlice;
    private AntiAliasSamples antialiasX;

    /// <summary>
    /// Milliseconds spent rasterizing, summed over all slices with Interlocked because slices may
    /// run on several threads.
    /// </summary>
    [Browsable(false)]
    public long computeMilliseconds = 0;
    [Browsable(false)]
    public long encodeMilliseconds = 0;
    [Browsable(false)]
    public long cleanupMilliseconds = 0;
    [Browsable(false)]
    public long memoryCleanupMilliseconds = 0;

    /// <summary>
    /// Either every layer writer or none: FilterLayers empties it when any writer lacks
    /// IncludeSupportStructures.
    /// </summary>
    protected List<ByteWriterBase> visibleLayers;
    protected List<ByteWriterBase> allLayers;
    /// <summary>
    /// Preview tile that follows SceneState.lowerSliceIndex; it is created lazily in DrawPreview.
    /// </summary>
    private BitmapTile _textpatch = null;
    /// <summary>
    /// Scratch buffer of four bytes per pixel, allocated once and refilled by every
    /// PrepareTileBytes call.
    /// </summary>
    private byte[] _textpatchbitmap = null;

    /// <summary>
    /// Tiles added by BeginSlice; each is drawn at its own layer height.
    /// </summary>
    private List<BitmapTile> _supportpatches = new List<BitmapTile>();


    public SliceBase(Machine machine, PrintProfile profile, string folder) : base(machine, folder)
    {
        SetImageSize(new IntPair(machine.PixelsX, machine.PixelsY));
        // Anti-aliasing setting to sample count: eight gives X256, four gives X16, two gives X4,
        // and any other value gives None.
        if (profile.AntiAliasing == AntiAliasing.eight)
        {
            SetAntiAliasSamples(AntiAliasSamples.X256);
        }
        else if (profile.AntiAliasing == AntiAliasing.four)
        {
            SetAntiAliasSamples(AntiAliasSamples.X16);
        }
        else if (profile.AntiAliasing == AntiAliasing.two)
        {
            SetAntiAliasSamples(AntiAliasSamples.X4);
        }
        else
        {
            SetAntiAliasSamples(AntiAliasSamples.None);
        }
    }

    public SliceBase(string printfolder):base(printfolder)
    {
    }


    public IntPair GetImageSize()
    {
        return __tmpSlice;
    }

    public void SetImageSize(IntPair b)
    {
        __tmpSlice = b;
    }


    public AntiAliasSamples GetAntiAliasSamples()
    {
        return antialiasX;
    }

    public void SetAntiAliasSamples(AntiAliasSamples b)
    {
        antialiasX = b;
    }

    /// <summary>
    /// Physical extent per pixel on each axis. Example: a resolution X of 120 over 1200 pixels
    /// gives 0.1.
    /// </summary>
    public DPointF GetPixelSize()
    {
        float width = GetResolution().X;
        float stepx = width / GetImageSize().First;
        return new DPointF(stepx, GetResolution().Y / GetImageSize().Second);
    }

    public DPointF GetPixelSizeMicrons()
    {
        float factor = 1000;
        // Scales the pixel size by 1000, so 0.1 becomes 100.
        return factor * GetPixelSize();
    }

    public DPointF GetPixelsPerInch()
    {
        // 0.03937008 converts millimetres to inches. Example: 120 mm is about 4.724 in, and 1200
        // pixels divided by that is about 254 pixels per inch.
        float xmmmtotalpixel = GetResolution().X * 0.03937008f;
        float ymmmtotalpixel = GetResolution().Y * 0.03937008f;
        return new DPointF(GetImageSize().First / xmmmtotalpixel, GetImageSize().Second / ymmmtotalpixel);
    }

    protected void FilterLayers(List<TimedOperation> patches)
    {
        // Cast throws if any entry in patches is not a ByteWriterBase, so callers must pass only
        // layer writers here.
        visibleLayers = patches.Cast<ByteWriterBase>().Where(x => x.IncludeSupportStructures).ToList();
        allLayers = patches.Cast<ByteWriterBase>().ToList();
        // If any writer lacks the flag, all writers are later applied after rasterizing in
        // WriteSlices instead of being passed to Rasterize.
        if (allLayers.Count > visibleLayers.Count)
        {
            visibleLayers.Clear();
        }
    }

    protected void WriteSlices(LayerWriter a)
    {
        // Does work only when FilterLayers emptied visibleLayers and at least one writer exists.
        // With no writers, or when all writers have the flag, both counts are equal and nothing
        // happens.
        if (allLayers.Count > visibleLayers.Count)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            byte[] final = a.RenderBytes(this, null);
            sw.Stop();
            Interlocked.Add(ref encodeMilliseconds, sw.ElapsedMilliseconds);
            foreach (ByteWriterBase p in allLayers)
            {
                // Each writer changes the rendered bytes in place, in list order, before they are
                // encoded again.
                p.Apply(final, a.LayerNumber);
            }

            sw.Restart();
            a.EncodeBytes(final, this);
            sw.Stop();
            Interlocked.Add(ref encodeMilliseconds, sw.ElapsedMilliseconds);
        }
    }

    public override void ProcessSlices(List<TimedOperation> post, List<ReportCollector> modifiers, bool isoffmemory, Func<bool> returnifcrashed)
    {

        // Runs sequentially when slices are written out of memory for a job that is not exported,
        // or when multithreaded CPU slicing is switched off.
        bool useparallel = true;
        if (isoffmemory)
        {
            if (!IsExported())
            {
                useparallel = false;
            }
        }

        if (SceneState.GetSettings().CPUSlicingMultiThreaded == false)
        {
            useparallel = false;
        }

        // Fills visibleLayers and allLayers before the loop, since Rasterize and WriteSlices both
        // read them.
        FilterLayers(post);

        // One pool sized for all slices, with width times height bytes per item. Encoders give
        // their buffers back in ReturnToPool at the end of each iteration.
        ItemPool pool = new ItemPool(Slices.Count, GetImageSize().First * GetImageSize().Second);
        ParallelRunner.TimedLoopWithStop(useparallel, true, LocalizedStrings.LocalizedText1223(), returnifcrashed, 0, Slices.Count, delegate (int c, ParallelLoopState state)
        {
            LayerWriter currentpatch = (LayerWriter)Slices[c];

            Stopwatch sw = new Stopwatch();
            sw.Start();
            BaseEncoder layersupportpartmachine = currentpatch.Rasterize(pool, currentpatch.GetItems(), this, GetAntiAliasSamples(), visibleLayers);
            sw.Stop();
            Interlocked.Add(ref computeMilliseconds, sw.ElapsedMilliseconds);

            // A precomputed result skips the per-slice writers below and goes through WriteSlices,
            // which uses the slice's own LayerNumber.
            if (layersupportpartmachine.IsPrecomputed())
            {
                currentpatch.SetBytes(layersupportpartmachine.GetBytes());
                WriteSlices(currentpatch);
            }
            else
            {
                byte[] finallayersupportmachine = layersupportpartmachine.GetBytes();
                foreach (ByteWriterBase p in post.OfType<ByteWriterBase>())
                {
                    // Layer numbers passed to writers start at 1, so slice index 0 is layer 1.
                    p.Apply(finallayersupportmachine, c + 1);
                }
                sw.Restart();
                currentpatch.EncodeBytes(finallayersupportmachine, this);
                sw.Stop();
                Interlocked.Add(ref encodeMilliseconds, sw.ElapsedMilliseconds);
            }

            foreach (ReportCollector modifier in modifiers)
            {
                modifier.Apply(currentpatch, c, Slices.Count);
            }

            // Writes the finished slice out and disposes it, so encoded slices do not pile up in
            // memory.
            if (isoffmemory)
            {
                sw.Restart();
                WriteSlice(c);
                currentpatch.Dispose();
                sw.Stop();
                Interlocked.Add(ref cleanupMilliseconds, sw.ElapsedMilliseconds);
            }

            layersupportpartmachine.ReturnToPool(pool, c);

            CleanMemoryPeriodically(c);

        });
    }


    protected void CleanMemoryPeriodically(int index)
    {
        Stopwatch sw = new Stopwatch();
        // Aggressive compacts at indices 0, 10, 20 and so on; Default at 0, 50, 100 and so on. Any
        // other setting never compacts.
        if (((SceneState.GetSettings().SliceMemoryCleanUp == SliceMemoryCleanUp.Aggressive) && (index % 10 == 0)) || ((SceneState.GetSettings().SliceMemoryCleanUp == SliceMemoryCleanUp.Default) && (index % 50 == 0)))
        {
            sw.Restart();
            MemoryCompactor.CompactMemory();
            sw.Stop();
            Interlocked.Add(ref memoryCleanupMilliseconds, sw.ElapsedMilliseconds);
        }
    }

    public override void OnAfterExport()
    {
        // Only image and TIFF exports go through extra processing after export.
        if (!(this is SliceImageExporter) && !(this is TiffSliceWriter))
        {
            return;
        }
        // Never reports a failure unless the active workspace is a SliceSession, whose failure
        // check then replaces this one.
        Func<bool> returnifcrashed = () => false;
        if (SceneState.GetActiveWorkspace() != null)
        {
            SliceSession session = SceneState.GetActiveWorkspace() as SliceSession;
            if (session != null)
            {
                returnifcrashed = session.GetFailureCheck();
            }
        }


        foreach (ScreenProcessor p in ExtraItems)
        {
            // Cached processors handle the whole job in one call; the rest run frame by frame over
            // the written slice files.
            if (p.UseCache)
            {
                p.HandleInput(this, returnifcrashed);
            }
            else
            {
                // p.IsVisible() fills the argument that ProcessSlices uses for its parallel flag.
                ParallelRunner.TimedLoopWithStop(p.IsVisible(), true, p.GetName(), returnifcrashed, 0, Slices.Count, delegate (int c, ParallelLoopState state)
                {
                    int index = c;
                    if (p.ShowOverlay)
                    {
                        // ShowOverlay walks the slices backwards: with 100 slices, c = 0 gives
                        // index 99.
                        index = Slices.Count - c - 1;
                    }
                    LayerWriter layer = (LayerWriter)Slices[index];
                    using (FileStream input = new FileStream(Path + FileSystemHelper.GetSeparator() + layer.Filename, FileMode.Open))
                    {
                        layer.ReadFrom(input, this);
                    }
                    p.HandleFrame(this, layer, index);
                    // FileMode.Create truncates the file, so the processed layer fully replaces
                    // the file read above.
                    using (FileStream output = new FileStream(Path + FileSystemHelper.GetSeparator() + layer.Filename, FileMode.Create))
                    {
                        layer.WriteTo(output, this);
                    }
                });
            }
            // Reset runs after every processor, whether it used the cache or not.
            p.Reset();
        }
    }

    public override void LoadSlices(Func<bool> returnifcrashed)
    {
        base.LoadSlices(returnifcrashed);
        if (Slices.Count > 0)
        {
            // Image info is read from the first slice in its loaded order, before the sort below.
            // Item2 is the pixel size and Item1 the resolution.
            Tuple<DPointF, IntPair> factorsandmachinesize = ((LayerWriter)Slices[0]).ReadImageInfo(this);
            SetImageSize(factorsandmachinesize.Item2);

            SetResolution(factorsandmachinesize.Item1);


            // Layer numbers and heights below come from this filename order.
            Slices = Slices.OrderBy(x => x.Filename, new VersionComparer<string>(true)).ToList();
            for (int i = 0; i < Slices.Count; i++)
            {
                float multi = SceneState.GetPrintProfile().GetLayerThicknessMm();
                Slices[i].ThicknessMm = multi;
                // Z is the middle of each layer. With 0.05 mm layers, index 0 is at 0.025 and
                // index 1 at 0.075.
                Slices[i].ZPositionMm = multi * 0.5f + i * multi;
                Slices[i].LayerNumber = i + 1;
                Slices[i].LayerIndex = i;
            }
        }
    }

    protected void InitializeSize(float x, float y, int width, int height, int totallayer)
    {
        SetResolution(new DPointF(x, y));
        SetImageSize(new IntPair(width, height));
        LayerCount = totallayer;
    }



    // PrintJob names these two steps Reset and GetJobDescriptor.
    public override void Reset() => DrawPreview();

    public override JobDescriptor GetJobDescriptor() => GetSelectedStats();

    /// <summary>
    /// Draws the tile for the lower slice index, then the pinned tiles, then all triangles and
    /// points in most view modes, and enables blending once finished.
    /// </summary>
    public virtual void DrawPreview()
    {
        if (!IsEnabled())
        {
            return;
        }

        if (SceneState.sliceActive && SceneState.lowerSliceIndex >= 0)
        {
            if (SceneState.lowerSliceIndex < LayerCount)
            {
                // Creates the tile on first use. Right after creation its index, colour and mirror
                // flag match, so the refresh below does not run again.
                if (GetTextTile() == null)
                {
                    if (PrepareTileBytes(SceneState.lowerSliceIndex, IsFinished()))
                    {
                        SetTextTile(new BitmapTile(GetImageSize().First, GetImageSize().Second, GetTileBytes(), SceneState.lowerSliceIndex, Color, IsFinished()));
                    }
                }

                // Rebuilds the pixels when the shown slice, the job colour or IsFinished has
                // changed since the tile was last filled.
                if (GetTextTile() != null && (SceneState.lowerSliceIndex != GetTextTile().Index || GetTextTile().Color != Color || GetTextTile().Mirrored != IsFinished()))
                {
                    if (PrepareTileBytes(SceneState.lowerSliceIndex, IsFinished()))
                    {
                        GetTextTile().UpdateData(GetTileBytes(), SceneState.lowerSliceIndex, Color, IsFinished());
                        // A highlighted tile's statistics depend on its pixels, so listeners are
                        // told when they change.
                        if (GetTextTile().IsHighlighted())
                        {
                            MessageBus.GetInstance().Publish(new ChangedMessage2());
                        }
                    }
                }
                GetTextTile()?.DrawFrame(SceneState.sliceLowerBound, FlipX, FlipY, GetResolution().X, GetResolution().Y, IsFinished());


                if (Profile != null)
                {
                    if (Profile.ShowTriangles)
                    {
                        foreach (BoundedPolyline s in Profile.GetTriangles().Where(x => x.GetIndex() == SceneState.lowerSliceIndex))
                        {
                            s.DrawBoundingBox(GetResolution().X, GetResolution().Y, GetImageSize().First, GetImageSize().Second, SceneState.sliceLowerBound, FlipY, FlipX);
                        }
                    }

                    if (Profile.ShowPoints)
                    {
                        foreach (BoundedPolyline s in Profile.GetPoints().Where(x => x.GetIndex() == SceneState.lowerSliceIndex))
                        {
                            s.DrawBoundingBox(GetResolution().X, GetResolution().Y, GetImageSize().First, GetImageSize().Second, SceneState.sliceLowerBound, FlipY, FlipX);
                        }
                    }
                }


            }
            else
            {
                // An index at or past LayerCount drops the tile; the next valid index creates a
                // new one.
                GetTextTile()?.ReleaseResources();
                SetTextTile(null);
            }
        }

        foreach (BitmapTile p in GetTiles())
        {
            // Uses the same mid-layer height as LoadSlices: thickness times (index + 0.5).
            p.DrawFrame(SceneState.GetPrintProfile().GetLayerThicknessMm() * (p.Index + 0.5f), FlipX, FlipY, GetResolution().X, GetResolution().Y, IsFinished());
        }

        // Outside the GDIFloat and GraytScaleByte view modes, triangles and points of every layer
        // are drawn at their own heights, not just those of the lower slice.
        if (SceneState.viewMode != LayoutMode.GDIFloat && SceneState.viewMode != LayoutMode.GraytScaleByte && Profile != null)
        {
            if (Profile.ShowTriangles)
            {
                foreach (BoundedPolyline s in Profile.GetTriangles())
                {
                    float z = SceneState.GetPrintProfile().GetLayerThicknessMm() * (s.GetIndex() + 0.5f);
                    s.DrawBoundingBox(GetResolution().X, GetResolution().Y, GetImageSize().First, GetImageSize().Second, z, FlipY, FlipX);
                }
            }

            if (Profile.ShowPoints)
            {
                foreach (BoundedPolyline s in Profile.GetPoints())
                {
                    float z = SceneState.GetPrintProfile().GetLayerThicknessMm() * (s.GetIndex() + 0.5f);
                    s.DrawBoundingBox(GetResolution().X, GetResolution().Y, GetImageSize().First, GetImageSize().Second, z, FlipY, FlipX);
                }
            }
        }

        if (IsFinished())
        {
            AppStartup.GetThemeManager().Enable(EnableCap.Blend);
        }
    }


    #region preview

    private List<BitmapTile> GetTiles()
    {
        return _supportpatches;
    }

    private void SetTiles(List<BitmapTile> patches)
    {
        _supportpatches = patches;
    }


    private BitmapTile GetTextTile()
    {
        return _textpatch;
    }

    private void SetTextTile(BitmapTile s)
    {
        _textpatch = s;
    }

    private byte[] GetTileBytes()
    {
        return _textpatchbitmap;
    }
    private void SetTileBytes(byte[] v)
    {
        _textpatchbitmap = v;
    }

    /// <summary>
    /// Fills the shared buffer in blue, green, red, alpha order. For a white job colour each
    /// pixel's grey value is copied into the three colour bytes. Any other colour paints every
    /// pixel in that colour. Alpha is 0 only for zero pixels when debugmode is true. Example: white
    /// colour and value 128 gives 128,128,128,255. Returns false if no slice has that index.
    /// </summary>
    private bool PrepareTileBytes(int index, bool debugmode)
    {
        if (GetTileBytes() == null)
        {
            SetTileBytes(new byte[(GetImageSize().First * GetImageSize().Second) * 4]);
        }

        byte[] bytes = RenderSliceBytes(index);
        if (bytes == null)
        {
            return false;
        }

        int b, j;
        byte currentbyte;
        int col = Color.Red;
        int col2 = Color.Green;
        int col3 = Color.Blue;
        // Expects at most width times height source bytes; more would index past the end of the
        // buffer.
        for (j = 0; j < bytes.Length; j++)
        {
            currentbyte = bytes[j];
            b = j * 4;
            if (Color.Equals(SKColors.White))
            {
                GetTileBytes()[b] = currentbyte;
                GetTileBytes()[b + 1] = currentbyte;
                GetTileBytes()[b + 2] = currentbyte;
            }
            else
            {
                GetTileBytes()[b] = (byte)col3;
                GetTileBytes()[b + 1] = (byte)col2;
                GetTileBytes()[b + 2] = (byte)col;
            }


            if (currentbyte == 0)
            {
                if (debugmode)
                {
                    GetTileBytes()[b + 3] = 0;
                }
                else
                {
                    GetTileBytes()[b + 3] = 255;
                }
            }
            else
            {
                GetTileBytes()[b + 3] = 255;
            }


        }
        return true;
    }


    public byte[] RenderSliceBytes(int index)
    {
        // Matches on the zero-based LayerIndex; returns null when no slice has that index.
        LayerWriter patch = (LayerWriter)Slices.FirstOrDefault(x => x.LayerIndex == index);
        if (patch == null)
        {
            return null;
        }
        return patch.RenderBytes(this, null);
    }

    /// <summary>
    /// The lower-slice tile wins; otherwise the first pinned tile whose pick matches is returned,
    /// or null.
    /// </summary>
    private BitmapTile FindTile(uint hashname)
    {
        if (GetTextTile() != null && GetTextTile().HasPick(hashname))
        {
            return GetTextTile();
        }

        BitmapTile after = null;
        foreach (BitmapTile p in GetTiles())
        {
            if (p.HasPick(hashname))
            {
                after = p;
                break;
            }
        }

        return after;
    }


    /// <summary>
    /// The lower-slice tile has priority, then the first highlighted pinned tile. It renders that
    /// slice again on every call and returns null when nothing is highlighted.
    /// </summary>
    public virtual JobDescriptor GetSelectedStats()
    {
        if (GetTextTile() != null && GetTextTile().IsHighlighted())
        {
            return GetTextTile().BuildStats(RenderSliceBytes(GetTextTile().Index), GetResolution().X, GetResolution().Y);
        }

        BitmapTile founded = null;
        foreach (BitmapTile p in GetTiles())
        {
            if (p.IsHighlighted())
            {
                founded = p;
                break;
            }
        }

        if (founded != null)
        {
            JobDescriptor retvalue = founded.BuildStats(RenderSliceBytes(founded.Index), GetResolution().X, GetResolution().Y);
            return retvalue;
        }

        return null;
    }

    public override void SelectLayer(uint hashnumber)
    {
        SetReady(true);
        // A hash of 0 highlights every tile; any other hash highlights only tiles whose pick
        // matches. Tiles already highlighted stay highlighted until Finish.
        if (hashnumber != 0) // setto show from selection
        {
            if (GetTextTile() != null && GetTextTile().HasPick(hashnumber))
            {
                GetTextTile().Highlight();
            }
            foreach (BitmapTile p in GetTiles())
            {
                if (p.HasPick(hashnumber))
                {
                    p.Highlight();
                }
            }
        }
        else //setto show from whole patch
        {
            if (GetTextTile() != null)
            {
                GetTextTile().Highlight();
            }
            foreach (BitmapTile p in GetTiles())
            {
                p.Highlight();
            }
        }
        MessageBus.GetInstance().Publish(new ChangedMessage2());
    }

    public override bool HasLayer(uint hashname)
    {
        if (GetTextTile() != null && GetTextTile().HasPick(hashname))
        {
            return true;
        }
        foreach (BitmapTile _p in GetTiles())
        {
            if (_p.HasPick(hashname))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Acts as a toggle: an index already pinned is handed to RenderQueue and removed from the
    /// list, so DrawPreview stops drawing it. Otherwise a new tile is pinned and becomes the only
    /// highlighted one.
    /// </summary>
    public override void BeginSlice(int yourindex)
    {
        BitmapTile p = GetTiles().FirstOrDefault(x => x.Index == yourindex);
        if (p != null)
        {
            RenderQueue.Enqueue(p);
            GetTiles().Remove(p);
            return;
        }

        if (PrepareTileBytes(yourindex, IsFinished()))
        {
            BitmapTile p2 = new BitmapTile(GetImageSize().First, GetImageSize().Second, GetTileBytes(), yourindex, Color, IsFinished());
            // Clears every highlight before the new tile is added, so SelectLayer then highlights
            // just that tile.
            Finish();
            GetTiles().Add(p2);
            SelectLayer(p2.GetPickMask());
            MessageBus.GetInstance().Publish(new ChangedMessage2());
        }
    }

    public override void Finish()
    {
        SetReady(false);
        GetTextTile()?.Unhighlight();
        foreach (BitmapTile t in GetTiles())
        {
            t.Unhighlight();
        }
    }

    public override void SetLayerResolution(uint hashname, DPointF point)
    {
        BitmapTile p = FindTile(hashname);
        if (p == null)
        {
            return;
        }

        DPointF factors = GetPixelSize();
        // Moves a centre-origin point to an origin at the edge, then divides by the pixel size.
        // Example: resolution X 120, 1200 pixels, point X 0 gives 60 / 0.1 = 600.
        float newx = (point.X - (-GetResolution().X / 2f)) / factors.X;
        float newy = (point.Y - (-GetResolution().Y / 2f)) / factors.Y;

        int x, y;
        // The cast truncates toward zero.
        x = (int)newx;
        y = (int)newy;

        if (FlipX)
        {
            // Mirrors the column: with 1200 pixels, column 600 becomes 599.
            x = GetImageSize().First - 1 - x;
        }

        // Rows are mirrored unless FlipY is set, the opposite of the column rule.
        if (!FlipY)
        {
            y = GetImageSize().Second - 1 - y;
        }

        byte[] data = RenderSliceBytes(p.Index);
    }

    /// <summary>
    /// Releases the lower-slice tile and every pinned tile before disposing the job itself.
    /// </summary>
    public void DisposeSlices()
    {
        GetTextTile()?.ReleaseResources();
        foreach (BitmapTile p in GetTiles())
        {
            p.ReleaseResources();
        }
        Dispose();
    }

    #endregion
}
