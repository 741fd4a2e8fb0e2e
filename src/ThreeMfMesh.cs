/*
 * Binds a namespaced "mesh" element to its vertices and triangles children.
 * ModelObject.SumTriangles reads the triangle count through Triangles.Triangles.Count.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "mesh", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class ThreeMfMesh
{
	private VertexCollection vertices;

	private TriangleList triangles;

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

	/// <summary>
	/// The TriangleList wraps the triangle elements, and its inner Triangles list is what gets
	/// counted.
	/// </summary>
	[XmlElement(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public TriangleList Triangles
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
