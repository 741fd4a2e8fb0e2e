using FCore.objects;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

/// <summary>
/// <param name="stl_file_path"> Standard Triangle Language (binary) </param>
/// datafields:
/// [Header_80(uint8)], [#of_triangles(uint32)],
/// [normVector(x,y,z), verts(x,y,z), verts(x,y,z), verts(x,y,z)(3float32),
/// [dataBytes(uint16)]
/// END
/// </summary>
[ImageAttribute(".stl", SettingsPage.Open, "\r\n     (Stereolithography file) The standard file for 3d printing. Binary stl files open significantly faster due to faster reading.\r\n    ", 0)]
class ModelStlImporter : ModelImporter
{
    public bool IsFilterMatch;
    public float FilterScale = -1f;
    public string attachedID = string.Empty;

    public ModelStlImporter(CommandCallback mf, LogCallback sb, string fn) : base(mf, sb, fn)
    {
        useImportedMeshes = true;
        // The setting that asks for normals to be recalculated is stored in the cancelled flag.
        // The readers check this flag to decide whether to ignore the normals held in the file.
        cancelled = AppSettings.GetAppSettings().ImportMeshReCalculateNormals;
    }
    public ModelStlImporter(CommandCallback mf, LogCallback sb, string fn, string attachedFlag, float scl) : this(mf, sb, fn)
    {
        if (fn.Contains(attachedFlag))
        {
            IsFilterMatch = true;
            FilterScale = scl;
            // attachedID is the file name with attachedFlag + "_" reduced to "_". It is later
            // matched, ignoring case, against the aseg of a loaded RenderContext to find the
            // parent to attach to.
            attachedID = Path.GetFileName(fn).Replace(attachedFlag + "_", "_");
        }
        scaleOnImport = false;
        autoArrangeParts = false;
    }


    protected override void DoWork()
    {
        StreamReader reader = null;
        if (string.IsNullOrEmpty(GetFilePath())) { throw new ArgumentNullException("The file specified (.stl) is invalid"); }
        using (Stream stream = File.OpenRead(GetFilePath()))
        {         
            if (this.IsAsciiStream(stream))
            {
                StreamReader sr = new StreamReader(stream, Encoding.ASCII, true, 2048);
                reader = sr;
                using (reader) { this.ReadAsciiFacetsStreaming(reader); }
            }
            else
            {
                BinaryReader br = new BinaryReader(stream, Encoding.ASCII);
                using (br) { this.ReadBinaryFacets(br); }
            }
        }    
    }

    public bool IsAsciiStream(Stream stream)
    {
        StreamReader reader = new StreamReader(stream, Encoding.ASCII, true, 2048);
        string header = reader.ReadLine();
        string line = reader.ReadLine();

        // Rewinds the stream so the caller reads from byte 0. The StreamReader may have buffered
        // up to 2048 bytes beyond the two lines it returned.
        stream.Seek(0, SeekOrigin.Begin);

        if (header == null || line == null) { return false; }

        // A header containing "frd" forces the normals to be recomputed from the vertices,
        // whatever the setting applied in the constructor.
        if (header.ToLower().Contains("frd"))
        {
            this.cancelled = true;
        }

        //Check .stl lengths
        if (header.Length < 5) { return false; }
        if (line.Length < 10) { return false; }

        //Check .stl header & 1st line
        if (!header.ToLower().Substring(0, 5).Contains("solid")) { return false; }
        if (!line.ToLower().Contains("facet normal")) { return false; }

        //passed check
        return true;
    }

    public bool IsBinaryStream(Stream stream)
    {
        return !this.IsAsciiStream(stream);
    }

