/*
 * Binds the namespaced "resources" element: its basematerials child goes into BaseMaterials and
 * each object child into Objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "resources", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Resources
{
	private BaseMaterials baseMaterials;

	private List<ModelObject> objects;

	[XmlElement(ElementName = "basematerials", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public BaseMaterials BaseMaterials
	{
		get
		{
			return baseMaterials;
		}
		set
		{
			baseMaterials = value;
		}
	}

	/// <summary>
	/// XmlElement on a List, with no XmlArray, means the object elements sit directly under
	/// resources with no wrapper, each becoming one ModelObject in document order.
	/// </summary>
	[XmlElement(ElementName = "object", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<ModelObject> Objects
	{
		get
		{
			return objects;
		}
		set
		{
			objects = value;
		}
	}
}
