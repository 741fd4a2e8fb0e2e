/*
 * Binds vertices to a list like VertexCollection does, but sets no namespace and holds Vertex
 * items.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertices")]
public sealed class VertexCollectionPlain
{
	private List<Vertex> vertexList;

	[XmlElement(ElementName = "vertex")]
	public List<Vertex> VertexList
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
