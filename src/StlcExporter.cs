/*
 * Writes meshes to the source path as a zip holding one binary entry named by GetFileName. One
 * constructor exports a single given mesh and can keep its untransformed coordinates. The other
 * exports the meshes from FileScanBase.CollectBlocks, which always pass through TransformPoint
 * because keepCoordinates stays false. DoWork copies the zipped stream from BuildBinaryStream into
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

[ImageAttribute(".stlc", SettingsPage.Save, "\n   A custom binary format that is the most efficient way of storing geometry in terms of storage space. Can be used when transfering files that are very large to other pc's.\n    ", 0)]
internal sealed class StlcExporter : FileScanBase {
    private List<Mesh> meshes;
    /// <summary>
    /// When true, vertices are written as stored, not through the mesh's TransformPoint.
    /// </summary>
    private bool keepCoordinates;

    public StlcExporter(NotifyHandler notify, LogCallback log, Mesh mesh, string path, bool keepCoordinates)
        : base(notify, log, path, false) {
        SetMeshes(new List<Mesh>());
        GetMeshes().Add(mesh);
        this.keepCoordinates = keepCoordinates;
    }

    public StlcExporter(NotifyHandler notify, LogCallback log, string path, bool recursive)
        : base(notify, log, path, recursive) { SetMeshes(FileScanBase.CollectBlocks(recursive)); }

    private List<Mesh> GetMeshes() { return meshes; }

    private void SetMeshes(List<Mesh> value) { meshes = value; }

    protected override void DoWork() {
        if (string.IsNullOrEmpty(GetSourcePath())) {
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        }

        StartOperation();
        using (var data = BuildBinaryStream()) {
            using (var file = File.Create(GetSourcePath())) { data.WriteTo(file); }
        }

        StopOperation();
        NotifyHandler handler = CompletionCallback;
        if (handler != null) { handler(false, null); }
    }

    /// <summary>
    /// Layout before zipping: vertex total, triangle total, then every mesh's vertices (X, Y, Z),
    /// then its triangles (three indices, shifted by the vertices of the meshes before it).
    /// </summary>
    public MemoryStream BuildBinaryStream() {
        int triangleCount;
        var raw = new MemoryStream();
        using (var writer = new BinaryWriter(raw)) {
            // Enumerable.Sum over int throws OverflowException if a total exceeds Int32.MaxValue;
            // both totals are written as ints.
            triangleCount = GetMeshes().Sum(m => m.GetTriangles().Length);
            writer.Write(GetMeshes().Sum(m => m.GetVertices().Length));
            writer.Write(triangleCount);
            foreach (Mesh mesh in GetMeshes()) {
                foreach (Vector3 vertex in mesh.GetVertices()) {
                    var point = vertex;
                    if (!keepCoordinates) { point = mesh.TransformPoint(vertex); }

                    writer.Write(point.X);
                    writer.Write(point.Y);
                    writer.Write(point.Z);
                }
            }

            // The reader takes every vertex first, then the triangles as indices into that one list.
            int offset = 0;
            // Example: with meshes of 3 and 5 vertices, a triangle (0, 1, 2) of the second mesh is
            // written as (3, 4, 5).
            foreach (Mesh mesh in GetMeshes()) {
                foreach (Triangle2 triangle in mesh.GetTriangles()) {
                    GridIndex indices = triangle.VertexIndices;
                    writer.Write(indices[0] + offset);
                    indices = triangle.VertexIndices;
                    writer.Write(indices[1] + offset);
                    indices = triangle.VertexIndices;
                    writer.Write(indices[2] + offset);
                }
                offset += mesh.GetVertices().Length;
            }

            raw.Seek(0, SeekOrigin.Begin);
            var archiveStream = new MemoryStream();
            // Passing true keeps archiveStream open after the archive is disposed. Disposal writes
            // the zip directory, so the stream is complete only after this using ends.
            using (var archive = new ZipArchive(archiveStream, ZipArchiveMode.Create, true)) {
                using (var entry = archive.CreateEntry(GetFileName()).Open()) { raw.WriteTo(entry); }
            }

            // Rewound so a caller that reads the returned stream starts at the zip header.
            archiveStream.Seek(0, SeekOrigin.Begin);
            return archiveStream;
        }
    }
}
