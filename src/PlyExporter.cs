/*
 * Writes the chosen models, plus the support meshes of their children, to a PLY file as ASCII text
 * or little-endian binary, depending on the settings. Execute first totals the vertex and triangle
 * counts for the header. The chosen writer then emits every vertex of every mesh before any face.
 * Each WriteVertices call appends a running total to vertexOffsets, and the face pass walks the
 * meshes in the same order, adding that mesh's offset to its local indices. The header counts come
 * from FilterObjects while the body comes from AppSettings.Models filtered by IsExported, so both
 * selections must yield the same meshes for the file to be consistent.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// <see href="https://en.wikipedia.org/wiki/PLY_(file_format)"/>
/// </summary>
[ImageAttribute(".ply",
    SettingsPage.Save,
    "\n     (Polygon file format) Used in some 3d scanners & dental industry\n    ",
    0)]
internal sealed class PlyExporter : FileScanBase
{
    /// <summary>
    /// Cumulative start index of each written mesh's vertices within the file. For example, meshes
    /// of 8 and 100 vertices give [0, 8, 108], so the second mesh's local index 0 is written as 8.
    /// </summary>
    private List<int> vertexOffsets;
    private FCore.pelleria.FExportPlySettings plySettings;

    public PlyExporter(NotifyHandler notifyHandler,
        LogCallback log,
        string fileName,
        FCore.pelleria.FExportPlySettings plySettings,
        bool recursive)
        : base(notifyHandler, log, fileName, recursive)
    {
        this.plySettings = plySettings;
        this.SetVertexOffsets(new List<int>());
    }

    private List<int> GetVertexOffsets()
    {
        return this.vertexOffsets;
    }

    private void SetVertexOffsets(List<int> array)
    {
        this.vertexOffsets = array;
    }

    protected override void Execute()
    {
        // The source path is the file to be written, so an empty path stops the export before
        // anything is created.
        if (string.IsNullOrEmpty(this.GetSourcePath()))
        {
            throw new ArgumentNullException("filename");
        }

        this.StartOperation();

        this.GetContext()?.Invoke(ResourceStrings2.GetExportCaption(), 1, 100, string.Empty);

        int pointcount = 0;
        int trianglecount = 0;

        // PLY states its element counts before the data, so the totals over the models and their
        // children are gathered before writing starts.
        foreach (RenderContext stl in FileScanBase.FilterObjects(this.GetRecursive()))
        {
            pointcount += stl.GetVertexCount();
            trianglecount += stl.GetTriangleCount();

            foreach (ChildItem sp in stl.GetChildren())
            {
                pointcount += sp.GetVertexCount();
                trianglecount += sp.GetTriangleCount();
            }
        }

        if (this.plySettings.Binary)
        {
            // File.Create replaces any existing file at the path.
            using (FileStream fs = File.Create(this.GetSourcePath()))
            {
                this.BinaryWrite(fs, pointcount, trianglecount);
            }
        }
        else
        {
            using (FileStream fs = File.Create(this.GetSourcePath()))
            {
                this.AsciiWrite(fs, pointcount, trianglecount);
            }
        }

        this.StopOperation();

        this.callback.Invoke(false, null);
    }

    private void AsciiWrite(Stream fs, int pointcount, int trianglecount)
    {
        using StreamWriter sw = new StreamWriter(fs, Encoding.ASCII);
        sw.WriteLine("ply");
        sw.WriteLine("format ascii 1.0");
        // An extra header line taken from the resource strings; the binary writer emits the same
        // line.
        sw.WriteLine(ResourceStrings.GetString(1582411288));
        sw.WriteLine("element vertex " + pointcount);
        sw.WriteLine("property float32 x");
        sw.WriteLine("property float32 y");
        sw.WriteLine("property float32 z");
        sw.WriteLine("element face " + trianglecount);
        sw.WriteLine("property list uint8 int32 vertex_indices");
        sw.WriteLine("end_header");
        this.GetVertexOffsets().Add(0);
        foreach (RenderContext stl in AppSettings.Models.Where(this.IsExported))
        {
            foreach (Mesh mesh in stl.GetMeshes())
            {
                this.WriteVertices(sw, mesh);
            }

            foreach (ChildItem supp in stl.GetChildren())
            {
                foreach (Mesh mesh in supp.GetSupportMeshes())
                {
                    this.WriteVertices(sw, mesh);
                }
            }
        }

        // Counts meshes, not triangles: it indexes vertexOffsets, so this pass must visit the
        // meshes in the same order as the vertex pass above.
        int triangleStart = 0;

        foreach (RenderContext stl in AppSettings.Models.Where(this.IsExported))
        {
            foreach (Mesh mesh in stl.GetMeshes())
            {
                this.WriteFaces(sw, mesh, this.GetVertexOffsets()[triangleStart]);
                triangleStart++;
            }

            foreach (ChildItem supp in stl.GetChildren())
            {
                foreach (Mesh mesh in supp.GetSupportMeshes())
                {
                    this.WriteFaces(sw, mesh, this.GetVertexOffsets()[triangleStart]);
                    triangleStart++;
                }
            }
        }
    }

    private void WriteVertices(StreamWriter sw, Mesh t)
    {
        for (int i = 0; i < t.GetVertices().Length; i++)
        {
            Vector3 pt = t.TransformPoint(t.GetVertices()[i]);

            // Only X and Y are shifted by the printer origin; Z is written unchanged.
            // InvariantCulture keeps '.' as the decimal separator in every locale.
            pt.X -= AppSettings.GetPrinterSettings().OriginX;
            pt.Y -= AppSettings.GetPrinterSettings().OriginY;

            sw.WriteLine(
                pt.X.ToString(CultureInfo.InvariantCulture) + " " +
                pt.Y.ToString(CultureInfo.InvariantCulture) + " " +
                pt.Z.ToString(CultureInfo.InvariantCulture));
        }

        this.GetVertexOffsets().Add(this.GetVertexOffsets().Last() + t.GetVertices().Length);
    }

    private void WriteFaces(StreamWriter sw, Mesh t, int pre)
    {
        for (int i = 0; i < t.GetTriangles().Length; i++)
        {
            // Every face is a triangle, so the list length written first is always 3.
            sw.Write("3");

            for (int j = 0; j < 3; j++)
            {
                sw.Write(" " + (t.GetTriangles()[i].VertexIndices[j] + pre));
            }

            sw.WriteLine();
        }
    }

    /// <summary>
    /// The header text ends each line with byte 10, '\n'. The body uses BinaryWriter, which
    /// writes little-endian, matching the declared format.
    /// </summary>
    private void BinaryWrite(Stream fs, int pointcount, int trianglecount)
    {
        using BinaryWriter bw = new BinaryWriter(fs, Encoding.ASCII);
        bw.Write(Encoding.ASCII.GetBytes("ply"));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("format binary_little_endian 1.0"));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes(ResourceStrings.GetString(1582411288)));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("element vertex " + pointcount.ToString()));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("property float32 x"));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("property float32 y"));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("property float32 z"));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("element face " + trianglecount.ToString()));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("property list uint8 int32 vertex_indices"));
        bw.Write((byte)10);
        bw.Write(Encoding.ASCII.GetBytes("end_header"));
        bw.Write((byte)10);
        this.GetVertexOffsets().Add(0);
        foreach (RenderContext stl in AppSettings.Models.Where(this.IsExported))
        {
            foreach (Mesh mesh in stl.GetMeshes())
            {
                this.WriteVertices(bw, mesh);
            }

            foreach (ChildItem supp in stl.GetChildren())
            {
                foreach (Mesh mesh in supp.GetSupportMeshes())
                {
                    this.WriteVertices(bw, mesh);
                }
            }
        }

        int triangleStart = 0;

        foreach (RenderContext stl in AppSettings.Models.Where(this.IsExported))
        {
            foreach (Mesh mesh in stl.GetMeshes())
            {
                this.WriteFaces(bw, mesh, this.GetVertexOffsets()[triangleStart]);

                triangleStart++;
            }

            foreach (ChildItem supp in stl.GetChildren())
            {
                foreach (Mesh mesh in supp.GetSupportMeshes())
                {
                    this.WriteFaces(bw, mesh, this.GetVertexOffsets()[triangleStart]);
                    triangleStart++;
                }
            }
        }
    }

    private void WriteVertices(BinaryWriter bw, Mesh t)
    {
        for (int i = 0; i < t.GetVertices().Length; i++)
        {
            Vector3 pt = t.TransformPoint(t.GetVertices()[i]);

            pt.X -= AppSettings.GetPrinterSettings().OriginX;
            pt.Y -= AppSettings.GetPrinterSettings().OriginY;

            // BinaryWriter writes each float as 4 bytes, matching the float32 properties in the
            // header.
            bw.Write(pt.X);
            bw.Write(pt.Y);
            bw.Write(pt.Z);
        }

        this.GetVertexOffsets().Add(this.GetVertexOffsets().Last() + t.GetVertices().Length);
    }

    private void WriteFaces(BinaryWriter bw, Mesh t, int pre)
    {
        for (int i = 0; i < t.GetTriangles().Length; i++)
        {
            // Each face takes 13 bytes: a uint8 count, then three 4-byte Int32 indices, as the
            // header declares.
            bw.Write((byte)3);

            for (int j = 0; j < 3; j++)
            {
                bw.Write(t.GetTriangles()[i].VertexIndices[j] + pre);
            }
        }
    }

    private bool IsExported(RenderContext current)
    {
        // Selected models are always exported. An unselected model is exported only when
        // GetRecursive() is false, so true exports just the selection and false exports every
        // model.
        return current.IsSelected() ? true : current.IsSelected() == this.GetRecursive();
    }
}
