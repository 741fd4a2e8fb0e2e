/*
 * Maps an XML volume element to its metadata, its triangle children and its materialid attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "volume")]
public sealed class Volume2 {
    [XmlElement(ElementName = "metadata")]
    public AmfMetadata Metadata { get; set; }

    [XmlElement(ElementName = "triangle")]
    public List<Triangle4> Triangles { get; set; }

    [XmlAttribute(AttributeName = "materialid")]
    public string Materialid { get; set; }
}
