using System.Xml.Serialization;

/// <summary>An AMF colour: red, green, blue and alpha from 0 to 1 (&lt;r&gt;, &lt;g&gt;, &lt;b&gt;, &lt;a&gt;).</summary>
public sealed class Color2
{
    [XmlElement(ElementName = "r")]
    public float Red { get; set; }

    [XmlElement(ElementName = "g")]
    public float Green { get; set; }

    [XmlElement(ElementName = "b")]
    public float Blue { get; set; }

    [XmlElement(ElementName = "a")]
    public float Alpha { get; set; }
}
