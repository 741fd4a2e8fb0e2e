using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>The &lt;basematerials id="..."&gt; element of a 3MF model with its &lt;base&gt; materials.</summary>
[XmlRoot(ElementName = "basematerials", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class BasematerialsXmlObject
{
    [XmlElement(ElementName = "base", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<BaseMaterial> Base { get; set; }

    [XmlAttribute(AttributeName = "id")]
    public int Id { get; set; }
}

/// <summary>The &lt;triangles&gt; element of a 3MF mesh.</summary>
[XmlRoot(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class TrianglesXmlObject
{
    [XmlElement(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<Triangle5> Triangle { get; set; }
}
