using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// A step that changes the pixels of layer images before they are encoded (alpha fade, light
/// mask, inkjet colour mapping, print job rendering). A page writer calls Render for each band of
/// rows of every visible step; a step works on whole layers or on rows.
/// Subclasses override the two pixel operations under one of several names; each name's default
/// passes on to the next one, so whichever one a subclass overrides is reached.
/// </summary>
public abstract partial class ExposureInfo
{
    private readonly string name;
    private bool visible;
    private bool multiThreaded = true;
    private long elapsedMs;

    protected ExposureInfo(string name, bool visible)
    {
        this.name = name;
        this.visible = visible;
    }

    public string GetName() => name;

    /// <summary>Whether the step runs (is applied to the layers).</summary>
    public bool IsVisible
    {
        get => visible;
        set => visible = value;
    }

    public bool IsApplied => visible;

    /// <summary>Total time spent in the step (ms).</summary>
    public long ElapsedMs => Interlocked.Read(ref elapsedMs);

    // ---- rows: (buffer, first row, row count) ----

    /// <summary>Changes count rows of the buffer starting at row rowIndex.</summary>
    public void Render(byte[] rows, int rowIndex, int count) => ProcessRows(rows, rowIndex, count);

    public virtual void ProcessRows(byte[] row, int rowIndex, int count) => ApplyFade(row, rowIndex, count);

    public virtual void ApplyFade(byte[] source, int width, int frame) => ProcessBufferRange(source, width, frame);

    public virtual void ProcessBufferRange(byte[] data, int layer, int count) => ProcessRegion(data, layer, count);

    public virtual void ProcessRegion(byte[] dest, int width, int height) => FillRow(dest, width, height);

    public virtual void FillRow(byte[] bytes, int row, int layer)
    {
    }

    // ---- whole layers: (buffer, layer index) ----

    /// <summary>Changes the pixels of one whole layer image.</summary>
    public virtual void ProcessLayer(byte[] pixels, int layer) => ApplyFade(pixels, layer);

    public virtual void ApplyFade(byte[] buffer, int frame) => ProcessBuffer(buffer, frame);

    public virtual void ProcessBuffer(byte[] data, int layer) => ApplyEffect(data, layer);

    public virtual void ApplyEffect(byte[] bitMap, int layer) => CopyLayerBytes(bitMap, layer);

    public virtual void CopyLayerBytes(byte[] bytes, int layer)
    {
    }

    /// <summary>Called with the parts before the layers are written.</summary>
    public virtual void RenderLayers(List<RenderContext> parts)
    {
    }

    // ---- timing ----

    /// <summary>Whether the step's loops may run in parallel.</summary>
    protected bool GetProgress() => multiThreaded;

    protected void SetMultiThreaded(bool value) => multiThreaded = value;

    protected Stopwatch StartTiming() => Stopwatch.StartNew();

    protected Stopwatch StartStopwatch() => StartTiming();

    /// <summary>Stops the watch and adds its time to ElapsedMs.</summary>
    protected void StopTiming(Stopwatch watch)
    {
        if (watch == null)
        {
            return;
        }
        watch.Stop();
        Interlocked.Add(ref elapsedMs, watch.ElapsedMilliseconds);
    }

    protected void LogElapsed(Stopwatch watch) => StopTiming(watch);
}
