/*
 * Maps a 3MF core triangles element to a list of Triangle5 objects for XmlSerializer.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

using System.Collections.Generic;



[XmlRoot(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Triangles5
{
	private List<Triangle5> triangles;

	/// <summary>
	/// Each triangle child element becomes one list item, with no extra wrapper element around
	/// them.
	/// </summary>
	[XmlElement(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<Triangle5> Triangles
	{
		get { return triangles; }
		set { triangles = value; }
	}
}
