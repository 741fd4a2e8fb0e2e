/*
 * XML serialization classes in the 3MF core namespace: a wrapper for a mesh's vertex list and a
 * triangle element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertices", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class MeshVertices
{
    List<MeshVertex> vertex;

    [XmlElement(ElementName = "vertex", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<MeshVertex> Vertices { get { return vertex; } set { vertex = value; } }
}

[XmlRoot(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Triangle5
{
    /// <summary>
    /// In 3MF, v1, v2 and v3 are indices into the mesh's vertex list and name the triangle's three
    /// corners.
    /// </summary>
    [XmlAttribute(AttributeName = "v1")]
    public int V1 { get; set; }

    [XmlAttribute(AttributeName = "v2")]
    public int V2 { get; set; }

    [XmlAttribute(AttributeName = "v3")]
    public int V3 { get; set; }
}

