/*
 * Imports AMF models by reading the first entry of a zip archive as XML into an AmfDocument. Each
 * object's triangles become FaceMesh instances with per-triangle normals and optional material
 * colours, and these are added to importedObjects. A flag set at construction chooses between one
 * merged mesh per object, whose corner positions go to meshTriangles, and one welded mesh per
 * volume grouped under the file name. DoWork checks the path and then runs the export. EdgeCut is
 * a small value type holding a segment's two endpoints plus triangle, neighbour and edge indices,
 * and SceneBuilder draws a fixed two-oval-and-rectangle shape.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

[ImageAttribute(".amf", SettingsPage.Open, "\nThe additive manufacturing format is a zipped .xml format used in the 3d printing industry. It's an alternative standard to the old stl files. \n", 0)]
internal sealed class AmfModelImporter : ModelImporter
{
    /// <summary>
    /// When true, which is the default, all volumes of an object are merged into one mesh; when
    /// false, each volume becomes its own mesh.
    /// </summary>
    private bool mergeVolumes = true;

    public AmfModelImporter(CommandCallback binFile, LogCallback bed, string path, bool merge = true) : base(binFile, bed, path)
    {
        mergeVolumes = merge;
        // Set here for the merged path; ExportModels sets it back to false when merging is off.
        useImportedMeshes = true;
    }

    protected override void DoWork()
    {
        // Fails before the archive is opened when no path is set.
        if (string.IsNullOrEmpty(GetFilePath())) throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        ExportModels();
    }

    public void ExportModels()
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(AmfDocument));
        AmfDocument deserialize = null;
        using (ZipArchive zipFile = ZipFile.OpenRead(GetFilePath()))
        {
            // Only the first archive entry is read; any further entries are ignored.
            ZipArchiveEntry zipEntry = zipFile.Entries.FirstOrDefault<ZipArchiveEntry>();
            if (zipEntry != null)
            {
                using (Stream systemStream = zipEntry.Open())
                {
                    deserialize = (AmfDocument)xmlSerializer.Deserialize(systemStream);
                }
            }
        }
        if (mergeVolumes)
        {
            foreach (MeshObject item in deserialize.Objects)
            {
                // Holds the material id used for the merged mesh. It is reassigned per volume, so
                // after the loop it names the last volume's material, or keeps this resource value
                // if the object has no volumes.
                var m = new { TargetId = ResourceStrings.GetString(1582531355) };
                // Despite their names, this list collects one normal per triangle, and the next
                // list collects the three corner positions of each triangle in order.
                var vertices = new List<Vector3>();
                var indices = new List<Vector3>();

                int total = item.CountTriangles();
                // Progress is logged about 30 times per object. For 300 triangles, steps is 10:
                // the first triangle logs since 0 < 1, and the next logs come at v = 11, then 21,
                // and so on. Under 30 triangles steps is 0, so every triangle logs. v and UP carry
                // across volumes, so the count spans the whole object.
                int steps = total / 30;
                int UP = 0;
                int v = 0;
                foreach (Volume2 objectmesh in item.MeshContent.Volumes)
                {
                    m = new
                    {
                        TargetId = objectmesh.Materialid
                    };
                    foreach (Triangle4 triangle in objectmesh.Triangles)
                    {
                        // Each triangle's vertex fields index into the object's shared vertex
                        // list, not into the volume.
                        Vector3 p = new Vector3(item.MeshContent.Vertices.Items[triangle.Vertex1].Coordinates.X, item.MeshContent.Vertices.Items[triangle.Vertex1].Coordinates.Y, item.MeshContent.Vertices.Items[triangle.Vertex1].Coordinates.Z);
                        Vector3 p2 = new Vector3(item.MeshContent.Vertices.Items[triangle.Vertex2].Coordinates.X, item.MeshContent.Vertices.Items[triangle.Vertex2].Coordinates.Y, item.MeshContent.Vertices.Items[triangle.Vertex2].Coordinates.Z);
                        Vector3 p3 = new Vector3(item.MeshContent.Vertices.Items[triangle.Vertex3].Coordinates.X, item.MeshContent.Vertices.Items[triangle.Vertex3].Coordinates.Y, item.MeshContent.Vertices.Items[triangle.Vertex3].Coordinates.Z);
                        // The normal follows corner order: corners (0,0,0), (1,0,0) and (0,1,0)
                        // give (0,0,1), and reversing the winding flips it.
                        vertices.Add(Vector3.Cross(p2 - p, p3 - p).Normalized());
                        indices.Add(p);
                        indices.Add(p2);
                        indices.Add(p3);
                        v++;
                        if (UP * steps < v)
                        {
                            UP++;
                            ProgressReporter.Log(v, total, ResourceStrings2.mlf());
                        }
                    }
                }
                // One id is reserved per triangle of the merged object, and the next model colour
                // is kept unless a material matches below.
                FaceMesh fStl = new FaceMesh(AppSettings.ReserveNextId(vertices.Count), AppSettings.NextModelColor());
                var mat = deserialize.Materials.Where(a => a.Id == m.TargetId).FirstOrDefault();
                if (mat != null)
                {
                    // Material channels are scaled by 255 and truncated, so 0.5 becomes 127.
                    fStl.SetSafeColor(new SKColor((byte)(mat.Color.Red * 255), (byte)(mat.Color.Green * 255), (byte)(mat.Color.Blue * 255), (byte)(mat.Color.Alpha * 255)));
                }
                // Triangle i gets normal i, so the mesh triangles, the normals and each group of
                // three positions in meshTriangles share one order.
                fStl.AssignTriangles(new Triangle2[vertices.Count]);
                for (int i = 0; i < fStl.GetTriangles().Length; i++)
                {
                    fStl.GetTriangles()[i].Normal = vertices[i];
                }
                meshTriangles.Add(indices.ToArray());
                // Named from the file name and the object id, joined by resource strings.
                importedObjects.Add(new RenderContext(GetFileName() + ResourceStrings.GetString(1582406589) + item.Id + ResourceStrings.GetString(1582499342), fStl));
            }
        }
        else
        {
            // Cleared because this path adds no entries to meshTriangles.
            useImportedMeshes = false;
            foreach (MeshObject item in deserialize.Objects)
            {
                _ = item.CountTriangles() / 30;
                List<FaceMesh> meshes = new List<FaceMesh>();
                foreach (var objectmesh in item.MeshContent.Volumes)
                {
                    // Each volume gets its own mesh, with ids reserved for its triangles and a
                    // gray default colour.
                    FaceMesh fStl = new FaceMesh(AppSettings.ReserveNextId(objectmesh.Triangles.Count), SKColors.Gray);
                    fStl.AssignTriangles(new Triangle2[objectmesh.Triangles.Count]);
                    List<Vector3> distinctDbg = new List<Vector3>();
                    int v = 0;
                    foreach (Triangle4 triangle in objectmesh.Triangles)
                    {
                        Vector3 p = new Vector3(item.MeshContent.Vertices.Items[triangle.Vertex1].Coordinates.X, item.MeshContent.Vertices.Items[triangle.Vertex1].Coordinates.Y, item.MeshContent.Vertices.Items[triangle.Vertex1].Coordinates.Z);
                        Vector3 p2 = new Vector3(item.MeshContent.Vertices.Items[triangle.Vertex2].Coordinates.X, item.MeshContent.Vertices.Items[triangle.Vertex2].Coordinates.Y, item.MeshContent.Vertices.Items[triangle.Vertex2].Coordinates.Z);
                        Vector3 p3 = new Vector3(item.MeshContent.Vertices.Items[triangle.Vertex3].Coordinates.X, item.MeshContent.Vertices.Items[triangle.Vertex3].Coordinates.Y, item.MeshContent.Vertices.Items[triangle.Vertex3].Coordinates.Z);
                        fStl.GetTriangles()[v].Normal = Vector3.Cross(p2 - p, p3 - p).Normalized();
                        distinctDbg.Add(p);
                        distinctDbg.Add(p2);
                        distinctDbg.Add(p3);
                        v++;
                    }
                    // The flat list holds three corners per triangle in triangle order; for every
                    // volume, welding runs before neighbours are assigned.
                    fStl.WeldVertices(distinctDbg.ToArray(), 30, 30, true, null);
                    fStl.AssignNeighbors(60, 35, true);
                    // Unlike the merged path, each volume looks up its own material.
                    var mat = deserialize.Materials.Where(a => a.Id == objectmesh.Materialid).FirstOrDefault();
                    if (mat != null)
                    {
                        fStl.SetSafeColor(new SKColor((byte)(mat.Color.Red * 255), (byte)(mat.Color.Green * 255), (byte)(mat.Color.Blue * 255), (byte)(mat.Color.Alpha * 255)));
                    }
                    meshes.Add(fStl);
                }
                // All of an object's volume meshes go into one entry named after the file.
                importedObjects.Add(new RenderContext(GetFileName(), meshes));
            }
        }
    }
}

/// <summary>
/// Value type for a segment between two points, tied by index to a triangle, two neighbours and two
/// edges.
/// </summary>
internal struct EdgeCut
{
    public Coordinate3D FirstPoint;

    public Coordinate3D SecondPoint;

    public int TriangleIndex;

    public int FirstNeighbor;

    public int SecondNeighbor;

    public int FirstEdge;

    public int SecondEdge;

    /// <summary>
    /// The two edges start at -1, which marks them as unset.
    /// </summary>
    public EdgeCut(Coordinate3D start, Coordinate3D end, int first, int second, int third)
    {
        FirstPoint = start;
        SecondPoint = end;
        TriangleIndex = first;
        FirstNeighbor = second;
        SecondNeighbor = third;
        FirstEdge = -1;
        SecondEdge = -1;
    }

    /// <summary>
    /// Builds a bare segment: all five index fields start at -1, the unset mark.
    /// </summary>
    public EdgeCut(Coordinate3D start, Coordinate3D end)
    {
        FirstPoint = start;
        SecondPoint = end;
        TriangleIndex = -1;
        FirstNeighbor = -1;
        SecondNeighbor = -1;
        FirstEdge = -1;
        SecondEdge = -1;
    }

    /// <summary>
    /// FirstPoint and SecondPoint swap, and so do the neighbours and the edges. TriangleIndex stays
    /// put, so calling this twice restores the original.
    /// </summary>
    public void Swap()
    {
        Coordinate3D temp = FirstPoint;
        FirstPoint = SecondPoint;
        SecondPoint = temp;
        int tempIndex = FirstNeighbor;
        FirstNeighbor = SecondNeighbor;
        SecondNeighbor = tempIndex;
        int tempFourth = FirstEdge;
        FirstEdge = SecondEdge;
        SecondEdge = tempFourth;
    }
}

internal sealed class SceneBuilder : CanvasBase
{
    protected override void DrawCanvas()
    {
        // The two ovals differ only in their second argument, 0 and 0.4; the accent rectangle is
        // drawn after both.
        DrawFilledOval(ThemeConfig.GetBorderFillColor(), 0f, 0f, 0.6f, 2f);
        DrawFilledOval(ThemeConfig.GetBorderFillColor(), 0.4f, 0f, 0.6f, 2f);
        DrawRectangle(0.3f, 0f, 0.4f, 1f, ThemeConfig.GetAccentFillColor(), false, 1f);
    }
}
