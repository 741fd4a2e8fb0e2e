using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "slicestack")]
public sealed class FRSSlicestack
{
    /// <summary>
    /// Read from an attribute on the slicestack element, not from a child element.
    /// </summary>
    [XmlAttribute(AttributeName = "no")]
    public int No { get; set; }

    [XmlAttribute(AttributeName = "contenttype")]
    public string Contenttype { get; set; }

    [XmlAttribute(AttributeName = "geometry")]
    public string Geometry { get; set; }
}
