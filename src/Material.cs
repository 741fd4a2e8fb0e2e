/*
 * Maps a material element for XmlSerializer, holding a metadata child, a color child and an id
 * attribute.
 */
using System.Xml.Serialization;

/// <summary>
/// Unlike the mesh types, this root names no namespace.
/// </summary>
[XmlRoot(ElementName = "material")]
public sealed class Material {
	private MaterialMetadata metadata;

	private Color2 color;

	private string id;

	[XmlElement(ElementName = "metadata")]
	public MaterialMetadata Metadata
	{
		get
		{
			return metadata;
		}
		set
		{
			metadata = value;
		}
	}

	[XmlElement(ElementName = "color")]
	public Color2 Color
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
