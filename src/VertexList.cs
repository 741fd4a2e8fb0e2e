using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The AMF &lt;vertices&gt; element of a mesh.
/// </summary>
[XmlRoot(ElementName = "vertices")]
public sealed class VertexList
{
    [XmlElement(ElementName = "vertex")]
    public List<Vertex> Items { get; set; }
}
