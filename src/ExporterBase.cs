using System.IO;
using FCore.pelleria;

/// <summary>
/// A print job written to one file (CTB, Anycubic zip, CWS, resin files).
/// Writing: WriteHeader, then WriteSlice for every layer, then FinishArchive. Reading:
/// WritePreamble reads the header (and the layer count), WriteLayer reads layer i, WriteEpilogue
/// ends the reading. (The reading steps kept the "Write" names of the format classes.)
/// </summary>
public abstract class ExporterBase : ExportTaskBase
{
    private readonly PrintProfile profile;

    protected ExporterBase(Machine machine, PrintProfile profile, string path)
        : base(machine, path)
    {
        this.profile = profile;
    }

    protected ExporterBase(string path)
        : base(path)
    {
    }

    /// <summary>A job whose path is set later.</summary>
    protected ExporterBase()
        : base(string.Empty)
    {
    }

    public PrintProfile GetPrintProfile() => profile;

    /// <summary>The job file's extension (with its dot).</summary>
    public string FileExtension { get; set; }

    // ---- writing ----

    /// <summary>Writes what comes before the layers.</summary>
    protected virtual void WriteHeader(Stream stream)
    {
    }

    /// <summary>Writes what comes after the layers (end of archive, checksum).</summary>
    protected virtual void FinishArchive(Stream stream) => __n80a379baee49ee7f5bb52471(stream);

    protected virtual void __n80a379baee49ee7f5bb52471(Stream stream)
    {
    }

    /// <summary>Called before the file is opened for writing.</summary>
    public virtual void PrepareExport()
    {
        string folder = System.IO.Path.GetDirectoryName(Path);
        if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
    }

    /// <summary>Asks before an existing file is replaced; false stops the export.</summary>
    public override bool OutputExists() => FileSystemHelper.DeleteFileWithPrompt(Path);

    /// <summary>Writes the job file: header, every layer, then the end.</summary>
    public override void __ndde41cd73b8b5e370fb5cd96(System.Func<bool> cancel)
    {
        PrepareExport();
        using (FileStream stream = new FileStream(Path, FileMode.Create, FileAccess.ReadWrite))
        {
            WriteHeader(stream);
            for (int index = 0; index < Slices.Count; index++)
            {
                // A cancelled export still ends the file, so what was written stays readable.
                if (cancel != null && cancel())
                {
                    break;
                }
                WriteSlice(index);
                ProgressReporter.Log(index, Slices.Count, LocalizedStrings.ResourceText1562());
            }
            FinishArchive(stream);
        }
        FinishExport();
    }

    // ---- reading ----

    /// <summary>Reads the header; sets LayerCount.</summary>
    protected virtual void WritePreamble(Stream stream)
    {
    }

    /// <summary>Reads layer index and adds it to Slices.</summary>
    protected virtual void WriteLayer(Stream stream, int index)
    {
    }

    /// <summary>Ends reading.</summary>
    protected virtual void WriteEpilogue(Stream stream)
    {
    }

    /// <summary>Reads the job file: header, LayerCount layers, then the end.</summary>
    public override void LoadSlices(System.Func<bool> isCancelled)
    {
        using (FileStream stream = new FileStream(Path, FileMode.Open, FileAccess.Read))
        {
            WritePreamble(stream);
            int count = LayerCount;
            for (int index = 0; index < count; index++)
            {
                if (isCancelled != null && isCancelled())
                {
                    return;
                }
                WriteLayer(stream, index);
                ProgressReporter.Log(index, count, LocalizedStrings.LocalizedText1402());
            }
            WriteEpilogue(stream);
        }
        OnLoaded();
        LayerCount = Slices.Count;
    }
}
