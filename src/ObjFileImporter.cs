/*
 * Imports a Wavefront .obj file as one mesh. Execute opens the path as ASCII text and hands the
 * reader to ParseLines, which reads it twice: once to count lines for progress, then again to
 * collect vertex lines and fan-triangulate faces. Each triangle adds three vertex copies to tris
 * and one normal to norms. At the end the flat vertex array goes to MeshTriangles, and a Mesh with
 * one triangle slot per normal is wrapped in an ObjectGroup named after the file and added to
 * Objects.
 */
using FCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using FCore.objects;
using System.Text;

[ToolbarHint(".obj", CommandCategory.Open,
    "\r\n    (Wavefront .obj file) Used in the animation industry. When importing them the program only reads the triangles. Other polygons are converted back to 1 or multiple triangles. Textures are ignored.\r\n    ", 0)]
internal sealed class ObjFileImporter : ImportOperation
{
    /// <summary>
    ///  *.obj wavefront importer
    /// </summary>
    public ObjFileImporter(MessageCallback messageCallback, LogCallback type, string path) : base(messageCallback, type, path)
    {
        this.HasMeshData = true;
    }
    /// <summary>
    /// Only the space character separates tokens; tabs are not split on.
    /// </summary>
    private static char[] splitvalue = new char[] { ' ' };

    protected override void Execute()
    {
        StreamReader sr = null;
        // A null or empty path fails before any file is opened.
        if (string.IsNullOrEmpty(GetFilePath()))
            throw (new ArgumentNullException("import path is null"));
        using (Stream stream = File.OpenRead(GetFilePath()))
        using (sr = new StreamReader(stream, System.Text.Encoding.ASCII, true, 2048))
        {
            ParseLines(sr);
        }
    }
    public void ParseLines(StreamReader file)
    {
        List<Vector33> vertices = new List<Vector33>();
        List<Vector33> tris = new List<Vector33>();
        List<Vector33> norms = new List<Vector33>();
        int progress = 0;
        string line;
        //tel eerst het aantal regels in het file
        while (file.ReadLine() != null)
            progress++;
        //reset stream position
        file.BaseStream.Position = 0;

        //maak nieuwe stl aan
        Mesh stl = new Mesh(SceneState.NextObjectColor());
        int p = progress / 30;
        int pininc = 0;
        int incline = 0;
        while ((line = file.ReadLine()) != null)
        {
            incline++;
            // Blank and comment lines also skip the progress check below.
            if (line.Trim() == string.Empty || line.StartsWith("#"))
                continue;
            string[] values;
            try
            {
                line = line.Trim(splitvalue);
                line = line.Replace("   ", " ").Replace("  ", " ").Trim();
                values = line.Split(splitvalue, StringSplitOptions.RemoveEmptyEntries);

                switch (values[0])
                {
                    // The invariant culture makes the period the decimal mark; a fourth (weight)
                    // value is ignored.
                    case "v":
                        float x = float.Parse(values[1], CultureInfo.InvariantCulture);
                        float y = float.Parse(values[2], CultureInfo.InvariantCulture);
                        float z = float.Parse(values[3], CultureInfo.InvariantCulture);
                        Vector33 v = new Vector33(x, y, z);
                        vertices.Add(v);
                        break;
                    case "f"://polygonal face
                        if (values.Length < 3)
                            throw new System.FormatException(string.Format("resultaat van lengte {0} is ongeldig", 0));

                        //zet eerste vertex als constante
                        int v1 = int.Parse(values[1].Split('/')[0]) - 1;

                        // A face with n vertices (values.Length is n+1) yields n-2 triangles
                        // sharing v1: for example, 'f 1 2 3 4' gives (1,2,3) and (1,3,4).
                        int ib = values.Length - 3;
                        for (int i = 0; i < ib; i++)
                        {
                            //nieuwe vertices
                            int v2 = int.Parse(values[1 + (i + 1)].Split('/')[0]) - 1;
                            int v3 = int.Parse(values[1 + (i + 2)].Split('/')[0]) - 1;

                            //bereken normaal waarde
                            Vector33 normaal = Vector33.Cross(vertices[v2] - vertices[v1], vertices[v3] - vertices[v1]).Normalized();

                            //vul de lijsten met de driehoeken
                            tris.Add(vertices[v1]);
                            tris.Add(vertices[v2]);
                            tris.Add(vertices[v3]);
                            norms.Add(normaal);
                        }

                        break;
                    default:
                        break;
                }

            }
            catch (System.Exception)
            {
            }
            //als we verder in het file zijn aangekomen zet wat vooraan op de balk.
            if ((pininc * p) < incline)
            {
                pininc++;
                ProgressReporter.Log(incline, progress, LocalizedStrings.LocalizedText1422());
            }
        }
        // Triangle slots match norms one to one and get their FaceNormal in order; the positions
        // travel separately through MeshTriangles, three per triangle.
        stl.SetTriangleArray(new Triangle2[norms.Count]);
        for (int index = 0; index < stl.GetTriangles().Length; index++)
        {
            //geef argumenten aan stl mee
            stl.GetTriangles()[index].FaceNormal = norms[index];
        }
        MeshTriangles.Add(tris.ToArray());
        ObjectGroup newobject = new ObjectGroup(GetFileName(), stl);
        Objects.Add(newobject);
    }
}
