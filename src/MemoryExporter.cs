using FCore.pelleria;

/// <summary>
/// A job that builds its output from all layers at the end instead of writing each layer image as
/// it is made (ExportTaskBase in the PrintJob copy), so the slice job never writes it directly to
/// disk.
/// </summary>
internal abstract class MemoryExporter : ElementContext
{
    protected MemoryExporter(Machine machine, PrintProfile profile, string path) : base(machine, profile, path)
    {
    }

    protected MemoryExporter(string path) : base(path)
    {
    }
}
