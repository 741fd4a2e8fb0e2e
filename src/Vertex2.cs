/*
 * Binds one namespaced "vertex" element, reading its x, y and z attributes as single-precision
 * floats.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertex", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Vertex2
{
	private float x;

	private float y;

	private float z;

	/// <summary>
	/// XmlSerializer parses the attribute with culture-invariant XML rules, so "1.5" reads the same
	/// under any locale, and an absent attribute leaves 0.
	/// </summary>
	[XmlAttribute(AttributeName = "x")]
	public float X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	[XmlAttribute(AttributeName = "y")]
	public float Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	[XmlAttribute(AttributeName = "z")]
	public float Z
	{
		get
		{
			return z;
		}
		set
		{
			z = value;
		}
	}
}
