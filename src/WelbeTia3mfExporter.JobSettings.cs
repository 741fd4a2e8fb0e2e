using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// The job values of the WelbeTia 3MF export and the names its constructors use for the
/// PrintJob steps.
/// </summary>
internal sealed partial class WelbeTia3mfExporter
{
    /// <summary>Text of the marker entry written last.</summary>
    private string FinalMarkerText;

    /// <summary>Text of the [Content_Types].xml entry.</summary>
    private string ContentTypesText;

    /// <summary>Text of the relations entry.</summary>
    private string RelationsText;

    /// <summary>Identifier of the target machine written to the job info.</summary>
    private string TargetMachine;

    /// <summary>Identifier of the target material written to the job info.</summary>
    private string TargetMaterial;

    /// <summary>Parameter set of the material.</summary>
    private int MaterialIndex;

    /// <summary>Curing type of the material.</summary>
    private int MaterialVariant;

    /// <summary>Z sub-sampling of the slices.</summary>
    private int SliceCount;

    /// <summary>Content type of the second slice stack.</summary>
    private string SecondarySliceType;

    /// <summary>Password of the inner job info archive.</summary>
    private string ArchivePassword;

    /// <summary>Written as the X sub-sampling.</summary>
    private int ScanSpeed;

    /// <summary>Written as the Y sub-sampling.</summary>
    private int ScanPower;

    /// <summary>Number of layers of the job.</summary>
    private int PageIndex
    {
        get => LayerCount;
        set => LayerCount = value;
    }

    /// <summary>Sets the output path, giving it the extension.</summary>
    private void SetOutputFile(string path, string extension) => SetPathWithExtension(path, extension);

    /// <summary>Marks the job as written by this program or not.</summary>
    private void SetMode(bool exported) => SetExported(exported);

    /// <summary>The preview images written into the archive.</summary>
    private List<SKBitmap> GetThumbnails() => GetPreviewBitmaps();
}
