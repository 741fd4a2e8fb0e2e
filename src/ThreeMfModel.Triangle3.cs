using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Only the types with an explicit namespace are tied to the 3MF core schema. Vertex, Mesh3,
/// Vertices and Volume map to elements with no namespace of their own.
/// </summary>
[XmlRoot(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Triangle3
{
    [XmlAttribute(AttributeName = "v1")]
    public int V1 { get; set; }

    [XmlAttribute(AttributeName = "v2")]
    public int V2 { get; set; }

    [XmlAttribute(AttributeName = "v3")]
    public int V3 { get; set; }
}
