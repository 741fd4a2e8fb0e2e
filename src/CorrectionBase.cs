using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// A correction applied to each sliced layer before it is rasterised (XY compensation, clipping,
/// SLA coordinate correction, curve flips, support curve unions). A timed operation like the
/// render and support operations; the layer slicer runs Apply on every layer.
/// Subclasses override the layer step under one of several names; each name's default passes on
/// to the next one, so whichever one a subclass overrides is reached.
/// </summary>
public abstract class CorrectionBase : TimedOperation
{
    protected CorrectionBase(string name)
        : base(name)
    {
    }

    /// <summary>Corrects the outlines of one layer.</summary>
    public virtual void Apply(BuildLayer layer) => CorrectLayer(layer);

    public virtual void CorrectLayer(BuildLayer layer) => ProcessLayer(layer);

    public virtual void ProcessLayer(BuildLayer layer)
    {
    }

    protected Stopwatch StartTiming() => StartTimer();

    protected void StopTiming(Stopwatch watch) => StopTimer(watch);

    /// <summary>Groups the chunks that touch each other (key 0..n-1).</summary>
    protected Dictionary<int, List<Chunk>> GroupJoinables(List<Chunk> chunks) => GroupConnected(chunks);

    /// <summary>Inkjet: groups the chunks by their group id (key 0..n-1).</summary>
    protected Dictionary<int, List<Chunk>> GroupJoinablesInkjet(List<Chunk> chunks) => GroupByGuid(chunks);
}
