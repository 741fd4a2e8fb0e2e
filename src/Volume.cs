/*
 * Maps a volume element holding a metadata child, a materialid attribute and repeated triangle
 * children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "volume")]
public sealed class Volume
{
    private Metadata2? agwi;
    [XmlElement(ElementName = "metadata")]
    public Metadata2? Header { get => agwi; set => agwi = value; }
    private List<AmfTriangle>? agwj;
    /// <summary>
    /// XmlElement on a list means each triangle is a direct child of volume with no wrapping
    /// element, kept in document order.
    /// </summary>
    [XmlElement(ElementName = "triangle")]
    public List<AmfTriangle>? Triangles { get => agwj; set => agwj = value; }
    private string? agwk;
    [XmlAttribute(AttributeName = "materialid")]
    public string? Materialid { get => agwk; set => agwk = value; }
}
