using FCore.fobject;
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// STL writer for the loaded models (RenderContext) that the File menu opens: each exported
/// model's meshes and its children's support meshes, and each linked copy's source moved by the
/// copy's offset, in world coordinates less the printer origin in X and Y; with SeperateFiles one
/// file per model or copy (and its supports) in a folder at the path.
/// </summary>
internal sealed class StlExporter2 : FileScanBase
{
    private FExportStlSettings stlSettings;

    public StlExporter2(NotifyHandler notifyHandler, LogCallback log, string fileName, FExportStlSettings stlSettings, bool recursive, List<RenderContext> objects = null, List<FLinkedCopy> linkedCopies = null)
        : base(notifyHandler, log, fileName, recursive)
    {
        this.stlSettings = stlSettings;
        this.Objects = objects;
        this.LinkedCopies = linkedCopies;
    }

    public void StartTimer(bool synchronous) => Run(synchronous);

    protected override void Execute()
    {
        this.StartOperation();
        List<RenderContext> objects = this.Objects ?? FileScanBase.FilterObjects(this.GetRecursive());
        List<FLinkedCopy> copies = this.LinkedCopies ?? FileScanBase.FilterLinkedCopies(this.GetRecursive());
        if (this.stlSettings.SeperateFiles)
        {
            // As the other layer's StlExporter: the path becomes a folder with a file per model and
            // linked copy, its supports in it or, with SeperateSupportFiles, in a file of their own
            // named with the suffix (an empty suffix is set to the default and kept).
            if (File.Exists(this.GetSourcePath()))
            {
                File.Delete(this.GetSourcePath());
            }
            Directory.CreateDirectory(this.GetSourcePath());
            bool supportFiles = this.stlSettings.SeperateSupportFiles;
            if (supportFiles && string.IsNullOrEmpty(this.stlSettings.SeperateSupportFilesSuffix))
            {
                this.stlSettings.SeperateSupportFilesSuffix = "_supports";
            }
            var parts = objects.Select(stl => (stl.Name, new List<RenderContext> { stl }, new List<FLinkedCopy>()))
                .Concat(copies.Select(copy => (copy.Name, new List<RenderContext>(), new List<FLinkedCopy> { copy })));
            HashSet<string> usedFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var (name, stl, copy) in parts)
            {
                string fileName = StlExporter.GetUniqueFileName(FileSystemHelper.ToSafeFileName(name).Replace(".stl", string.Empty) + ".stl", usedFileNames);
                this.WriteFile(this.GetSourcePath() + FileSystemHelper.GetSeparator() + fileName, stl, copy, true, !supportFiles);
                if (supportFiles)
                {
                    string supportFileName = fileName.Replace(".stl", this.stlSettings.SeperateSupportFilesSuffix + ".stl");
                    this.WriteFile(this.GetSourcePath() + FileSystemHelper.GetSeparator() + FileSystemHelper.ToSafeFileName(supportFileName), stl, copy, false, true);
                }
            }
        }
        else
        {
            this.WriteFile(this.GetSourcePath(), objects, copies, true, true);
        }
        this.StopOperation();
        this.callback?.Invoke(false, null);
    }

    private void WriteFile(string path, List<RenderContext> objects, List<FLinkedCopy> copies, bool includeModels, bool includeSupports)
    {
        using (FileStream fs = File.Create(path))
        {
            if (this.stlSettings.Binary)
            {
                this.WriteBinary(fs, objects, copies, includeModels, includeSupports, true);
            }
            else
            {
                using StreamWriter sw = new StreamWriter(fs, Encoding.ASCII);
                sw.WriteLine("solid " + this.GetFileName());
                foreach (var (normal, corners) in this.Facets(objects, copies, includeModels, includeSupports))
                {
                    sw.WriteLine("facet normal " + normal.X.ToString("F5") + " " + normal.Y.ToString("F5") + " " + normal.Z.ToString("F5"));
                    sw.WriteLine("    outer loop");
                    foreach (Vector3 v in corners)
                    {
                        sw.WriteLine("        vertex " + v.X.ToString("F5") + " " + v.Y.ToString("F5") + " " + v.Z.ToString("F5"));
                    }
                    sw.WriteLine("    endloop");
                    sw.WriteLine("endfacet");
                }
                sw.Write("endsolid " + this.GetFileName());
            }
        }
    }

    /// <summary>
    /// Binary STL: 80-byte header, uint32 facet count, then per facet the normal, three vertices
    /// and a zero uint16.
    /// </summary>
    public void WriteBinary(Stream stream, List<RenderContext> objects, List<FLinkedCopy> linkedCopies, bool includeModels, bool includeSupports, bool closeWriter)
    {
        var facets = this.Facets(objects, linkedCopies, includeModels, includeSupports).ToList();
        BinaryWriter bw = new BinaryWriter(stream, Encoding.ASCII);
        byte[] header = new byte[80];
        byte[] headerText = Encoding.ASCII.GetBytes(ColorPalette.GetHeaderText() ?? string.Empty);
        Buffer.BlockCopy(headerText, 0, header, 0, Math.Min(headerText.Length, header.Length));
        bw.Write(header);
        bw.Write((uint)facets.Count);
        foreach (var (normal, corners) in facets)
        {
            foreach (Vector3 v in corners.Prepend(normal))
            {
                bw.Write(v.X);
                bw.Write(v.Y);
                bw.Write(v.Z);
            }
            bw.Write((ushort)0);
        }
        bw.Flush();
        if (closeWriter)
        {
            bw.Dispose();
        }
    }

    private IEnumerable<(Vector3, Vector3[])> Facets(List<RenderContext> objects, List<FLinkedCopy> linkedCopies, bool includeModels, bool includeSupports)
    {
        var sources = (objects ?? new List<RenderContext>()).Select(stl => (stl, Vector3.Zero))
            .Concat((linkedCopies ?? new List<FLinkedCopy>()).Select(copy => (copy.GetLinkedObject(), copy.GetRelativeOffset())));
        Vector3 origin = new Vector3(-AppSettings.GetPrinterSettings().OriginX, -AppSettings.GetPrinterSettings().OriginY, 0f);
        foreach (var (stl, offset) in sources)
        {
            IEnumerable<Mesh> meshes = includeModels ? stl.GetMeshes() : Enumerable.Empty<Mesh>();
            if (includeSupports)
            {
                meshes = meshes.Concat(stl.GetChildren().SelectMany(child => child.GetSupportMeshes()));
            }
            Vector3 shift = offset + origin;
            foreach (Mesh mesh in meshes)
            {
                Triangle2[] triangles = mesh.GetTriangles();
                Vector3[] vertices = mesh.GetVertices();
                for (int i = 0; i < triangles.Length; i++)
                {
                    Vector3[] corners = new Vector3[3];
                    for (int c = 0; c < 3; c++)
                    {
                        corners[c] = mesh.TransformPoint(vertices[triangles[i].VertexIndices[c]]) + shift;
                        if (this.stlSettings.ZCorrection)
                        {
                            corners[c].Z = Math.Max(corners[c].Z, 0f);
                        }
                    }
                    yield return (mesh.TransformNormal(i), corners);
                }
            }
        }
    }
}
