/*
 * Imports a 3MF file, which is a zip archive of XML model parts. Execute checks the path and then
 * opens the archive. Each model part under 3D/ is deserialized, and each object resource in it is
 * flattened into a vertex list with three entries per triangle, plus one face normal per triangle.
 * Each resource then gets a colour and a name, and create3mf turns it into a Mesh. That Mesh is
 * added to the inherited MeshTriangles and Objects collections, once per build item that
 * references the resource, or once untransformed if none does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using FCore.objects;
using SkiaSharp;

[ToolbarHint(".3mf", CommandCategory.Open, @"
The 3D manufacturing format is an .xml format used in the 3d printing industry. It's an alternative standard to the old stl files.
It might contain color information and seperate definitions of supports. Be aware that due to it being an xml it can be much slower with large meshes. 
", 0)]
internal sealed class ThreeMfImporter : ImportOperation
{
    public ThreeMfImporter(MessageCallback messageCallback, LogCallback logCallback, string path) :
        base(messageCallback, logCallback, path)
    {
        HasMeshData = true;
    }

    protected override void Execute()
    {
        // A null or empty path fails here, before any attempt to open the archive.
        if (string.IsNullOrEmpty(GetFilePath()))
        {
            throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
        }

        ProcessModelEntries();

    }

    public void ProcessModelEntries()
    {
        using (ZipArchive archive = ZipFile.OpenRead(GetFilePath()))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                // Only entries in the 3D folder with a .model extension are read, matched
                // case-insensitively, in archive order.
                if (entry.FullName.EndsWith(@".model", StringComparison.OrdinalIgnoreCase) &&
                    entry.FullName.StartsWith(@"3D/", StringComparison.OrdinalIgnoreCase))
                {
                    using (Stream entryStream = entry.Open())
                    {
                        processModel(entryStream);
                    }
                }
            }
        }
    }

    private void processModel(Stream stream)
    {
        Model file = (Model)new XmlSerializer(typeof(Model)).Deserialize(stream);
        foreach (var resource in file.Resources.Objects)
        {
            List<Vector33> verts = new List<Vector33>();
            List<Vector33> normals = new List<Vector33>();
            int workMaximum = 0;

            workMaximum = resource.SumTriangles();
            // Resources without triangles are skipped, so they produce no object.
            if (workMaximum == 0)
            {
                continue;
            }

            // Progress is logged about 30 times per resource. With 300 triangles, division is 10,
            // so logging happens at triangles 1, 11, 21 and so on. With fewer than 30 triangles,
            // division is 0, so every triangle is logged.
            int division = workMaximum / 30;
            int fi = 0;
            int tagCount = 0;

            // Triangles from every mesh of the resource go into one shared list, indexed into that
            // mesh's own vertex array.
            foreach (Mesh2 mesh in resource.Meshes)
            {
                foreach (Triangle5 triangle in mesh.Triangles.Triangle)
                {
                    Vector33 tvv1 = new Vector33(mesh.Vertices.Vertices[triangle.V1].X, mesh.Vertices.Vertices[triangle.V1].Y,
                        mesh.Vertices.Vertices[triangle.V1].Z);
                    Vector33 tvv2 = new Vector33(mesh.Vertices.Vertices[triangle.V2].X, mesh.Vertices.Vertices[triangle.V2].Y,
                        mesh.Vertices.Vertices[triangle.V2].Z);
                    Vector33 tvv3 = new Vector33(mesh.Vertices.Vertices[triangle.V3].X, mesh.Vertices.Vertices[triangle.V3].Y,
                        mesh.Vertices.Vertices[triangle.V3].Z);
                    // The normal follows the V1, V2, V3 order: it is the cross product of edges
                    // (V2−V1) and (V3−V1), normalized.
                    normals.Add(Vector33.Cross(tvv2 - tvv1, tvv3 - tvv1).Normalized());
                    verts.Add(tvv1);
                    verts.Add(tvv2);
                    verts.Add(tvv3);
                    tagCount++;
                    if (fi * division < tagCount)
                    {
                        fi++;
                        ProgressReporter.Log(tagCount, workMaximum, LocalizedStrings.LocalizedText1422());
                    }
                }
            }


            SKColor newc = SceneState.NextObjectColor();
            // The default colour is replaced only when both property ids are set and PIndex is a
            // valid index into the base materials.
            if (resource.PropertyId != -1 && resource.PIndex != -1 &&
                file.Resources.BaseMaterials != null && file.Resources.BaseMaterials.Bases != null &&
                file.Resources.BaseMaterials.Bases.Count > resource.PIndex)
            {
                newc = DrawingHelpers.ParseColor(file.Resources.BaseMaterials.Bases[resource.PIndex].Displaycolor);
            }

            string name = ListUtil.TextOf(resource.Name);
            if (string.IsNullOrEmpty(name))
            {
                // An unnamed resource is named after the file and its resource id.
                name = GetFileName() + @"." + resource.Id + @".stl";
            }

            if ((file.Build != null) && (file.Build.Items != null) &&
                file.Build.Items.Where(r => r.Objectid.Equals(resource.Id)).Count() > 0)
            {
                // Each build item referencing this object becomes a separate copy with its own
                // transform, suffixed .c1.stl, .c2.stl and so on.
                int tvi = 1;
                foreach (BuildItem buildItem in file.Build.Items.Where(r =>
                             r.Objectid.Equals(resource.Id)))
                {
                    create3mf(verts, normals, newc, name + @".c" + tvi + @".stl", buildItem.Transform);
                    tvi++;
                }
            }
            else
            {
                create3mf(verts, normals, newc, name, null);
            }
        }
    }

    private void create3mf(List<Vector33> thevert,
      List<Vector33> mpthenormals, SKColor newc, string name,
        string trans)
    {
        Mesh tmpobject = new Mesh(newc);
        // There is one Triangle2 per normal, so the triangle count equals the normals count, and
        // the vertex array holds three entries per triangle.
        tmpobject.SetTriangleArray(new Triangle2[mpthenormals.Count]);
        for (int ii = 0; ii < tmpobject.GetTriangles().Length; ii++)
        {
            tmpobject.GetTriangles()[ii].FaceNormal = mpthenormals[ii];
        }

        Vector33[] aux = thevert.ToArray();
        MeshTriangles.Add(aux);
        if (!string.IsNullOrEmpty(trans))
        {
            // A 3MF transform is twelve space-separated numbers. They are read as four consecutive
            // triples, and the last triple is the translation.
            float[] tvar = Array.ConvertAll(trans.Split(' '), float.Parse);
            if (tvar.Length == 12)
            {
                Matrix42 aa = new Matrix42();
                aa.wyb.SetXyz(new Vector33(tvar[0], tvar[1], tvar[2]));
                aa.wyc.SetXyz(new Vector33(tvar[3], tvar[4], tvar[5]));
                aa.wyd.SetXyz(new Vector33(tvar[6], tvar[7], tvar[8]));
                aa.wye.SetXyz(new Vector33(tvar[9], tvar[10], tvar[11]));
                aa.wye.W = 1f;
                tmpobject.ApplyMatrix(aa);
            }
            else
            {
                // A transform of any other length is reported, and the mesh is still added,
                // untransformed.
                AddInfo(EncodedStringTable.LookupString(-2032621265) + Environment.NewLine);
            }
        }

        Objects.Add(new ObjectGroup(name, tmpobject));
    }
}
