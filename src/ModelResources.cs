using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The 3MF &lt;resources&gt; element: the base materials group and the objects.
/// </summary>
[XmlRoot(ElementName = "resources", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class ModelResources
{
    [XmlElement(ElementName = "basematerials", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public BasematerialsXmlObject Basematerials { get; set; }

    [XmlElement(ElementName = "object", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<ObjectXmlObject> Objects { get; set; }
}
