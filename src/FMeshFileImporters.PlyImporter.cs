using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using FCore.objects;
using SkiaSharp;

/// <summary>
/// Imports a polygon file as one mesh object. The header is parsed first, and its element list
/// drives both the ASCII and the binary body readers, which must visit elements in header order.
/// </summary>
[ToolbarHint(".ply", CommandCategory.Open, @"
     (Polygon file format) Used in some 3d scanners & dental industry
    ", 0)]
internal sealed class PlyFileImporter : ImportOperation
{
    private Mesh currentMesh;

    private bool hasUnsupportedFormat, isAsciiFormat;
    private List<ParsedRecord> groups;
    private float unitScale;

    /// <summary>
    /// Columns of x, y and z in an ASCII vertex row; each stays 0 until the header names it. The
    /// binary reader matches properties by name instead.
    /// </summary>
    public int[] vertexComponentIndices = new int[3];


    public PlyFileImporter(MessageCallback messageCallback, LogCallback logCallback, string path, FCore.pelleria.FUnit unit) : base(messageCallback, logCallback, path)
    {
        SetGroups(new List<ParsedRecord>());
        unitScale = SceneState.GetUnitScale(unit);
        HasMeshData = true;
    }

    public Mesh GetCurrentMesh()
    {
        return currentMesh;
    }
    public void SetCurrentMesh(Mesh value)
    {
        currentMesh = value;
    }

    public bool GetHasUnsupportedFormat()
    {
        return hasUnsupportedFormat;
    }

    public void SetHasUnsupportedFormat(bool value)
    {
        hasUnsupportedFormat = value;
    }

    public bool GetIsAsciiFormat()
    {
        return isAsciiFormat;
    }

    public void SetIsAsciiFormat(bool value)
    {
        isAsciiFormat = value;
    }

    public List<ParsedRecord> GetGroups()
    {
        return groups;
    }

    public void SetGroups(List<ParsedRecord> value)
    {
        groups = value;
    }



    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
        }

        using (Stream stream = File.OpenRead(GetFilePath()))
        {
            readHeader(stream);
            if (GetIsAsciiFormat())
            {
                processAscii(stream);
                return;
            }

            processBinary(stream);
        }
    }

    private void readHeader(Stream stream)
    {
        StreamReader headerReader = new StreamReader(stream, Encoding.ASCII, true, 2048);
        // The first line is skipped unchecked; only the second line decides between ASCII and
        // binary.
        headerReader.ReadLine();
        string formatLine = headerReader.ReadLine();
        if (formatLine.ToLower().Equals(EncodedStringTable.LookupString(-2032618430)))
        {
            SetIsAsciiFormat(true);
        }
        else
        {
            SetIsAsciiFormat(false);
            if (!formatLine.ToLower().Equals(EncodedStringTable.LookupString(-2032618639)))
            {
                SetHasUnsupportedFormat(true);
            }
        }

        int propertyIndex = 0;
        ParsedRecord currentGroup = new ParsedRecord(string.Empty);
        string line;
        while ((line = headerReader.ReadLine()) != null)
        {
            // Shorter lines are ignored, which also keeps the seven-character prefix test in
            // range.
            if (line.Length >= 7)
            {
                if (line.Equals(@"end_header"))
                {
                    break;
                }

                if (!line.Substring(0, 7).Equals(EncodedStringTable.LookupString(-2032618577)))
                {
                    if (line.Substring(0, 7).Equals(EncodedStringTable.LookupString(-2032618563)))
                    {
                        currentGroup = new ParsedRecord(line);
                        GetGroups().Add(currentGroup);
                        // Property positions restart at each element.
                        propertyIndex = 0;
                    }
                    else if (line.Substring(0, 8).Equals(EncodedStringTable.LookupString(-2032618573)))
                    {
                        if (currentGroup.Label.Equals(@"vertex"))
                        {
                            if (line.Equals(EncodedStringTable.LookupString(-2032618261)))
                            {
                                // Records this coordinate's column within a vertex row; the ASCII
                                // reader picks values by these positions. A coordinate the header
                                // never matches keeps column 0.
                                vertexComponentIndices[0] = propertyIndex;
                            }
                            else if (line.Equals(EncodedStringTable.LookupString(-2032618254)))
                            {
                                vertexComponentIndices[1] = propertyIndex;
                            }
                            else if (line.Equals(EncodedStringTable.LookupString(-2032618279)))
                            {
                                vertexComponentIndices[2] = propertyIndex;
                            }
                        }

                        currentGroup.Entries.Add(new FormatDescriptor(line));
                        // Counts every property of the element, not only coordinates, so the index
                        // equals the column position in a data row.
                        propertyIndex++;
                    }
                }
            }
        }
    }

    private void processAscii(Stream stream)
    {
        // The header reader buffered up to 2048 bytes ahead, so the stream position is already
        // past the header. Rewinding and skipping lines up to end_header is what puts this reader
        // on the first data row.
        stream.Position = 0;
        int currentObjectProgress = 0;
        StreamReader plyreader = new StreamReader(stream, Encoding.ASCII, true, 2048);
        string line;
        while ((line = plyreader.ReadLine()) != null)
        {
            if (line.Length >= 7 && line.Equals(@"end_header"))
            {
                break;
            }
        }

        SetCurrentMesh(new Mesh(SceneState.NextObjectColor()));
        List<Vector33> verticeList = new List<Vector33>();
        List<Vector33> vertexObject = new List<Vector33>();
        List<Vector33> normalsList = new List<Vector33>();
        // The bounds start at opposite ends of the float range. In .NET, float.MinValue is the
        // most negative float, not the smallest positive one.
        Vector33 min = new Vector33(float.MaxValue);
        Vector33 max = new Vector33(float.MinValue);

        int workMaximum = GetGroups().Sum(group => group.Number);
        // Aims at about 30 progress reports. Example: 3000 entries give a step of 100, so reports
        // come at counts 1, 101, 201 and so on. With fewer than 30 entries the step is 0 and every
        // entry reports.
        int progressBarBoost = workMaximum / 30;

        int workCount = 0;
        foreach (ParsedRecord obj in GetGroups())
        {
            if (obj.Label == "vertex")
            {
                for (int i = 0; i < obj.Number; i++)
                {
                    float x = 0, y = 0, z = 0;

                    // Columns are separated as the PLY writer separates them, and RemoveEmptyEntries treats repeated
                    // separators as one. float.Parse follows the current culture's decimal
                    // separator.
                    string[] items = plyreader.ReadLine().Split(new string[] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
                    x = float.Parse(items[vertexComponentIndices[0]]);
                    y = float.Parse(items[vertexComponentIndices[1]]);
                    z = float.Parse(items[vertexComponentIndices[2]]);
                    // Scaling happens here, once per vertex, so face triangles and normals are
                    // built from already scaled positions.
                    Vector33 tvX = new Vector33(x * unitScale, y * unitScale, z * unitScale);
                    max = Vector33.ComponentMax(tvX, max);
                    min = Vector33.ComponentMin(tvX, min);
                    verticeList.Add(tvX);
                    workCount++;
                    if (currentObjectProgress * progressBarBoost < workCount)
                    {
                        currentObjectProgress++;
                        ProgressReporter.Log(workCount, workMaximum, LocalizedStrings.LocalizedText1392());
                    }
                }
            }

            else if (obj.Label == @"face")
            {
                for (int i = 0; i < obj.Number; i++)
                {
                    string[] items = plyreader.ReadLine().Split(new string[] { EncodedStringTable.LookupString(-2032513257) }, StringSplitOptions.RemoveEmptyEntries);
                    var cnt = int.Parse(items[0]);
                    // A row holds the corner count followed by the indices, so n corners give n +
                    // 1 items and n - 2 fan triangles around the first index. Example: "4 0 1 2 3"
                    // gives count 2 and the triangles (0,1,2) and (0,2,3). The count comes from
                    // the row length, not from items[0].
                    int count = items.Length - 3;
                    int id = int.Parse(items[1]);
                    for (int j = 0; j < count; j++)
                    {
                        int con1 = int.Parse(items[1 + j + 1]);
                        int con2 = int.Parse(items[1 + j + 2]);

                        vertexObject.Add(verticeList[id]);
                        vertexObject.Add(verticeList[con1]);
                        vertexObject.Add(verticeList[con2]);
                        // One normal per triangle, built from the two edges leaving the first
                        // corner in row order, so reversing the winding flips it. vertexObject
                        // gains exactly three entries per normal.
                        var tvAux = Vector33.Cross(verticeList[con1] - verticeList[id], verticeList[con2] - verticeList[id]).Normalized();
                        normalsList.Add(tvAux);

                    }

                    workCount++;
                    if (currentObjectProgress * progressBarBoost < workCount)
                    {
                        currentObjectProgress++;
                        ProgressReporter.Log(workCount, workMaximum, LocalizedStrings.LocalizedText1392());
                    }
                }
            }
            // skip everything else:
            else
            {
                // Elements other than vertex and face still take one line per entry; skipping them
                // keeps the reader aligned for later elements.
                for (int i = 0; i < obj.Number; i++)
                {
                    plyreader.ReadLine();
                    workCount++;
                    if (currentObjectProgress * progressBarBoost < workCount)
                    {
                        currentObjectProgress++;
                        ProgressReporter.Log(workCount, workMaximum, LocalizedStrings.LocalizedText1392());
                    }
                }
            }
        }

        // One triangle slot per collected normal. Slot i pairs with vertices 3i to 3i+2 of the
        // array added to MeshTriangles.
        GetCurrentMesh().SetTriangleArray(new Triangle2[normalsList.Count]);
        for (int i = 0; i < GetCurrentMesh().GetTriangles().Length; i++)
        {
            GetCurrentMesh().GetTriangles()[i].FaceNormal = normalsList[i];
        }

        // Every import path appends one array here and one object to Objects, keeping the two
        // lists in step.
        MeshTriangles.Add(vertexObject.ToArray());
        var ob = new ObjectGroup(GetFileName(), GetCurrentMesh());
        ob.RegenerateIdentifiers(null);
        Objects.Add(ob);

    }
    private void processBinary(Stream stream)
    {
        // Rewind for the same reason as the ASCII path. The header's StreamReader read ahead, so
        // the position does not mark where the binary body begins.
        stream.Position = 0;
        BinaryReader binReader = new BinaryReader(stream, Encoding.ASCII);

        // read till end_header has been reached

        string headerText = string.Empty;
        List<byte> headerBytes = new List<byte>();

        // BinaryReader has no line reading, so header bytes are gathered one at a time until the
        // decoded text contains end_header. The reader then stands right after its last letter.
        while (!headerText.Contains("end_header"))
        {
            headerBytes.Add(binReader.ReadByte());
            headerText = Encoding.UTF8.GetString(headerBytes.ToArray());
        }

        // skip the \n value
        binReader.ReadByte();
        SetCurrentMesh(new Mesh(SceneState.NextObjectColor()));

        List<Vector33> tvlist = new List<Vector33>();
        List<Vector33> tvlistOrdered = new List<Vector33>();
        List<Vector33> tvlistnormals = new List<Vector33>();
        Vector33 lowvec = new Vector33(float.MaxValue);
        Vector33 maxvec = new Vector33(float.MinValue);


        int workMaximum = GetGroups().Sum(group => group.Number);

        int steps = workMaximum / 30;
        int tvfi = 0;
        int count = 0;

        //loop through the elements of the file definition and try to parse them from the binary reader
        foreach (ParsedRecord head in GetGroups())
        {
            if (head.Label == @"vertex")
            {
                for (int i = 0; i < head.Number; i++)
                {
                    float X = 0;
                    float Y = 0;
                    float Z = 0;
                    // Every property must be consumed in header order so the reader stays aligned
                    // on the next entry. x, y and z accept float (4 bytes) or double (8 bytes,
                    // narrowed to float). Any other type is skipped by its size and the coordinate
                    // stays 0.
                    foreach (FormatDescriptor propertie in head.Entries)
                    {
                        if (propertie.payload == @"x")
                        {
                            if (propertie.kind == @"float")
                            {
                                X = GetHasUnsupportedFormat() ? binReader.ReadSingleBigEndian() : binReader.ReadSingle();
                            }
                            else if (propertie.kind == @"double")
                            {
                                X = (float)(GetHasUnsupportedFormat() ? binReader.ReadDoubleBigEndian() : binReader.ReadDouble());
                            }
                            else
                            {
                                binReader.ReadBytes(propertie.totalSize);
                                continue;
                            }
                        }
                        else if (propertie.payload == @"y")
                        {
                            if (propertie.kind == @"float")
                            {
                                Y = GetHasUnsupportedFormat() ? binReader.ReadSingleBigEndian() : binReader.ReadSingle();
                            }
                            else if (propertie.kind == @"double")
                            {
                                Y = (float)(GetHasUnsupportedFormat() ? binReader.ReadDoubleBigEndian() : binReader.ReadDouble());
                            }
                            else
                            {
                                binReader.ReadBytes(propertie.totalSize);
                                continue;
                            }
                        }
                        else if (propertie.payload == @"z")
                        {
                            if (propertie.kind == @"float")
                            {
                                Z = GetHasUnsupportedFormat() ? binReader.ReadSingleBigEndian() : binReader.ReadSingle();
                            }
                            else if (propertie.kind == @"double")
                            {
                                Z = (float)(GetHasUnsupportedFormat() ? binReader.ReadDoubleBigEndian() : binReader.ReadDouble());
                            }
                            else
                            {
                                binReader.ReadBytes(propertie.totalSize);
                                continue;
                            }
                        }
                        else
                        {
                            binReader.ReadBytes(propertie.totalSize);
                        }
                    }

                    Vector33 tvaux = new Vector33(X * unitScale, Y * unitScale, Z * unitScale);

                    maxvec = Vector33.ComponentMax(tvaux, maxvec);

                    lowvec = Vector33.ComponentMin(tvaux, lowvec);
                    tvlist.Add(tvaux);
                    count++;
                    if (tvfi * steps < count)
                    {
                        tvfi++;
                        ProgressReporter.Log(count, workMaximum, LocalizedStrings.LocalizedText1392());
                    }
                }
            }
            else if (head.Label == @"face")
            {
                for (int j = 0; j < head.Number; j++)
                {
                    foreach (FormatDescriptor propertie in head.Entries)
                    {
                        if (propertie.kind == EncodedStringTable.LookupString(-2032618497))
                        {
                            int charCount = 0;
                            if (propertie.firstOperand == @"uchar" ||
                                propertie.firstOperand == @"uint8" || propertie.firstOperand == @"char" || propertie.firstOperand == @"int8")
                            {
                                charCount = binReader.ReadChar();
                            }
                            else if (propertie.firstOperand == @"ushort" || propertie.firstOperand == @"uint16" || propertie.firstOperand == @"short" || propertie.firstOperand == @"int16")
                            {
                                charCount = GetHasUnsupportedFormat() ? binReader.ReadUInt16BigEndian() : binReader.ReadUInt16();
                            }
                            else if (propertie.firstOperand == @"uint" || propertie.firstOperand == @"uint32" || propertie.firstOperand == @"int" || propertie.firstOperand == @"int32")
                            {
                                charCount = GetHasUnsupportedFormat() ? binReader.ReadInt32BigEndian() : binReader.ReadInt32();
                            }

                            List<int> listId = new List<int>();
                            // Each index is read as a 4-byte int, whatever index type the header
                            // declares. The count is read at the size of its declared type.
                            for (int k = 0; k < charCount; k++)
                            {
                                int id = GetHasUnsupportedFormat() ? binReader.ReadInt32BigEndian() : binReader.ReadInt32();
                                listId.Add(id);
                            }

                            // Fan triangulation as in the ASCII path. Five indices give 3
                            // triangles, (0,1,2), (0,2,3) and (0,3,4), all sharing the first
                            // index.
                            int size = listId.Count - 2;
                            int id1 = listId[0];

                            for (int u = 0; u < size; u++)
                            {
                                tvlistOrdered.Add(tvlist[id1]);
                                tvlistOrdered.Add(tvlist[listId[u + 1]]);
                                tvlistOrdered.Add(tvlist[listId[u + 2]]);
                                var tvAux = Vector33.Cross(tvlist[listId[u + 1]] - tvlist[id1], tvlist[listId[u + 2]] - tvlist[id1]).Normalized();
                                tvlistnormals.Add(tvAux);
                            }

                            count++;
                            if (tvfi * steps < count)
                            {
                                tvfi++;
                                ProgressReporter.Log(count, workMaximum, LocalizedStrings.LocalizedText1392());
                            }
                        }
                        else
                        {
                            binReader.ReadBytes(propertie.totalSize);
                        }
                    }
                }
            }
            else
            {
                // Other elements are skipped using each property's size as declared in the header.
                for (int i = 0; i < head.Number; i++)
                {
                    foreach (FormatDescriptor propertie in head.Entries)
                    {
                        binReader.ReadBytes(propertie.totalSize);
                    }

                    count++;
                    if (tvfi * steps < count)
                    {
                        tvfi++;
                        ProgressReporter.Log(count, workMaximum, LocalizedStrings.LocalizedText1392());
                    }
                }
            }
        }

        GetCurrentMesh().SetTriangleArray(new Triangle2[tvlistnormals.Count]);
        for (int i = 0; i < GetCurrentMesh().GetTriangles().Length; i++)
        {
            GetCurrentMesh().GetTriangles()[i].FaceNormal = tvlistnormals[i];
        }

        MeshTriangles.Add(tvlistOrdered.ToArray());
        ObjectGroup tvReturnValue = new ObjectGroup(GetFileName(), GetCurrentMesh());
        Objects.Add(tvReturnValue);
    }
}
