/*
 * Binds a namespaced "metadata" element whose name attribute becomes Name and whose inner text
 * becomes Text.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "metadata", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Metadata
{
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

	/// <summary>
	/// Reads the element's content rather than an attribute.
	/// </summary>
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
