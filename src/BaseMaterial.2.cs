/*
 * Binds a namespaced "base" element for XmlSerializer, keeping its name and displaycolor
 * attributes as plain strings.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "base", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BaseMaterial
{
	private string name;

	private string displaycolor;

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
	/// The color stays as raw attribute text; nothing here parses or checks it.
	/// </summary>
	[XmlAttribute(AttributeName = "displaycolor")]
	public string Displaycolor
	{
		get
		{
			return displaycolor;
		}
		set
		{
			displaycolor = value;
		}
	}
}
