/*
 * Maps a basematerials element to XmlSerializer types, with each child base element becoming an
 * entry in Bases and the integer id attribute filling Id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

#region CT_BaseMaterials
[XmlRoot(ElementName = "basematerials", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BaseMaterials
{
	/// <summary>
	/// Because this is XmlElement on a list, base elements sit directly under basematerials with no
	/// wrapper, and are read in document order.
	/// </summary>
	[XmlElement(ElementName = "base", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
	public List<BaseMaterial> Bases { get; set; }

	/// <summary>
	/// Gets or sets the Id attribute.
	/// </summary>
	[XmlAttribute(AttributeName="id")]
	public int Id { get; set; }
}
#endregion
