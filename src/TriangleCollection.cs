/*
 * Wraps the triangles element. Because XmlElement sits on the list, each repeated triangle child
 * becomes one entry, with no extra wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class TriangleCollection {
	private List<ThreeMfTriangle> triangle;

	[XmlElement(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<ThreeMfTriangle> Triangle
	{
		get
		{
			return triangle;
		}
		set
		{
			triangle = value;
		}
	}
}
