/*
 * Packs sliced layers into a zip file. AddPages stores layers in Layers, and Export then writes
 * several entries: fixed text entries, a model entry that holds two slice stacks, a JPEG
 * thumbnail, and job-info XML. The job-info XML sits inside a password-protected inner zip. The
 * constructor sets defaults for target machine, material, slice count, scan values and the inner
 * password, which machine and print-profile custom values may replace; BuildJobInfo copies these
 * fields into the job-info object. AddPages has to run before Export, because Export writes
 * nothing when Layers is empty. The import overrides do no work.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ProDotNetZip = Ionic.Zip;
using FCore.fjobV2.fvectorjob.welbetia3mf;

internal sealed partial class WelbeTia3mfExporter : ExportTaskBase {
    /// <summary>
    /// The first constructor sets defaults and the output file, and adds the thumbnail resized to
    /// 512×512. It then applies machine custom values, then print-profile values. Profile values
    /// come second, so they win for ScanSpeed, ScanPower and SliceCount. Int32.TryParse writes 0 on
    /// a non-numeric value, so "abc" for SliceCount gives 0, not the default 4. ArchivePassword is
    /// replaced only when the machine value differs from one looked-up string. The one-argument
    /// constructor keeps the defaults and sets no output file or thumbnail.
    /// </summary>
    public WelbeTia3mfExporter(string fileName, FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile printProfile, SkiaSharp.SKBitmap thumbnail, int pageIndex, float reserved) : base(machine, fileName) { FinalMarkerText = EncodedStringTable.LookupString(-2032629656); ContentTypesText = EncodedStringTable.LookupString(-2032629836); RelationsText = EncodedStringTable.LookupString(-2032630027); TargetMachine = EncodedStringTable.LookupString(-2032630300); TargetMaterial = EncodedStringTable.LookupString(-2032630277); MaterialIndex = 1; MaterialVariant = 1; SliceCount = 4; SecondarySliceType = EncodedStringTable.LookupString(-2032630317); ArchivePassword = EncodedStringTable.LookupString(-2032630751); SetOutputFile(fileName, EncodedStringTable.LookupString(-2032505022)); SetMode(false); PageIndex = pageIndex; GetThumbnails().Add(DrawingHelpers.ResizeToSize(thumbnail, 512, 512)); foreach (FCore.pelleria.MachineCustomValues parameter in machine.customvalues) { if (parameter.VVariableName.Equals(EncodedStringTable.LookupString(-2032630769))) { TargetMachine = parameter.VDefaultValue; } if (parameter.VVariableName.Equals(EncodedStringTable.LookupString(-2032630674))) { System.Int32.TryParse(parameter.VDefaultValue, out ScanSpeed); } if (parameter.VVariableName.Equals(EncodedStringTable.LookupString(-2032630662))) { System.Int32.TryParse(parameter.VDefaultValue, out ScanPower); } if (parameter.VVariableName.Equals(EncodedStringTable.LookupString(-2032630714))) { System.Int32.TryParse(parameter.VDefaultValue, out SliceCount); } if (parameter.VVariableName.Equals(EncodedStringTable.LookupString(-2032611322))) { SecondarySliceType = parameter.VDefaultValue; } if (parameter.VVariableName.Equals(EncodedStringTable.LookupString(-2032630702)) && !parameter.VDefaultValue.Equals(EncodedStringTable.LookupString(-2032513267))) { ArchivePassword = parameter.VDefaultValue; } } foreach (FCore.pelleria.PrintProfileCustomValues pelleriaPrintProfileCustomValue in printProfile.customvalues) { if (pelleriaPrintProfileCustomValue.PVVariableName.Equals(EncodedStringTable.LookupString(-2032630595))) { TargetMaterial = pelleriaPrintProfileCustomValue.PVValue; } if (pelleriaPrintProfileCustomValue.PVVariableName.Equals(EncodedStringTable.LookupString(-2032630627))) { System.Int32.TryParse(pelleriaPrintProfileCustomValue.PVValue, out MaterialIndex); } if (pelleriaPrintProfileCustomValue.PVVariableName.Equals(EncodedStringTable.LookupString(-2032630529))) { System.Int32.TryParse(pelleriaPrintProfileCustomValue.PVValue, out MaterialVariant); } if (pelleriaPrintProfileCustomValue.PVVariableName.Equals(EncodedStringTable.LookupString(-2032630674))) { System.Int32.TryParse(pelleriaPrintProfileCustomValue.PVValue, out ScanSpeed); } if (pelleriaPrintProfileCustomValue.PVVariableName.Equals(EncodedStringTable.LookupString(-2032630662))) { System.Int32.TryParse(pelleriaPrintProfileCustomValue.PVValue, out ScanPower); } if (pelleriaPrintProfileCustomValue.PVVariableName.Equals(EncodedStringTable.LookupString(-2032630714))) { System.Int32.TryParse(pelleriaPrintProfileCustomValue.PVValue, out SliceCount); } } } public WelbeTia3mfExporter(string fileName) : base(fileName) { FinalMarkerText = EncodedStringTable.LookupString(-2032629656); ContentTypesText = EncodedStringTable.LookupString(-2032629836); RelationsText = EncodedStringTable.LookupString(-2032630027); TargetMachine = EncodedStringTable.LookupString(-2032630300); TargetMaterial = EncodedStringTable.LookupString(-2032630277); MaterialIndex = 1; MaterialVariant = 1; SliceCount = 4; SecondarySliceType = EncodedStringTable.LookupString(-2032630317); ArchivePassword = EncodedStringTable.LookupString(-2032630751); SetMode(false); }
    public override System.String GetOutputPath() { return OutputPath; }
    /// <summary>
    /// Each page's index is Layers.Count at the time it is added, so indices carry on across calls.
    /// For example, two calls with 3 pages each give indices 0–5.
    /// </summary>
    public override void AddPages(System.Collections.Generic.List<BuildLayer> pages) { foreach (BuildLayer item in pages) { MemorySizeEstimator layer = new MemorySizeEstimator(Layers.Count, item.ZPositionMm, item.ThicknessMm, null); layer.AssignItems(item.GetItems()); Layers.Add(layer); } }
    /// <summary>
    /// Returns true only when DeleteFileWithPrompt reports success for OutputPath.
    /// </summary>
    public override System.Boolean OutputExists() { if (!FileSystemHelper.DeleteFileWithPrompt(OutputPath)) return false; return true; }
    /// <summary>
    /// Builds the job-info graph from the fields set in the constructor. The stack numbers 1 and 2
    /// here must match the ids that WriteModel passes to WriteSliceStack.
    /// </summary>
    private FRSjobinfo BuildJobInfo()
    {
        FRSjobinfo jobinfo = new FRSjobinfo();
        FRSSource exSource = new FRSSource()
        {
            Application = ColorPalette.GetProductName(),
            Version = SceneState.installedVersion.ToString(),
        };
        // Uses local time, formatted with a looked-up format string.
        exSource.Date = DateTime.Now.ToString(EncodedStringTable.LookupString(-2032513498));
        jobinfo.Source = exSource;
        jobinfo.General = new FRSGeneral { PackageMode = System.String.Empty };
        // SubSamplingZ takes SliceCount. Stack 1 gets a fixed content type and stack 2 gets
        // SecondarySliceType, and both share one geometry string.
        jobinfo.SliceInfo = new FRSSliceinfo { SubSamplingZ = SliceCount, SliceStackInfo = new FRSSlicestackinfo { SliceStacks = new System.Collections.Generic.List<FRSSlicestack> { new FRSSlicestack { No = 1, Contenttype = EncodedStringTable.LookupString(-2032456426), Geometry = EncodedStringTable.LookupString(-2032630561) }, new FRSSlicestack { No = 2, Contenttype = SecondarySliceType, Geometry = EncodedStringTable.LookupString(-2032630561) } } } };
        // SubSamplingX and SubSamplingY take ScanSpeed and ScanPower. ParameterSet and CuringType
        // take MaterialIndex and MaterialVariant.
        jobinfo.ProcessInfo = new FRSProcessinfo { Rasterize = new FRSRasterize { TargetMachine = new FRSTargetmachine { Identifier = TargetMachine }, TargetMaterial = new FRSTargetmaterial { Identifier = TargetMaterial, ParameterSet = MaterialIndex, CuringType = MaterialVariant }, SubSamplingX = ScanSpeed, SubSamplingY = ScanPower }, PostProcess = new object(), Print = new FRSPrint { AdditionalConfigString = System.String.Empty } };
        return jobinfo;
    }
    public override void Export(System.Func<System.Boolean> isCancelled)
    {
        // Returning here leaves any existing file at OutputPath untouched.
        if (Layers.Count == 0) return;
        // FileMode.Create truncates an existing file of the same name.
        using (var stream = new FileStream(OutputPath, FileMode.Create))
        using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, false)) {
            // Each entry's writer is disposed before the next CreateEntry. This flushes the text
            // and closes the entry, because a ZipArchive in Create mode writes entries one after
            // another.
            using (var streamWriter = new StreamWriter(archive.CreateEntry(EncodedStringTable.LookupString(-2032630995)).Open()) { })
            streamWriter.WriteLine(ContentTypesText);
            using (var streamWriter = new StreamWriter(archive.CreateEntry(EncodedStringTable.LookupString(-2032630977)).Open()) { })
            streamWriter.WriteLine(RelationsText);
            // A fresh GUID for each export is written into the model as the build id.
            WriteModel(archive, System.Guid.NewGuid());
            // Only the first thumbnail is written. The one-argument constructor adds none, so no
            // thumbnail entry is written in that case.
            if (GetThumbnails().Count > 0) {
                using (var zipentry = archive.CreateEntry(EncodedStringTable.LookupString(-2032631015)).Open()) {
                    DrawingHelpers.WriteJpegTo(GetThumbnails()[0], zipentry);
                }
            }
            var xjobinfo = BuildJobInfo();
            using (var memoryStreamx2 = new System.IO.MemoryStream()) {
                using (var zipMemoryx2 = new ProDotNetZip.ZipFile()) {
                    // Set before AddEntry because DotNetZip applies Password to entries added
                    // after it is set.
                    zipMemoryx2.Password = ArchivePassword;
                    using (var memorystream = new System.IO.MemoryStream()) {
                        XmlSerializer serializer = new XmlSerializer(typeof(FRSjobinfo));
                        // The XmlWriter is disposed before ToArray, so all of its output has been
                        // flushed to the stream by then.
                        using (XmlWriter xw = XmlWriter.Create(memorystream, XmlAndTextHelper.CreateWriterSettings())) serializer.Serialize(xw, xjobinfo);
                        memorystream.Position = 0;
                        zipMemoryx2.AddEntry(EncodedStringTable.LookupString(-2032630914), memorystream.ToArray());
                    }
                    // The inner archive is saved into memory and then nested as one entry of the
                    // outer zip.
                    zipMemoryx2.Save(memoryStreamx2);
                }
                // Save leaves the position at the end. Without this rewind, CopyTo would copy
                // nothing.
                memoryStreamx2.Position = 0;
                using (var zipx2 = archive.CreateEntry(EncodedStringTable.LookupString(-2032630974)).Open()) {
                    memoryStreamx2.CopyTo(zipx2);
                }
            }
            // Written last, after every other entry.
            using (var streamWriter = new StreamWriter(archive.CreateEntry(EncodedStringTable.LookupString(-2032630877)).Open()) { })
            streamWriter.WriteLine(FinalMarkerText);
        }
    }
    /// <summary>
    /// Writes the model entry in this order: three header lines, stack 1, stack 2, then closing
    /// lines with the build GUID placed between two looked-up strings.
    /// </summary>
    private void WriteModel(ZipArchive archive, System.Guid buildId)
    {
        using (var streamWriter = new StreamWriter(archive.CreateEntry(EncodedStringTable.LookupString(-2032630907)).Open()) {})
        {
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032630804));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032630847));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032631052));
            // Stack 1 takes items with IsFlagged false and stack 2 those with IsFlagged true. The numbers
            // must match the stack numbers in BuildJobInfo.
            WriteSliceStack(streamWriter, 1, false);
            WriteSliceStack(streamWriter, 2, true);
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032631097));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032631085) + buildId.ToString() + EncodedStringTable.LookupString(-2032631494));
            streamWriter.WriteLine(EncodedStringTable.LookupString(-2032631541));
        }
    }
    /// <summary>
    /// The stack's starting z is the ZBottom of the first layer, in Layers order, that holds a
    /// matching item, or 0 if no layer does. For example, with ZBottom 0, 0.05 and 0.1, and flagged
    /// items only in the last two layers, stack 2 starts at 0.05.
    /// </summary>
    private void WriteSliceStack(StreamWriter writer, System.Int32 stackId, System.Boolean expectedFlag)
    {
        var FRSlicer = new
        {
            ExpectedFlag = expectedFlag
        };
        float zslice = 0;
        foreach (var item in Layers) {
            if (item.GetItems().Where(a => a.IsFlagged == FRSlicer.ExpectedFlag).ToList().Count > 0) {
                zslice = item.ZBottom;
                break;
            }
        }
        // The z value is formatted with a looked-up format string.
        writer.WriteLine(EncodedStringTable.LookupString(-2032631526) + stackId.ToString() + EncodedStringTable.LookupString(-2032631427) + zslice.ToString(EncodedStringTable.LookupString(-2032476925)) + EncodedStringTable.LookupString(-2032631473));
        // Every layer is passed on, and WriteSliceLayer skips those with no matching items.
        foreach (var item in Layers) {
            WriteSliceLayer(writer, item, FRSlicer.ExpectedFlag);
        }
        writer.WriteLine(EncodedStringTable.LookupString(-2032631488));
    }
    private void WriteSliceLayer(StreamWriter writer, BuildLayer layer, System.Boolean expectedFlag)
    {
        var FRSlicer = new
        {
            ExpectedFlag = expectedFlag
        };
        // Only items whose IsFlagged matches the stack's flag go into this layer. A layer with none
        // writes nothing, so a stack may hold fewer layers than Layers.
        var filteritem = layer.GetItems().Where(a => a.IsFlagged == FRSlicer.ExpectedFlag).ToList();
        if (filteritem.Count == 0) return;
        // A layer is written at its ZTop, while a stack starts at a layer's ZBottom.
        writer.WriteLine(EncodedStringTable.LookupString(-2032631384) + layer.ZTop.ToString(EncodedStringTable.LookupString(-2032476925)) + EncodedStringTable.LookupString(-2032631473));
        writer.WriteLine(EncodedStringTable.LookupString(-2032631375));
        double pX = 0;
        double pY = 0;
        // Writes every point of every matching item, in order. Each point is shifted by the
        // current machine origin from SceneState, not the machine given to the constructor. For
        // example, point (105, 80) with origin (100, 100) becomes (5, -20).
        foreach (var item in filteritem) {
            foreach (var item1 in item.PointList) {
                pX = item1.X - SceneState.GetMachine().OriginX;
                pY = item1.Y - SceneState.GetMachine().OriginY;
                writer.WriteLine(EncodedStringTable.LookupString(-2032631400) + pX.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032631327)
                    + pY.ToString(EncodedStringTable.LookupString(-2032524594)) + EncodedStringTable.LookupString(-2032631307));
            }
        }
        writer.WriteLine(EncodedStringTable.LookupString(-2032631352));
        // indexbuffer counts vertices across all items of the layer, so indices line up with the
        // vertex list above.
        int indexbuffer = 0;
        foreach (var item in filteritem) {
            // bufferyes is the index of the item's first vertex. It is repeated at the end to
            // close the loop.
            int bufferyes = indexbuffer;
            writer.WriteLine(EncodedStringTable.LookupString(-2032631344) + bufferyes.ToString() + EncodedStringTable.LookupString(-2032631473));
            indexbuffer++;
            // For items of 3 and 4 points, the first writes 0, 1, 2, 0 and the second writes 3, 4,
            // 5, 6, 3, which leaves indexbuffer at 7.
            for (int i = 0; i < item.PointList.Count - 1; i++) {
                writer.WriteLine(EncodedStringTable.LookupString(-2032631754) + indexbuffer.ToString() + EncodedStringTable.LookupString(-2032631783));
                indexbuffer++;
            }
            writer.WriteLine(EncodedStringTable.LookupString(-2032631754) + bufferyes.ToString() + EncodedStringTable.LookupString(-2032631783));
            writer.WriteLine(EncodedStringTable.LookupString(-2032631789));
        }
        writer.WriteLine(EncodedStringTable.LookupString(-2032631686));
    }
    /// <summary>
    /// Importing is not supported, so this always reports failure.
    /// </summary>
    public override System.Boolean ImportStream(System.IO.Stream stream, System.String fileName) { return false; }
    /// <summary>
    /// Does nothing.
    /// </summary>
    public override void ImportEntities(System.Collections.Generic.List<TimedOperation> operations, System.Collections.Generic.List<ReportCollector> reports, System.Boolean flag, System.Func<System.Boolean> isCancelled) { }
}
