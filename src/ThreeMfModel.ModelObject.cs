using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot(ElementName = "object", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class ModelObject
{
    [XmlElement(ElementName = "mesh", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<Mesh2> Meshes { get; set; }

    [XmlAttribute(AttributeName = "id")]
    public int Id { get; set; }

    [XmlAttribute(AttributeName = "type")]
    public string Type { get; set; }

    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }

    /// <summary>
    /// Defaults to -1 so that an object read without a pid attribute differs from one whose pid is
    /// 0.
    /// </summary>
    [XmlAttribute(AttributeName = "pid")]
    public int PId { get; set; } = -1;

    /// <summary>
    /// Same rule as PId: -1 marks an absent pindex attribute, since 0 is a valid index.
    /// </summary>
    [XmlAttribute(AttributeName = "pindex")]
    public int PIndex { get; set; } = -1;

    /// <summary>
    /// Sums triangles across every mesh of this object. Throws if Meshes is null, which happens
    /// when the XML has no mesh element and nothing assigns the list, or if a mesh lacks its
    /// triangles element.
    /// </summary>
    public int CountMeshTriangles()
    {
        if (Meshes.Count > 0)
        {
            return Meshes.Sum(mesh => mesh.Triangles.Triangles.Count);
        }
        return 0;
    }
}
