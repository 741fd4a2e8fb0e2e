using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The XmlSerializer matches these element and attribute names exactly and case-sensitively, so
/// renaming one changes which XML is read.
/// </summary>
[XmlRoot(ElementName = "object")]
public sealed class MeshObject
{
    private Mesh3 mesh;
    private string id;

    [XmlElement(ElementName = "mesh")]
    public Mesh3 Mesh { get => mesh; set => mesh = value; }

    [XmlAttribute(AttributeName = "id")]
    public string Id { get => id; set => id = value; }

    /// <summary>Same as Mesh (the name the AMF exporter and importer use); not written to XML.</summary>
    [XmlIgnore]
    public Mesh3 MeshContent { get => mesh; set => mesh = value; }

    /// <summary>
    /// Totals the triangles over every volume. An empty volume list gives 0, and a null Mesh
    /// throws.
    /// </summary>
    public int SumCounts()
    {
        Volume2 volume = default;
        int count = 0;

        foreach (Volume2 item in Mesh.Volumes)
        {
            volume = item;
            count += volume.Triangles.Count;
        }

        return count;
    }

    /// <summary>Same as SumCounts (the name some callers use).</summary>
    public int CountTriangles()
    {
        return SumCounts();
    }
}
