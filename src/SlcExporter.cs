/*
 * Exports sliced layer contours to binary slice files. Execute uses the layers given to the
 * constructor, or else slices the objects and linked copies through a TimelineBuilder with
 * optional compensation and intersection processors. It then writes either one file holding every
 * layer, or a directory with one file per object or linked copy, which can be split into part and
 * support files. WriteSlcStream writes each file: ASCII header lines, a zeroed block, one table
 * entry, then for each layer its Z and closed contour loops, ending with the top Z and a
 * terminator value.
 */
#region Using

using System;
using IO = System.IO;
using System.Linq;
using System.Collections.Generic;

#endregion

[ImageAttribute(".slc", SettingsPage.Save,
    "\r\n      (Slice file). The program can export your job to a slice file when you give in a layer thickness. \r\nThere are several export options that can be used when using 'file -> save as slc'. For example: you could seperate supports and parts or define a manual layer thickness.\r\nUsing the SLC export format in the slice command will generate 1 file with all curves into your slice output folder/file.\r\n    ",
    0)]
internal sealed class SlcExporter : FileScanBase
{
    #region Constructors and destructors

    /// <summary>
    /// Layers to write. Null makes Execute slice the objects itself and store the result here, so a
    /// later Execute on the same instance reuses those layers.
    /// </summary>
    private List<Layer> _exporteditems;
    /// <summary>
    /// A support suffix filled in by WriteSlicedFile is written back into this object. With the
    /// first constructor, that object comes from the application's export settings.
    /// </summary>
    private FCore.pelleria.FExportSlcSettings _slicesettings;

    /// <summary>
    /// Takes precomputed layers, with every object and linked copy, and the selection flag passed
    /// as false.
    /// </summary>
    public SlcExporter(NotifyHandler notify, LogCallback log, string filename, List<Layer> exporteditems)
        : base(notify, log, filename, false)
    {
        this._exporteditems = exporteditems;
        _slicesettings = AppSettings.GetExportSettings().ExportSlcSettings;

        Objects = AppSettings.GetObjects(false);
        LinkedCopies = AppSettings.GetLinkedCopies();
    }

    /// <summary>
    /// Leaves the layers null, so Execute slices only the objects and linked copies picked by the
    /// selection filter.
    /// </summary>
    public SlcExporter(NotifyHandler notify, LogCallback log, string filename, FCore.pelleria.FExportSlcSettings exportslcsettings, bool selected)
        : base(notify, log, filename, selected)
    {
        this._slicesettings = exportslcsettings;
        Objects = FileScanBase.FilterObjects(selected);
        LinkedCopies = FileScanBase.FilterLinkedCopies(selected);
    }

    #endregion

    #region Methods

    protected override void Execute()
    {
        // An empty target path throws before StartOperation, so no operation is started.
        if (String.IsNullOrEmpty(GetSourcePath()))
        {
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        }

        StartOperation();

        if (_exporteditems == null)
        {
            // Layer heights come from the bounds of Objects and the configured LayerThickness.
            TimelineBuilder stlPolygonPrinter = new TimelineBuilder(LayerMath.CreateLayerHeights(LayerMath.GetBounds(Objects), this._slicesettings.LayerThickness), true);
            // A compensation of exactly zero adds no processor.
            if (this._slicesettings.HorizontalSizeCompensation != 0f)
            {
                stlPolygonPrinter.AddProcessor(new FilteredProcessor((double)this._slicesettings.HorizontalSizeCompensation));
            }

            // With intersection removal on, the fill rule is NonZero when supports get separate
            // files and EvenOdd otherwise.
            if (this._slicesettings.RemoveIntersections)
            {
                stlPolygonPrinter.AddProcessor(new DefaultModifier()
                {
                    Mode =
                        this._slicesettings.SeperateSupportFiles ? PolyFillType.NonZero :
                        PolyFillType.EvenOdd
                });
            }

            // Zero is passed as the allowed error when curve reduction is off.
            float curveReduceProcessor = _slicesettings.ReduceCurves ? this._slicesettings.ReduceCurvesAllowedError : 0f;
            stlPolygonPrinter.ResetOnStart = true;
            foreach (RenderContext agg in Objects)
            {
                stlPolygonPrinter.AddEntriesFromProvider(agg);
            }

            foreach (FCore.fobject.FLinkedCopy agg in LinkedCopies)
            {
                stlPolygonPrinter.AddLinkedCopy(agg);
            }

            stlPolygonPrinter.BuildTimeline(curveReduceProcessor);
            // Stored so that the per-object files below clone their layers from these channels.
            _exporteditems = stlPolygonPrinter.Channels;
        }

        // In this mode the target path becomes a directory. A file already at that path is deleted
        // first, because CreateDirectory fails when a file has that name.
        if (this._slicesettings.SeperateFiles)
        {
            if (IO.File.Exists(GetSourcePath()))
            {
                IO.File.Delete(GetSourcePath());
            }

            if (!IO.Directory.Exists(GetSourcePath()))
            {
                IO.Directory.CreateDirectory(GetSourcePath());
            }

            // File names come from each item's Name. Two items whose safe names match write to the
            // same file, and File.Create lets the later one replace the earlier.
            foreach (RenderContext stl in Objects)
            {
                WriteSlicedFile(stl.Id, stl.Name);
            }

            foreach (FCore.fobject.FLinkedCopy stl in LinkedCopies)
            {
                WriteSlicedFile(stl.Id, stl.Name);
            }
        }
        else
        {
            // Without separate files, all layers go into one file at the target path.
            using (var fileStream = IO.File.Create(GetSourcePath()))
            {
                WriteSlcStream(fileStream, _exporteditems, true, false);
            }
        }

        StopOperation();
        callback?.Invoke(false, null);
    }

