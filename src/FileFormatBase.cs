/*
 * Base for layered file formats that saves a print job and loads one back through chains of
 * overridable steps. Saving runs ExportToFile: OpenOutput replaces the file and runs the header
 * chain, WriteItemAt writes each layer to the shared oStream, and CloseStreams writes the footer
 * and closes it. Loading runs ExportMapped over a memory-mapped view: the BeginWrite chain,
 * WriteItem once per layer, then the WriteTrailer chain and FinishLoading. A subclass overrides
 * whichever step name in each chain its format uses.
 */
using FCore.pelleria;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.ComponentModel;
using System.Linq;

internal abstract class FileFormatBase : ElementContext
{
    private string _fileName;
    private string _fileExtension;
    protected FileStream oStream;

    // The formats name these steps differently; each name passes on to the next one.
    protected virtual void WriteHeader(Stream oStream) => WriteContent(oStream);
    protected virtual void WriteContent(Stream oStream) => WriteToStream(oStream);
    protected virtual void WriteToStream(Stream oStream) { }
    protected virtual void BeginWrite(Stream inStream) => ReadContent(inStream);
    protected virtual void ReadContent(Stream inStream) => ReadFile(inStream);
    protected virtual void ReadFile(Stream inStream) { }
    protected virtual void WriteItem(Stream inStream, int index) => ReadLayer(inStream, index);
    protected virtual void ReadLayer(Stream inStream, int index) => ReadPage(inStream, index);
    protected virtual void ReadPage(Stream inStream, int index) => AddLayer(inStream, index);
    protected virtual void AddLayer(Stream inStream, int index) { }
    protected virtual void ReadTrailer(Stream inStream) { }

    /// <summary>
    /// Save path: only the name and extension are kept, so "models/ring.slc" gives FileName
    /// "ring.slc" and FileExtension ".slc" with its dot, and the job starts with no special brim
    /// slice.
    /// </summary>
    public FileFormatBase(FCore.pelleria.Machine m, PrintProfile p, string filepath) : base(m, p, filepath) //Save Functions
    {
        FileName = System.IO.Path.GetFileName(filepath);
        FileExtension = System.IO.Path.GetExtension(filepath);
        hasSpecialSliceWithBrim = false;
        SpecialSliceWithBrim = null;
    }

    public FileFormatBase(string filename) : base(filename) //Open Function
    {
        FileName = System.IO.Path.GetFileName(filename);
        FileExtension = System.IO.Path.GetExtension(filename);
    }

    #region abstracts

    [ReadOnly(true)]
    [SettingKey("FileName")]
    [LocalizedCategory("File")]
    public string FileName { get => _fileName; set => _fileName = value; }

    [ReadOnly(true)]
    [SettingKey("FileExtension")]
    [LocalizedCategory("File")]
    public string FileExtension { get => _fileExtension; set => _fileExtension = value; }

    public override string GetFileName()
    {
        return FileName;
    }
    protected virtual void WriteFooter(Stream oStream)
    {
    }
    protected virtual void WriteTrailer(Stream inStream) => ReadTrailer(inStream);

    #endregion

    #region Overrides

    public override bool OutputExists()
    {
        if (FileUtils.DeleteFileIfConfirmed(FilePath)) return true;
        else return false;
    }

    /// <summary>
    /// Opens oStream, which WriteItemAt and CloseStreams then use, and writes the header before any
    /// layer.
    /// </summary>
    public override void OpenOutput() //Create a new File
    {
        if (File.Exists(FilePath))
        {
            File.Delete(FilePath);
        }

        oStream = new FileStream(FilePath, FileMode.Create);
        WriteHeader(oStream);
    }

    /// <summary>
    /// The layer is found by its LayerIndex, not its list position; if none matches, nothing is
    /// written for that index.
    /// </summary>
    protected override void WriteItemAt(int index) //Save a slice
    {
        var plv = (RasterLayer)LayerArguments.FirstOrDefault(x => x.LayerIndex == index);
        if (plv == null) return;
        plv.Deserialize(oStream, this);
    }

    public override void CloseStreams() //Close the designated file properly
    {
        // The footer is written first so it lands in the still-open stream.
        WriteFooter(oStream);
        oStream?.Close();
        oStream?.Dispose();
    }

    /// <summary>
    /// The callback is polled before each layer; when it returns true the loop stops, but
    /// CloseStreams still runs, so the footer is written and the file closed.
    /// </summary>
    public override void ExportToFile(Func<bool> a) //Save a file
    {
        OpenOutput();
        for (int i = 0; i < LayerArguments.Count; i++)
        {
            if (a.Invoke()) break;
            WriteItemAt(i);
            ProgressReporter.Log(i, LayerArguments.Count, ResourceStrings2.Saving() + ResourceStrings.GetString(1582499431) + ResourceStrings2.FileText());
        }

        CloseStreams();
    }

    /// <summary>
    /// Maps the whole file and reads it as one stream. _layerCount is read only after BeginWrite,
    /// so the header step can set it; a cancel returns before the trailer and FinishLoading.
    /// </summary>
    public override void ExportMapped(Func<bool> a) //Open a file (read it and load up everything)
    {
        FileInfo filei = new FileInfo(FilePath);

        using var mmap = MemoryMappedFile.CreateFromFile(FilePath, FileMode.Open);
        using MemoryMappedViewStream inStream = mmap.CreateViewStream(0, filei.Length);

        ProgressReporter.Log(0, 0, ResourceStrings2.Loading());

        BeginWrite(inStream);

        for (int i = 0; i < _layerCount; i++)
        {
            if (a.Invoke()) return;
            WriteItem(inStream, i);
            ProgressReporter.Log(i, _layerCount, ResourceStrings2.Processing());
        }

        WriteTrailer(inStream);
        FinishLoading();
    }
    #endregion

}
