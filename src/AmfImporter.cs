/*
 * Reads an AMF file as a zip archive, deserializes its first entry as XML into an AMFRoot, and
 * turns each object into importer results. When importSlice is set (the default), each object's
 * triangles become one flat vertex array in MeshTriangles plus one Mesh that holds only face
 * normals and a material color. Otherwise each volume is built into its own Mesh through
 * BuildFromTriangleSoup, and the meshes are grouped per object. Execute checks the path and then
 * calls LoadModel, which appends to the inherited MeshTriangles and Objects collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using FCore.objects;
using SkiaSharp;

[ToolbarHint(".amf", CommandCategory.Open, "\r\nThe additive manufacturing format is a zipped .xml format used in the 3d printing industry. It's an alternative standard to the old stl files. \r\n", 0)]
internal sealed class AmfImporter : ImportOperation
{
    /// <summary>
    /// Selects which of the two output branches LoadModel takes.
    /// </summary>
    private bool importSlice = true;
    public AmfImporter(MessageCallback p, LogCallback t, string file, bool importslice = true) : base(p, t, file)
    {
        importSlice = importslice;
        // Starts as true; the per-volume branch of LoadModel sets it back to false because that
        // branch fills no MeshTriangles.
        HasMeshData = true;
    }

    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            throw new ArgumentNullException("No File name");
        }

        LoadModel();
    }

    public void LoadModel()
    {
        AMFRoot root = null;
        using (ZipArchive archive = ZipFile.OpenRead(GetFilePath()))
        {
            // Only the first entry in the archive is read, whatever its name.
            ZipArchiveEntry firstFile = archive.Entries.FirstOrDefault();
            if (firstFile != null)
            {
                using (Stream readStream = firstFile.Open())
                {
                    XmlSerializer xmlFormat = new(typeof(AMFRoot));
                    root = (AMFRoot)xmlFormat.Deserialize(readStream);
                }
            }
        }

        if (importSlice)
        {
            foreach (var o in root.Objects)
            {
                var meshvert = new List<Vector33>();
                List<Vector33> meshatt = new List<Vector33>();
                int num = o.SumCounts();
                // Progress is logged about every num/30 triangles: with num 3000, onepercent is
                // 100, so logs fire at triangles 1, 101, 201 and so on. With num below 30,
                // onepercent is 0 and every triangle logs.
                int onepercent = num / 30;
                int pers = 0;
                int currentvert = 0;
                string materialid = EncodedStringTable.LookupString(-2032480250);
                var vertex = o.Mesh.Vertices.Items;
                foreach (var t in o.Mesh.Volumes)
                {
                    // Each volume overwrites this, so the object is colored by the last volume's
                    // material.
                    materialid = t.Materialid;
                    foreach (var v in t.Triangles)
                    {
                        // Triangle vertex fields are indexes into the object's shared vertex list.
                        var c1 = vertex[v.Vertex1].Coordinates;
                        var c2 = vertex[v.Vertex2].Coordinates;
                        var c3 = vertex[v.Vertex3].Coordinates;
                        Vector33 p1 = new(c1.X, c1.Y, c1.Z);
                        Vector33 p2 = new(c2.X, c2.Y, c2.Z);
                        Vector33 p3 = new(c3.X, c3.Y, c3.Z);
                        // The normal is the cross product of the two edges leaving p1, so the
                        // triangle's winding decides which way it points.
                        meshatt.Add(Vector33.Cross(p2 - p1, p3 - p1).Normalized());
                        meshvert.Add(p1);
                        meshvert.Add(p2);
                        meshvert.Add(p3);
                        currentvert++;
                        if (pers * onepercent < currentvert)
                        {
                            pers++;
                            ProgressReporter.Log(currentvert, num, LocalizedStrings.LocalizedText1422());
                        }
                    }
                }

                Mesh me = new Mesh(SceneState.NextObjectColor());
                // Without a matching material, the mesh keeps the next scene color it was created
                // with. Channels are scaled from 0..1 to bytes, so 0.5 becomes 127.
                var norm = root.Materials.Where(x => x.Id == materialid).FirstOrDefault();
                if (norm != null)
                    me.SetMeshColor(new SKColor((byte)(norm.Color.Red * 255f), (byte)(norm.Color.Green * 255f), (byte)(norm.Color.Blue * 255f), (byte)(norm.Color.Alpha * 255f)));
                // One triangle slot per stored normal, so triangle i pairs with vertices 3i to
                // 3i+2 of the array added to MeshTriangles.
                me.SetTriangleArray(new Triangle2[meshatt.Count]);
                for (int i = 0; i < me.GetTriangles().Length; i++)
                {
                    me.GetTriangles()[i].FaceNormal = meshatt[i];
                }
                MeshTriangles.Add(meshvert.ToArray());

                // The group name joins the file name, the object id and a fixed suffix.
                Objects.Add(new ObjectGroup(GetFileName() + "_" + o.Id + EncodedStringTable.LookupString(-2032509569), me));
            }
        }
        else
        {
            // This branch adds nothing to MeshTriangles, because each mesh receives its vertices
            // through BuildFromTriangleSoup.
            HasMeshData = false;
            foreach (var o in root.Objects)
            {
                List<Mesh> obj0 = new List<Mesh>();
                var vertex = o.Mesh.Vertices.Items;
                foreach (var v in o.Mesh.Volumes)
                {
                    Mesh me = new(SKColors.Gray);
                    // Sized per volume, so currentvert can index it directly while the normals are
                    // written.
                    me.SetTriangleArray(new Triangle2[v.Triangles.Count]);

                    List<Vector33> meshvert = new();
                    int currentvert = 0;
                    foreach (var ve in v.Triangles)
                    {
                        var c1 = vertex[ve.Vertex1].Coordinates;
                        var c2 = vertex[ve.Vertex2].Coordinates;
                        var c3 = vertex[ve.Vertex3].Coordinates;
                        Vector33 p1 = new(c1.X, c1.Y, c1.Z);
                        Vector33 p2 = new(c2.X, c2.Y, c2.Z);
                        Vector33 p3 = new(c3.X, c3.Y, c3.Z);
                        me.GetTriangles()[currentvert].FaceNormal = Vector33.Cross(p2 - p1, p3 - p1).Normalized();
                        meshvert.Add(p1);
                        meshvert.Add(p2);
                        meshvert.Add(p3);
                        currentvert++;
                    }

                    me.BuildFromTriangleSoup(meshvert.ToArray(), 30, 30, true, null);
                    me.FinishBuild(60, 35, true);
                    // Materials are looked up per volume here, so each volume mesh can replace its
                    // gray default with its own color.
                    var norm = root.Materials.Where(x => x.Id == v.Materialid).FirstOrDefault();
                    if (norm != null)
                        me.SetMeshColor(new SKColor((byte)(norm.Color.Red * 255f), (byte)(norm.Color.Green * 255f), (byte)(norm.Color.Blue * 255f), (byte)(norm.Color.Alpha * 255f)));
                    obj0.Add(me);

                }
                // Creates one group per object, holding one mesh per volume.
                Objects.Add(new ObjectGroup(GetFileName(), obj0));
            }
        }
    }

}
