using System.Xml.Serialization;

/// <summary>
/// A 3MF &lt;vertex&gt; element (coordinates in the model unit).
/// </summary>
[XmlRoot(ElementName = "vertex", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class MeshVertex
{
    [XmlAttribute(AttributeName = "x")]
    public float X { get; set; }

    [XmlAttribute(AttributeName = "y")]
    public float Y { get; set; }

    [XmlAttribute(AttributeName = "z")]
    public float Z { get; set; }
}
