/*
 * Maps an XML base element's name and displaycolor attributes to strings for XmlSerializer to read
 * and write.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "base", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BaseMaterial
{
    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }
    
    [XmlAttribute(AttributeName = "displaycolor")]
    public string Displaycolor { get; set; }
}
