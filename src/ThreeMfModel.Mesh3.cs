using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot(ElementName = "mesh")]
public sealed class Mesh3
{
    [XmlElement(ElementName = "vertices")]
    public Vertices Vertices { get; set; }

    [XmlElement(ElementName = "volume")]
    public List<Volume> Volumes { get; set; }
}
