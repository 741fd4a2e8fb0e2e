/*
 * Binds a "material" element that sets no namespace, holding one metadata child, one color child
 * and an id attribute.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "material")]
public sealed class Material
{
	private Metadata2 materialMetadata;

	private ColorValue color;

	private string id;

	[XmlElement(ElementName = "metadata")]
	public Metadata2 MaterialMetadata
	{
		get
		{
			return materialMetadata;
		}
		set
		{
			materialMetadata = value;
		}
	}

	[XmlElement(ElementName = "color")]
	public ColorValue Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	/// <summary>
	/// Id is kept as a string, whereas ModelObject parses its id as an int.
	/// </summary>
	[XmlAttribute(AttributeName = "id")]
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}
}
