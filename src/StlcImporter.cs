/*
 * Imports .stlc meshes: a zip archive whose first entry holds a vertex count, a triangle count,
 * three floats per vertex and three int vertex indices per triangle. Execute reads the file
 * through ReadZippedModel and adds the mesh to Objects in an ObjectGroup named after the file;
 * ReadEncodedStream first restores the header bytes of an encoded stream. Counts and indices are
 * checked before use, and the bounding box is gathered while vertices are read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using FCore;
using FCore.objects;
using SkiaSharp;

[ToolbarHint(".stlc", CommandCategory.Open, "\r\n   A custom binary format that is the most efficient way of storing geometry in terms of storage space. Can be used when transfering files that are very large to other pc's.\r\n    ", 0)]
sealed class StlcImporter : ImportOperation
{
    private MeshModel inputMesh;

    public StlcImporter(MessageCallback messageCallback, LogCallback logCallback) : base(messageCallback, logCallback)
    {
        CanPromptScale = false;
    }
    public StlcImporter(MessageCallback messageCallback, LogCallback logCallback, string fileName) : base(messageCallback, logCallback, fileName)
    {
        HasMeshData = false;
    }

    public MeshModel GetMesh()
    {
        return this.inputMesh;
    }

    public void SetMesh(MeshModel value)
    {
        inputMesh = value;
    }

    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetFilePath()))
            throw new ArgumentNullException("Active filename is not set");

        using (var fs = File.OpenRead(GetFilePath()))
        {
            var nm = ReadZippedModel(fs);
            // An archive with no entries yields null, and then nothing is added.
            if (nm is MeshModel newMesh)
            {
                new ObjectGroup(GetFileName(), newMesh);
                Objects.Add(new ObjectGroup(GetFileName(), newMesh));
            }

        }
    }

    public MeshModel ReadZippedModel(Stream stream)
    {
        using (var ms = new ZipArchive(stream, ZipArchiveMode.Read))
        {
            // Only the first entry is read; any others are ignored.
            var entry = ms.Entries.FirstOrDefault();
            MeshModel result = null;
            if (entry != null)
            {
                using (Stream strz = entry.Open())
                {
                    // Starting from the extreme values lets the first vertex set both corners;
                    // with zero vertices the box keeps these starting values.
                    Vector33 min = new Vector33(float.MaxValue);
                    Vector33 max = new Vector33(float.MinValue);
#pragma warning disable CA2000 // Dispose objects before losing scope
                    using (var reader = new BinaryReader(strz))
#pragma warning restore CA2000 // Dispose objects before losing scope
                    {
                        System.Diagnostics.Stopwatch swInit = new System.Diagnostics.Stopwatch();
                        System.Diagnostics.Stopwatch swBounds = new System.Diagnostics.Stopwatch();
                        swInit.Start();

                        var vdp = reader.ReadInt32();
                        var fcet = reader.ReadInt32();

                        // The counts must be non-negative and fit the entry's uncompressed length:
                        // 8 header bytes plus 12 per vertex and 12 per triangle, so 4 vertices and
                        // 2 triangles need 80 bytes. Long arithmetic keeps large counts from
                        // overflowing; extra trailing bytes are accepted.
                        if (vdp < 0 || fcet < 0 || 8L + (12L * vdp) + (12L * fcet) > entry.Length)
                            throw new InvalidDataException("Vertex or triangle count does not match the model data");

                        // A fresh mesh is made on each read, replacing any mesh held earlier
                        // through SetMesh.
                        SetMesh(new MeshModel(SceneState.NextObjectColor()));
                        GetMesh().SetTriangles(new Triangle2[fcet]);
                        GetMesh().SetVertices(new Vector33[vdp]);
                        GetMesh().ResetTriangleIndices();

                        for (int i = 0; i < vdp; i++)
                        {
                            var v = new Vector33(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                            GetMesh().GetVertices()[i] = v;

                            max = Vector33.ComponentMax(v, max);
                            min = Vector33.ComponentMin(v, min);

                        }

                        for (int i = 0; i < fcet; i++)
                        {
                            // Each index is range-checked against the vertex count already read,
                            // so a triangle cannot point past the vertex array.
                            GetMesh().GetTriangles()[i].Vertices[0] = ReadVertexIndex(reader, vdp);
                            GetMesh().GetTriangles()[i].Vertices[1] = ReadVertexIndex(reader, vdp);
                            GetMesh().GetTriangles()[i].Vertices[2] = ReadVertexIndex(reader, vdp);
                        }

                        GetMesh().SetBounds(new BoundingBox2(min, max));
                        swInit.Stop();

                        // Normals are computed only after every vertex and triangle index is in
                        // place.
                        GetMesh().RecalcTriangleNormals();
                        swBounds.Start();

                        GetMesh().FinishBuild(0, 100, true);
                        swBounds.Stop();

                        result = GetMesh();
                    }
                }
            }
            return result;
        }
    }

    private static int ReadVertexIndex(BinaryReader reader, int vertexCount)
    {
        int index = reader.ReadInt32();
        // Valid indices run from 0 to vertexCount - 1; with 4 vertices, 4 or -1 throws.
        if (index < 0 || index >= vertexCount)
            throw new InvalidDataException("Triangle vertex index is out of range");
        return index;
    }

    /// <summary>
    /// Buffers the whole input in memory, passes it through Cipher.RestoreHeader with the ASCII bytes of
    /// "PK", and reads the result as a zipped model.
    /// </summary>
    public MeshModel ReadEncodedStream(Stream stream)
    {
        MemoryStream ms = new MemoryStream();

        // The whole input is copied into memory before decoding, so its size is bounded by
        // available memory.
        stream.CopyTo(ms);

        byte[] b = ms.ToArray();

        byte[] ascii = Encoding.ASCII.GetBytes("PK");

        // The restored bytes go through the same zip path as plain .stlc files.
        using (MemoryStream ms2 = new MemoryStream(Cipher.RestoreHeader(b, ascii)))
        {
            return ReadZippedModel(ms2);
        }


    }

}
