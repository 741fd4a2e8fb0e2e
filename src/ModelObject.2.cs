/*
 * Describes one XML object element that carries an id attribute and a mesh child, and counts its
 * triangles by adding up the triangle lists of every volume in that mesh.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "object")]
public sealed class ModelObject
{
    private Mesh3 mesh;
    private string id;
    [XmlElement(ElementName = "mesh")]
    public Mesh3 MeshContent
    {
        get
        {
            return mesh;
        }
        set
        {
            mesh = value;
        }
    }

    [XmlAttribute(AttributeName = "id")]
    public string Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public int CountTriangles()
    {
        int count = 0;
        // Throws NullReferenceException if MeshContent or its Volumes list is null.
        foreach (Volume volume in MeshContent.Volumes)
        {
            count += volume.Triangles.Count;
        }
        return count;
    }
}
