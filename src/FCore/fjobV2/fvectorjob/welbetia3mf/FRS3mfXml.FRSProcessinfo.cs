using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "processinfo")]
public sealed class FRSProcessinfo
{
    [XmlElement(ElementName = "rasterize")]
    public FRSRasterize Rasterize { get; set; }

    [XmlElement(ElementName = "print")]
    public FRSPrint Print { get; set; }

    /// <summary>
    /// Typed as object so any postprocess content is accepted without a schema class; null when the
    /// element is absent.
    /// </summary>
    [XmlElement(ElementName = "postprocess")]
    public object? PostProcess { get; set; }

}
