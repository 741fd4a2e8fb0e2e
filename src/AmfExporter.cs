/*
 * Exports the objects yielded by FileScanBase.FilterObjects as an additive manufacturing document.
 * The document is serialized to XML and stored as a single zip entry at the source path. DoWork
 * checks the path, builds the whole document in memory through BuildDocument, then writes the
 * archive and signals completion. BuildDocument turns each object into one material and one mesh
 * object, passing every mesh of the object and of its children to AddMesh. BuildDocument resets
 * the shared vertexOffset field for each object, so triangle indices point into that object's own
 * vertex list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using SkiaSharp;

[ImageAttribute(".amf", SettingsPage.Save, "\nThe additive manufacturing format is a zipped .xml format used in the 3d printing industry. It's an alternative standard to the old stl files. \n", 0)]
internal sealed class AmfExporter : FileScanBase {
    /// <summary>
    /// Holds the number of vertices already appended to the current object's vertex list; AddMesh
    /// adds it to each triangle index, then grows it.
    /// </summary>
    private int vertexOffset;

    public AmfExporter(NotifyHandler notify, LogCallback log, string path, bool recursive)
        : base(notify, log, path, recursive) { SetVertexOffset(0); }

    private int GetVertexOffset() { return vertexOffset; }

    private void SetVertexOffset(int value) { vertexOffset = value; }

    protected override void DoWork() {
        if (string.IsNullOrEmpty(GetSourcePath())) {
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        }

        StartOperation();
        GetContext()?.Invoke(ResourceStrings2.nka(), 1, 100, string.Empty);
        var document = BuildDocument();
        var serializer = new XmlSerializer(typeof(AmfDocument));
        var serialized = new MemoryStream();
        serializer.Serialize(serialized, document);
        serialized.Position = 0;
        // The usings close in reverse order: the entry first, then the archive, which writes the
        // zip directory while the file is still open. Passing false makes the archive close the
        // file as well.
        using (var file = new FileStream(GetSourcePath(), FileMode.Create)) {
            using (var archive = new ZipArchive(file, ZipArchiveMode.Create, false)) {
                using (var entry = archive.CreateEntry(GetFileName()).Open()) { serialized.WriteTo(entry); }
            }
        }

        StopOperation();
        CompletionCallback?.Invoke(false, null);
    }

    private AmfDocument BuildDocument() {
        var document = new AmfDocument();
        document.Metadata = new
            List<AmfMetadata>();
        document.Metadata.Add(new AmfMetadata {
                Type = ResourceStrings.GetString(1582406549),
                Text = GetFileName()
            }
        );
        document.Metadata.Add(new AmfMetadata {
                Type = ResourceStrings.GetString(1582406542),
                Text = GetFileName()
            }
        );
        document.Objects = new List<MeshObject>();
        document.Materials = new List<Material>();
        // This is the object's position in the enumeration, used both as its material Id and as
        // the material id of every volume of that object, which keeps the two paired.
        int index = 0;
        foreach (RenderContext context in FileScanBase.FilterObjects(GetRecursive())) {
            // The colour comes from the first mesh only, so First() throws for an object with no
            // meshes. Dividing by 256 maps 255 to 0.99609375, never 1.0.
            SKColor color = context.GetMeshes().First().GetColor();
            float red = color.Red / 256.0f;
            color = context.GetMeshes().First().GetColor();
            float green = color.Green / 256.0f;
            color = context.GetMeshes().First().GetColor();
            float blue = color.Blue / 256.0f;
            color = context.GetMeshes().First().GetColor();
            float alpha = color.Alpha / 256.0f;
            document.Materials.Add(new Material {
                    Color = new Color2 {
                        Alpha = alpha,
                        Blue = blue,
                        Green = green,
                        Red = red
                    },
                    Id = index.ToString()
                }
            );
            var modelObject = new MeshObject();
            modelObject.MeshContent = new Mesh3();
            modelObject.MeshContent.Vertices = new VertexList();
            modelObject.MeshContent.Vertices.Items = new List<Vertex>();
            modelObject.MeshContent.Volumes = new List<Volume2>();
            // Without this reset, the second object's triangle indices would start past the first
            // object's vertices, although each object has its own vertex list.
            SetVertexOffset(0);
            foreach (Mesh mesh in context.GetMeshes()) {
                AddMesh(modelObject.MeshContent, mesh, index);
            }

            // Child meshes are merged into the parent's mesh object, share its material and
            // continue the same offset.
            foreach (ChildItem child in context.GetChildren()) {
                foreach (Mesh childMesh in child.CopyChildren()) {
                    AddMesh(modelObject.MeshContent, childMesh, index);
                }
            }

            document.Objects.Add(modelObject);
            index++;
        }

        return document;
    }

    /// <summary>
    /// Appends the mesh's transformed vertices, then adds one volume whose triangles are shifted by
    /// the current offset. Only after that does the offset grow by this mesh's vertex count.
    /// Example: after a first mesh of 4 vertices, a triangle (0, 1, 2) of the second mesh is stored
    /// as (4, 5, 6).
    /// </summary>
    private void AddMesh(Mesh3 target, Mesh mesh, int materialId) {
        int t, v;
        for (v = 0; v < mesh.GetVertices().Length; v++) {
            var point = mesh.TransformPoint(mesh.GetVertices()[v]);
            target.Vertices.Items.Add(
                new Vertex {
                    Coordinates = new Coordinates {
                        X = point.X,
                        Y = point.Y,
                        Z = point.Z
                    }
                }
            );
        }

        var volume = new Volume2 {
            Materialid = materialId.ToString(),
            Triangles = new List<Triangle4>()
        };
        for (t = 0; t < mesh.GetTriangles().Length; t++) {
            var triangle = new Triangle4();
            triangle.Vertex1 = mesh.GetTriangles()[t].VertexIndices[0] + GetVertexOffset();
            triangle.Vertex2 = mesh.GetTriangles()[t].VertexIndices[1] + GetVertexOffset();
            triangle.Vertex3 = mesh.GetTriangles()[t].VertexIndices[2] + GetVertexOffset();
            volume.Triangles.Add(triangle);
        }

        target.Volumes.Add(volume);
        SetVertexOffset(GetVertexOffset() + mesh.GetVertices().Length);
    }
}