    public void ReadBinaryFacets(BinaryReader stl_file)
    {
        stl_file.ReadBytes(80);
        uint total_lines_count_reported = BitConverter.ToUInt32(stl_file.ReadBytes(sizeof(UInt32)), 0); // header: 80bytes, then 4bytes = triangle count
        // Each binary record is 50 bytes: 12 floats (48 bytes) plus a 2-byte attribute word. For
        // example, a 584-byte file gives (584 - 4 - 80) / 50 = 10 triangles.
        long total_lines_count_calc = (stl_file.BaseStream.Length - sizeof(UInt32) - 80) / 50;
        if ((total_lines_count_reported != total_lines_count_calc))
        {
            Log(ResourceStrings2.mzd());
        }
        // Clamps the triangle count to the smaller of the header value and the count implied by
        // file length, and caps it at int.MaxValue / 3 so that the 3*num vertex array size cannot
        // overflow an int. A negative result from a file shorter than 84 bytes becomes 0.
        int num = (int)Math.Max(0L, Math.Min(Math.Min((long)total_lines_count_reported, total_lines_count_calc), int.MaxValue / 3));

        #region CPU Vs FLOAT
        FaceMesh cData = new FaceMesh(AppSettings.ReserveNextId(num), AppSettings.NextModelColor()); //prepare the file

        int q1, q2, q3;
        Vector3[] tris = new Vector3[3*num];           //vertex data, 3 per triangle
        Triangle2[] normals = new Triangle2[num]; //temp data rows for the normvectors
        byte[] attrib = new byte[50];       //every 50bytes is a dataline, starting with 12bytes float[]
        float[] temp = new float[12];      //temp float array

        // Progress is reported about nine times per import, once each time q1 passes the next
        // multiple of num / 9. When num < 9, verts is 0 and progress is reported on almost every
        // triangle.
        int verts = num / 9;
        int cnt_div = 0;

        int sizepoint5 = attrib.Length;

        bool canMultiThread = num < 40000000; //40m
        HashSet<int> nullNorms = new HashSet<int>();

        if (canMultiThread)
        {
            // Reads every record in one call, so it needs num * 50 bytes in memory at once. Below
            // 40 million triangles that product stays under int.MaxValue (40,000,000 * 50 =
            // 2,000,000,000).
            byte[] attribAll = stl_file.ReadBytes(num * 50);
            for (q1 = 0; q1 < num; q1++)
            {
                // Copies only the 48 float bytes of record q1 and skips its 2-byte attribute word.
                // Floats 0..2 are the stored normal and floats 3..11 are the three vertices.
                Buffer.BlockCopy(attribAll, (50 * q1), temp, 0, 48);     //copy 48bytes of float values

                for (q2 = 0; q2 < 3; q2++)          //q2 == views each float3 at q1*sizeof(float3)*
                {
                    tris[q1 * 3 + q2].X = temp[q2 * 3 + 3];
                    tris[q1 * 3 + q2].Y = temp[q2 * 3 + 1 + 3];
                    tris[q1 * 3 + q2].Height = temp[q2 * 3 + 2 + 3];
                }
                if (!this.cancelled)
                {
                    normals[q1].Normal = new Vector3(temp[0], temp[1], temp[2]); ; //use the first 12 bytes for the normVector
                }
                else
                {
                    // When the cancelled flag is set, the stored normal is ignored and recomputed
                    // from the vertices as the normalized cross product of (v1 - v0) and (v2 -
                    // v0), so the winding order decides its direction.
                    normals[q1].Normal = Vector3.Cross(tris[1 + q1 * 3] - tris[q1 * 3], tris[2 + q1 * 3] - tris[q1 * 3]).Normalized();
                }

                // check for nan, the triangle is left out of the mesh
                if (GeometryExtensions.ContainsNaN(normals[q1].Normal))
                {
                    nullNorms.Add(q1);
                }


                if (cnt_div * verts < q1)
                {
                    ++cnt_div;
                    ProgressReporter.Log(q1, num, ResourceStrings2.mlc());
                }

            }
        }
        else
        {
            // This path reads one 50-byte record at a time and stops filling once the stream ends.
            // It never recomputes normals and never drops NaN normals, so records it does not
            // reach stay zeroed.
            for (q2 = 0; q2 < num; q2++)
            {

                if (stl_file.BaseStream.Position != stl_file.BaseStream.Length)
                {
                    stl_file.Read(attrib, 0, sizepoint5); //fill the line, starting at 0, add 50)
                    Buffer.BlockCopy(attrib, 0, temp, 0, attrib.Length - 2);     //copy 48bytes of float values
                                                                                 //(skip last 2bytes, the "dataLength(uint16)")
                    normals[q2].Normal = new Vector3(temp[0], temp[1], temp[2]); ; //use the first 12 bytes for the normVector
                    for (q3 = 0; q3 < 3; q3++)          //q3 == views each float3 at q2*sizeof(float3)*
                    {
                        tris[q2 * 3 + q3].X = temp[q3 * 3 + +3];
                        tris[q2 * 3 + q3].Y = temp[q3 * 3 + 1 + 3];
                        tris[q2 * 3 + q3].Height = temp[q3 * 3 + 2 + 3];
                    }
                }
                if (cnt_div * verts < q2)
                {
                    ++cnt_div;
                    ProgressReporter.Log(q2, num, ResourceStrings2.mlc());
                }

            }
        }
        #endregion

        #region nullNorms
        if (nullNorms.Count > 0)
        {
            // Rebuilds both arrays without the dropped triangles, keeping their order. This keeps
            // normals[k] paired with vertices 3k..3k+2.
            Vector3[] newtris = new Vector3[tris.Length - nullNorms.Count * 3];
            Triangle2[] newnorms = new Triangle2[normals.Length - nullNorms.Count];

            int newIndex = 0;
            for (int i = 0; i < num; i++)
            {
                if (!nullNorms.Contains(i))
                {
                    newnorms[newIndex] = normals[i];
                    for (int j = 0; j < 3; j++)
                    {
                        newtris[newIndex * 3 + j] = tris[i * 3 + j];
                    }
                    newIndex++;
                }
            }

            // Replace the original arrays with the new arrays
            tris = newtris;
            normals = newnorms;
        }
        #endregion

        // The normals are assigned only after the NaN filtering, so the mesh and meshTriangles
        // agree in triangle count.
        cData.AssignTriangles(normals);

        // add the arrays to the temp storage
        meshTriangles.Add(tris);

        importedObjects.Add(new RenderContext(GetFileName(), cData)); // add the mesh
    }

