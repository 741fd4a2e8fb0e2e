/*
 * Collects the namespaced vertex elements under a vertices element into a list of Vertex2.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertices", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class VertexCollection
{
	private List<Vertex2> vertexList;

	/// <summary>
	/// With no XmlArray wrapper, each vertex child becomes one list entry, in document order.
	/// </summary>
	[XmlElement(ElementName = "vertex", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<Vertex2> VertexList
	{
		get
		{
			return vertexList;
		}
		set
		{
			vertexList = value;
		}
	}
}
