/*
 * XML-serializable mesh shapes: a triangle whose three integers are read from v1, v2 and v3 child
 * elements, and a build element in the 3D manufacturing core namespace that holds a list of item
 * entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Xml.Serialization.XmlRoot(ElementName="triangle")]
public sealed class AmfTriangle
{
	[System.Xml.Serialization.XmlElement(ElementName="v1")]
	public int V1 { get; set; }

	[System.Xml.Serialization.XmlElement(ElementName="v2")]
	public int V2 { get; set; }

	[System.Xml.Serialization.XmlElement(ElementName="v3")]
	public int V3 { get; set; }
}


[System.Xml.Serialization.XmlRoot("build", Namespace="http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Build
{
	[System.Xml.Serialization.XmlElement(ElementName="item", Namespace="http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<BuildItem> Items { get; set; }
}
