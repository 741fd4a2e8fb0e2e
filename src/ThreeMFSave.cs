/*
 * Saves the selected scene objects as a 3MF package. BuildModel turns them into a Model object
 * graph, which is XML-serialized into memory and then written, with two fixed text entries, into a
 * new zip archive at the source path. Each object becomes one ModelObject with its own base
 * material, colored from its first child, plus one mesh merging all of its meshes and one build
 * item. The vertexOffset field is shared by BuildModel and AddMesh: it is reset for each object
 * and advanced by each AddMesh call, so triangle indices point into the merged vertex list.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

[ImageAttribute(".3mf", SettingsPage.Save, "\nThe 3d manufacturing format is a zipped .xml format used in the 3d printing industry. It's an alternative standard to the old stl files. \n", 0)]
sealed class ThreeMFSave : FileScanBase
{
    /// <summary>
    /// Count of vertices already appended to the current object's merged mesh; it is added to each
    /// triangle index of the next mesh.
    /// </summary>
    private int vertexOffset;

    public ThreeMFSave(NotifyHandler handler, LogCallback log, string file, bool conf) : base(handler, log, file, conf)
    {
        SetVertexOffset(0);
    }

    private int GetVertexOffset()
    {
        return vertexOffset;
    }
    private void SetVertexOffset(int i)
    {
        vertexOffset = i;
    }


    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetSourcePath()))
        {
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        }

        StartOperation();

        // Progress is reported once, as 1 of 100, before the model is built.
        GetContext()?.Invoke(ResourceStrings2.SavingLabel(), 1, 100, string.Empty);

        Model obj = BuildModel();

        // Building and serializing into memory first means a failure there throws before
        // FileMode.Create truncates any existing file.
        XmlSerializer ser = new XmlSerializer(typeof(Model));
        MemoryStream mem = new MemoryStream();
        ser.Serialize(mem, obj);
        mem.Position = 0;

        // Disposing the archive writes the zip directory, and leaveOpen false closes the file
        // stream along with it.
        using (var fs = new FileStream(GetSourcePath(), FileMode.Create))
        using (var archive = new ZipArchive(fs, ZipArchiveMode.Create, leaveOpen: false))
        {
            var mod = archive.CreateEntry(ResourceStrings.GetString(1582407476));

            using (var entrystream = mod.Open())
            {
                mem.WriteTo(entrystream);
            }

            using (var text = new StreamWriter(archive.CreateEntry(ResourceStrings.GetString(1582407442)).Open()))
            {
                text.WriteLine(ResourceStrings.GetString(1582413196));
            }

            using (var text = new StreamWriter(archive.CreateEntry(ResourceStrings.GetString(1582407324)).Open()))
            {
                text.WriteLine(ResourceStrings.GetString(1582413443));
            }
        }

        // Reached only when every step above completed without an exception; the callback then
        // gets false and null.
        StopOperation();
        callback?.Invoke(false, null);
    }
    Model BuildModel()
    {
        Model model = new Model();

        model.Metadata = new List<MetadataEntry>();
        model.Metadata.Add(new MetadataEntry() { Name = ResourceStrings.GetString(1582413749), Text = ResourceStrings.GetString(1582413735) + ThemeConfig.GetTitleLabel() });

        model.Lang = ResourceStrings.GetString(1582411856);
        model.Xmlns = ResourceStrings.GetString(1582411844);
        model.Unit = ResourceStrings.GetString(1582411780);

        model.Resources = new Resources2()
        {
            BaseMaterials = new BaseMaterials()
            {
                Id = 1,
                Bases = new List<BaseMaterial>()
            },
            Objects = new List<ModelObject>()
        };

        model.Build = new BuildDocument()
        {
            Items = new List<BuildItem>()
        };

        // Ids start at 1 and rise by one per object; each BuildItem uses the same id to place its
        // object.
        int objectId = 1;

        string baseName = ResourceStrings.GetString(1582411831); // Base name for the list entries

        foreach (RenderContext fStl in FilterObjects(GetRecursive()))
        {
            // Triangle indices are local to each object, so the offset restarts at 0 for every new
            // object.
            SetVertexOffset(0);

            // The material count taken before adding is the new material's index: the third object
            // gets 2, the name base name plus "2", and PIndex 2, while PropertyId 1 matches
            // BaseMaterials Id 1. First() throws if the object has no children.
            int materialCount = model.Resources.BaseMaterials.Bases.Count;
            string resultString = $"{baseName}{materialCount}";

            BaseMaterial mat = new BaseMaterial
            {
                Name = resultString,
                Displaycolor = BitmapHelpers.ToHexString(((EditableObject)fStl).GetChildren().First().GetColor())
            };
            model.Resources.BaseMaterials.Bases.Add(mat);

            ModelObject objType = new ModelObject()
            {
                PIndex = materialCount,
                PropertyId = 1,
                Type = ResourceStrings.GetString(1582455647)
            };

            objType.Name = fStl.Name;

            objType.Id = objectId;
            objType.Meshes = new List<Mesh2>();

            Mesh2 meshGroup = new Mesh2()
            {
                Triangles = new TrianglesXmlObject()
                {
                    Triangle = new List<Triangle5>()
                },
                Vertices = new MeshVertices()
                {
                    Vertices = new List<MeshVertex>()
                }
            };

            // The foreach casts each child to Mesh, so a child of another type throws
            // InvalidCastException.
            foreach (Mesh item in ((EditableObject)fStl).GetChildren())
            {
                AddMesh(meshGroup, item);
            }
            // Meshes copied from child items follow the direct ones in the same merged vertex
            // list, and the offset carries on across both loops.
            foreach (ChildItem item in fStl.GetChildren())
            {
                foreach (Mesh item2 in item.CopyChildren())
                {
                    AddMesh(meshGroup, item2);
                }
            }

            objType.Meshes.Add(meshGroup);
            model.Resources.Objects.Add(objType);

            BuildItem build = new BuildItem();
            build.Objectid = objectId;
            build.Transform = ResourceStrings.GetString(1582411815);
            model.Build.Items.Add(build);

            objectId++;
        }


        return model;
    }

    private void AddMesh(Mesh2 a, Mesh t)
    {
        // Vertices are stored after TransformPoint, so the file holds transformed coordinates, not
        // the mesh's local ones.
        for (int i = 0; i < t.GetVertices().Length; i++)
        {
            Vector3 point = t.TransformPoint(t.GetVertices()[i]);
            a.Vertices.Vertices.Add(new MeshVertex()
            {
                X = point.X,
                Y = point.Y,
                Z = point.Z
            });
        }
        // Example: if 8 vertices came before, a triangle (0, 1, 2) of this mesh is written as (8,
        // 9, 10).
        for (int i = 0; i < t.GetTriangles().Length; i++)
        {
            Triangle5 tex = new Triangle5();
            tex.V1 = t.GetTriangles()[i].Indices[0] + GetVertexOffset();
            tex.V2 = t.GetTriangles()[i].Indices[1] + GetVertexOffset();
            tex.V3 = t.GetTriangles()[i].Indices[2] + GetVertexOffset();
            a.Triangles.Triangle.Add(tex);
        }
        // Must follow the triangle loop, which needs the offset from before this mesh's vertices
        // were added.
        SetVertexOffset(GetVertexOffset() + t.GetVertices().Length);
    }
}