    public void ReadAsciiFacets(StreamReader a_reader)
    {
        Vector3[] tempNorms;
        if (a_reader == null) { return; }

        // 5. 'solid' name
        string line = a_reader.ReadLine();
        if (line == null) { return; }
        if (!line.ToLower().Substring(0, 5).Contains("solid"))
        {
            throw new IOException("Not a valid STL file: " + line);
        }

        int TriCount = 0;
        //find the line you want, not all lines
        while ((line = a_reader.ReadLine()) != null)
        {
            // Counts the "facet normal" lines, one per triangle; "endfacet" lines are not counted.
            if (line.ToLower().Contains("facet normal")) { TriCount++; }
        }
        if (TriCount == 0) { return; }


        // jump back to start of file, reread file line by line
        a_reader.BaseStream.Position = 0;
        FaceMesh cData = new FaceMesh(AppSettings.ReserveNextId(TriCount), AppSettings.NextModelColor());
        tempNorms = new Vector3[3 * TriCount]; //3 vertices/triangle/file
        cData.AssignTriangles(new Triangle2[TriCount]); //preallocate the memory

        int name_lnum = TriCount/30; //dot printing spacing
        int counter = 0;
        a_reader.ReadLine(); //read name line
        for (int i = 0; i < TriCount; i++)
        {
            //Read normal
            string str = a_reader.ReadLine();
            string[] values = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            cData.GetTriangles()[i].Normal.X = float.Parse(values[2]);                 //get vector curr float of the triangle
            cData.GetTriangles()[i].Normal.Y = float.Parse(values[3]);
            cData.GetTriangles()[i].Normal.Height = float.Parse(values[4]);
            a_reader.ReadLine(); //read 'outer loop'

            for (int j = 0; j < 3; j++) //<< for every triangle vertex (3)
            {
                //Read verts
                string str0 = a_reader.ReadLine();
                string[] values0 = str0.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                tempNorms[i*3 + j].X = float.Parse(values0[1]);
                tempNorms[i*3 + j].Y = float.Parse(values0[2]);
                tempNorms[i*3 + j].Height = float.Parse(values0[3]);
            }
            if (cancelled)
            {
                cData.GetTriangles()[i].Normal = Vector3.Cross(tempNorms[1+i*3] - tempNorms[i*3], tempNorms[2+i*3] - tempNorms[i*3]).Normalized();
            }
            a_reader.ReadLine(); //read 'endloop'
            a_reader.ReadLine(); //read 'endfacet'

            //update the loading bar
            if ((counter * name_lnum) < i)
            {
                ++counter;
                ProgressReporter.Log(i, TriCount, ResourceStrings2.mlc());
            }
        }

        // add the arrays to the temp storage
        meshTriangles.Add(tempNorms);

        importedObjects.Add(new RenderContext(GetFileName(), cData)); // add the mesh
    }

