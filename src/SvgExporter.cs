/*
 * Exports sliced layers as SVG text, either all layers in one file or one numbered file per layer
 * in a folder that can then be zipped. Layers either come ready-built from the caller or are
 * sliced in Execute from the filtered scene objects through a TimelineBuilder, with optional size
 * compensation, intersection removal and curve reduction. WriteInFile sets the canvas size and
 * origin offset. For each layer it then calls WriteByPath, which puts every contour into one path,
 * or WriteByPolygons, which orders the contours and hands each one to WritePolygons. These writers
 * share _movedBy and the pixel flag, and WriteInFile may reset them from the layers' bounding box
 * before writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FCore.pelleria;
using FCore.objects;

/// <summary>
/// (Standard vector graphics). .Svg is a ascii file format to store coordinates.Some printers require this format.
///There are several options for storing your shapes as 'polygon' or 'path' elements and using 1 file per layer or all layers in 1 file.
/// </summary>
[ImageAttribute(".svg", SettingsPage.Save, "\r\n   (Standard vector graphics). .Svg is a ascii file format to store coordinates.Some printers require this format.\r\nThere are several options for storing your shapes as 'polygon' or 'path' elements and using 1 file per layer or all layers in 1 file.\r\n", 0)]
internal sealed class SvgExporter : FileScanBase

{
    /// <summary>
    /// Set only by the settings constructor.
    /// </summary>
    private float _layerThickness;
    private bool _joinAllSvgLayersInOneFile;
    /// <summary>
    /// When true, WriteInFile writes each layer as one path element through WriteByPath; when
    /// false, it writes separate polygon elements through WriteByPolygons.
    /// </summary>
    private bool _layerAsSvgPolygons;
    /// <summary>
    /// When true, the canvas uses the printer's pixel counts and coordinates are divided by the
    /// pixel size in mm. When false, mm values and SizeX/SizeY are written as they are.
    /// </summary>
    private bool _layerInMm;
    private bool _isZip;
    /// <summary>
    /// Null until Execute slices the objects, unless the second constructor supplies the layers, in
    /// which case slicing is skipped.
    /// </summary>
    private List<Layer> _builtLayers;

    private int _progressHelper;
    private bool _limit_to_bounding_box;
    private FExportSvgSettings _fExportSettings;

    /// <summary>
    /// Origin subtracted from every written point. It starts as the configured origin and is
    /// replaced by the layers' bounding-box minimum when _limit_to_bounding_box is set.
    /// </summary>
    private Vector2 _movedBy = Vector2.Zero2;
    /// <summary>
    /// Both flags are stored as the negation of the settings. So LayerAsSvgPolygons on in the
    /// settings gives false here and selects polygon elements, and SizeInMm on gives false and
    /// keeps mm units. Objects are filtered here so that Execute can slice them.
    /// </summary>
    public SvgExporter(NotifyHandler p, LogCallback log, string filename, FExportSvgSettings settings, bool even_when_no_supports)
        : base(p, log, filename, even_when_no_supports)
    {
        _fExportSettings = settings;
        LayerThicknessSetter(settings.LayerThickness);
        JoinAllSvgLayersInOneFileSetter(settings.JoinAllSVGLayersInOneFile);
        LayerAsSvgPolygonsSetter(settings.LayerAsSvgPolygons == false);
        LayerInMmSetter(settings.SizeInMm == false);
        IsZipSeter(settings.ZipSliceExport);
        _limit_to_bounding_box = settings.SizeLimitToBoundingBox;
        _movedBy = new Vector2(AppSettings.Instance().OriginX, AppSettings.Instance().OriginY);
        Objects = FileScanBase.FilterObjects(GetRecursive());
    }

    /// <summary>
    /// Takes layers that are already sliced, so Execute writes them without slicing. Flags are
    /// stored as given, with the meaning of the fields rather than the negated settings, and the
    /// layer thickness is left unset.
    /// </summary>
    public SvgExporter(NotifyHandler p, LogCallback log, string filename, List<Layer> builtLayers, bool joinAllSvgLayersInOneFile, bool layerAsSvgPolygons, bool layerInMm, bool isZip, FExportSvgSettings settings)
       : base(p, log, filename, false)
    {
        _fExportSettings = settings;
        _builtLayers = builtLayers;
        JoinAllSvgLayersInOneFileSetter(joinAllSvgLayersInOneFile);
        LayerAsSvgPolygonsSetter(layerAsSvgPolygons);
        LayerInMmSetter(layerInMm);
        IsZipSeter(isZip);
        _limit_to_bounding_box = settings.SizeLimitToBoundingBox;
        _movedBy = new Vector2(AppSettings.Instance().OriginX, AppSettings.Instance().OriginY);
    }
    #region setters-getters

    private float LayerThickness => _layerThickness;

    private void LayerThicknessSetter(float a)
    {
        _layerThickness = a;
    }

    private bool JoinAllSvgLayersInOneFile => _joinAllSvgLayersInOneFile;

    private void JoinAllSvgLayersInOneFileSetter(bool a)
    {
        _joinAllSvgLayersInOneFile = a;
    }

    private bool LayerAsSvgPolygons => _layerAsSvgPolygons;

    private void LayerAsSvgPolygonsSetter(bool a)
    {
        _layerAsSvgPolygons = a;
    }

    private bool LayerInMm => _layerInMm;

    private void LayerInMmSetter(bool a)
    {
        _layerInMm = a;
    }

    private bool IsZip => _isZip;

    private void IsZipSeter(bool a)
    {
        _isZip = a;
    }

    public int GetCurrentLayer()
    {
        return _progressHelper;
    }

    public void SetCurrentLayer(int a)
    {
        _progressHelper = a;
    }

    #endregion

    /// <summary>
    /// Checks the target path, slices if needed, and writes with close set so that the single-file
    /// streams are disposed. It then reports completion through callback with false and null.
    /// </summary>
    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetSourcePath()))
        {
            throw new ArgumentNullException("File name must not be empty");
        }

        StartOperation();

        // Slicing happens only when no layers were supplied; the timeline extent is the objects'
        // mm bounds rounded by the configured layer thickness.
        if (_builtLayers == null)
        {
            TimelineBuilder layerBuilder = new TimelineBuilder(LayerMath.RoundXYThickness(LayerMath.PartBoundsMm(Objects), _fExportSettings.LayerThickness), true);
            if (_fExportSettings.HorizontalSizeCompensation != 0)
            {
                layerBuilder.AddProcessor(new FilteredProcessor(_fExportSettings.HorizontalSizeCompensation));
            }
            if (_fExportSettings.RemoveIntersections)
            {
                layerBuilder.AddProcessor(new DefaultModifier() { Mode = PolyFillType.EvenOdd });
            }
            // An allowed error of 0 is passed when curve reduction is off.
            var reduce_curves_error = _fExportSettings.ReduceCurves ? _fExportSettings.ReduceCurvesAllowedError : 0f;

            layerBuilder.ResetOnStart = true;
            foreach (RenderContext stl in Objects)
            {
                layerBuilder.AddEntriesFromProvider(stl);
            }
            layerBuilder.BuildTimeline(reduce_curves_error);
            _builtLayers = layerBuilder.Channels;
            // Entries are cleared after Channels has been taken as the layer list.
            layerBuilder.ClearEntries();
        }

        WriteInFile(GetSourcePath(), true);
        StopOperation();

        callback?.Invoke(false, null);
    }
    /// <summary>
    /// path_for_folder is the output file when layers are joined and the output folder otherwise;
    /// close matters only in the joined case.
    /// </summary>
    private void WriteInFile(String path_for_folder, bool close)
    {
        Vector3 moving_by = default;
        System.IO.StreamWriter file;
        int z;
        Stopwatch sw = new Stopwatch();
        sw.Start();
        float maxx = AppSettings.Instance().SizeX;
        float maxy = AppSettings.Instance().SizeY;
        // Pixel output uses the printer's pixel counts as the canvas size instead of the build
        // size in mm.
        if (LayerInMm)
        {
            maxx = (float)AppSettings.Instance().PixelsX;
            maxy = (float)AppSettings.Instance().PixelsY;
        }
        // Width and height become the layers' extent and the offset becomes their minimum. For
        // example, a minimum of (10,5) and a size of 40x20 with a 0.05 pixel size give a size of
        // 800x400; the offset stays in mm, as the writers subtract it before scaling to pixels.
        if (_limit_to_bounding_box)
        {
            BoundingBox fb = new BoundingBox(_builtLayers);
            maxx = fb.Size().X;
            maxy = fb.Size().Y;
            moving_by = fb.GetMin();
            _movedBy = moving_by.ToVector2();
            if (LayerInMm)
            {
                maxx = maxx / AppSettings.Instance().PixelSizeMm().X;
                maxy = maxy / AppSettings.Instance().PixelSizeMm().Y;
            }
        }

        string first = "<?xml version=\"1.0\"?>";
        string second = "<svg version=\"1.1\" xmlns=\"http://www.w3.org/2000/svg\"";
        // Width and height use the same format string as every coordinate written later.
        string third = $"  xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"{maxx.ToString(ResourceStrings.GetString(1582503692))}\" height=\"{maxy.ToString(ResourceStrings.GetString(1582503692))}\">";

        if (JoinAllSvgLayersInOneFile)
        {
            // All layers go into one document, each as its own element between a single shared
            // header and closing tag.
            System.IO.Stream writeStream = File.Create(path_for_folder);

            file = new System.IO.StreamWriter(writeStream, System.Text.Encoding.ASCII);

            file.WriteLine(first);
            file.WriteLine(second);
            file.WriteLine(third);
            for (z = 0; z < _builtLayers.Count; z++)
            {
                if (LayerAsSvgPolygons)
                {
                    WriteByPath(file, _builtLayers[z]);
                }
                else
                {
                    WriteByPolygons(file, _builtLayers[z]);
                }
                ProgressReporter.InnerStep(z, _builtLayers.Count, ResourceStrings2.UpdateViewForProgress());
            }
            file.WriteLine("</svg>");

            // The writer and stream are disposed here only when close is true.
            if (close)
            {
                file.Dispose();
                writeStream.Dispose();
            }
        }
        else
        {
            // A file at the target path is deleted so that a folder of that name can be created in
            // its place.
            if (File.Exists(path_for_folder))
            {
                File.Delete(path_for_folder);
            }

            if (!Directory.Exists(path_for_folder))
            {
                Directory.CreateDirectory(path_for_folder);
            }

            List<String> listoffilenames = new List<string>();

            for (z = 0; z < _builtLayers.Count; z++)
            {
                // Layer files are named by index: a folder "out" gives "out" plus a separator plus
                // "0.svg", "1.svg" and so on. The separator is added only when the path does not
                // already end with one.
                string filename = path_for_folder + z + ".svg";
                if (!path_for_folder.EndsWith(FileUtils.DirectorySeparator()))
                {
                    filename = path_for_folder + FileUtils.DirectorySeparator() + z + ".svg";
                }
                listoffilenames.Add(filename);

                using (Stream writeStream = File.Create(filename))
                using (file = new System.IO.StreamWriter(writeStream, System.Text.Encoding.ASCII))
                {
                    file.WriteLine(first);
                    file.WriteLine(second);
                    file.WriteLine(third);
                    if (LayerAsSvgPolygons)
                    {
                        WriteByPath(file, _builtLayers[z]);
                    }
                    else
                    {
                        WriteByPolygons(file, _builtLayers[z]);
                    }
                    file.WriteLine("</svg>");
                }
                ProgressReporter.InnerStep(z, _builtLayers.Count, ResourceStrings2.UpdateViewForProgress());
            }

            if (IsZip)
            {
                // The zip name swaps every ".svg" in the path for ".zip", so the folder
                // "parts.svg" becomes "parts.zip" beside it. An existing zip is deleted first, as
                // ZipFile.CreateFromDirectory does not overwrite.
                string destinationZipFileName = path_for_folder.Replace(".svg", ".zip");
                if (File.Exists(destinationZipFileName))
                {
                    File.Delete(destinationZipFileName);
                }

                System.IO.Compression.ZipFile.CreateFromDirectory(path_for_folder, destinationZipFileName);
            }
        }
        sw.Stop();
        // The elapsed time covers only the writing, not the slicing done in Execute.
        SetElapsedMs(sw.ElapsedMilliseconds);
    }

    /// <summary>
    /// Writes the whole layer as one element whose data joins every contour as a closed subpath: M
    /// before the first point, L before the rest and Z after the last. Header and closing texts
    /// come from ResourceStrings, with the layer index, thickness and height inserted.
    /// </summary>
    private void WriteByPath(StreamWriter file, Layer layer)
    {
        file.WriteLine(ResourceStrings.GetString(1582413050) + layer.Index.ToString() + ResourceStrings.GetString(1582413025) + layer.Thickness.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582412949) + layer.Height.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582406014));
        file.Write(" ");
        int z;
        int e = 0;
        // Both axes are scaled by the X pixel size. With 0.05 mm pixels the factor is 20, so a
        // point (12,7) with offset (10,5) becomes (2,2) and then (40,40).
        float inMm = 1.0f / AppSettings.Instance().PixelSizeMm().X;
        float dx;
        float dy;
        foreach (Contour qqpoly in layer.QqPolies())
        {
            // A space separates each contour's subpath from the previous one.
            if (e > 0) { file.Write(" "); }
            for (z = 0; z < qqpoly.Path.Count; z++)
            {
                dx = (float)qqpoly.Path[z].X - _movedBy.X;
                dy = (float)qqpoly.Path[z].Y - _movedBy.Y;
                if (LayerInMm)
                {
                    dx = dx * inMm;
                    dy = dy * inMm;
                }

                if (z == 0)
                {
                    file.Write("M" + dx.ToString(ResourceStrings.GetString(1582503692)) + "," + dy.ToString(ResourceStrings.GetString(1582503692)) + " ");
                }
                else
                {
                    file.Write(" L" + dx.ToString(ResourceStrings.GetString(1582503692)) + "," + dy.ToString(ResourceStrings.GetString(1582503692)) + " ");
                }
                // A one-point contour gets both its M and its Z; an empty contour writes nothing.
                if (z == qqpoly.Path.Count - 1)
                {
                    file.Write(" Z");
                }
            }
            e++;
        }
        file.WriteLine("\" />");
        file.WriteLine(ResourceStrings.GetString(1582413176));
    }

    /// <summary>
    /// Writes each contour of the layer as its own element through WritePolygons, in the order set
    /// by the queue below. Each contour needs at least one point, since its first point is tested.
    /// </summary>
    private void WriteByPolygons(StreamWriter file, Layer layer)
    {

        file.WriteLine(ResourceStrings.GetString(1582413050) + layer.Index.ToString() + ResourceStrings.GetString(1582413025) + layer.Thickness.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582413167) + layer.Height.ToString(ResourceStrings.GetString(1582503692)) + ResourceStrings.GetString(1582406014));
        Queue<List<Point2D>> polies = new Queue<List<Point2D>>();
        bool was = false;
        foreach (Contour qqpoly in layer.QqPolies())
        {
            polies.Enqueue(qqpoly.Path);
        }

        // A contour whose first point lies inside another queued contour is moved to the back.
        // This way containing contours are written before the ones they contain. Once every
        // queued contour has been moved back in turn (overlapping contours, each starting inside
        // another), the next one is written as it comes.
        int moved = 0;
        while (polies.Count > 0)
        {
            List<Point2D> temp = polies.Dequeue();
            was = false;
            foreach (List<Point2D> po in polies)
            {
                if (GeometryUtil.ClipAndSkip(po, temp[0]) == 'i')
                {
                    was = true;
                    break;
                }
            }
            // moved counts consecutive moves to the back, and comparing it with the remaining
            // queue size stops endless cycling. Example: A and B each start inside the other. A
            // goes back (moved 1), then B goes back (moved 2). A is then dequeued with moved 2
            // above the remaining count of 1, so it is written.
            if (was == true && moved <= polies.Count)
            {
                polies.Enqueue(temp);
                moved++;
                continue;
            }
            moved = 0;
            // by points
            WritePolygons(file, temp);
        }
        file.WriteLine(ResourceStrings.GetString(1582413176));
    }
    /// <summary>
    /// Writes the points of one contour as space-separated x,y pairs inside quotes, using the same
    /// offset and pixel scaling as WriteByPath. The closing text depends on winding: a contour that
    /// IsClockwisePolyForSliceSvg accepts ends with a quote and "/&gt;", and any other ends with a
    /// closing string from ResourceStrings.
    /// </summary>
    private void WritePolygons(StreamWriter file, List<Point2D> path)
    {
        float dx;
        float dy;
        int z;
        bool hasError = false;
        if (GeometryUtil.IsClockwisePolyForSliceSvg(path) == false)
        {
            hasError = true;
        }
        file.Write("\"");
        z = 0;
        float inMm = 1.0f / AppSettings.Instance().PixelSizeMm().X;
        foreach (Point2D vert in path)
        {
            dx = (float)vert.X - _movedBy.X;
            dy = (float)vert.Y - _movedBy.Y;
            if (LayerInMm)
            {
                dx = dx * inMm;
                dy = dy * inMm;
            }

            file.Write(dx.ToString(ResourceStrings.GetString(1582503692)));
            file.Write(@",");
            file.Write(dy.ToString(ResourceStrings.GetString(1582503692)));
            // Pairs are separated without a trailing space, so the quote follows the last pair
            // directly.
            if (z < path.Count - 1)
            {
                file.Write(@" ");
            }
            z++;
        }
        if (hasError == false)
        {
            file.WriteLine("\"/>");
        } else
        {
            file.WriteLine(ResourceStrings.GetString(1582413104));
        }
    }
}
