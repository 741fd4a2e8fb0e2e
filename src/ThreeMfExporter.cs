/*
 * Exports the scene's object groups as a 3MF package: a zip holding the serialized XML model and
 * two fixed package files. WriteZipPackage builds a Model via ConvertFStlIntoXmlModel, serializes
 * it to memory, then writes the zip entries. Each exported group becomes one object with one
 * merged mesh, one base-material colour and one build item. The index field is shared state: a
 * running vertex offset that ConvertTriIntoXML uses to shift triangle indices when several meshes
 * are appended to one vertex list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using FCore.objects;

[ToolbarHint(".3mf", CommandCategory.Save, @"
The 3d manufacturing format is a zipped .xml format used in the 3d printing industry. It's an alternative standard to the old stl files. 
", 0)]
internal sealed class ThreeMfExporter : ExportTask
{
    /// <summary>
    /// Running count of vertices already appended to the current object's mesh; it is added to each
    /// triangle's vertex indices.
    /// </summary>
    private int index = 0;

    public ThreeMfExporter(ExportContext2 core, LogCallback c, string path, bool m) : base(core, c, path, m)
    {
        IncrementIndex(0);
    }

    private static string Content_Types_XML => EncodedStringTable.LookupString(-2032620483);

    private static string Rels_XML => EncodedStringTable.LookupString(-2032620750);

    private int Index
    {
        get
        {
            int val = this.index;
            return val;
        }
    }

    /// <summary>
    /// Despite its name, this assigns the offset outright rather than adding to it.
    /// </summary>
    private void IncrementIndex(int value)
    {
        this.index = value;
    }

    protected override void WriteZipPackage()
    {
        MemoryStream memory = null;

        // Null and empty paths are both rejected before any export work or progress reporting
        // starts.
        if (string.IsNullOrEmpty(PathOfFile)) {
            throw new ArgumentNullException("File Path is null.");
        }
        PrepareExport();
        GetProgressCallback()?.Invoke(LocalizedStrings.ResourceText1562(), 1, 100, string.Empty);
        Model model = ConvertFStlIntoXmlModel();
        var serializer = new XmlSerializer(typeof(Model));
        memory = new MemoryStream();
        serializer.Serialize(memory, model);
        memory.Position = 0;
        
        // FileMode.Create overwrites any existing file at the path.
        using (FileStream fileStream = new FileStream(PathOfFile, FileMode.Create))
        using (ZipArchive archive = new ZipArchive(fileStream, ZipArchiveMode.Create, leaveOpen: false))
        {
            var entry = archive.CreateEntry("3D/3dmodel.model");
            using (var stream = entry.Open())
            {
                //save the serialized xml.
                memory.WriteTo(stream);
            }

            entry = archive.CreateEntry("[Content_Types].xml");
            using (StreamWriter writer = new StreamWriter(entry.Open())) {
                writer.WriteLine(Content_Types_XML);
            }

            entry = archive.CreateEntry("_rels/.rels");
            using (StreamWriter writer = new StreamWriter(entry.Open())) {
                writer.WriteLine(Rels_XML);
            }
        }

        EndExport();
        ExportFinished?.Invoke(false, null);
    }

    private Model ConvertFStlIntoXmlModel()
    {
        var model = new Model();
        model.Metadata = new List<MetadataXmlObject>();
        model.Metadata.Add(new MetadataXmlObject() { Name = "title", Text = "Generic 3mf" + ColorPalette.GetApplicationName() });
        model.Lang = "en-US";
        model.Xmlns = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02";
        model.Unit = "millimeter";
        model.Resources = new Resources2();
        model.Resources.BaseMaterials = new BaseMaterials();
        model.Resources.BaseMaterials.Id = 1;
        model.Resources.BaseMaterials.Bases = new List<BaseXmlObject>();

        model.Resources.Objects = new List<ObjectXmlObject>();

        model.Build = new BuildDocument();
        model.Build.Items = new List<BuildItem>();

        int counter = 1;
        // Object ids and build-item ids both come from counter, starting at 1, so item N refers to
        // object N.
        foreach (ObjectGroup stl in ExportTask.GetExportedObjects(GetExportContext())) {
            // The offset is reset for each group because every object has its own vertex list and
            // triangle indices start from zero within it.
            this.IncrementIndex(0);

            var index = model.Resources.BaseMaterials.Bases.Count;
            var b = new BaseXmlObject();
            b.Name = "Color" + index.ToString(); 
            // Only the first mesh model's colour is used for the whole object, including its
            // children; First() throws if the group has no mesh models.
            b.Displaycolor = DrawingHelpers.ToHexString(stl.GetMeshModels().First().GetColor());
            
            model.Resources.BaseMaterials.Bases.Add(b);


            var current_object = new ObjectXmlObject();
            // PIndex is this colour's position in the Bases list, and PropertyId 1 matches
            // BaseMaterials.Id set above.
            current_object.PIndex = index;
            current_object.PropertyId = 1;
            current_object.Type = "model";
            current_object.Name = stl.TheObjectName;
            current_object.Id = counter;

            current_object.Meshes = new List<Mesh2>();
            var m = new Mesh2();
            
            m.Vertices = new MeshVertices();
            m.Vertices.Vertices = new List<MeshVertex>();

            m.Triangles = new TrianglesXmlObject();
            m.Triangles.Triangle = new List<Triangle5>();


            foreach (MeshModel t in stl.GetMeshModels()) {
                this.ConvertTriIntoXML(m, t);
            }

            // Meshes of attached child groups are merged into the parent's single mesh rather than
            // exported as separate objects.
            foreach (AttachedObjectGroup tag in stl.GetChildren()) {
                foreach (MeshModel t in tag.GetMeshModels()) {
                    this.ConvertTriIntoXML(m, t);
                }
            }
            current_object.Meshes.Add(m);
            model.Resources.Objects.Add(current_object);

            var item = new BuildItem();
            item.Objectid = counter;
            // The identity transform is used because vertices are already passed through
            // TransformPoint when they are added.
            item.Transform = "1 0 0 0 1 0 0 0 1 0 0 0";
            model.Build.Items.Add(item);

            counter++;
        }

        return model;
    }

    /// <summary>
    /// Appends one mesh model's transformed vertices and its triangles to target, then advances the
    /// offset by that model's vertex count.
    /// </summary>
    private void ConvertTriIntoXML(Mesh2 target, MeshModel t) 
    {
        int verticesCount = t.GetVertices().Length;
        for(int k = 0; k < verticesCount; k++)
        {
            Vector33 v = t.TransformPoint(t.GetVertices()[k]);
            var vetex = new MeshVertex();
            vetex.X = v.x;
            vetex.Y = v.y;
            vetex.Z = v.z;
            target.Vertices.Vertices.Add(vetex);
        }

        var indicesCount = t.GetTriangles().Length;
        for(int k = 0; k < indicesCount; k++)
        {   var curr = new Triangle5();
            // Example: if an earlier model added 8 vertices, local index 2 becomes 10, pointing at
            // this model's third vertex in the merged list.
            curr.V1 = t.GetTriangles()[k].VertexIndices[0] + this.Index;
            curr.V2 = t.GetTriangles()[k].VertexIndices[1] + this.Index;
            curr.V3 = t.GetTriangles()[k].VertexIndices[2] + this.Index;
            target.Triangles.Triangle.Add(curr);
        }


        IncrementIndex(this.Index + t.GetVertices().Length);
    }
}
