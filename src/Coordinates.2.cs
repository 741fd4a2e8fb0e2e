/*
 * Maps a coordinates element with x, y and z child elements onto three float properties for
 * XmlSerializer.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "coordinates")]
public sealed class Coordinates
{
    private float agwp;
    /// <summary>
    /// Each child's text must parse as an XML float for deserialization to succeed.
    /// </summary>
    [XmlElement(ElementName = "x")]
    public float X { get => agwp; set => agwp = value; }
    private float agwq;
    [XmlElement(ElementName = "y")]
    public float Y { get => agwq; set => agwq = value; }
    private float agwr;
    [XmlElement(ElementName = "z")]
    public float Z { get => agwr; set => agwr = value; }
}
