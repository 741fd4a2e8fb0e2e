/*
 * Reads a PLY polygon file into one FaceMesh and passes it to the importer base as flat triangle
 * data. Execute opens the file and calls ParsePlyHeader, which fills the element list, the format
 * flags and the vertex column offsets. Then either the binary or the text body parser runs on the
 * same stream after rewinding it. Both body parsers walk the elements in header order. They keep
 * scaled vertex positions, split each face into copied vertex triples with one computed normal per
 * triangle, and skip every other element. Results go into meshTriangles and importedObjects, with
 * progress logged about thirty times.
 */
using System.Globalization;
using System.Text;
using FCore.objects;

[ImageAttribute(".ply", SettingsPage.Open, "\n     (Polygon file format) Used in some 3d scanners & dental industry\n    ", 0)]
internal sealed class PlyImporter : ModelImporter
{
    /// <summary>
    /// The mesh built by the last body parse; it is replaced each time a body parser runs.
    /// </summary>
    private FaceMesh model;
    /// <summary>
    /// Set only in ParsePlyHeader, and only for a binary format line that doesn't match the second
    /// format resource string; it picks the byte order for every multi-byte read in the binary
    /// parse.
    /// </summary>
    private bool bigEndian;
    /// <summary>
    /// True when the format line matched the first format resource string; Execute uses it to
    /// choose the text or the binary body parser.
    /// </summary>
    private bool ascii;
    /// <summary>
    /// Header elements in the order they were declared; the body parsers depend on this order being
    /// the order of the data blocks.
    /// </summary>
    private List<ProfileEntry2> elements;
    /// <summary>
    /// Fixed at construction from the import unit and multiplied into every vertex coordinate.
    /// </summary>
    private readonly float unitScale;
    /// <summary>
    /// Column positions of the three coordinates within a vertex row, counted among that element's
    /// property lines; only the text parser reads them, and any axis not declared stays at column
    /// 0.
    /// </summary>
    public int[] axisIndices = new int[3];

    public PlyImporter(CommandCallback callback, LogCallback log, string filePath, FCore.pelleria.FUnit unit) : base(callback, log, filePath)
    {
        SetElements(new List<ProfileEntry2>());
        // Every vertex gets this factor, so a unit scale of 1000 turns a coordinate of 0.5 into
        // 500.
        unitScale = AppSettings.GetUnitScale(unit);
        useImportedMeshes = true;
    }

    public FaceMesh GetModel()
    {
        return model;
    }

    public void SetModel(FaceMesh model)
    {
        this.model = model;
    }

    public bool IsBigEndian()
    {
        return bigEndian;
    }

    public void SetBigEndian(bool bigEndian)
    {
        this.bigEndian = bigEndian;
    }

    public bool IsAscii()
    {
        return ascii;
    }

    public void SetAscii(bool ascii)
    {
        this.ascii = ascii;
    }

    public List<ProfileEntry2> GetElements()
    {
        return elements;
    }

    public void SetElements(List<ProfileEntry2> elements)
    {
        this.elements = elements;
    }

    protected override void Execute()
    {
        // An empty or null path fails here, before any file access.
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        }

