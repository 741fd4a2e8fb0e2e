using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot(ElementName = "model", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Model
{
    List<ThreeMFMetadata> meta;

    [XmlElement(ElementName = "metadata", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<ThreeMFMetadata> Metadata { get { return meta; } set { meta = value; } }

    [XmlElement(ElementName = "resources", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public ModelResources Resources { get; set; }

    [XmlElement(ElementName = "build", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public ModelBuild Build { get; set; }

    [XmlAttribute(AttributeName = "unit")]
    public string Unit { get; set; }

    [XmlAttribute(AttributeName = "lang", Namespace = "http://www.w3.org/XML/1998/namespace")]
    public string Lang { get; set; }

    [XmlAttribute(AttributeName = "xmlns")]
    public string Xmlns { get; set; }

    [XmlText]
    public string Text { get; set; }

    /// <summary>
    /// Returns 0 when resources or their object list are absent; otherwise sums each object's own
    /// count.
    /// </summary>
    public int CountComponentTriangles()
    {
        if (Resources == null || Resources.Objects == null)
            return 0;

        int nTriangles = 0;

        if (Resources.Objects.Count > 0)
            foreach (ThreeMFObject obj in Resources.Objects)
                nTriangles += obj.SumTriangles();

        return nTriangles;
    }
}
