using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A 3MF &lt;triangles&gt; element.
/// </summary>
[XmlRoot(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class MeshTriangles
{
    [XmlElement(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<Triangle5> Triangles { get; set; }
}