    private void WriteSlicedFile(Guid id, string path)
    {
        // Every occurrence of the extension resource string is removed from the safe name, then it
        // is appended once. The name ends with it exactly once, whether or not the original
        // already had it.
        var cleanFileId = FileSystemHelper.ToSafeFileName(path).Replace(ResourceStrings.GetString(1582508414), string.Empty) + ResourceStrings.GetString(1582508414);
        if (this._slicesettings.SeperateSupportFiles)
        {
            // An empty suffix is replaced by a default resource string and saved into the
            // settings, so later calls in the same export reuse it.
            if (string.IsNullOrEmpty(this._slicesettings.SeperateSupportFilesSuffix))
            {
                this._slicesettings.SeperateSupportFilesSuffix = ResourceStrings.GetString(1582481898);
            }
        }

        // Inserts the suffix just before the appended extension string.
        var cleanFileSupportId = cleanFileId.Replace(ResourceStrings.GetString(1582508414), this._slicesettings.SeperateSupportFilesSuffix + ResourceStrings.GetString(1582508414));

        if (this._slicesettings.SeperateSupportFiles)
        {
            using (var fileStream = IO.File.Create(GetSourcePath() + FileUtils.GetDirectorySeparator() + cleanFileId))
            {
                // The part file and the support file differ only in the two swapped filter flags;
                // the single-file branch passes both as false.
                WriteSlcStream(fileStream, TimelineBuilder.CloneChannelsWithFilters(id, false, true, _exporteditems), true, false);
            }

            // The suffix comes from the settings as given, so the combined name goes through
            // ToSafeFileName again.
            using (var fileStream = IO.File.Create(GetSourcePath() + FileUtils.GetDirectorySeparator() + FileSystemHelper.ToSafeFileName(cleanFileSupportId)))
            {
                WriteSlcStream(fileStream, TimelineBuilder.CloneChannelsWithFilters(id, true, false, _exporteditems), true, false);
            }
        }
        else
        {
            using (var fileStream = IO.File.Create(GetSourcePath() + FileUtils.GetDirectorySeparator() + cleanFileId))
            {
                WriteSlcStream(fileStream, TimelineBuilder.CloneChannelsWithFilters(id, false, false, _exporteditems), true, false);
            }

        }
    }

