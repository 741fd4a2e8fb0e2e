/*
 * Maps an XML vertex element to its coordinates child.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertex")]
public sealed class Vertex {
    [XmlElement(ElementName = "coordinates")]
    public Coordinates Coordinates { get; set; }
}
