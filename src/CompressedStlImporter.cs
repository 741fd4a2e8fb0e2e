/*
 * Imports a mesh from a zip archive whose first entry holds a raw indexed triangle list. Execute
 * opens the file at the importer's path, and ReadBinary parses the entry into a FaceMesh held in
 * the mesh field. That mesh is wrapped in a RenderContext named after the file and added to
 * importedObjects. ReadProtected first decrypts the whole stream in memory and then hands it to
 * the same parser.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

[ImageAttribute(".stlc", SettingsPage.Open, "\n   A custom binary format that is the most efficient way of storing geometry in terms of storage space. Can be used when transfering files that are very large to other pc's.\n    ", 0)]
internal sealed class CompressedStlImporter : ModelImporter {
    FaceMesh mesh;
    public CompressedStlImporter(CommandCallback stl, LogCallback sc): base(stl, sc)
    {
        scaleOnImport = false;
    }
    public CompressedStlImporter(CommandCallback stl, LogCallback sc, string fileName): base(stl, sc, fileName)
    {
        useImportedMeshes = false;
    }
    
    public FaceMesh GetMesh()
    {
        return mesh;
    }

    public void SetMesh(FaceMesh value)
    {
        mesh = value;
    }


    /// <summary>
    /// Throws ArgumentNullException before touching the disk when no path is set. An archive with
    /// no entries yields null, which fails the FaceMesh test, so nothing is imported and no error
    /// is raised.
    /// </summary>
    protected override void Execute()
    {
        Mesh obj = null;
        if (string.IsNullOrEmpty(GetFilePath()))
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        using (Stream stream = File.OpenRead(GetFilePath()))
        {
            obj = ReadBinary(stream);

            if (obj is FaceMesh faceMesh)
            {
                RenderContext item = new(GetFileName(), faceMesh);
                importedObjects.Add(item);
            }
        }
    }
    /// <summary>
    /// Entry layout: an int32 vertex count and an int32 triangle count, then three float32
    /// coordinates per vertex and three int32 indices per triangle. The parsed mesh replaces the
    /// mesh field, so GetMesh returns it afterwards.
    /// </summary>
    public Mesh ReadBinary(Stream stream)
    {
        using (ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Read))
        {
            ZipArchiveEntry zipArchiveEntry = zipArchive.Entries.FirstOrDefault();
            if (zipArchiveEntry == null)
                return null;

            using (Stream entryStream = zipArchiveEntry.Open())
            {
                Vector3 min = new Vector3(float.MaxValue);
                Vector3 max = new Vector3(float.MinValue);
                using (BinaryReader reader = new BinaryReader(entryStream))
                {
                    int vertexCount = reader.ReadInt32();
                    int triangleCount = reader.ReadInt32();
                    // Rejects negative counts and headers that claim more bytes than the entry's
                    // uncompressed length. The sum is computed in long so that large counts cannot
                    // wrap. Example: 4 vertices and 2 triangles need 8 + 48 + 24 = 80 bytes.
                    if (vertexCount < 0 || triangleCount < 0 ||
                        8L + 12L * vertexCount + 12L * triangleCount > zipArchiveEntry.Length)
                        throw new InvalidDataException();
                    SetMesh(new FaceMesh(AppSettings.ReserveNextId(triangleCount), AppSettings.NextModelColor()));
                    GetMesh().SetTriangles(new Triangle2[triangleCount]);
                    GetMesh().SetVertices(new Vector3[vertexCount]);
                    GetMesh().ClearTriangleLinks();
                    for (int i = 0; i < vertexCount; i++)
                    {
                        Vector3 vertex = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                        GetMesh().GetVertices()[i] = vertex;
                        max = Vector3.Max(vertex, max);
                        min = Vector3.Min(vertex, min);
                    }
                    for (int i = 0; i < triangleCount; i++)
                    {
                        GetMesh().GetTriangles()[i].VertexIndices[0] = ReadVertexIndex(reader, vertexCount);
                        GetMesh().GetTriangles()[i].VertexIndices[1] = ReadVertexIndex(reader, vertexCount);
                        GetMesh().GetTriangles()[i].VertexIndices[2] = ReadVertexIndex(reader, vertexCount);
                    }
                    // Bounds, normals and neighbor links are built only after every vertex and
                    // index has been read and checked.
                    GetMesh().SetBounds(new BoundingBox(min, max));
                    GetMesh().RecomputeNormals();
                    GetMesh().AssignNeighbors(0, 100, true);
                    return GetMesh();
                }
            }
        }
    }

    /// <summary>
    /// Throws InvalidDataException unless the value names an existing vertex; with 4 vertices, only
    /// 0 to 3 pass.
    /// </summary>
    private static int ReadVertexIndex(BinaryReader reader, int vertexCount)
    {
        int index = reader.ReadInt32();
        if (index < 0 || index >= vertexCount)
            throw new InvalidDataException();
        return index;
    }

    /// <summary>
    /// Buffers the rest of the stream and decrypts it with the ASCII bytes of a resource string as
    /// key. The plaintext is then parsed as the ordinary zip format, and the input stream is left
    /// open.
    /// </summary>
    public Mesh ReadProtected(Stream stream)
    {
        MemoryStream memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        byte[] array = memoryStream.ToArray();
        byte[] bytes = Encoding.ASCII.GetBytes(ResourceStrings.GetString(1582504759));
        array = Crypto.AesDecrypt(array, bytes);

        using (MemoryStream decryptedStream = new MemoryStream(array))
        {
            return ReadBinary(decryptedStream);
        }
    }
}