    /// <summary>
    /// Writes one complete file to outStream. When shouldclose is true, the writer is disposed,
    /// which also closes outStream. The last flag only picks one header line.
    /// </summary>
    public void WriteSlcStream(IO.Stream outStream, List<Layer> lines, bool shouldclose, bool segmentedcolorationSliceView)
    {
        System.Diagnostics.Stopwatch timerDoCommand = new System.Diagnostics.Stopwatch();

        timerDoCommand.Start();

        // The extents in the header cover all layers passed in, including empty ones skipped
        // below.
        var parts = new BoundingBox(lines);

        var slicesBinaryHeader = new List<string>();

        {
            slicesBinaryHeader.Add(ResourceStrings.GetString(1582411652));
            slicesBinaryHeader.Add(ResourceStrings.GetString(1582411702));
            if (segmentedcolorationSliceView)
            {
                slicesBinaryHeader.Add(ResourceStrings.GetString(1582411687));
            }
            else
            {
                slicesBinaryHeader.Add(ResourceStrings.GetString(1582409811));
            }
            slicesBinaryHeader.Add(ResourceStrings.GetString(1582409794) + ThemeConfig.GetTitleLabel());

            slicesBinaryHeader.Add(ResourceStrings.GetString(1582409842));
            slicesBinaryHeader.Add(ResourceStrings.GetString(1582409826));
            // Fills the format string with min and max X, then Y, then Height, in that order.
            slicesBinaryHeader.Add(string.Format(ResourceStrings.GetString(1582409788),
                    parts.GetMin().X,
                    parts.GetMax().X,
                    parts.GetMin().Y,
                    parts.GetMax().Y,
                    parts.GetMin().Height,
                    parts.GetMax().Height
                    ));
        }
        var binaryWriter = new IO.BinaryWriter(outStream, System.Text.Encoding.ASCII);

        {
            foreach (string singlineheader in slicesBinaryHeader)
            {
                binaryWriter.Write(System.Text.Encoding.ASCII.GetBytes(singlineheader));
                // Each header line ends with the configured end-of-line sequence.
                FileUtils.WriteEndOfLine(binaryWriter, this._slicesettings.EndOfLineChar);
            }

            // Whatever end-of-line setting is used, this makes the header end with CR LF; with
            // CRLF the last line already ends that way.
            if (this._slicesettings.EndOfLineChar != FCore.pelleria.FEndOfLineChar.CRLF)
            {
                binaryWriter.Write((byte)13);
                binaryWriter.Write((byte)10);
            }

            binaryWriter.Write((byte)26);
            {
                // A new byte array is zero-filled, so 256 zero bytes follow.
                var unusedBytes = new byte[256];
                binaryWriter.Write(unusedBytes);
            }
        }


        //Write layers...

        int firstLayer = 0;
        // Finds the first layer with at least one contour. For counts [0, 0, 3], firstLayer ends
        // at 2. If no layer has contours, it ends at the last index. An empty list leaves it at 0,
        // and lines[0] below throws.
        for (int iPart = 0; iPart < lines.Count; iPart++)
        {
            firstLayer = iPart;
            if (lines[iPart].GetContours() != null && lines[iPart].GetContours().Count > 0)
            {
                break;
            }
        }

        // A single table entry is written, built from the first non-empty layer's ZBottom and
        // Thickness plus two fixed floats.
        binaryWriter.Write((byte)1);

        binaryWriter.Write(lines[firstLayer].ZBottom);
        binaryWriter.Write(lines[firstLayer].Thickness);
        binaryWriter.Write(0.004f);
        binaryWriter.Write(0.0f);


        int counter = 0;
        // Layers before firstLayer are skipped. Every later layer is written, even one with no
        // contours, which gets a count of zero.
        for (int i = firstLayer; i < lines.Count; i++)
        {
            var line = lines[i];

            // FirstLayerAtZ0 selects each layer's ZBottom; otherwise its Z is written.
            if (this._slicesettings.FirstLayerAtZ0)
            {
                binaryWriter.Write(line.ZBottom);
            }
            else
            {
                binaryWriter.Write(line.Z);
            }

            // The count leaves out contours with null or empty points, since no records are
            // written for those.
            uint countpixels = (uint)line.GetContours().Count(c => c.Points != null && c.Points.Count != 0);
            binaryWriter.Write(countpixels);
            foreach (Contour pl in line.GetContours())
            {
                if (pl.Points != null)
                {
                    List<Point2D> points = pl.Points;
                    if (points.Count != 0)
                    {
                        // The first point is written again at the end to close the loop, so 4
                        // points give a count of 5. A zero uint follows the count.
                        var pointCount = (uint)(points.Count + 1);
                        binaryWriter.Write(pointCount);
                        binaryWriter.Write((uint)0);
                        foreach (Point2D op in points)
                        {
                            // Origin offsets are read from the current settings for every
                            // coordinate, so each point is written relative to OriginX and
                            // OriginY.
                            binaryWriter.Write((float)op.X - AppSettings.GetCurrentSettings().OriginX);
                            binaryWriter.Write((float)op.Y - AppSettings.GetCurrentSettings().OriginY);
                        }

                        binaryWriter.Write((float)points.First().X - AppSettings.GetCurrentSettings().OriginX);
                        binaryWriter.Write((float)points.First().Y - AppSettings.GetCurrentSettings().OriginY);
                    }
                }
            }

            // The counter starts at 0 no matter what firstLayer is, so progress tops out below
            // lines.Count when leading layers were skipped.
            ProgressReporter.Report(counter, lines.Count, ResourceStrings2.GetExportProgressText());
            counter++;
        }

        // After the layers, the last layer's TopZ and UInt32.MaxValue close the layer data.
        binaryWriter.Write(lines.Last().TopZ);
        binaryWriter.Write(UInt32.MaxValue);

        // When shouldclose is false, the writer is not disposed and the caller keeps ownership of
        // the stream.
        if (shouldclose)
        {
            binaryWriter.Dispose();
        }

        timerDoCommand.Stop();
        // The recorded time covers the header and all layer writing in this call.
        SetElapsedMs(timerDoCommand.ElapsedMilliseconds);
    }

    #endregion
}
