/*
 * Writes a print job as a zip archive and can read its slices and previews back. The constructor
 * builds the settings, per-layer parameter, timing, thumbnail and print-info records plus three
 * resized previews, and ApplySlices turns build layers into numbered slices and fills the
 * per-layer parameters from them. WriteHeader opens the shared archive field and writes the
 * records and thumbnails, WriteSlice adds one entry per slice, and FinishArchive or WriteEpilogue
 * disposes the archive, so WriteHeader must run first. Slice entry names are built the same way in
 * ApplySlices, WriteSlice and WriteLayer, so a change to one must be matched in the others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using FCore.fjobV2.fpixeljob.fjobsinglefile.anycubiczip;
using FCore.pelleria;
using SkiaSharp;

internal sealed class AnycubicZipJob : ExporterBase
{
    private SettingsManifest settingsManifest;

    private LayersControllerManifest layersManifest;

    private LayerTiming layerTiming;

    private SystemInfoRecord thumbnails;

    private ModelFile printInfo;

    /// <summary>
    /// Chooses which of two name suffixes slice entries get; true by default and replaced by the
    /// constructor argument. WriteLayer tries the compact suffix first and then the other, so
    /// either naming can be read back.
    /// </summary>
    public bool CompactNames = true;

    /// <summary>
    /// Null until WriteHeader creates it, then used by every entry writer; disposing it in
    /// FinishArchive or WriteEpilogue is what completes the zip, since a ZipArchive in Create mode
    /// writes its central directory on dispose.
    /// </summary>
    private ZipArchive archive;

    public SettingsManifest GetSettingsManifest()
    {
        SettingsManifest result = settingsManifest;
        return result;
    }

    public void SetSettingsManifest(SettingsManifest settingsManifest)
    {
        this.settingsManifest = settingsManifest;
    }

    public LayersControllerManifest GetLayersManifest()
    {
        LayersControllerManifest result = layersManifest;
        return result;
    }

    public void SetLayersManifest(LayersControllerManifest layersControllerManifest)
    {
        layersManifest = layersControllerManifest;
    }

    public LayerTiming GetLayerTiming()
    {
        LayerTiming result = layerTiming;
        return result;
    }

    public void SetLayerTiming(LayerTiming semiPreviewSettingManifest)
    {
        layerTiming = semiPreviewSettingManifest;
    }

    public SystemInfoRecord GetThumbnails()
    {
        SystemInfoRecord result = thumbnails;
        return result;
    }

    public void SetThumbnails(SystemInfoRecord deviceCounterManifest)
    {
        thumbnails = deviceCounterManifest;
    }

    public ModelFile GetPrintInfo()
    {
        ModelFile result = printInfo;
        return result;
    }

    public void SetPrintInfo(ModelFile imageManifest)
    {
        printInfo = imageManifest;
    }

    /// <summary>
    /// Each slice's index is the current Slices count, so a second call continues numbering after
    /// the slices already present, and the manifest's Parameters must already hold an entry at
    /// every index reached or the lookup fails.
    /// </summary>
    public override void ApplySlices(List<BuildLayer> layers)
    {
        foreach (var item3 in layers)
        {
            int num = Slices.Count;
            string strFileEntryName = ((!CompactNames) ? $"{EncodedStringTable.LookupString(-2032627207)}{num}{EncodedStringTable.LookupString(-2032627261)}" : $"{EncodedStringTable.LookupString(-2032627207)}{num}{EncodedStringTable.LookupString(-2032627247)}");
            // The slice's bottom Z is the layer's Z minus half its thickness, e.g. 1.025 mm with
            // 0.05 mm thickness gives 1.0 mm. Lift height and speed come from the manifest entry,
            // and the next lines overwrite that entry with the slice's own Z, thickness, index and
            // exposure.
            MeshBlock item = new MeshBlock(strFileEntryName, Slices.Count, item3.ExposureTimeSeconds, item3.ZPositionMm - 0.5f * item3.ThicknessMm, item3.ThicknessMm, GetLayersManifest().Parameters[num].LiftHeight, GetLayersManifest().Parameters[num].LiftSpeed);
            GetLayersManifest().Parameters[num].ZPosition = item.ZBottom;
            GetLayersManifest().Parameters[num].Thickness = item.ThicknessMm;
            GetLayersManifest().Parameters[num].LayerIndex = (uint)num;
            GetLayersManifest().Parameters[num].ExposureTime = item3.ExposureTimeSeconds;
            // Items are assigned before the slice is added to both Slices and the print info, so
            // both see the finished slice.
            item.AssignItems(item3.GetItems());
            Slices.Add(item);
            GetPrintInfo().AddEntry(item);
        }
    }

    public AnycubicZipJob(string strFileName)
      : base(strFileName)
    {
    }

    /// <summary>
    /// The records are built before the previews because the three preview sizes are read from the
    /// settings manifest, each pair's first two elements going to ResizeBitmap. Adding them small,
    /// medium, large fixes their thumbnail entry indexes as 0, 1 and 2.
    /// </summary>
    public AnycubicZipJob(string strFileName, Machine machineSaved, PrintProfile printSettings, SKBitmap skPreviewLoaded, int nlayerHeight1, float fnvzCurrentZ, bool compactNames)
      : base(machineSaved, printSettings, strFileName)
    {
        CompactNames = compactNames;
        SetExported(false);
        SetPathWithExtension(strFileName, ExporterBase.GetFileExtension(machineSaved.SliceFormatId, machineSaved.ZipExtension));
        SetSettingsManifest(new SettingsManifest(machineSaved, printSettings));
        SetLayersManifest(new LayersControllerManifest(machineSaved, printSettings, nlayerHeight1));
        // The layer height comes from the profile's µm (50 becomes 0.05); fnvzCurrentZ is the model
        // volume the slice session hands every writer (PrintJob.CreateForFormat).
        SetLayerTiming(new LayerTiming(printSettings, printSettings.LayerThickness / 1000f, (float)printSettings.EstimatePrintSeconds(machineSaved, nlayerHeight1)));
        SetThumbnails(new SystemInfoRecord());
        SetPrintInfo(new ModelFile(machineSaved, printSettings, nlayerHeight1));
        SKBitmap item = DrawingHelpers.ResizeBitmap(skPreviewLoaded, GetSettingsManifest().Previews.Small[0], GetSettingsManifest().Previews.Small[1]);
        SKBitmap item2 = DrawingHelpers.ResizeBitmap(skPreviewLoaded, GetSettingsManifest().Previews.Medium[0], GetSettingsManifest().Previews.Medium[1]);
        SKBitmap item3 = DrawingHelpers.ResizeBitmap(skPreviewLoaded, GetSettingsManifest().Previews.Large[0], GetSettingsManifest().Previews.Large[1]);
        GetPreviewBitmaps().Add(item);
        GetPreviewBitmaps().Add(item2);
        GetPreviewBitmaps().Add(item3);
    }

    protected override void WriteHeader(Stream streamSaveToFile)
    {
        // leaveOpen keeps the caller's stream usable after the archive is disposed. Entries go in
        // the order of the calls below: four JSON records, the print info written by
        // ModelFile.Write rather than as JSON, then the thumbnails.
        archive = new ZipArchive(streamSaveToFile, ZipArchiveMode.Create, leaveOpen: true);
        // Each call overwrites this flag, so it reflects only the last JSON write.
        bool writeSucccess = true;
        this.WriteJsonEntry(EncodedStringTable.LookupString(-2032627680), GetSettingsManifest(), out writeSucccess);
        this.WriteJsonEntry(EncodedStringTable.LookupString(-2032627710), GetLayersManifest(), out writeSucccess);
        this.WriteJsonEntry(EncodedStringTable.LookupString(-2032627609), GetLayerTiming(), out writeSucccess);
        this.WriteJsonEntry(EncodedStringTable.LookupString(-2032627635), GetThumbnails(), out writeSucccess);
        using (Stream s = archive.CreateEntry(EncodedStringTable.LookupString(-2032627626)).Open())
        {
            ModelFile.Write(s, GetPrintInfo());
        }
        WriteThumbnailEntries();
    }

    /// <summary>
    /// Serializes the object as indented JSON and writes it as UTF-8 into a new entry. Any
    /// exception from serializing or writing is caught and reported only through the out flag;
    /// because the entry is created first, a failed serialize still leaves an empty entry in the
    /// archive.
    /// </summary>
    private void WriteJsonEntry<Ttype>(string strEntryName, Ttype obj, out bool writeSucccess)
    {
        try
        {
            using (Stream stream = archive.CreateEntry(strEntryName).Open())
            {
                // Environment.NewLine is "\r\n" on Windows and "\n" elsewhere, so replacing it
                // gives every line break the same string whatever machine writes the file.
                string s = JsonSerializer.Serialize(obj, new JsonSerializerOptions
                {
                    WriteIndented = true
                }).Replace(Environment.NewLine, EncodedStringTable.LookupString(-2032516999));
                byte[] buffer = Encoding.UTF8.GetBytes(s);
                stream.Write(buffer);
            }
            writeSucccess = true;
        }
        catch (Exception)
        {
            writeSucccess = false;
        }
    }

    /// <summary>
    /// Returns without writing when WriteHeader has not yet created the archive. The running
    /// counter puts the index into each entry name, so three previews give indexes 0, 1 and 2, each
    /// stored as a JPEG.
    /// </summary>
    private void WriteThumbnailEntries()
    {
        if (archive == null)
        {
            return;
        }
        int num = 0;
        foreach (SKBitmap skPicture in GetPreviewBitmaps())
        {
            string entryName = $"{EncodedStringTable.LookupString(-2032627552)}{num}{EncodedStringTable.LookupString(-2032513189)}";
            using (Stream dst = archive.CreateEntry(entryName).Open())
            {
                DrawingHelpers.WriteJpegTo(skPicture, dst);
            }
            num++;
        }
    }

    /// <summary>
    /// Looks up the first slice whose LayerIndex equals the argument and writes it under the same
    /// name ApplySlices gave it. When no slice has that index, nothing is written and no error is
    /// raised.
    /// </summary>
    protected override void WriteSlice(int nlayerHeightIndicater)
    {
        LayerMatcher matcher = new LayerMatcher();
        matcher.TargetIndex = nlayerHeightIndicater;
        LayerWriter writer = (LayerWriter)(object)Slices.FirstOrDefault(matcher.Matches);
        if (writer == null)
        {
            return;
        }
        string entryName = $"{EncodedStringTable.LookupString(-2032627207)}{matcher.TargetIndex}{EncodedStringTable.LookupString(-2032627261)}";
        if (CompactNames)
        {
            entryName = $"{EncodedStringTable.LookupString(-2032627207)}{matcher.TargetIndex}{EncodedStringTable.LookupString(-2032627247)}";
        }
        using (Stream stream = archive.CreateEntry(entryName).Open())
        {
            writer.Serialize(stream, this);
        }
    }

    /// <summary>
    /// The stream itself stays open because of leaveOpen and remains the caller's to close.
    /// </summary>
    protected override void FinishArchive(Stream streamSaveToFile)
    {
        this.archive.Dispose();
    }

    /// <summary>
    /// A missing entry throws FileLoadException naming the entry and this job's Path, while an
    /// entry that fails to deserialize returns default with the flag false. The flag is set true
    /// before deserializing and reset in the catch.
    /// </summary>
    private Ttype ReadJsonEntry<Ttype>(ZipArchive zipArchive, string strEntryName, out bool readSucccess)
    {
        ZipArchiveEntry entry = zipArchive.GetEntry(strEntryName);
        if (entry == null)
        {
            throw new global::System.IO.FileLoadException(EncodedStringTable.LookupString(-2032627924) + strEntryName + EncodedStringTable.LookupString(-2032627910), Path);
        }
        try
        {
            Ttype result;
            using (Stream stream = entry.Open())
            {
                readSucccess = true;
                result = JsonSerializer.Deserialize<Ttype>(stream);
            }
            return result;
        }
        catch (Exception)
        {
            readSucccess = false;
            return default(Ttype);
        }
    }

    /// <summary>
    /// Replaces the preview list, then decodes each entry whose name starts with the prefix and
    /// ends with the suffix, in archive entry order. A blank suffix makes the first filter accept
    /// every name. SKBitmap.Decode returns null for data it cannot decode, and that null is added
    /// as it is.
    /// </summary>
    private void ReadThumbnails(ZipArchive zipArchive)
    {
        string strFilePattern = EncodedStringTable.LookupString(-2032513189);
        string text = EncodedStringTable.LookupString(-2032627954);
        SetPreviewBitmaps(new List<SKBitmap>());
        IEnumerable<ZipArchiveEntry> entries = zipArchive.Entries;
        foreach (ZipArchiveEntry item in entries.Where(delegate (ZipArchiveEntry ze)
        {
            if (string.IsNullOrWhiteSpace(strFilePattern))
            {
                return true;
            }
            return ze.Name.EndsWith(strFilePattern);
        }).Where(delegate (ZipArchiveEntry ze)
        {
            return ze.Name.StartsWith(text);
        }))
        {
            using Stream stream = item.Open();
            GetPreviewBitmaps().Add(SKBitmap.Decode(stream));
        }
    }

    /// <summary>
    /// Reads one slice back from the archive. It tries the compact name first and then the long
    /// one, takes exposure, Z, thickness and lift values from the manifest entry at the same index,
    /// deserializes the geometry from the entry and appends the slice to Slices.
    /// </summary>
    protected override void WriteLayer(Stream streamSaveToFile, int nlayerHeightIndicater)
    {
        string strFilePath = $"{EncodedStringTable.LookupString(-2032627207)}{nlayerHeightIndicater}{EncodedStringTable.LookupString(-2032627247)}";
        ZipArchiveEntry entry = archive.GetEntry(strFilePath);
        if (entry == null)
        {
            strFilePath = $"{EncodedStringTable.LookupString(-2032627207)}{nlayerHeightIndicater}{EncodedStringTable.LookupString(-2032627261)}";
            entry = archive.GetEntry(strFilePath);
        }
        if (entry == null)
        {
            // A missing layer is an error here, unlike WriteSlice, which skips silently.
            throw new global::System.IO.FileLoadException(EncodedStringTable.LookupString(-2032627924) + strFilePath + EncodedStringTable.LookupString(-2032627910), Path);
        }
        MeshBlock item = new MeshBlock(strFilePath, nlayerHeightIndicater, GetLayersManifest().Parameters[nlayerHeightIndicater].ExposureTime, GetLayersManifest().Parameters[nlayerHeightIndicater].ZPosition, GetLayersManifest().Parameters[nlayerHeightIndicater].Thickness, GetLayersManifest().Parameters[nlayerHeightIndicater].LiftHeight, GetLayersManifest().Parameters[nlayerHeightIndicater].LiftSpeed);
        using (Stream stream = entry.Open())
        {
            item.Deserialize(stream, this);
            Slices.Add(item);
        }
    }

    /// <summary>
    /// Ends the archive the same way FinishArchive does, leaving the stream to the caller.
    /// </summary>
    protected override void WriteEpilogue(Stream streamSaveToFile)
    {
        this.archive.Dispose();
    }

    /// <summary>
    /// Carries the wanted index into a predicate FirstOrDefault can use; TargetIndex must be set
    /// before Matches is called.
    /// </summary>
    private sealed class LayerMatcher
    {
        public int TargetIndex;

        internal bool Matches(BuildLayer layer)
        {
            return layer.LayerIndex == TargetIndex;
        }
    }
}
