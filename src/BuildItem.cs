/*
 * Maps a 3MF build item element for XmlSerializer: the referenced object id plus its transform,
 * kept unparsed as attribute text.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "item", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BuildItem {
	private int objectId;

	private string transform;

	[XmlAttribute(AttributeName = "objectid")]
	public int Objectid
	{
		get
		{
			return objectId;
		}
		set
		{
			objectId = value;
		}
	}

	[XmlAttribute(AttributeName = "transform")]
	public string Transform
	{
		get
		{
			return transform;
		}
		set
		{
			transform = value;
		}
	}
}
