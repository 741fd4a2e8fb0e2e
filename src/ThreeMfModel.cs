/*
 * XmlSerializer mappings for a 3MF model document: Model is the root, holding metadata entries, a
 * resources section and a build section, with base-material groups, vertex lists and volumes
 * mapped as further element types. Model.TotalTriangleCount walks Resources.Objects and adds up
 * each object's SumTriangles result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;




[XmlRoot(ElementName = "model", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class Model
{
    [XmlElement(ElementName = "metadata", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<MetadataEntry> Metadata { get; set; }

    [XmlElement(ElementName = "resources", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public Resources2 Resources { get; set; }

    [XmlElement(ElementName = "build", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public BuildDocument Build { get; set; }

    [XmlAttribute(AttributeName = "unit")]
    public string Unit { get; set; }

    /// <summary>
    /// The XML namespace makes this attribute xml:lang on the model element.
    /// </summary>
    [XmlAttribute(AttributeName = "lang", Namespace = "http://www.w3.org/XML/1998/namespace")]
    public string Lang { get; set; }

    [XmlAttribute(AttributeName = "xmlns")]
    public string Xmlns { get; set; }

    /// <summary>
    /// Receives any character data placed directly inside the model element.
    /// </summary>
    [XmlText]
    public string Text { get; set; }

    /// <summary>
    /// Sums triangles across every resource object, e.g. objects reporting 12 and 4 give 16.
    /// </summary>
    public int TotalTriangleCount()
    {
        int total = 0;
        // A missing resources element or missing objects list yields 0 instead of a null
        // dereference.
        if (Resources == null || Resources.Objects == null)
        {
            return 0;
        }
        if (Resources.Objects.Count > 0)
        {
            foreach (ModelObject modelObject in Resources.Objects)
            {
                total += modelObject.SumTriangles();
            }
        }
        return total;
    }
}


[XmlRoot(ElementName = "vertices")]
public sealed class Vertices
{
    [XmlElement(ElementName = "vertex")]
    public List<Vertex> VertexItems { get; set; }
}

[XmlRoot(ElementName = "basematerials", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BaseMaterials
{
    [XmlElement(ElementName = "base", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<BaseMaterial> Bases { get; set; }

    [XmlAttribute(AttributeName = "id")]
    public int Id { get; set; }
}

[XmlRoot(ElementName = "volume")]
public sealed class Volume
{
    [XmlElement(ElementName = "metadata")]
    public VolumeMetadata Metadata { get; set; }

    [XmlElement(ElementName = "triangle")]
    public List<Triangle4> Triangles { get; set; }

    /// <summary>
    /// Kept as the raw attribute string, with no numeric parsing during deserialization.
    /// </summary>
    [XmlAttribute(AttributeName = "materialid")]
    public string Materialid { get; set; }
}
