/*
 * Abstract base for per-layer report collectors, in which Apply simply forwards to Collect and
 * BuildReport appends the collector's text to a shared list of lines.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

public abstract class ReportCollector
{
    public string Label;

    public abstract void Collect(BuildLayer layer, int index, int count);

    public void Apply(BuildLayer layer, int index, int count) => Collect(layer, index, count);

    public abstract void BuildReport(List<string> lines);

    protected ConcurrentBag<string> Entries = new ConcurrentBag<string>();

    protected ReportCollector()
    {
    }
}
