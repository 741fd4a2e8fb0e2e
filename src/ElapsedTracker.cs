/*
 * Accumulates elapsed milliseconds for a labeled tracker across timed sections. BeginTiming hands
 * out a started Stopwatch, or null when disabled, and EndTiming stops that same stopwatch and adds
 * its milliseconds to a running total that BuildReport formats with the label. Subclasses must
 * implement LoadFrom, and Apply forwards to ApplyTo.
 */
using System.Diagnostics;
using System.Threading;

internal abstract class ElapsedTracker
{
    private string label;
    public long totalElapsedMs;
    private bool enabled;

    public virtual void Apply(RenderContext context) => ApplyTo(context);

    // Apply under the name some trackers override.
    public virtual void ApplyTo(RenderContext context)
    {
    }

    public abstract void LoadFrom(RenderContext context);

    public ElapsedTracker(string displayName)
    {
        SetLabel(displayName);
        SetEnabled(true);
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public virtual Stopwatch BeginTiming()
    {
        if (!IsEnabled())
        {
            return null;
        }

        var stopwatch = new Stopwatch();
        stopwatch.Start();
        return stopwatch;
    }

    public virtual void EndTiming(Stopwatch stopwatch)
    {
        // A null from a disabled BeginTiming is ignored, and the time is dropped if tracking is
        // disabled before the section ends.
        if (IsEnabled() && stopwatch != null)
        {
            stopwatch.Stop();
            Interlocked.Add(ref totalElapsedMs, stopwatch.ElapsedMilliseconds);
        }
    }

    public virtual string BuildReport()
    {
        return $"{GeometryExtensions.ToStringOrEmpty(GetLabel())}{ResourceStrings.GetString(1582509573)}{totalElapsedMs.ToString()}{ResourceStrings.GetString(1582507890)}";
    }
}
