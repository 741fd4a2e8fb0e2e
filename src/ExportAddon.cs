using System.Diagnostics;
using System.Threading;
using FCore.pelleria;

/// <summary>
/// A step the exporter runs on each layer image before it is written (inkjet pixel supports,
/// bottom layers). Keeps its name and the time it took.
/// </summary>
public abstract class ExportAddon
{
    private readonly string name;
    private long elapsedMs;

    protected ExportAddon(string name, Machine machine, string fileName)
    {
        this.name = name;
        Machine = machine;
        FileName = fileName;
    }

    protected Machine Machine { get; }

    protected string FileName { get; }

    public string GetName() => name;

    /// <summary>Time spent in Apply (ms).</summary>
    public long ElapsedMs => Interlocked.Read(ref elapsedMs);

    /// <summary>Changes the pixels (one byte each, width x height) of layer layerIndex.</summary>
    public void Apply(byte[] pixels, int width, int height, int layerIndex)
    {
        Stopwatch watch = Stopwatch.StartNew();
        Process(pixels, width, height, layerIndex);
        Interlocked.Add(ref elapsedMs, watch.ElapsedMilliseconds);
    }

    protected internal abstract void Process(byte[] pixels, int width, int height, int layerIndex);
}