    public void ReadAsciiFacetsStreaming(StreamReader stl_file)
    {
        if (stl_file == null) { return; }

        // 5. 'solid' name
        string line = stl_file.ReadLine();
        if (line == null) { return; }
        if (!line.ToLower().Substring(0, 5).Contains("solid"))
        {
            throw new IOException("Not a valid STL file: " + line);
        }
        int i = 0;
        //find the line you want, not all lines
        while ((line = stl_file.ReadLine()) != null)
        {
            if (line.ToLower().Contains("facet normal"))
            {
                ++i;
            }
        }
        //i = facets

        // check if .stl is free of errors
        if (i == 0)
        {
            return; //if nullfile -stop all operations
        }
        // jump back to start of file, reread file line by line
        stl_file.BaseStream.Position = 0;
        FaceMesh cData = new FaceMesh(AppSettings.ReserveNextId(i), AppSettings.NextModelColor()); //final mesh
        Vector3[] tris = new Vector3[3 * i]; //3 vertices/triangle/file
        cData.AssignTriangles(new Triangle2[i]); //preallocate the memory

        Vector3 v1 = Vector3.Zero2;
        Vector3 v2 = Vector3.Zero2;
        Vector3 v3 = Vector3.Zero2;
        Vector3 n = Vector3.Zero2;
        bool vert_check = false;
        bool norm_check = false;
        bool gotdata = false;
        bool lineLenghOkay = false;


        // Progress is reported about every i / 30 triangles.
        int name_lnum = i / 30; //dot printing spacing
        bool keepReading = false;
        string line_str = string.Empty;
        int counter = 0;
        int fc_num = 0;
        while ((line_str = stl_file.ReadLine()) != null) //Ensure there are no more lines to read
        {
            // Both "facet normal" and "endfacet" lines match, and each one resets the per-triangle
            // state. The normal is parsed only from a line that splits into exactly 5 tokens.
            if (line_str.Contains("facet"))
            {
                keepReading = true;
                vert_check = false;
                norm_check = false;
                gotdata = false;
                lineLenghOkay = false;

                var originaVector = line_str.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (originaVector.Length==5)
                {
                    if (float.TryParse(originaVector[2], out n.X) &&
                        float.TryParse(originaVector[3], out n.Y) &&
                        float.TryParse(originaVector[4], out n.Z))
                    {
                        lineLenghOkay = true;
                    }
                }
                
            }
            else if (line_str.Contains("vertex"))
            {
                string[] values0 = line_str.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                
                if (values0.Length==4)
                {
                    // The first, second and third parsed vertex lines fill v1, v2 and v3 in turn.
                    // Here vert_check, norm_check and gotdata mark those three slots as filled.
                    if (!vert_check && float.TryParse(values0[1], out v1.X) &&
                        float.TryParse(values0[2], out v1.Y) &&
                        float.TryParse(values0[3], out v1.Z))
                    {
                        vert_check = true;
                    }
                    else if (!norm_check && float.TryParse(values0[1], out v2.X) &&
                        float.TryParse(values0[2], out v2.Y) &&
                        float.TryParse(values0[3], out v2.Z))
                    {
                        norm_check = true;
                    }
                    else if (!gotdata && float.TryParse(values0[1], out v3.X) &&
                        float.TryParse(values0[2], out v3.Y) &&
                        float.TryParse(values0[3], out v3.Z))
                    {
                        gotdata = true;
                    }
                }
            }
            else if (line_str.Contains("endloop"))
            {
                if (vert_check && norm_check && gotdata && keepReading)
                {
                    tris[fc_num * 3] = v1;
                    tris[fc_num * 3 + 1] = v2;
                    tris[fc_num * 3 + 2] = v3;
                    // A normal line that could not be parsed is replaced by the cross-product
                    // normal of the vertices, just as when recalculation is switched on.
                    if (cancelled || !lineLenghOkay)
                    {
                        (cData.GetTriangles())[fc_num].Normal = Vector3.Cross(v2 - v1, v3 - v1).Normalized();
                    }
                    else
                    {
                        (cData.GetTriangles())[fc_num].Normal = n;
                    }

                    keepReading = false;
                    vert_check = false;
                    norm_check = false;
                    gotdata = false;
                    lineLenghOkay = false;

                    ++fc_num;

                   
                    if (counter * name_lnum < fc_num)
                    {
                        ++counter;
                        ProgressReporter.Log(fc_num, i, ResourceStrings2.mlc());
                    }
                }
            }
        }

        // fc_num falls short of i whenever triangles go unstored. The unused slots remain zero
        // vertices with zero normals.
        if (i != fc_num)
        {
            Warnings.Add("the stl file mesh data did not capture the entire file, however it seems you can still edit the file, try saving it and re-loading it");
        }

        // add the arrays to the temp storage
        meshTriangles.Add(tris);
        // add the mesh
        importedObjects.Add(new RenderContext(GetFileName(), cData));
    }

