/*
 * Maps an XML vertices element in a fixed namespace to a list of Vertex2 items, one per vertex
 * child element. The list is stored as given and may be null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertices", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class VertexCollection
{
    private List<Vertex2> vertices;
    [XmlElement(ElementName = "vertex", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<Vertex2> Vertices
    {
        get
        {
            return vertices;
        }
        set
        {
            vertices = value;
        }
    }
}
