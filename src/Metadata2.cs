/*
 * Maps a metadata element, with its type attribute going to Type and its inner text to Text.
 */
using System.Xml.Serialization;

[XmlRoot(ElementName = "metadata")]
public sealed class Metadata2
{
    private string? agwg;
    [XmlAttribute(AttributeName = "type")]
    public string? Type { get => agwg; set => agwg = value; }
    private string? agwh;
    [XmlText]
    public string? Text { get => agwh; set => agwh = value; }
}