        // The header parse and the body parse share this one stream, which is closed when the
        // using block ends.
        using (var fs = File.OpenRead(GetFilePath()))
        {
            ParsePlyHeader(fs);
            if (!IsAscii())
                ParsePlyBinaryMesh(fs);
            else
                ParsePlyTextMesh(fs);
        }
    }

    private void ParsePlyHeader(Stream stream)
    {
        // The StreamReader fills a 2048-byte buffer, so the stream position after the header says
        // nothing about where the header ended; both body parsers rewind and find the end again.
        StreamReader sr = new StreamReader(stream, Encoding.ASCII, true, 2048);
        // skip ply word
        sr.ReadLine();
        // The second line holds the format; its lowercase form decides text or binary, and for
        // binary also the byte order.
        var fomat = sr.ReadLine();
        if (fomat.ToLower().Equals(ResourceStrings.GetString(1582411379)))
        {
            SetAscii(true);
        }
        else
        {
            SetAscii(false);
            if (!fomat.ToLower().Equals(ResourceStrings.GetString(1582411584)))
            {
                SetBigEndian(true);
            }
        }

        // Position of the next property within the current element; it resets at each element
        // line, so axisIndices hold per-element columns.
        var offSet = 0;
        // A placeholder with an empty label takes any property lines that come before the first
        // element line; it is never added to the list.
        var currentElement = new ProfileEntry2(string.Empty);
        string a;
        while ((a = sr.ReadLine()) != null)
        {
            // Lines shorter than seven characters are ignored entirely.
            if (a.Length >= 7)
            {
                // An exact match with the terminator resource string ends the header.
                if (a.Equals(ResourceStrings.GetString(1582411601)))
                    break;
                // Lines whose first seven characters match this resource string are skipped.
                if (!a.Substring(0, 7).Equals(ResourceStrings.GetString(1582411550)))
                {
                    if (a.Substring(0, 7).Equals(ResourceStrings.GetString(1582411532)))
                    {
                        // Each element line starts a new entry, built from the raw line and
                        // appended, so later property lines attach to it.
                        currentElement = new ProfileEntry2(a);
                        GetElements().Add(currentElement);
                        offSet = 0;
                    }
                    else if (a.Substring(0, 8).Equals(ResourceStrings.GetString(1582411522)))
                    {
                        // Coordinate columns are recorded only while the current element is the
                        // vertex element, and only for property lines that match one of three
                        // exact resource strings.
                        if (currentElement.Label.Equals(ResourceStrings.GetString(1582411571)))
                        {
                            if (a.Equals(ResourceStrings.GetString(1582411482)))
                            {
                                axisIndices[0] = offSet;
                            }
                            else if (a.Equals(ResourceStrings.GetString(1582411459)))
                            {
                                axisIndices[1] = offSet;
                            }
                            else if (a.Equals(ResourceStrings.GetString(1582411496)))
                            {
                                axisIndices[2] = offSet;
                            }
                        }

                        // Every property line is kept in declaration order, because the binary
                        // parser reads fields in exactly this order.
                        currentElement.Items.Add(new SliceLine(a));
                        offSet++;
                    }
                }
            }
        }
    }

    private void ParsePlyBinaryMesh(Stream stream)
    {
        // The header reader buffered past the header, so parsing restarts at byte 0.
        stream.Position = 0;
        var reader = new BinaryReader(stream, Encoding.ASCII);
        var a = string.Empty;
        var arrayList = new List<byte>();
        // Bytes are collected one at a time until the decoded text contains the terminator, which
        // leaves the reader right after it.
        while (!a.Contains(ResourceStrings.GetString(1582411601)))
        {
            arrayList.Add(reader.ReadByte());
            a = Encoding.UTF8.GetString(arrayList.ToArray());
        }

        // One more byte after the terminator is consumed, so the next read starts at the first
        // data byte.
        reader.ReadByte();

        // The model reserves one id for itself here; triangle ids are reserved at the end, once
        // the count is known.
        SetModel(new FaceMesh(AppSettings.ReserveNextId(1), AppSettings.NextModelColor()));
        var floatArrayL = new List<Vector3>();
        var floatArrayN = new List<Vector3>();
        var indexFloatArray = new List<Vector3>();
        Vector3 min = new(Single.MaxValue);
        Vector3 max = new(Single.MinValue);
        // Progress runs over the total count of all element instances. With s = 3000, step = 100,
        // and a report is made at items 1, 101, 201 and so on. With fewer than 30 items, step is 0
        // and every item reports.
        var s = GetElements().Sum(n => n.Number);
        var step = s / 30;
        var progressIndex = 0;
        var step_cpt = 0;
        int j, i, k, z;

        foreach (var element in GetElements())
        {
            // Vertex rows are read field by field in header order.
            if (element.Label.Equals(ResourceStrings.GetString(1582411571)))
            {
                for (j = 0; j < element.Number; j++)
                {
                    // A coordinate the element doesn't declare stays 0.
                    float x = 0, y = 0, zee = 0;
                    foreach (var plyProperty in element.Items)
                    {
                        // A coordinate is read as 4-byte single or 8-byte double, chosen by the
                        // property's type string. Any other type, and any property that isn't a
                        // coordinate, is skipped by its ByteCount so the reader stays aligned with
                        // the next field.
                        if (plyProperty.Name.Equals(ResourceStrings.GetString(1582484053)))
                            if (plyProperty.Type.Equals(ResourceStrings.GetString(1582471131)))
                                x = IsBigEndian() ? reader.ReadSingleBigEndian() : reader.ReadSingle();
                            else if (plyProperty.Type.Equals(ResourceStrings.GetString(1582411558)))
                                x = (float)(IsBigEndian() ? reader.ReadDoubleBigEndian() : reader.ReadDouble());
                            else
                                reader.ReadBytes(plyProperty.ByteCount);
                        else if (plyProperty.Name.Equals(ResourceStrings.GetString(1582373883)))
                            if (plyProperty.Type.Equals(ResourceStrings.GetString(1582471131)))
                                y = IsBigEndian() ? reader.ReadSingleBigEndian() : reader.ReadSingle();
                            else if (plyProperty.Type.Equals(ResourceStrings.GetString(1582411558)))
                                y = (float)(IsBigEndian() ? reader.ReadDoubleBigEndian() : reader.ReadDouble());
                            else
                                reader.ReadBytes(plyProperty.ByteCount);
                        else if (plyProperty.Name.Equals(ResourceStrings.GetString(1582392815)))
                            if (plyProperty.Type.Equals(ResourceStrings.GetString(1582471131)))
                                zee = IsBigEndian() ? reader.ReadSingleBigEndian() : reader.ReadSingle();
                            else if (plyProperty.Type.Equals(ResourceStrings.GetString(1582411558)))
                                zee = (float)(IsBigEndian() ? reader.ReadDoubleBigEndian() : reader.ReadDouble());
                            else
                                reader.ReadBytes(plyProperty.ByteCount);
                        else
                            reader.ReadBytes(plyProperty.ByteCount);
                    }

                    // The vertex's index in floatArrayL equals its row number, which is what face
                    // indices refer to.
                    var myNewVertex = new Vector3(x * unitScale, y * unitScale, zee * unitScale);
                    max = Vector3.Max(myNewVertex, max);
                    min = Vector3.Min(myNewVertex, min);

                    floatArrayL.Add(myNewVertex);

                    step_cpt++;

                    // progressIndex counts reports made, so a report fires once step_cpt passes
                    // the next multiple of step.
                    if (progressIndex * step < step_cpt)
                    {
                        progressIndex++;
                        ProgressReporter.Log(step_cpt, s, ResourceStrings2.GetLoadingMessage());
                    }
                }
            }
            else if (element.Label.Equals(ResourceStrings.GetString(1582411733)))
            {
                for (i = 0; i < element.Number; i++)
                {
                    foreach (var plyProperty in element.Items)
                    {
                        // Only list properties are decoded as faces; scalar face properties are
                        // skipped by their byte count.
                        if (plyProperty.Type.Equals(ResourceStrings.GetString(1582411726)))
                        {
                            var nb = 0;
                            // The width of the count field follows its declared type: one
                            // character, two bytes or four bytes. A type matching none of these
                            // leaves nb at 0.
                            if (plyProperty.CountType.Equals(ResourceStrings.GetString(1582411715)) || plyProperty.CountType.Equals(ResourceStrings.GetString(1582411764)) || plyProperty.CountType is "char" or "int8")
                                nb = reader.ReadChar();
                            else if (plyProperty.CountType is "ushort" or "uint16" or "short" or "int16")
                                nb = IsBigEndian() ? reader.ReadUInt16BigEndian() : reader.ReadUInt16();
                            else if (plyProperty.CountType is "uint" or "uint32" or "int" or "int32")
                                nb = IsBigEndian() ? reader.ReadInt32BigEndian() : reader.ReadInt32();
                            // Every face index is read as a 32-bit integer.
                            var tabFaceTemp = new List<int>();
                            for (k = 0; k < nb; k++)
                            {
                                var sont = IsBigEndian() ? reader.ReadInt32BigEndian() : reader.ReadInt32();
                                tabFaceTemp.Add(sont);
                            }

                            // The polygon is split as a fan around its first vertex, giving n - 2
                            // triangles. For indices [a, b, c, d] it gives (a, b, c) and (a, c,
                            // d).
                            var premTemp = tabFaceTemp.Count - 2;
                            var first = tabFaceTemp[0];

                            for (j = 0; j < premTemp; j++)
                            {
                                // Vertex positions are copied, three per triangle, so the output
                                // is flat rather than indexed.
                                floatArrayN.Add(floatArrayL[first]);
                                floatArrayN.Add(floatArrayL[tabFaceTemp[j + 1]]);
                                floatArrayN.Add(floatArrayL[tabFaceTemp[j + 2]]);

                                // The normal is the normalized cross product of the two edges
                                // leaving the first vertex, so it follows the winding order of the
                                // file.
                                var normalTemp = Vector3.Cross(floatArrayL[tabFaceTemp[j + 1]] - floatArrayL[first],
                                    floatArrayL[tabFaceTemp[j + 2]] - floatArrayL[first]).Normalize();

                                // One normal per triangle keeps indexFloatArray exactly one third
                                // the length of floatArrayN.
                                indexFloatArray.Add(normalTemp);
                            }

                            // The count goes up once per list property rather than once per face
                            // instance.
                            step_cpt++;

                            if (progressIndex * step < step_cpt)
                            {
                                progressIndex++;
                                ProgressReporter.Log(step_cpt, s, ResourceStrings2.GetLoadingMessage());
                            }
                        }
                        else
                            reader.ReadBytes(plyProperty.ByteCount);
                    }
                }
            }
            else
            {
                // Any other element is skipped by reading ByteCount bytes for each of its
                // properties in each instance.
                for (z = 0; z < element.Number; z++)
                {
                    foreach (var plyProperty in element.Items) reader.ReadBytes(plyProperty.ByteCount);
                    step_cpt++;

                    if (progressIndex * step < step_cpt)
                    {
                        progressIndex++;
                        ProgressReporter.Log(step_cpt, s, ResourceStrings2.GetLoadingMessage());
                    }
                }
            }
        }

        // The triangle array is sized from the normal count, which is one entry per triangle.
        GetModel().SetTriangles(new Triangle2[indexFloatArray.Count]);

        // Normals are assigned in triangle order, matching the order of the vertex triples in
        // floatArrayN.
        for (i = 0; i < GetModel().GetTriangles().Length; i++)
            GetModel().GetTriangles()[i].Normal = indexFloatArray[i];

        // The flat vertex array sits in meshTriangles alongside the model, three entries per
        // triangle.
        meshTriangles.Add(floatArrayN.ToArray());
        // A block of ids, one per triangle, is reserved and its first id is stored on the model.
        GetModel().SetFirstId(AppSettings.ReserveNextId(GetModel().GetTriangles().Length));
        importedObjects.Add(new RenderContext(GetFileName(), GetModel()));
    }

    private void ParsePlyTextMesh(Stream stream)
    {
        // The header pass buffered ahead, so reading restarts from the top and skips every line up
        // to the terminator.
        stream.Position = 0;
        var reader = new StreamReader(stream, Encoding.ASCII, true, 2048);
        string temp;
        while ((temp = reader.ReadLine()) != null)
        {
            if (temp.Length >= 7 && temp.Equals(ResourceStrings.GetString(1582411601)))
                break;
        }

        // The text path builds the same mesh structures as the binary path.
        SetModel(new FaceMesh(AppSettings.ReserveNextId(1), AppSettings.NextModelColor()));
        var floatArrayL = new List<Vector3>();
        var floatArrayN = new List<Vector3>();
        var indexFloatArray = new List<Vector3>();
        Vector3 min = new(Single.MaxValue);
        Vector3 max = new(Single.MinValue);
        var s = GetElements().Sum(n => n.Number);
        var step = s / 30;
        var progressIndex = 0;
        var step_cpt = 0;
        var i = 0;
        var z = 0;
        float x, y, w;
        int j;
        Vector3 newVertex;
        RenderContext newClone;
        foreach (var element in GetElements())
        {
            // Vertex rows are split on a separator resource string with empty entries dropped, and
            // the coordinates are taken from the columns that the header recorded.
            if (element.Label.Equals(ResourceStrings.GetString(1582411571)))
            {
                for (j = 0; j < element.Number; j++)
                {
                    string[] valuesOfCurrentLine =
                        reader.ReadLine()!.Split(new [] { ResourceStrings.GetString(1582503020) }, StringSplitOptions.RemoveEmptyEntries);
                    // Invariant culture makes a period the decimal separator whatever the system
                    // locale is.
                    x = float.Parse(valuesOfCurrentLine[axisIndices[0]], CultureInfo.InvariantCulture);
                    y = float.Parse(valuesOfCurrentLine[axisIndices[1]], CultureInfo.InvariantCulture);
                    w = float.Parse(valuesOfCurrentLine[axisIndices[2]], CultureInfo.InvariantCulture);
                    newVertex = new Vector3(x * unitScale, y * unitScale, w * unitScale);
                    max = Vector3.Max(newVertex, max);
                    min = Vector3.Min(newVertex, min);

                    floatArrayL.Add(newVertex);

                    step_cpt++;

                    if (progressIndex * step < step_cpt)
                    {
                        progressIndex++;
                        ProgressReporter.Log(step_cpt, s, ResourceStrings2.GetLoadingMessage());
                    }
                }
            }
            else if (element.Label.Equals(ResourceStrings.GetString(1582411733)))
            {
                // Each face occupies one line: the leading count, then the vertex indices.
                for (i = 0; i < element.Number; i++)
                {
                    string[] values = reader.ReadLine()!.Split(new string[] { ResourceStrings.GetString(1582503020) }, StringSplitOptions.RemoveEmptyEntries);
                    int.Parse(values[0]);
                    // The triangle count comes from the token count, not from the parsed count.
                    // For the line "4 0 1 2 3" there are 5 tokens, so nb = 2, giving (0, 1, 2) and
                    // (0, 2, 3).
                    var nb = values.Length - 3;
                    var first = int.Parse(values[1]);

                    for (z = 0; z < nb; z++)
                    {
                        var second = int.Parse(values[1 + z + 1]);
                        var third = int.Parse(values[1 + z + 2]);
                        floatArrayN.Add(floatArrayL[first]);
                        floatArrayN.Add(floatArrayL[second]);
                        floatArrayN.Add(floatArrayL[third]);

                        var normal = Vector3.Cross(floatArrayL[second] - floatArrayL[first], floatArrayL[third] - floatArrayL[first])
                            .Normalize();

                        indexFloatArray.Add(normal);
                    }

                    step_cpt++;

                    if (progressIndex * step < step_cpt)
                    {
                        progressIndex++;
                        ProgressReporter.Log(step_cpt, s, ResourceStrings2.GetLoadingMessage());
                    }
                }
            }
            else
            {
                // Any other element takes up one line per instance, and that line is discarded.
                for (i = 0; i < element.Number; i++)
                {
                    reader.ReadLine();
                    step_cpt++;

                    if (progressIndex * step < step_cpt)
                    {
                        progressIndex++;
                        ProgressReporter.Log(step_cpt, s, ResourceStrings2.GetLoadingMessage());
                    }
                }
            }
        }

        // As in the binary path, there is one triangle per computed normal and the normals are
        // assigned in order.
        GetModel().SetTriangles(new Triangle2[indexFloatArray.Count]);

        for (i = 0; i < GetModel().GetTriangles().Length; i++)
            GetModel().GetTriangles()[i].Normal = indexFloatArray[i];

        meshTriangles.Add(floatArrayN.ToArray());

        // Unlike the binary path, ids here are assigned by RegenerateIds on the wrapper rather
        // than by SetFirstId on the model.
        newClone = new RenderContext(GetFileName(), GetModel());
        newClone.RegenerateIds(null);
        importedObjects.Add(newClone);
    }
}
