using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot(ElementName = "vertex")]
public sealed class Vertex
{
    [XmlElement(ElementName = "coordinates")]
    public Coordinates Coordinates { get; set; }
}
