/*
 * Maps the triangles element of a mesh, holding its triangle children in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;


[System.Xml.Serialization.XmlRootAttribute(ElementName = "triangles", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
public sealed class TriangleList
{
    private System.Collections.Generic.List<Triangle> triangles;

    /// <summary>
    /// Each triangle child element maps to one list entry, with no extra wrapper element.
    /// </summary>
    [XmlElement(ElementName = "triangle", Namespace = "http://schemas.microsoft.com/3dmanufacturing/core/2015/02")]
    public System.Collections.Generic.List<Triangle> Triangles
    {
        get { return triangles; }
        set { triangles = value; }
    }
}
