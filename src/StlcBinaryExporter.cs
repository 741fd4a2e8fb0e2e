/*
 * Writes meshes to a zip archive in memory and then copies it to the target file. One constructor
 * exports a single model, optionally in its own coordinates. The other gathers meshes from all
 * groups or only the selected ones, including their children's meshes, and always transforms
 * vertices. BuildArchive writes the data to a raw stream, packs it into one entry named by
 * GetFileName(), and returns the archive rewound to position 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

/// <summary>
/// One zip entry holding the vertex count and the facet count, then every model's vertices as
/// X, Y, Z, then three indices per triangle into that list.
/// </summary>
[ToolbarHint(".stlc", CommandCategory.Save, "\n   A custom binary format that is the most efficient way of storing geometry in terms of storage space. Can be used when transfering files that are very large to other pc's.\n    ", 0)]
internal sealed class StlcBinaryExporter : ExportTask
{
    private List<MeshModel> models;
    private bool useModelCoordinates;

    public StlcBinaryExporter(ExportContext2 context, LogCallback log, MeshModel model, string path, bool modelCoordinates) : base(context, log, path, false)
    {
        SetModels(new List<MeshModel>());
        GetModels().Add(model);
        useModelCoordinates = modelCoordinates;
    }

    public StlcBinaryExporter(ExportContext2 context, LogCallback log, string path, bool selectedOnly) : base(context, log, path, selectedOnly)
    {
        // Each group adds its own meshes and then its children's, and this order is also the
        // vertex order in the file. useModelCoordinates keeps its default of false here, so every
        // vertex is transformed.
        SetModels(ExportTask.CollectModels(selectedOnly).SelectMany(group => group.GetMeshes().Concat(group.GetChildren().SelectMany(child => child.GetMeshes()))).ToList());
    }

    private List<MeshModel> GetModels()
    {
        return models;
    }

    private void SetModels(List<MeshModel> value)
    {
        models = value;
    }

    protected override void SaveFile()
    {
        // A null or empty path throws before anything is reported or written.
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
        }
        ReportStarted();
        using (MemoryStream archive = BuildArchive())
        {
            using (Stream file = File.Create(GetFilePath()))
            {
                archive.WriteTo(file);
            }
            archive.Dispose();
        }
        ReportFinished();
        // Completed is invoked with false and null once the file is written; a null event is
        // skipped.
        Completed?.Invoke(false, null);
    }

    public MemoryStream BuildArchive()
    {
        using (MemoryStream raw = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(raw))
        {
            // Both counts are int sums over all models and are written before any vertex data.
            int facetCount = GetModels().Sum(model => model.GetTriangles().Length);
            int vertexCount = GetModels().Sum(model => model.GetVertices().Length);
            writer.Write(vertexCount);
            writer.Write(facetCount);
            foreach (MeshModel model in GetModels())
            {
                foreach (Vector33 vertex in model.GetVertices())
                {
                    Vector33 point = vertex;
                    // Without model coordinates each vertex is passed through
                    // model.TransformPoint; only the written copy changes.
                    if (!useModelCoordinates)
                    {
                        point = model.TransformPoint(vertex);
                    }
                    writer.Write(point.X);
                    writer.Write(point.Y);
                    writer.Write(point.Z);
                }
            }
            // The reader takes every vertex first, then the triangles as indices into that one list.
            int offset = 0;
            foreach (MeshModel model in GetModels())
            {
                foreach (Triangle2 triangle in model.GetTriangles())
                {
                    // Example: with models of 4 and 3 vertices, index 0 of the second model is
                    // written as 4.
                    writer.Write(triangle.Indices[0] + offset);
                    writer.Write(triangle.Indices[1] + offset);
                    writer.Write(triangle.Indices[2] + offset);
                }
                offset += model.GetVertices().Length;
            }
            raw.Seek(0L, SeekOrigin.Begin);
            MemoryStream result = new MemoryStream();
            // leaveOpen true keeps result usable after the ZipArchive is disposed, and that
            // disposal is what finishes writing the archive.
            using (ZipArchive zip = new ZipArchive(result, ZipArchiveMode.Create, true))
            {
                using (Stream entry = zip.CreateEntry(GetFileName()).Open())
                {
                    raw.WriteTo(entry);
                }
            }
            // The caller receives the stream at position 0 and owns it; SaveFile disposes it
            // through its using block.
            result.Seek(0L, SeekOrigin.Begin);
            return result;
        }
    }
}
