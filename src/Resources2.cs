/*
 * Classes that XmlSerializer maps to a resources element (optional base materials plus any number
 * of object elements, all in one namespace) and to a triangle element holding three vertex
 * indices.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


[XmlRoot(ElementName = "resources", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Resources2 {
	[XmlElement(ElementName = "basematerials", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public BaseMaterials? BaseMaterials { get; set; }
	[XmlElement(ElementName = "object", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<VmfGeometry>? Objects { get; set; }
}
[XmlRoot(ElementName = "triangle")]
public sealed class Triangle4 {
	/// <summary>
	/// Each index is read from a child element rather than an attribute, so when that element is
	/// absent the index keeps its default of 0.
	/// </summary>
	[XmlElement(ElementName = "v1")] public int Vertex1 { get; set; } = 0;
	[XmlElement(ElementName = "v2")] public int Vertex2 { get; set; } = 0;
	[XmlElement(ElementName = "v3")] public int Vertex3 { get; set; } = 0;
}
