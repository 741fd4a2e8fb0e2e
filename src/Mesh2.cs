/*
 * Maps a 3MF core mesh element, with its vertices and triangles children, for XmlSerializer.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "mesh", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Mesh2
{
    private MeshVertices vertices;
    /// <summary>
    /// When deserializing, either property stays null if its element is missing or sits in another
    /// namespace.
    /// </summary>
    [XmlElement(ElementName = "vertices", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public MeshVertices Vertices { get => vertices; set => vertices = value; }
    private TrianglesXmlObject triangles;
    [XmlElement(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public TrianglesXmlObject Triangles { get => triangles; set => triangles = value; }
}
