using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The 3MF &lt;build&gt; element: one item per object placed on the plate.
/// </summary>
[XmlRoot(ElementName = "build", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class ModelBuild
{
    [XmlElement(ElementName = "item", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public List<BuildItem> Item { get; set; }
}
