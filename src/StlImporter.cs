/*
 * Imports an STL file as one mesh. Execute opens the file, IsAsciiFormat sniffs the first two
 * lines and rewinds, then ReadAsciiFacets or ReadBinary fills a vertex array holding three entries
 * per triangle plus one normal per triangle, appending both to MeshTriangles and Objects in
 * matching order. IsCancelled, seeded from the recalculate-normals setting, makes the readers
 * derive normals from vertices instead of file values. QueueAddObject then either attaches a
 * thickened copy to an existing object matched by nameFilter, or queues the group for
 * registration.
 */
using FCore;
using FCore.objects;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

/// <summary>
/// Registers the .stl extension under CommandCategory.Open with the shown description text.
/// </summary>
[ToolbarHint(".stl", CommandCategory.Open, "\r\n     (Stereolithography file) The standard file for 3d printing. Binary stl files open significantly faster due to faster reading.\r\n    ", 0)]
internal class StlImporter : ImportOperation
{
    public bool useNameFilter;
    /// <summary>
    /// Stays -1 unless the suffix constructor matches; it is only read by QueueAddObject when
    /// useNameFilter is true.
    /// </summary>
    public float importScale = -1f;
    /// <summary>
    /// Holds the file name without the suffix: a path ending in part_c.stl with suffix _c gives
    /// part.stl, compared case-insensitively with SceneState.stlObjects names.
    /// </summary>
    public string nameFilter = string.Empty;
    public StlImporter(MessageCallback messageCallback, LogCallback logCallback, string filePath) : base(messageCallback, logCallback, filePath)
    {
        HasMeshData = true;
        // IsCancelled acts as the recalculate-normals switch for every reader below; IsAsciiFormat
        // can also force it to true.
        IsCancelled = SceneState.GetSettings().ImportMeshReCalculateNormals;
    }
    public StlImporter(MessageCallback messageCallback, LogCallback logCallback, string filePath, string suffix, float scale) : this(messageCallback, logCallback, filePath)
    {
        // Contains tests the whole path, not only the file name, so a folder name holding the
        // suffix also enables the filter.
        if (filePath.Contains(suffix))
        {
            useNameFilter = true;
            importScale = scale;
            nameFilter = Path.GetFileName(filePath).Replace(suffix + ".stl", ".stl");
        }
        // These two are switched off for every import built through this constructor, whether or
        // not the suffix matched.
        CanPromptScale = false;
        AutoArrangeEnabled = false;
    }
    protected override void Execute()
    {
        StreamReader? sr = null;
        if (string.IsNullOrEmpty(GetFilePath())) throw new ArgumentNullException("Provided filename cannot be null or empty!");
        // The format check and the chosen reader share this stream; the check rewinds it to 0 so
        // the reader starts at the header.
        using (var fileStream = File.OpenRead(GetFilePath()))
        {
            if (IsAsciiFormat(fileStream))
            {
                using (sr = new StreamReader(fileStream, Encoding.ASCII, true, 2048))
                    ReadAsciiFacets(sr);
            }
            else
            {
                using (var bufferedStream = new BinaryReader(fileStream, Encoding.ASCII))
                    ReadBinary(bufferedStream);
            }
        }
    }
    public bool IsAsciiFormat(Stream source)
    {
        // This reader is not disposed, so the stream stays open; its buffering reads ahead, which
        // is why the Seek back to 0 is needed.
        StreamReader sr = new StreamReader(source, Encoding.ASCII, true, 2048);
        string sr_l1 = sr.ReadLine();
        string sr_l2 = sr.ReadLine();
        source.Seek(0, SeekOrigin.Begin);
        // A file with fewer than two lines is treated as binary.
        if ((sr_l1 == null) || (sr_l2 == null)) return false;

        // A first line containing binary forces normal recalculation, whichever reader is then
        // used.
        if (sr_l1.ToLower().Contains("binary")) IsCancelled = true;

        if (sr_l1.Length < 5) return false;
        if (sr_l2.Length < 10) return false;
        // ASCII needs the first five characters to contain solid and the second line to contain
        // facet normal; a binary file whose header starts with solid still goes to ReadBinary
        // because its second line fails this test.
        if (!sr_l1.ToLower().Substring(0, 5).Contains("solid")) return false;
        
        if (!sr_l2.ToLower().Contains("facet normal")) return false;
        
        return true;
    }
    public bool IsBinaryFormat(Stream source)
    {
        return !IsAsciiFormat(source);
    }
    public void ReadBinary(BinaryReader source)
    {
        int triangleCount;
        source.ReadBytes(80); // header
        // Each record is 50 bytes (12 floats plus a 2-byte attribute) after an 84-byte preamble: a
        // 684-byte file gives (684-84)/50 = 12. Files under 84 bytes clamp to 0, and the
        // int.MaxValue/3 cap keeps triangleCount*3 within int for the vertex array.
        int lengthCount = (int)Math.Max(0L, Math.Min((source.BaseStream.Length - 80 - 4) / 50, int.MaxValue / 3));
        uint headerCount = source.ReadUInt32();
        if (headerCount != lengthCount)
        {
            AddInfo(LocalizedStrings.LocalizedText1903());
            // The smaller count keeps reads inside the file: a header claiming 100 in a file
            // holding 12 gives 12.
            triangleCount = (int)Math.Min(headerCount, (uint)lengthCount);
        }
        else
        {
            triangleCount = lengthCount;
        }
        var obtainedModel = new Mesh(SceneState.NextObjectColor());
        Vector33[] vertices = new Vector33[triangleCount * 3];
        Triangle2[] fn = new Triangle2[triangleCount];
        byte[] bin = new byte[50];
        float[] buff = new float[12];
        Vector33 normal;
        // Progress is reported about nine times; with fewer than nine triangles the step is 0 and
        // every triangle after the first reports.
        int percentage_step = (triangleCount / 9);
        int currentpercentage = 0;
        int byteSize = bin.Length;
        // Below 40,000,000 triangles the records are read with one ReadBytes call, and
        // triangleCount*50 stays within int (39,999,999*50 = 1,999,999,950); larger files are read
        // one 50-byte record at a time.
        bool useThreading = triangleCount < 40000000;
        List<int> ErrornousNormals = new List<int>();

        if (useThreading)
        {
            var binArray = source.ReadBytes(triangleCount * 50);
            Vector33 a = Vector33.Zero, b = Vector33.Zero, d = Vector33.Zero;
            normal = Vector33.Zero;
            for (int i = 0; i < triangleCount; i++)
            {
                // Copies the first 48 bytes of record i into 12 floats: buff[0..2] is the file
                // normal and buff[3..11] the three vertices; the 2-byte attribute is skipped.
                Buffer.BlockCopy(binArray, 50 * i, buff, 0, 48);
                for (int j = 0; j < 3; j++)
                {
                    vertices[i * 3 + j].x = buff[j * 3 + 3];
                    vertices[i * 3 + j].y = buff[j * 3 + 1 + 3];
                    vertices[i * 3 + j].z = buff[j * 3 + 2 + 3];
                }
                a = vertices[i * 3 + 0];
                b = vertices[1 + i * 3];
                d = vertices[2 + i * 3];
                if (!IsCancelled)
                {
                    normal.x = buff[0];
                    normal.y = buff[1];
                    normal.z = buff[2];
                }
                else
                {
                    // Edges v1-v0 and v2-v0 are crossed, so the normal follows the right-hand rule
                    // over the stored vertex order.
                    a = b - a;
                    b = d - vertices[i * 3 + 0];

                    Vector33.CrossProduct(ref a, ref b, out normal);
                    normal.Normalize();
                }
                // Indices of triangles whose normal fails the check are collected here and removed
                // after reading.
                if (ListUtil.NormalsAreInvalid(normal)) ErrornousNormals.Add(i);

                fn[i].normal = normal;
                if (currentpercentage * percentage_step < i)
                {
                    currentpercentage++;
                    ProgressReporter.ReportProgress(i, triangleCount, LocalizedStrings.LocalizedText1392());
                }
            }
        }
        else
        {
            for (int i = 0; i < triangleCount; i++)
            {
                // Once the stream is exhausted, the remaining triangles keep zeroed vertices and
                // normals.
                if (source.BaseStream.Position != source.BaseStream.Length)
                {
                    source.Read(bin, 0, byteSize);

                    Buffer.BlockCopy(bin, 0, buff, 0, bin.Length - 2);
                    // In this path the file's normal is used as read, without consulting
                    // IsCancelled.
                    fn[i].normal = new Vector33(buff[0], buff[1], buff[2]);

                    for (int j = 0; j < 3; j++)
                    {
                        vertices[i * 3 + j].x = buff[j * 3 + 3];
                        vertices[i * 3 + j].y = buff[j * 3 + 1 + 3];
                        vertices[i * 3 + j].z = buff[j * 3 + 2 + 3];
                    }
                }
                if (currentpercentage * percentage_step < i)
                {
                    currentpercentage++;
                    ProgressReporter.ReportProgress(i, triangleCount, LocalizedStrings.LocalizedText1392());
                }
            }
        }

        obtainedModel.SetTriangles(fn);
        // Triangles are set on the model first because RemoveTriangles works on the model and
        // returns the reduced vertex array.
        if (ErrornousNormals.Count > 0) vertices = ImportOperation.RemoveTriangles(ErrornousNormals, obtainedModel, vertices);
        MeshTriangles.Add(vertices);
        Objects.Add(new ObjectGroup(GetFileName(), obtainedModel));
    }
    /// <summary>
    /// Parses a fixed layout of seven lines per facet (facet normal, outer loop, three vertex
    /// lines, endloop, endfacet) after counting facet normal lines in a first pass.
    /// </summary>
    public void ReadAscii(StreamReader source)
    {
        string line;
        if (source == null)
            return;
        int totalFacetCount;
        string fileStart = source.ReadLine();
        if (fileStart == null)
            return;
        // A first line shorter than five characters makes Substring throw
        // ArgumentOutOfRangeException before this test.
        if (!fileStart.ToLower().Substring(0, 5).Contains("solid"))
            throw new IOException(EncodedStringTable.LookupString(-2032619016) + fileStart);
        totalFacetCount = 0;
        while ((line = source.ReadLine()) != null)
        {
            if (line.ToLower().Contains("facet normal"))
            {
                totalFacetCount += 1;
            }
        }
        if (totalFacetCount == 0)
        {
            return;
        }
        source.BaseStream.Position = 0;

        var newModel = new Mesh(SceneState.NextObjectColor());
        Vector33[] vertices = new Vector33[totalFacetCount * 3];
        newModel.SetTriangles(new Triangle2[totalFacetCount]);
        int percentage_step = (totalFacetCount / 30);
        int currentpercentage = 0;
        source.ReadLine();

        for (int facetIterator = 0; facetIterator < totalFacetCount; facetIterator++)
        {
            // Tokens 2..4 of a facet normal x y z line are the normal components; float.Parse
            // throws on any malformed number.
            string[] values = source.ReadLine().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            newModel.GetTriangles()[facetIterator].normal.x = float.Parse(values[2]);
            newModel.GetTriangles()[facetIterator].normal.y = float.Parse(values[3]);
            newModel.GetTriangles()[facetIterator].normal.z = float.Parse(values[4]);
            source.ReadLine();
            for (int j = 0; j < 3; j++)
            {
                string[] coords = source.ReadLine().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                vertices[facetIterator * 3 + j].x = float.Parse(coords[1]);
                vertices[facetIterator * 3 + j].y = float.Parse(coords[2]);
                vertices[facetIterator * 3 + j].z = float.Parse(coords[3]);
            }
            if (IsCancelled)
            {
                Vector33 first = vertices[facetIterator * 3];
                newModel.GetTriangles()[facetIterator].normal = Vector33.CrossProduct(vertices[1 + facetIterator * 3] - first, vertices[2 + facetIterator * 3] - first).Normalized();
            }
            source.ReadLine();
            source.ReadLine();
            if (currentpercentage * percentage_step < facetIterator)
            {
                currentpercentage++;
                ProgressReporter.ReportProgress(facetIterator, totalFacetCount, LocalizedStrings.LocalizedText1392());
            }
        }

        MeshTriangles.Add(vertices);
        Objects.Add(new ObjectGroup(GetFileName(), newModel));
    }
    /// <summary>
    /// Tolerant state machine: counts facet normal lines in a first pass, allocates arrays of that
    /// size, rewinds, then commits a triangle only when a facet line and three vertex lines were
    /// seen before endloop.
    /// </summary>
    public void ReadAsciiFacets(StreamReader source)
    {
        string line;
        if (source == null)
            return;
        int totalFacetCount;
        string fileStart = source.ReadLine();
        if (fileStart == null)
            return;
        // Execute calls this only after IsAsciiFormat has checked the length and prefix, so this
        // exception concerns direct callers.
        if (!fileStart.ToLower().Substring(0, 5).Contains("solid"))
            throw new IOException(EncodedStringTable.LookupString(-2032619016) + fileStart);
        totalFacetCount = 0;
        while ((line = source.ReadLine()) != null)
        {
            if (line.ToLower().Contains("facet normal"))
            {
                totalFacetCount += 1;
            }
        }
        if (totalFacetCount == 0)
        {
            return;
        }

        var newModel = new Mesh(SceneState.NextObjectColor());
        Vector33[] vertices = new Vector33[totalFacetCount * 3];
        newModel.SetTriangles(new Triangle2[totalFacetCount]);
        bool vertex1Detected = false,
           vertex2Detected = false,
           vertex3Detected = false,
           facetDetected = false;
        int facetIterator = 0;

        string[] coords;
        int percentage_step = (totalFacetCount / 30);
        int currentpercentage = 0;
        source.BaseStream.Position = 0;

        Vector33 Vertex1 = Vector33.Zero;
        Vector33 Vertex2 = Vector33.Zero;
        Vector33 Vertex3 = Vector33.Zero;

        Vector33 StoredNormal = Vector33.Zero;
        bool cc = false;

        string value = string.Empty;
        while ((value = source.ReadLine()) != null)
        {
            // Also true for endfacet lines, which then only reset the per-facet state because
            // their single token cannot yield a normal.
            if (value.Contains("facet"))
            {
                facetDetected = true;
                vertex1Detected = false;
                vertex2Detected = false;
                vertex3Detected = false;
                cc = false;
                string[] norma = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // The file normal is kept only when the line has exactly five tokens and all three
                // parse; otherwise cc stays false and the normal is computed later.
                if ((norma.Length == 5) && float.TryParse(norma[2], out StoredNormal.X) && float.TryParse(norma[3], out StoredNormal.Y) && float.TryParse(norma[4], out StoredNormal.Z))
                {
                    cc = true;
                }
            }
            else if (value.Contains("vertex"))
            {
                coords = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Vertex lines need exactly four tokens and fill the three slots in order; a
                // fourth vertex line in a facet is ignored.
                if (coords.Length == 4)
                {
                    if (!vertex1Detected && float.TryParse(coords[1], out Vertex1.X) && float.TryParse(coords[2], out Vertex1.Y) && float.TryParse(coords[3], out Vertex1.Z))
                    { vertex1Detected = true; }
                    else if (!vertex2Detected && float.TryParse(coords[1], out Vertex2.X) && float.TryParse(coords[2], out Vertex2.Y) && float.TryParse(coords[3], out Vertex2.Z))
                    { vertex2Detected = true; }
                    else if (!vertex3Detected && float.TryParse(coords[1], out Vertex3.X) && float.TryParse(coords[2], out Vertex3.Y) && float.TryParse(coords[3], out Vertex3.Z))
                    { vertex3Detected = true; }
                }
            }
            else if (value.Contains("endloop") && (vertex1Detected & vertex2Detected & vertex3Detected & facetDetected) && facetIterator < totalFacetCount)
            {
                vertices[facetIterator * 3 + 0] = Vertex1;
                vertices[facetIterator * 3 + 1] = Vertex2;
                vertices[facetIterator * 3 + 2] = Vertex3;
                if (IsCancelled || !cc)
                {
                    // Computed when recalculation is on or the file normal did not parse:
                    // (V2-V1)×(V3-V1), normalized.
                    newModel.GetTriangles()[facetIterator].normal = Vector33.CrossProduct(Vertex2 - Vertex1, Vertex3 - Vertex1).Normalized();
                }
                else
                {
                    newModel.GetTriangles()[facetIterator].normal = StoredNormal;
                }

                facetDetected = false;
                vertex1Detected = false;
                vertex2Detected = false;
                vertex3Detected = false;
                cc = false;

                facetIterator++;
                // The step is a thirtieth of the count, so progress is reported about thirty
                // times.
                if (currentpercentage * percentage_step < facetIterator)
                {
                    currentpercentage++;
                    ProgressReporter.ReportProgress(facetIterator, totalFacetCount, LocalizedStrings.LocalizedText1392());
                }
            }
        }
        // Fewer commits than counted lines only raise a warning; the arrays keep their counted
        // length with zeroed trailing entries.
        if (totalFacetCount != facetIterator)
        {
            warningMessages.Add(EncodedStringTable.LookupString(-2032619496));
        }

        MeshTriangles.Add(vertices);
        Objects.Add(new ObjectGroup(GetFileName(), newModel));
    }
    public override void QueueAddObject(ObjectGroup group)
    {
        if (useNameFilter)
        {
            // Blocks the calling thread, polling every 50 ms and logging each time, with no
            // timeout.
            while (group.GetIsTransforming())
            {
                Thread.Sleep(50);
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032619276));
            }
            var selectedObjects = group.GetMeshes().FirstOrDefault();
            if (selectedObjects == null)
            {
                AddInfo(EncodedStringTable.LookupString(-2032619736) + Environment.NewLine);
                return;
            }
            // The first mesh is thickened using importScale, then given the configured node line
            // color.
            var centerline = ThickenedMeshBuilder.BuildThickenedMesh(selectedObjects, importScale);
            centerline.RecalcBounds();
            centerline.SetVisibleColor(SceneState.GetSettings().NodeLineColor);

            var Existing = SceneState.stlObjects.FirstOrDefault(a => a.Name.ToLower().Equals(nameFilter.ToLower()));
            if (Existing != null)
            {
                // The imported group is wrapped in an attached group carrying the thickened mesh
                // and queued against the matched object.
                var bw = new AttachedObjectGroup(group, new FAttachedObjectSettings(), group.Name);
                bw.GetMeshes().Add(centerline);
                ActionQueue.Enqueue(new ObjectTracker(Existing, bw));
                return;
            }
            // With no match only an info message is added, and the imported group is not queued.
            AddInfo(EncodedStringTable.LookupString(-2032619771) + Environment.NewLine);
            return;
        }
        if (AppStartup.consoleMode)
        {
            // Only console mode waits for transform and busy work to finish; otherwise the group
            // is queued at once.
            while (group.GetIsTransforming() || group.GetIsBusy())
            {
                Thread.Sleep(50);
                AppStartup.LogConsole(EncodedStringTable.LookupString(-2032619663));
            }
        }
        ActionQueue.Enqueue(new ModelRegistrar(group));
    }
}
