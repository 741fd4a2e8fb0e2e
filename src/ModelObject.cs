/*
 * Maps an object element of the 3D manufacturing core namespace for XmlSerializer, with its mesh
 * children and its id, type, name, pid and pindex attributes. SumTriangles adds up the triangle
 * counts across all meshes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot(ElementName = "object", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class ModelObject {
    [XmlElement(ElementName = "mesh", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<Mesh2> Meshes { get; set; }

    [XmlAttribute(AttributeName = "id")]
    public int Id { get; set; }

    [XmlAttribute(AttributeName = "type")]
    public string Type { get; set; }

    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }

    [XmlAttribute(AttributeName = "pid")]
    public int PropertyId { get; set; } = -1;

    [XmlAttribute(AttributeName = "pindex")]
    public int PIndex { get; set; } = -1;

    /// <summary>
    /// For example, two meshes holding 3 and 5 triangles return 8.
    /// </summary>
    public int SumTriangles() {
        if (Meshes.Count > 0) {
            return Meshes.Sum(mesh => mesh.Triangles.Triangle.Count);
        }
        return 0;
    }
}
