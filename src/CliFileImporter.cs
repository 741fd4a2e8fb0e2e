/*
 * Imports a CLI slice file. The header is read character by character up to $$ENDHEADER, and its
 * $$ASCII, $$DIMENSION/ and $$HATCH/ lines set the body format, the unit scale and the progress
 * total. The body is then parsed either as text lines or as 16-bit command words. Both forms group
 * curves by scaled Z in a sorted dictionary while tracking XY bounds, and the result is wrapped in
 * a CurvesDisplay on the CliObject made in the constructor. ParseCliData then adds to Objects
 * either that CliObject or a converted, optionally simplified mesh, with the curves kept beside it
 * on request. QueueAddObject matches the print profile to a CLI object's layer thickness before
 * queueing any object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.pelleria;
using FCore.objects;

/// <summary>
/// (CLI file). A binary/ascii file consisting of 2D Curves at different Z levels.
/// </summary>
[ToolbarHint(".cli", CommandCategory.Open,
    "\n      (CLI file). A binary/ascii file consisting of 2D Curves at different Z levels. Can be converted to PNG slices after import or alternatively it can be converted to a mesh.\n    ", 0)]
internal sealed class CliFileImporter : ImportOperation
{
    /// <summary>
    /// Receives the curve layers built by ParseCliData; it is the object added to Objects unless
    /// only the mesh is kept.
    /// </summary>
    private CliObject cliObject;

    /// <summary>
    /// Constructor options that pick the output: a mesh through MeshConverter (given resolution and
    /// conversionOption), optional simplification to simplifyTarget, and whether the curves are
    /// kept beside the mesh.
    /// </summary>
    private bool convertToMesh;
    private bool conversionOption;
    private float resolution;
    private bool keepCurves;
    private bool simplifyMesh = true;
    private int simplifyTarget = 80;

    /// <summary>
    /// Set from the header; chooses the text or the binary parser for the body.
    /// </summary>
    private bool isAscii;

    public CliFileImporter(
        MessageCallback messageCallback,
        LogCallback logCallback,
        string filePath,
        bool convertToMesh,
        float resolution,
        bool keepCurves,
        bool simplifyMesh,
        int simplifyTarget,
        bool conversionOption)
        : base(messageCallback, logCallback, filePath)
    {
        SetCliObject(new CliObject(GetFileName()));
        this.convertToMesh = convertToMesh;
        this.resolution = resolution;
        this.keepCurves = keepCurves;
        this.simplifyMesh = simplifyMesh;
        this.simplifyTarget = simplifyTarget;
        CanPromptScale = false;
        AutoArrangeEnabled = false;
        this.conversionOption = conversionOption;
    }

    private CliObject GetCliObject()
    {
        CliObject objflCLI;
        objflCLI = cliObject;
        return objflCLI;
    }

    private void SetCliObject(CliObject value)
    {
        cliObject = value;
    }

    /// <summary>
    /// The file stream is closed when parsing ends or throws; the BinaryReader inside ParseCliData
    /// also closes it on disposal.
    /// </summary>
    protected override void Execute()
    {
        using (var fs = File.OpenRead(GetFilePath()))
        {
            ParseCliData(fs);
        }
    }

    public void ParseCliData(Stream stream)
    {
        // Disposing this reader also closes the passed stream, so the caller cannot reuse the
        // stream after this call.
        using var reader = new BinaryReader(stream);

        // The header is read one character at a time until the text ends with $$ENDHEADER, leaving
        // the reader just after that marker; a stream that ends first makes ReadChar throw
        // EndOfStreamException.
        string text = "";
        var flEndOfFile = false;
        while (!flEndOfFile)
        {
            var t = ' ';
            t = reader.ReadChar();
            text += t;
            if (text.EndsWith("$$ENDHEADER")) flEndOfFile = true;
        }

        // Lines are split on '\n', so the last entry is the $$ENDHEADER marker itself.
        GetCliObject().SetHeaderLines(text.Split('\n').ToList());
        isAscii = GetCliObject().GetHeaderLines().Contains("$$ASCII");

        // Every coordinate and Z is multiplied by dimension; for example $$DIMENSION/0.005 turns a
        // Z of 200 units into 1.0.
        float dimension = 1.0f;
        // 1 UNIT == DIMENSION mm
        var hatch = 100;
        foreach (var item in GetCliObject().GetHeaderLines())
        {
            if (item.Equals("$$ASCII"))
                isAscii = true;
            else if (item.Contains("$$DIMENSION/"))
            {
                if (!float.TryParse(item.Replace("$$DIMENSION/", string.Empty), out dimension))
                {
                    dimension = 1.0f;
                    Warnings.Add("DIMENSION to 1! FAILED to retrieve from " + item);
                }
            }
            else if (item.Contains("$$HATCH/"))
            {
                // The parsed value is used below only as the total handed to
                // ProgressReporter.Report.
                if (!int.TryParse(item.Replace("$$HATCH/", string.Empty), out hatch))
                    Warnings.Add("HATCH to 100! FAILED to retrieve from " + item);
            }
        }

        // Curves keyed by their layer's Z: the SortedDictionary keeps layers in ascending Z, and a
        // Z met again has its curves appended to the existing list.
        var dictionarylayers = new SortedDictionary<float, List<CurvePoint[]>>();
        var debugCounter = 0;
        var z = 0f;
        var lastz = 0f;
        // lastbatchz is the key that the curves being read will be stored under: the current Z, or
        // the midpoint to the previous Z once batchLayersOverlaped is set.
        var lastbatchz = 0f;
        var currentLayer = new List<CurvePoint[]>();
        var layersCounter = 0;
        var currentBatchLayerFirstLayerFound = 0;
        var batchLayersOverlaped = false;

        // Bounds start inverted so that the first point read replaces both corners.
        var vmina = new Vector33(float.MaxValue);
        var vmaxa = new Vector33(float.MinValue);

        if (isAscii)
        {
            reader.ReadChars(17);
            string returnedLine2 = "";
            // Lines are read until ReadLine returns an empty string, which happens at end of
            // stream and also at a blank line, so a blank line ends the body.
            while ((returnedLine2 = ReadLine(reader)).Length > 0)
            {
                if (returnedLine2.StartsWith("$$GEOMETRY")) continue;

                if (returnedLine2.StartsWith("$$LAYER/"))
                {
                    // A layer marker first commits the curves gathered so far under the previous
                    // key; a layer with no curves is never stored.
                    if (currentLayer.Count > 0)
                    {
                        currentBatchLayerFirstLayerFound++;
                        if (!dictionarylayers.ContainsKey(lastbatchz))
                            dictionarylayers.Add(lastbatchz, currentLayer);
                        else
                            dictionarylayers[lastbatchz].AddRange(currentLayer);
                    }

                    if (layersCounter == 2 && currentBatchLayerFirstLayerFound == 0) batchLayersOverlaped = true;
                    var ogz = z;
                    // On a failed parse TryParse leaves z at 0, so this layer's curves are keyed
                    // at 0 after the warning.
                    if (!float.TryParse(returnedLine2.Replace("$$LAYER/", string.Empty), out z))
                        Warnings.Add("Couldn't parse lines! Missing Z? Faulty list : " + returnedLine2);

                    z *= dimension;
                    // Midpoint example: a previous z of 0.2 and a new z of 0.3 give ogExtra 0.1
                    // and a key of 0.25.
                    if (batchLayersOverlaped)
                    {
                        var ogExtra = z - ogz;
                        lastbatchz = z - ogExtra / 2;
                    }
                    else
                    {
                        lastbatchz = z;
                    }

                    currentLayer = new List<CurvePoint[]>();
                    ProgressReporter.Report(layersCounter, hatch, LocalizedStrings.LocalizedText1402());
                }
                else if (returnedLine2.StartsWith("$$LINE2D/"))
                {
                    var thisLine = returnedLine2.Replace("$$LINE2D/", string.Empty).Split(',');
                    // Fields are two integers, a vertex count, then X,Y pairs; at least 7 fields
                    // means two or more pairs.
                    if (thisLine.Length >= 7)
                    {
                        int.Parse(thisLine[0]);
                        int.Parse(thisLine[1]);

                        // The vertex count comes from the number of fields, and field 2 is only
                        // compared with it; 9 fields give (9 - 3) / 2 = 3 vertices.
                        var vertexes = (thisLine.Length - 3) / 2;
                        var cVertexes = int.Parse(thisLine[2]);

                        if (vertexes != cVertexes)
                            Warnings.Add("Vertexes != cVertexes! Should be able to parse at " + returnedLine2);

                        // Only the first vertexes - 1 points are stored, so the 3 vertices above
                        // give 2 points and the last pair is never parsed.
                        var curveLinePositions = new CurvePoint[vertexes - 1];
                        for (var i = 0; i < vertexes - 1; i++)
                        {
                            var x = float.Parse(thisLine[3 + i * 2]) * dimension;
                            var y = float.Parse(thisLine[3 + i * 2 + 1]) * dimension;
                            curveLinePositions[i].X = x;
                            curveLinePositions[i].Y = y;
                            // Points are stored in 2D; the layer key serves as Z only for the
                            // bounds.
                            var cpos = new Vector33(x, y, lastbatchz);
                            vmaxa = Vector33.Max(cpos, vmaxa);
                            vmina = Vector33.Min(cpos, vmina);
                            debugCounter += 1;
                        }

                        currentLayer.Add(curveLinePositions);
                    }
                }
            }
        }
        else
        {
            // Each command is a 16-bit word. 127 starts a layer with a float Z and 130 is a polyline;
            // 128 and 129 are the same with uint16 fields, and hatches (131 short, 132 long) are
            // skipped with their payload. Any other word is consumed with no payload read.
            while (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                var returnedInt = reader.ReadUInt16();
                // Counts command words, not layers; the overlap test below relies on it being 2 at
                // the second word.
                layersCounter++;
                // read word -> 2 bytes as int16
                if (returnedInt == 127 || returnedInt == 128)
                {
                    if (currentLayer.Count > 0)
                    {
                        currentBatchLayerFirstLayerFound++;
                        if (!dictionarylayers.ContainsKey(lastbatchz))
                            dictionarylayers.Add(lastbatchz, currentLayer);
                        else
                            dictionarylayers[lastbatchz].AddRange(currentLayer);
                    }

                    // Set when the second word of the stream is a layer start and no curves were
                    // stored before it; once set it stays set for the rest of the file.
                    if (layersCounter == 2 && currentBatchLayerFirstLayerFound == 0) batchLayersOverlaped = true;
                    // means new layer
                    lastz = z;
                    z = returnedInt == 127 ? reader.ReadSingle() : reader.ReadUInt16();
                    z *= dimension;
                    if (batchLayersOverlaped)
                    {
                        var extra = z - lastz;
                        lastbatchz = z - extra / 2;
                    }
                    else
                    {
                        lastbatchz = z;
                    }

                    currentLayer = new List<CurvePoint[]>();
                    ProgressReporter.Report(layersCounter, hatch, LocalizedStrings.LocalizedText1402());
                }
                else if (returnedInt == 130 || returnedInt == 129)
                {
                    var hatchStyle = returnedInt == 130 ? reader.ReadInt32() : reader.ReadUInt16();
                    var hatchCounter = returnedInt == 130 ? reader.ReadInt32() : reader.ReadUInt16();
                    var hatchBoundaries = returnedInt == 130 ? reader.ReadInt32() : reader.ReadUInt16();
                    var remainingBytes = reader.BaseStream.Length - reader.BaseStream.Position;
                    // Each point takes 8 bytes (4 in the short form), and the count is widened to long
                    // so the product cannot overflow. For example, 1000 points need 8000 bytes left. A
                    // count below 1 would give a negative array size.
                    if (hatchBoundaries < 1 || (long)hatchBoundaries * 2 * (returnedInt == 130 ? sizeof(float) : sizeof(ushort)) > remainingBytes)
                        throw new InvalidDataException("Invalid point count " + hatchBoundaries + " in CLI file.");
                    // One slot fewer than the point count: every point is read to keep the stream
                    // aligned, but the continue below drops the last one; 4 points read 8 values
                    // and store 3, and a count of 1 stores none.
                    var curveLinePositions = new CurvePoint[hatchBoundaries - 1];
                    for (var i = 0; i < hatchBoundaries; i++)
                    {
                        var x = (returnedInt == 130 ? reader.ReadSingle() : reader.ReadUInt16()) * dimension;
                        var y = (returnedInt == 130 ? reader.ReadSingle() : reader.ReadUInt16()) * dimension;
                        if (i >= curveLinePositions.Length) continue;
                        var cpos = new Vector33(x, y, lastbatchz);
                        vmaxa = Vector33.Max(cpos, vmaxa);
                        vmina = Vector33.Min(cpos, vmina);
                        curveLinePositions[i].X = x;
                        curveLinePositions[i].Y = y;
                        debugCounter += 1;
                    }

                    currentLayer.Add(curveLinePositions);
                }
                else if (returnedInt == 131 || returnedInt == 132)
                {
                    // Id, count, then a start and an end point per hatch: 4-byte fields in the long
                    // form, 2-byte in the short.
                    var width = returnedInt == 132 ? 4 : 2;
                    reader.ReadBytes(width);
                    // The count is read, then count * 4 * width bytes are skipped; a long-form
                    // count of 10 skips 10 * 4 * 4 = 160 bytes.
                    reader.ReadBytes((returnedInt == 132 ? reader.ReadInt32() : reader.ReadUInt16()) * 4 * width);
                }
            }
        }

        // The last layer has no following marker, so it is committed here.
        if (currentLayer.Count > 0)
        {
            if (!dictionarylayers.ContainsKey(lastbatchz))
                dictionarylayers.Add(lastbatchz, currentLayer);
            else
                dictionarylayers[lastbatchz].AddRange(currentLayer);
        }

        // debugCounter is the number of points stored across all curves.
        var fobject = new CurvesDisplay(debugCounter);
        fobject.SetLayers(dictionarylayers);
        fobject.SetBounds(new BoundingBox2(vmina, vmaxa));
        GetCliObject().GetLayers().Add(fobject);
        // With conversion, a group named after the file plus .PNG holding the mesh is added, and
        // the CliObject only when keepCurves is set; without conversion only the CliObject is
        // added.
        if (convertToMesh)
        {
            var sliceExtractionPoco =
                new MeshConverter(GetCliObject().Name, fobject, true, resolution, conversionOption);
            sliceExtractionPoco.Run();

            var mesh = sliceExtractionPoco.GetMesh();

            if (simplifyMesh)
            {
                var scs = new MeshSimplifier(null, null, new List<ObjectGroup>(), simplifyTarget, true);
                // GetCancelRequested is passed as a delegate so the simplifier can read the
                // cancellation flag while it runs.
                mesh = scs.Simplify(mesh, simplifyTarget, true, GetCancelRequested);
            }

            var material = new ObjectGroup(GetCliObject().Name + ".PNG");
            material.GetLayers().Add(mesh);
            Objects.Add(material);

            if (keepCurves)
                Objects.Add(GetCliObject());
        }
        else
        {
            Objects.Add(GetCliObject());
        }
    }

    /// <summary>
    /// Reads characters up to, and not including, the next '\n'; a '\r' before it stays in the
    /// result. At end of stream it returns an empty string, the same as for a blank line.
    /// </summary>
    private string ReadLine(BinaryReader a)
    {
        var s = string.Empty;
        while (a.BaseStream.Position != a.BaseStream.Length)
        {
            var read = a.ReadChar();
            if (read == '\n') break;
            s += read;
        }

        return s;
    }

    public override void QueueAddObject(ObjectGroup a)
    {
        if (a is CliObject asd)
        {
            // The exact comparison decides whether anything is done; the profile search then
            // accepts any machine profile within 0.01 of the CLI thickness.
            if (asd.GetLayerThickness() != SceneState.GetPrintProfile().LayerThickness)
            {
                // find matching configured profile by layer thickness and change 
                var prints = SceneState.GetMachine().printprofiles;
                // find if any printprofile on this layerthickness exists
                var maybeprintprofile = prints.FirstOrDefault(printprofile =>
                    ListUtil.NearlyEqual(printprofile.LayerThickness, asd.GetLayerThickness(), 0.01f));
                // A matching profile is selected without asking; only when none matches is the
                // user asked, and a yes overwrites the active profile's thickness and saves the
                // settings.
                if (maybeprintprofile != null)
                {
                    SceneState.SelectPrintProfile(maybeprintprofile.PId);
                    AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText1182() + @" CLI loaded and applied printsettings profile with thickness " +
                                  maybeprintprofile.PName);
                }
                else
                {
                    // else ask to change thickness
                    var format = String.Format(LocalizedStrings.ResourceText0632(), asd.GetLayerThickness(), SceneState.GetPrintProfile().LayerThickness);
                    // first ask
                    if (AppStartup.GetErrorLogger().AskYesNo(format, LocalizedStrings.ResourceText1312()))
                    {
                        SceneState.GetPrintProfile().LayerThickness = asd.GetLayerThickness();
                        SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
                    }
                }
            }
        }

        // Every object, CLI or not and whatever the answer, is queued for registration.
        ActionQueue.Enqueue(new ModelRegistrar(a));
    }

    private bool GetCancelRequested()
    {
        return cancelRequested;
    }
}
