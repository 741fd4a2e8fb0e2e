/*
 * Maps a metadata element for XmlSerializer, where the name attribute is the key and the element's
 * inner text is the value.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "metadata", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class MetadataEntry {
	private string name;

	private string text;

	[XmlAttribute(AttributeName = "name")]
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	[XmlText]
	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}
}