    public override void QueueImportedObject(RenderContext mf)
    {
        if (IsFilterMatch)
        {
            // Waits in 50 ms steps until the RenderContext reports that it is no longer busy.
            // There is no timeout.
            while (mf.IsInverted())
            {
                Thread.Sleep(50);
                DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582410437));
            }

            // bin stl only has one mesh ever, so lets get that
            Mesh first = mf.GetMeshList().FirstOrDefault();
            if (first == null)
            {
                this.Log($"could not find a valid base mesh to attach the bin_stl: {Environment.NewLine}");
            }
            else
            {

                // The first mesh is copied at FilterScale and then attached as a child of the
                // project model whose aseg matches attachedID.
                Mesh meshData = first.Duplicate();
                meshData.ScaleBy(this.FilterScale, this.FilterScale, this.FilterScale, Vector3.Zero2);

                meshData.RecalculateBounds();
                meshData.SetSafeColor(AppSettings.GetAppSettings().NodeLineColor);

                RenderContext parentmf = AppSettings.LoadedModels.Where(m => m.ModelName
                .ToLower().Equals(this.attachedID.ToLower())).FirstOrDefault();

                if (parentmf != null)
                {

                    ChildItem parentCData = new ChildItem(parentmf, new FAttachedObjectSettings(), mf.ModelName);
                    parentCData.GetChildren().Add(meshData);

                    // Queues the attachment command and returns, so the default unattached path
                    // below is skipped.
                    commandQueue.Add(new ModelCommand(parentmf, parentCData));
                    return;
                }
                this.Log($"could not find a parent mesh within the project models to attach the .stl {Environment.NewLine}");
            }
            return;
        }

        //DEFAULT
        if (AppHost.RunsInConsole)
        {
            while (mf.IsInverted() || mf.IsTracing())
            {
                Thread.Sleep(50);
                AppHost.WriteCommandOutput("importAtt   for vBuffers - FCore");
            }
        }

        // for default unattached meshes
        // add the mesh to the ManagerAndHolder
        commandQueue.Add(new StlItemHolder(mf));
    }
}
