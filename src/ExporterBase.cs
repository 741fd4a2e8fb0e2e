using System.IO;
using System.Linq;
using FCore.pelleria;

/// <summary>
/// A print job written to one file (CTB, Anycubic zip, CWS, resin files).
/// Writing: WriteHeader, then WriteSlice for every layer, then FinishArchive. Reading:
/// WritePreamble reads the header (and the layer count), WriteLayer reads layer i, WriteEpilogue
/// ends the reading. (The reading steps kept the "Write" names of the format classes.)
/// </summary>
public abstract class ExporterBase : SliceBase
{
    private readonly PrintProfile profile;

    protected ExporterBase(Machine machine, PrintProfile profile, string path)
        : base(machine, profile, path)
    {
        this.profile = profile;
        // The job is one file, not a folder to zip (PrintSetupPanel skips the Zip check for these
        // formats).
        Zipped = false;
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
    protected virtual void FinishArchive(Stream stream) => WriteFooter(stream);

    protected virtual void WriteFooter(Stream stream)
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
    public override bool TryCreateDirectory() => FileSystemHelper.DeleteFileWithPrompt(Path);

    /// <summary>The job file while it is being written (from PrepareDirectory to FinishExport).</summary>
    private Stream output;

    protected Stream GetOutput() => output;

    /// <summary>Opens the job file and writes its header, so the layers can follow as they are made.</summary>
    public override void PrepareDirectory()
    {
        PrepareExport();
        // Shared, so a job whose file a native library writes (PrintJobFile) can still open it.
        output = new FileStream(Path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
        WriteHeader(output);
    }

    /// <summary>Writes layer index at the end of the job file (the formats with a layer table override this).</summary>
    protected override void WriteSlice(int index)
    {
        LayerWriter layer = Slices.OfType<LayerWriter>().FirstOrDefault(x => x.LayerIndex == index);
        if (layer == null || output == null)
        {
            return;
        }
        layer.WriteTo(output, this);
    }

    /// <summary>Writes the end of the job file (archive end, checksum) and closes it.</summary>
    protected void CloseOutput()
    {
        if (output != null)
        {
            FinishArchive(output);
            output.Dispose();
            output = null;
        }
    }

    /// <summary>Ends and closes the job file. The folder steps of PrintJob.FinishExport (export files, renames, zip) are for
    /// jobs written as a folder: Path is this job's file.</summary>
    public override void FinishExport()
    {
        CloseOutput();
        OnAfterExport();
    }

    /// <summary>Writes the job file: header, every layer, then the end.</summary>
    public override void Export(System.Func<bool> cancel)
    {
        PrepareDirectory();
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
        CloseOutput();
        FinishExport();
    }

    /// <summary>The job file's extension (with its dot).</summary>
    public override string GetFileExtension() => FileExtension ?? System.IO.Path.GetExtension(Path);

    /// <summary>
    /// Extension (without its dot) of the job file PrintJob.CreateForFormat writes for format, as
    /// each single-file job sets it; for the Anycubic zip formats it is the machine's archive
    /// extension. Null for the formats written as a folder of layer files.
    /// (PrintSetupPanel calls this PrintJob.esz, AnycubicZipJob PrintJob.GetFileExtension.)
    /// </summary>
    public static string GetFileExtension(SliceFormat format, string zipExtension)
    {
        string extension;
        switch (format)
        {
            case SliceFormat.CTB:
            case SliceFormat.CTBSdk:
                extension = EncodedStringTable.LookupString(-2032526287);
                break;
            case SliceFormat.CXDLP:
            case SliceFormat.CXDLP_V3:
                extension = EncodedStringTable.LookupString(-2032528536);
                break;
            case SliceFormat.CXDLP_V4:
                extension = EncodedStringTable.LookupString(-2032528659);
                break;
            case SliceFormat._3wn:
                extension = EncodedStringTable.LookupString(-2032627002);
                break;
            case SliceFormat.Photon:
            case SliceFormat.Photon_V2:
                extension = EncodedStringTable.LookupString(-2032527761);
                break;
            case SliceFormat.Cbddlp:
            case SliceFormat.Cbddlp_V2:
                extension = EncodedStringTable.LookupString(-2032528172);
                break;
            case SliceFormat.PhotonS:
                extension = EncodedStringTable.LookupString(-2032527807);
                break;
            case SliceFormat.PHZ_SonicMini:
                extension = EncodedStringTable.LookupString(-2032527860);
                break;
            case SliceFormat.OSF:
                extension = EncodedStringTable.LookupString(-2032528576);
                break;
            case SliceFormat.GOO:
                extension = EncodedStringTable.LookupString(-2032528709);
                break;
            case SliceFormat.PRZ:
                extension = EncodedStringTable.LookupString(-2032528830);
                break;
            case SliceFormat.PWSZ:
            case SliceFormat.PWSZ_Vector:
                extension = string.IsNullOrEmpty(zipExtension) ? format.ToString().ToLowerInvariant() : zipExtension;
                break;
            case SliceFormat.PWS:
            case SliceFormat.PWS_Anycubic:
            case SliceFormat.PW0:
            case SliceFormat.PWMS:
            case SliceFormat.PWMO:
            case SliceFormat.PMSQ:
            case SliceFormat.PWMA:
            case SliceFormat.PWMB:
            case SliceFormat.PM3:
            case SliceFormat.PM3M:
            case SliceFormat.PWU:
            case SliceFormat.DL2P:
            case SliceFormat.PM3R:
            case SliceFormat.PMX2:
            case SliceFormat.PM3N:
            case SliceFormat.PM5:
            case SliceFormat.PM5S:
            case SliceFormat.PX6S:
            case SliceFormat.PWMX:
            case SliceFormat.M5SP:
            case SliceFormat.PW0_Anycubic:
                extension = ResinFile.GetExtensionFor(format);
                break;
            default:
                return null;
        }
        return extension.TrimStart('.');
    }

    /// <summary>True for the formats written as one job file (PrintSetupPanel calls this PrintJob.esy).</summary>
    public static bool IsSingleFileFormat(SliceFormat format) => GetFileExtension(format, null) != null;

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
