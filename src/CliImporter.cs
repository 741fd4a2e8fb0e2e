/*
 * Reads a CLI slice file, either as text lines or as binary command records, and collects each
 * layer's polylines under a float Z key in a sorted dictionary. Header lines choose the mode, set
 * the unit factor that scales every coordinate, and set the width passed to progress logging. All
 * layers go into one CurveGroup, with a bounding box over every point read, and that group is
 * added to the LayerModel2. With auto-arrange set, a surface mesh is also built from the group,
 * optionally run through the edge-flip optimizer, and queued as its own object. Otherwise the
 * LayerModel2 is the only import result.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using FCore.objects;

[ImageAttribute(".cli", SettingsPage.Open, "\n      (CLI file). A binary/ascii file consisting of 2D Curves at different Z levels. Can be converted to PNG slices after import or alternatively it can be converted to a mesh.\n    ", 0)]
internal sealed class CliImporter : ModelImporter
{

    /// <summary>
    /// Receives the header lines and the parsed CurveGroup; it is created in the constructor and
    /// later handed on as an imported object.
    /// </summary>
    private LayerModel2 _cli;
    private bool _autoArrange;
    private bool _front;
    /// <summary>
    /// Only passed to SurfaceBuilder as its gap option.
    /// </summary>
    private float _gap;
    private bool _Load;
    private bool _asciiLayers;

    /// <summary>
    /// Whether the built surface mesh goes through MeshEdgeFlipOptimizer; read only when
    /// auto-arrange is on.
    /// </summary>
    private bool _Voxelization = true;
    /// <summary>
    /// The default of 80 is always replaced by the constructor argument, and the value is given to
    /// the optimizer as both of its width arguments.
    /// </summary>
    private int _Width = 80;



    /// <summary>
    /// Only copies options, and nothing is read until DoWork runs; the two base fields set below
    /// turn off scaling on import and the importer's own part arrangement.
    /// </summary>
    public CliImporter(CommandCallback hub, LogCallback type, String filename, bool autoArrange, float gap, bool load, bool voxel, int width, bool front) : base(hub, type, filename)
    {
        SetLayerModel(new LayerModel2(GetFileName()));
        this._autoArrange = autoArrange;
        this._gap = gap;
        this._Load = load;
        _Voxelization = voxel;
        _Width = width;

        scaleOnImport = false;
        autoArrangeParts = false;
        _front = front;
    }


    private LayerModel2 GetLayerModel() { return _cli; }

    private void SetLayerModel(LayerModel2 value) { _cli = value; }

    protected override void DoWork()
    {
        // ParseStream disposes its BinaryReader, which also closes this stream, so the stream is
        // already closed when the using block ends.
        using (Stream fileStream = File.OpenRead(GetFilePath()))
        {
            ParseStream(fileStream);
        }
    }


    /// <summary>
    /// Any readable stream can be passed; it is closed when parsing ends, even after an exception,
    /// because the reader that owns it is disposed in the finally block.
    /// </summary>
    public void ParseStream(Stream fileStream)
    {
        BinaryReader br = new BinaryReader(fileStream);

        float z;

        float last;

        List<Vector2[]> jui;

        String s;

        // The sorted key order yields layers from the lowest Z upward, and a repeated key appends
        // polylines to the existing list instead of adding a second layer.
        SortedDictionary<float, List<Vector2[]>> lpsd;

        String[] strs;

        int num;
        float gap;

        int readCount;
        int layerCount;
        int pointCount;
        // These start at the float extremes so the first point sets both corners; if no point is
        // read, min stays above max.
        Vector3 z_min = new Vector3(Single.MaxValue);
        Vector3 z_max = new Vector3(Single.MinValue);

        float conversion_factor = 1f;

        CurveGroup wsm;
        int num2;

        Vector2[] array;
        int voxel_width = 100;

        try
        {
            // Characters are appended one at a time until the text ends with the header
            // terminator; if the terminator never appears, ReadChar throws EndOfStreamException at
            // the end of the stream.
            String header = string.Empty;
            bool headerEnd = false;
            while (!headerEnd)
            {
                header += br.ReadChar();
                if (header.EndsWith(ResourceStrings.GetString(1582409069)))
                    headerEnd = true;
            }

            GetLayerModel().SetHeaderLines(header.Split('\n').ToList());

            // In ASCII mode, 17 characters after the header are skipped before lines are read.
            // Header lines set the unit factor and the voxel width; a value that fails to parse is
            // logged. The unit factor then falls back to 1, and TryParse leaves the width at 0.
            _asciiLayers = GetLayerModel().GetHeaderLines().Contains(ResourceStrings.GetString(1582408799));

            // A line equal to the ASCII marker is matched before the Contains tests, so it is
            // never parsed as a factor or a width; a line containing both the factor and width
            // texts only sets the factor.
            foreach (String k in GetLayerModel().GetHeaderLines())
            {
                if (k.Equals(ResourceStrings.GetString(1582408799)))
                {
                    _asciiLayers = true;
                    continue;
                }
                if (k.Contains(ResourceStrings.GetString(1582408770)))
                {
                    if (!float.TryParse(k.Replace(ResourceStrings.GetString(1582408770), string.Empty), out conversion_factor))
                    {
                        conversion_factor = 1f;
                        Warnings.Add(ResourceStrings.GetString(1582408989) + k);
                    }
                    continue;
                }
                if (k.Contains(ResourceStrings.GetString(1582408860)))
                {
                    if (!int.TryParse(k.Replace(ResourceStrings.GetString(1582408860), string.Empty), out voxel_width))
                    {
                        Warnings.Add(ResourceStrings.GetString(1582409015) + k);
                    }
                    continue;
                }
            }

            lpsd = new SortedDictionary<float, List<Vector2[]>>();

            pointCount = 0;

            z = 0.0f;
            last = 0.0f;
            jui = new List<Vector2[]>();
            readCount = 0;
            layerCount = 0;


            bool multi = false;
            if (_asciiLayers)
            {
                br.ReadChars(17);

                // ReadLine returns an empty string both at the end of the stream and for a blank
                // line, so the first blank line ends ASCII parsing.
                while ((s = ReadLine(br)).Length > 0)
                {
                    // Lines with this prefix are accepted and ignored.
                    if (s.StartsWith(ResourceStrings.GetString(1582408894)))
                    {

                    }
                    else if (s.StartsWith(ResourceStrings.GetString(1582408868)))
                    {
                        if (jui.Count > 0)
                        {
                            layerCount++;
                            if (!lpsd.ContainsKey(last))
                            {
                                lpsd.Add(last, jui);
                            }
                            else
                            {
                                lpsd[last].AddRange(jui);
                            }
                        }
                        if (readCount == 2 && layerCount == 0)
                        {
                            multi = true;
                        }
                        float pre = z;
                        // After a failed parse, resul is 0, so the layer's Z becomes 0 once the
                        // warning is added.
                        if (!float.TryParse(s.Replace(ResourceStrings.GetString(1582408868), string.Empty), out var resul))
                        {
                            Warnings.Add(ResourceStrings.GetString(1582409160) + s);
                        }
                        z = resul * conversion_factor;
                        if (multi)
                        {
                            gap = z - pre;
                            last = z - gap / 2;
                        }
                        else
                        {
                            last = z;
                        }
                        jui = new List<Vector2[]>();

                        ProgressReporter.Log(readCount, voxel_width, ResourceStrings2.mld());


                    }
                    else if (s.StartsWith(ResourceStrings.GetString(1582409190)))
                    {
                        strs = s.Replace(ResourceStrings.GetString(1582409190), string.Empty).Split(',');
                        // Lines with fewer than seven fields are dropped without a warning.
                        if (strs.Length >= 7)
                        {
                            // The first two fields are parsed only to check that they are
                            // integers; a non-integer throws FormatException and ends the import.
                            Int32.Parse(strs[0]);
                            Int32.Parse(strs[1]);
                            // Counts the coordinate pairs after the three leading fields; 11
                            // fields give (11 - 3) / 2 = 4 pairs, and an odd leftover field is
                            // ignored.
                            num = (strs.Length - 3) / 2;
                            int size = Int32.Parse(strs[2]);
                            if (num != size)
                            {
                                Warnings.Add(ResourceStrings.GetString(1582409104) + s);
                            }

                            Vector2[] array2;

                            // Holds num - 1 points, so the last coordinate pair is neither read
                            // nor counted in the bounds; with 4 pairs, 3 points are kept.
                            array2 = new Vector2[num - 1];

                            for (int i = 0; i < num - 1; i++)
                            {
                                float x = Single.Parse(strs[3 + i * 2]) * conversion_factor;
                                float y = Single.Parse(strs[3 + i * 2 + 1]) * conversion_factor;

                                array2[i].X = x;
                                array2[i].Y = y;

                                // Each point takes the layer key as its Z, not the raw Z, so the Z
                                // range of the bounds follows the keys.
                                Vector3 point = new Vector3(x, y, last);

                                z_max = Vector3.ComponentMax(point, z_max);
                                z_min = Vector3.ComponentMin(point, z_min);

                                pointCount++;
                            }

                            jui.Add(array2);
                        }
                    }




                }

            }
            else
            {
                // Binary records begin with a 2-byte command: 127 is a layer start followed by a
                // float Z, and 130 is a polyline; 128 and 129 are the same with 2-byte unsigned
                // fields, and the hatches (131 short, 132 long) are skipped.
                while (br.BaseStream.Position != br.BaseStream.Length)
                {
                    ushort mh = br.ReadUInt16(); //字段宽度2
                    readCount++;

                    // Any command value not handled below consumes only its two bytes, and parsing
                    // continues with the next two.
                    if (mh == 127 || mh == 128)
                    {
                        if (jui.Count > 0)
                        {
                            layerCount++;
                            if (!lpsd.ContainsKey(last))
                            {
                                lpsd.Add(last, jui);
                            }
                            else
                            {
                                lpsd[last].AddRange(jui);
                            }
                        }
                        // multi turns on only when the second record is a layer start and no layer
                        // has been committed yet, as when a file opens with two layer starts; once
                        // on, it stays on for the rest of the file.
                        if (readCount == 2 && layerCount == 0)
                        {
                            multi = true;
                        }

                        float pre = z;

                        // In the short form Z is an unsigned 16-bit integer, so heights are whole
                        // units before the unit factor is applied.
                        z = (mh == 127 ? br.ReadSingle() : br.ReadUInt16()) * conversion_factor; //字段宽度4（128为2）

                        // With multi on, the polylines that follow are keyed half a layer below
                        // the new Z: a previous Z of 0.10 and a new Z of 0.20 give a gap of 0.10
                        // and a key of 0.15.
                        if (multi)
                        {
                            gap = z - pre;

                            last = z - gap / 2;
                        }
                        else
                        {
                            last = z;
                        }

                        jui = new List<Vector2[]>();

                        ProgressReporter.Log(readCount, voxel_width, ResourceStrings2.mld());

                    }
                    else if (mh == 130 || mh == 129)
                    {
                        // The first two fields are read only to move past them; the third is the
                        // point count.
                        var dim = mh == 130 ? br.ReadInt32() : br.ReadUInt16();
                        var orient = mh == 130 ? br.ReadInt32() : br.ReadUInt16();
                        num2 = mh == 130 ? br.ReadInt32() : br.ReadUInt16();
                        // The count is checked against the bytes left, at 8 bytes per point (4 in
                        // the short form), before allocating. This stops a corrupt count from
                        // causing a huge allocation or reading past the end.
                        if (num2 < 1 || num2 > (br.BaseStream.Length - br.BaseStream.Position) / (mh == 130 ? 8 : 4))
                        {
                            throw new InvalidDataException("Invalid polyline point count: " + num2);
                        }
                        // All num2 pairs are read below, but the array keeps only num2 - 1 of
                        // them. For num2 = 5, all five pairs widen the bounds and add to
                        // pointCount, while only the first four are stored. A count of 1 gives an
                        // empty polyline, which still makes the layer count as non-empty.
                        array = new Vector2[num2 - 1];

                        for (int i = 0; i < num2; i++)
                        {
                            float x = (mh == 130 ? br.ReadSingle() : br.ReadUInt16()) * conversion_factor;
                            float y = (mh == 130 ? br.ReadSingle() : br.ReadUInt16()) * conversion_factor;

                            Vector3 point = new Vector3(x, y, last);

                            z_max = Vector3.ComponentMax(point, z_max);
                            z_min = Vector3.ComponentMin(point, z_min);

                            if (i < array.Length)
                            {
                                array[i].X = x;
                                array[i].Y = y;
                            }

                            pointCount++;
                        }

                        jui.Add(array);



                    }
                    else if (mh == 131 || mh == 132)
                    {
                        // Id, count, then a start and an end point per hatch; 4-byte fields in the
                        // long form, 2-byte in the short.
                        int width = mh == 132 ? 4 : 2;
                        // For a long hatch record with count 3, this skips 4 + 4 + 3·4·4 = 56
                        // bytes after the command; ReadBytes returns fewer bytes without throwing
                        // if the stream is shorter.
                        br.ReadBytes(width);
                        br.ReadBytes((mh == 132 ? br.ReadInt32() : br.ReadUInt16()) * 4 * width);
                    }

                }
            }

            // The last layer has no following marker, so it is committed here.
            if (jui.Count > 0)
            {
                if (!lpsd.ContainsKey(last))
                {
                    lpsd.Add(last, jui);
                }
                else
                {
                    lpsd[last].AddRange(jui);
                }
            }

            // Sized by the total point count, which includes pairs that were read but not stored.
            wsm = new CurveGroup(pointCount);
            wsm.SetLayers(lpsd);
            wsm.StoreBounds(new BoundingBox(z_min, z_max));
            GetLayerModel().GetMeshList().Add(wsm);



            // The built mesh is queued as a separate RenderContext named after the model plus a
            // suffix, and the LayerModel2 itself is added only when _Load is set.
            if (_autoArrange)
            {
                SurfaceBuilder builder = new SurfaceBuilder(GetLayerModel().ModelName, wsm, true, _gap, _front);
                builder.Build();
                Mesh consolidatedMesh = builder.ToMesh();

                if (this._Voxelization)
                {
                    // IsStopRequested is passed as the optimizer's stop callback, and its result
                    // replaces the surface mesh.
                    consolidatedMesh = new MeshEdgeFlipOptimizer(null, null, new List<RenderContext>(), _Width, true).OptimizeMesh(consolidatedMesh, _Width, true, IsStopRequested);
                }

                RenderContext layerObject = new RenderContext(GetLayerModel().ModelName + ResourceStrings.GetString(1582375827));
                layerObject.GetMeshList().Add(consolidatedMesh);
                importedObjects.Add(layerObject);
                if (this._Load)
                {
                    importedObjects.Add(GetLayerModel());
                }
            }
            else
            {
                importedObjects.Add(GetLayerModel());
            }
        }
        finally
        {
            br.Dispose();
        }
    }


    /// <summary>
    /// Reads characters up to and not including '\n', so a '\r' before it stays in the line;
    /// ParseStream treats an empty result, whether from end of stream or a blank line, as the end
    /// of the data.
    /// </summary>
    private string ReadLine(BinaryReader br)
    {
        string line = string.Empty;

        while (br.BaseStream.Position != br.BaseStream.Length)
        {
            char temp = br.ReadChar();
            if (temp == '\n')
                break;
            line += temp;
        }

        return line;
    }

    /// <summary>
    /// Before a LayerModel2 is queued, its layer thickness is compared with the current print
    /// profile. The first profile of the selected machine within 0.01 is selected and logged. If
    /// none matches, the user is asked whether to set the current profile's thickness, and settings
    /// are saved on confirmation. Every object, layer model or not, is then added to commandQueue.
    /// </summary>
    public override void QueueImportedObject(RenderContext stl)
    {
        if (stl is LayerModel2)
        {
            var cli = (LayerModel2)stl;

            if (cli.GetLayerThicknessMicrons() != AppSettings.GetPrintProfile().LayerThickness)
            {
                var item = AppSettings.GetSelectedMachine().printprofiles.FirstOrDefault(s => GeometryExtensions.IsWithinTolerance(s.LayerThickness, (float)cli.GetLayerThicknessMicrons(), 0.01f));
                if (item != null)
                {
                    AppSettings.SelectPrintProfileById(item.PId);
                    AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.mkh() + ResourceStrings.GetString(1582503020) + item.PName);
                }
                else
                {
                    var msg = string.Format(ResourceStrings2.ngn(), cli.GetLayerThicknessMicrons(), AppSettings.GetPrintProfile().LayerThickness);
                    bool confirm = AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(msg, ResourceStrings2.njb());

                    if (confirm)
                    {
                        AppSettings.GetPrintProfile().LayerThickness = (float)cli.GetLayerThicknessMicrons();

                        ProjectActions.SaveSettings(AppSettings.GetAppSettings(), string.Empty);
                    }
                }
            }
        }

        commandQueue.Add(new StlItemHolder(stl));



    }


    /// <summary>
    /// Serves as the optimizer's stop callback by reporting the importer's Failed flag.
    /// </summary>
    private bool IsStopRequested()
    {
        return Failed;
    }

}
