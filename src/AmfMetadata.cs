using System.Xml.Serialization;

/// <summary>A metadata element of an AMF file: &lt;metadata type="name"&gt;text&lt;/metadata&gt;.</summary>
public sealed class AmfMetadata
{
    [XmlAttribute(AttributeName = "type")]
    public string Type { get; set; }

    [XmlText]
    public string Text { get; set; }
}
