/*
 * Maps a 3MF mesh element: XmlSerializer fills one vertex collection and one triangle collection,
 * both bound to the 3MF core namespace so that child elements in that namespace are matched.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "mesh", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Mesh2 {
	private VertexCollection vertices;

	private TriangleCollection triangles;

	[XmlElement(ElementName = "vertices", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public VertexCollection Vertices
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

	[XmlElement(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public TriangleCollection Triangles
	{
		get
		{
			return triangles;
		}
		set
		{
			triangles = value;
		}
	}
}
