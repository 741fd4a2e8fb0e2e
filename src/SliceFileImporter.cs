/*
 * Reads a binary slice stream of per-layer 2D contours and turns it into scene objects. Execute
 * opens the file and passes the stream to ParseSliceStream. That method reads a CR LF text header
 * ended by byte 26, skips 256 bytes, reads up to 255 margin records, then reads layers until a
 * contour count of uint.MaxValue. The contours are grouped by z into one CurvesDisplay inside a
 * SliceObject, which can be split into several objects and turned into reduced meshes.
 * ReadLayerThickness repeats the same header walk to get a thickness alone, and QueueAddObject
 * checks a slice's offset against the print profile before dispatching it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using FCore.objects;

/// <summary>
/// (Slice file). A binary file consisting of 2D Curves at different Z levels. Can be converted to PNG slices after import or alternatively it can be converted to a mesh.
/// </summary>
[ToolbarHint(".slc", CommandCategory.Open, "\r\n      (Slice file). A binary file consisting of 2D Curves at different Z levels. Can be converted to PNG slices after import or alternatively it can be converted to a mesh.\r\n    ", 0)]
internal sealed class SliceFileImporter : ImportOperation {
    /// <summary>
    /// Import options fixed at construction: convertToMesh picks the mesh path at the end of
    /// ParseSliceStream, and resolution and simplify go to MeshConverter.
    /// </summary>
    private bool convertToMesh;
    private bool simplify;
    private float resolution;
    /// <summary>
    /// Only used on the mesh path, where the slice object is added next to each mesh.
    /// </summary>
    private bool keepSliceObject;
    /// <summary>
    /// When set, the single slice object is replaced by the parts from
    /// CurvesDisplay.SplitIntoLayers.
    /// </summary>
    private bool splitObjects;

    /// <summary>
    /// These initial values are always overwritten by the constructor arguments.
    /// </summary>
    private bool reduceMesh = true;
    private int reducePercentage = 80;

    public SliceFileImporter(MessageCallback messageCallback, LogCallback logCallback, string filePath, bool convertToMesh, float resolution, bool keepSliceObject, bool reduceMesh, int reducePercentage, bool simplify, bool splitObjects) : base(messageCallback, logCallback, filePath) {
        this.convertToMesh = convertToMesh;
        this.resolution = resolution;
        this.keepSliceObject = keepSliceObject;

        this.reduceMesh = reduceMesh;
        this.reducePercentage = reducePercentage;

        // Slice imports turn off scale prompting and automatic arrangement in the base operation.
        CanPromptScale = false;
        AutoArrangeEnabled = false;

        this.simplify = simplify;
        this.splitObjects = splitObjects;
    }

    protected override void Execute() {
        // The file stream is closed by the using block once parsing ends or throws.
        using (Stream stream = File.OpenRead(GetFilePath())) {
            ParseSliceStream(stream);
        }
    }

    /// <summary>
    /// Imports the contours of a .slc stream
    /// </summary>
    public void ParseSliceStream(Stream stream) {
        // One SliceObject collects header lines, margins, offset and curves; it is the only output
        // unless splitting replaces it.
        SliceObject sliceObject = new SliceObject(GetFileName());

        using (BinaryReader reader = new BinaryReader(stream)) {
            List<string> headerLines = new List<string>();
            bool headerDone = false;
            // Each outer pass reads one header line byte by byte; a stream that ends before the
            // header terminator throws EndOfStreamException from ReadByte.
            while (!headerDone) {
                List<byte> lineBytes = new List<byte>();
                bool lineDone = false;
                while (!lineDone) {
                    byte value = reader.ReadByte();
                    // Byte 26 ends the header only as the first byte of a line; inside a line it
                    // is kept as an ordinary byte.
                    if (value == 26 && lineBytes.Count == 0) {
                        headerDone = true;
                        lineDone = true;
                    }
                    else {
                        lineBytes.Add(value);
                        // A line ends at a CR (13) followed by LF (10); both are removed before
                        // the bytes are decoded with Encoding.Default.
                        if (lineBytes.Count > 1 && lineBytes[lineBytes.Count - 2] == 13 &&
                            lineBytes[lineBytes.Count - 1] == 10) {
                            lineDone = true;
                            lineBytes.RemoveAt(lineBytes.Count - 1);
                            lineBytes.RemoveAt(lineBytes.Count - 1);
                            headerLines.Add(Encoding.Default.GetString(lineBytes.ToArray()));
                            lineBytes.Clear();
                        }
                    }
                }
            }
            sliceObject.SetDisplayNames(headerLines);

            float scale = 1f;
            // Any header line containing the looked-up text, compared in lower case, sets the
            // scale to 25.4, which then multiplies every margin value, z and x/y coordinate read
            // afterwards.
            foreach (string headerLine in headerLines)
                if (headerLine.ToLower().Contains(EncodedStringTable.LookupString(-2032618811))) scale = 25.4f;

            // The 256 bytes after the header are skipped unread.
            reader.ReadBytes(256);
            // The margin count is a single byte, so at most 255 records of four floats follow.
            uint marginCount = reader.ReadByte();
            for (int marginIndex = 0; marginIndex < marginCount; marginIndex++) {
                sliceObject.GetLayers().Add(new Margins(reader.ReadSingle() * scale, reader.ReadSingle() * scale,
                    reader.ReadSingle() * scale, reader.ReadSingle() * scale));
            }

            // The offset is the first margin's top value times 1000, e.g. a top of 0.1 gives an
            // offset of 100; with no margins it keeps its default.
            if (sliceObject.GetLayers().Count > 0) sliceObject.SetOffset(sliceObject.GetLayers().First().GetTop()
                * 1000f);

            // Fallback total used only for progress reporting when no usable legend line is found.
            int totalLayers = 400;

            {
                // The first header line containing the looked-up key is taken, and the text after
                // the key's last occurrence is split by a second looked-up separator.
                string legendLine = sliceObject.GetDisplayNames()
                    .Where(line => line.ToLower().Contains(EncodedStringTable.LookupString(-2032618762)))
                    .FirstOrDefault();

                if (!string.IsNullOrEmpty(legendLine)) {
                    string[] legendValues = legendLine.ToLower()
                        .Split(new string[] {EncodedStringTable.LookupString(-2032618762)}, StringSplitOptions.RemoveEmptyEntries).Last()
                        .Split(new string[] {EncodedStringTable.LookupString(-2032505045)}, StringSplitOptions.RemoveEmptyEntries);

                    float minimum = 0, maximum = 0;

                    // Fields 4 and 5 are read as minimum and maximum after a looked-up text is
                    // removed; e.g. 0 and 20 with an offset of 100 give 1000 × 20 / 100 = 200
                    // layers.
                    if (legendValues.Length >= 6) {
                        if (float.TryParse(legendValues[4].Replace(EncodedStringTable.LookupString(-2032618795)
                            , string.Empty).Trim(), out minimum) && float.TryParse(legendValues[5]
                                .Replace(EncodedStringTable.LookupString(-2032618795), string.Empty).Trim(),
                            out maximum))
                            totalLayers = (int) (1000f * (maximum - minimum) / sliceObject.GetOffset());
                    }
                }
            }

            bool endReached = false;
            int layerIndex = 0;
            // Keyed by z, so layers come out in ascending z order and a repeated z merges its
            // contours into the existing list.
            SortedDictionary<float, List<Vector2[]>> layers = new SortedDictionary<float, List<Vector2[]>>();
            int pointTotal = 0;
            while (!endReached) {
                // Each layer record starts with a z value and a contour count; a missing
                // terminator makes ReadSingle throw at end of stream.
                float z = reader.ReadSingle() * scale;
                uint contourCount = reader.ReadUInt32();

                // A contour count of uint.MaxValue is the end marker; its z value is read but not
                // stored.
                if (contourCount == uint.MaxValue) {
                    endReached = true;
                    break;
                }

                layerIndex++;

                // Progress is reported against totalLayers, which is only an estimate and can be
                // below the real layer count.
                ProgressReporter.Log(layerIndex, totalLayers, LocalizedStrings.LocalizedText1412());

                List<Vector2[]> contours = new List<Vector2[]>();
                for (int contourIndex = 0; contourIndex < contourCount; contourIndex++) {
                    // Each contour has a point count followed by a second uint that is read and
                    // discarded.
                    uint pointCount = reader.ReadUInt32();
                    reader.ReadUInt32();
                    // Validated before allocating so that a zero, oversized or truncated count
                    // fails before the array is created.
                    CheckPointCount(reader, pointCount);
                    // The last of the pointCount points is not stored: only pointCount − 1 pairs
                    // go into the array and the final pair is read and dropped below. E.g. 5
                    // points give 4 stored pairs.
                    Vector2[] points = new Vector2[(int)pointCount - 1];
                    for (int pointIndex = 0; pointIndex < pointCount - 1; pointIndex++) {
                        float x = reader.ReadSingle() * scale;
                        float y = reader.ReadSingle() * scale;
                        points[pointIndex].X = x;
                        points[pointIndex].Y = y;
                        // pointTotal counts only stored points and later sizes the CurvesDisplay.
                        pointTotal++;
                    }

                    reader.ReadSingle();
                    reader.ReadSingle();
                    contours.Add(points);
                }

                // New z values start a list; a repeated z appends to the list already stored.
                if (layers.ContainsKey(z) == false)
                    layers.Add(z, contours);
                else layers[z].AddRange(contours);
            }

            List<SliceObject> slices = new List<SliceObject>();
            // All layers go into one CurvesDisplay, whose bounds are computed before it is
            // attached to the slice object.
            CurvesDisplay curves = new CurvesDisplay(pointTotal);
            curves.SetLayers(layers);
            curves.ComputeBounds();
            sliceObject.GetAllMeshes().Add(curves);
            slices.Add(sliceObject);
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // Splitting discards the whole-file slice object and builds one object per part, each
            // copying its header lines and offset.
            if (splitObjects) {
                slices.Clear();
                List<CurvesDisplay> parts = CurvesDisplay.SplitIntoLayers(curves, null);
                int partNumber = 1;
                foreach (CurvesDisplay part in parts) {
                    // Part names remove a looked-up text from the file name, then append a
                    // separator, a part number starting at 1 and the removed text again.
                    SliceObject partObject = new SliceObject(string.Concat(GetFileName()
                        .Replace(EncodedStringTable.LookupString(-2032505003), string.Empty),
                        EncodedStringTable.LookupString(-2032505036), partNumber.ToString(),
                        EncodedStringTable.LookupString(-2032505003)));
                    partObject.SetDisplayNames(sliceObject.GetDisplayNames().ToList());
                    partObject.SetOffset(sliceObject.GetOffset());
                    partObject.GetAllMeshes().Add(part);
                    slices.Add(partObject);
                    partNumber++;
                }
            }

            stopwatch.Stop();
            // The stopwatch covers only the optional split step.
            DebugDraw.LogTimedMessage(EncodedStringTable.LookupString(-2032619219), stopwatch);

            // On the mesh path each slice's first mesh is taken as its CurvesDisplay, which holds
            // because every slice was built with exactly one CurvesDisplay.
            if (convertToMesh) {
                foreach (SliceObject slice in slices) {
                    CurvesDisplay sliceCurves = (CurvesDisplay) slice.GetAllMeshes().First();
                    MeshConverter converter = new MeshConverter(slice.Label, sliceCurves, true, resolution, simplify);
                    converter.Convert();
                    MeshModel mesh = converter.GetMesh();

                    if (reduceMesh) {
                        // Reduction uses reducePercentage, and IsCancelled lets a stop request end
                        // simplification early.
                        MeshSimplifier simplifier = new MeshSimplifier(null, null, new List<ObjectGroup>(), reducePercentage, true);
                        mesh = simplifier.Simplify(mesh, reducePercentage, true, IsCancelled);
                    }

                    // The mesh object is named after the slice label plus a looked-up suffix.
                    ObjectGroup meshObject = new ObjectGroup(string.Concat(slice.Label, EncodedStringTable.LookupString(-2032650175)));
                    meshObject.GetAllMeshes().Add(mesh);
                    Objects.Add(meshObject);

                    if (keepSliceObject)
                        Objects.Add(slice);
                }
                // Returning here keeps the slices from being added again below; they appear only
                // when keepSliceObject is set.
                return;
            }

            // Without mesh conversion the slice objects themselves are the import result.
            Objects.AddRange(slices);
        }
    }

    /// <summary>
    /// This uses the same header and margin parsing as ParseSliceStream. If margins exist, it
    /// returns the first margin's top times 1000. Otherwise it returns the difference between the
    /// first two layer z values, also times 1000 (µm), and -1 when there are fewer than two layers.
    /// </summary>
    public static float ReadLayerThickness(string path) {
        using (Stream stream = File.OpenRead(path)) {
            using (BinaryReader reader = new BinaryReader(stream)) {
                List<string> headerLines = new List<string>();
                bool headerDone = false;
                while (!headerDone) {
                    List<byte> lineBytes = new List<byte>();
                    bool lineDone = false;
                    while (!lineDone) {
                        byte value = reader.ReadByte();
                        if (value == 26 && lineBytes.Count == 0) {
                            headerDone = true;
                            lineDone = true;
                        }
                        else {
                            lineBytes.Add(value);
                            if (lineBytes.Count > 1 && lineBytes[lineBytes.Count - 2] == 13 &&
                                lineBytes[lineBytes.Count - 1] == 10) {
                                lineDone = true;
                                lineBytes.RemoveAt(lineBytes.Count - 1);
                                lineBytes.RemoveAt(lineBytes.Count - 1);
                                headerLines.Add(Encoding.Default.GetString(lineBytes.ToArray()));
                                lineBytes.Clear();
                            }
                        }
                    }
                }

                // Same scale rule as in ParseSliceStream, so the returned thickness matches the
                // offset stored on imported slice objects.
                float scale = 1f;
                foreach (string headerLine in headerLines) {
                    if (headerLine.ToLower().Contains(EncodedStringTable.LookupString(-2032618811)))
                        scale = 25.4f;
                }

                reader.ReadBytes(256);
                List<Margins> margins = new List<Margins>();
                uint marginCount = reader.ReadByte();
                for (int marginIndex = 0; marginIndex < marginCount; marginIndex++) {
                    margins.Add(new Margins(reader.ReadSingle() * scale, reader.ReadSingle() *
                        scale
                        , reader.ReadSingle() * scale, reader.ReadSingle() * scale));
                }

                // Margins win over layer z values, matching how ParseSliceStream sets the offset.
                if (margins.Count > 0)
                    return margins.First().GetTop() * 1000f;

                {
                    bool endReached = false;
                    float previousZ = 0;
                    int layerIndex = 0;
                    while (endReached == false) {
                        float z = reader.ReadSingle() * scale;
                        uint contourCount = reader.ReadUInt32();

                        if (contourCount == uint.MaxValue) {
                            endReached = true;
                            break;
                        }

                        layerIndex++;
                        // The value is returned on reading the second layer's header, before its
                        // contours, e.g. z values 0.1 and 0.2 give (0.2 − 0.1) × 1000 = 100.
                        if (layerIndex == 2) {
                            return (z - previousZ) * 1000f;
                        }

                        for (int contourIndex = 0; contourIndex < contourCount; contourIndex++) {
                            uint pointCount = reader.ReadUInt32();
                            reader.ReadUInt32();
                            CheckPointCount(reader, pointCount);
                            // The first layer's contours are skipped with the same layout as in
                            // parsing: pointCount − 1 stored pairs plus one trailing pair.
                            for (int pointIndex = 0; pointIndex < pointCount - 1; pointIndex++) {
                                reader.ReadSingle();
                                reader.ReadSingle();
                            }

                            reader.ReadSingle();
                            reader.ReadSingle();
                        }

                        previousZ = z;
                    }
                }
            }
        }

        // Reached when the end marker comes before a second layer.
        return -1f;
    }

    public override void QueueAddObject(ObjectGroup obj) {
        if (obj is SliceObject) {
            SliceObject slice = (SliceObject) obj;

            //Is this slice file compatible with current layer settings?
            if (Math.Abs(slice.GetOffset() - SceneState.GetPrintProfile().LayerThickness) >
                0.01f) {
                // The offset and the profile thickness are compared with a 0.01 tolerance; on a
                // yes answer the profile adopts the slice offset and the settings are saved.
                string message = string.Format(LocalizedStrings.ResourceText0632(),
                    slice.GetOffset(), SceneState.GetPrintProfile().LayerThickness);
                if (AppStartup.GetErrorLogger().AskYesNo(message,
                        LocalizedStrings.ResourceText1312()))
                {
                    SceneState.GetPrintProfile().LayerThickness = slice.GetOffset();
                    SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
                }
            }
        }

        // Every object is dispatched, whether or not the user accepted the thickness change and
        // whether or not it is a slice.
        ModelDispatcher.Dispatch(new ModelRegistrar(obj));
    }

    /// <summary>
    /// Passed as the cancel callback to the mesh simplifier.
    /// </summary>
    private bool IsCancelled() {
        return StopRequested;
    }

    private static void CheckPointCount(BinaryReader reader, uint pointCount) {
        // A count of zero is rejected because the reader stores pointCount − 1 points, and counts
        // above int.MaxValue cannot size the array.
        if (pointCount == 0 || pointCount > int.MaxValue)
            throw new InvalidDataException();
        Stream baseStream = reader.BaseStream;
        // Each point takes 8 bytes (two floats), so e.g. 5 points need 40 bytes left; this check
        // runs only on seekable streams.
        if (baseStream.CanSeek && (long)pointCount * 8L > baseStream.Length - baseStream.Position)
            throw new EndOfStreamException();
    }
}
