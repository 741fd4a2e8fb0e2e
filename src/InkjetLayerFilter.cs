using System.Diagnostics;
using FCore.pelleria;

/// <summary>
/// Inkjet machines: the layer images' grey levels for background (0), model (255) and support
/// (127) are replaced by the levels set on the machine. A render step of the slice session; the
/// remapping itself is InkjetColorMapper's.
/// </summary>
internal sealed class InkjetLayerFilter : ByteWriterBase
{
    private readonly InkjetColorMapper mapper;

    public InkjetLayerFilter(PrintProfile printProfile, Machine machine)
        : base(ResourceStrings2.mch(), true)
    {
        mapper = new InkjetColorMapper(printProfile, machine);
    }

    public override void WriteBytes(byte[] image, int layer)
    {
        Stopwatch watch = StartTimer();
        mapper.ProcessBuffer(image, layer);
        StopTimer(watch);
    }

    public override void WriteBytesRange(byte[] row, int rowIndex, int layer)
    {
        Stopwatch watch = StartTimer();
        mapper.ProcessBufferRange(row, rowIndex, layer);
        StopTimer(watch);
    }
}
