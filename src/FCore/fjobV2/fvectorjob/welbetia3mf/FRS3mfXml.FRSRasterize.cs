using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "rasterize")]
public sealed class FRSRasterize
{
    [XmlElement(ElementName = "targetmachine")]
    public FRSTargetmachine Machine { get; set; }

    [XmlElement(ElementName = "targetmaterial")]
    public FRSTargetmaterial Material { get; set; }

    /// <summary>
    /// A missing element leaves 0, so treat zero as unset before dividing or scaling.
    /// </summary>
    [XmlElement(ElementName = "subsamplingx")]
    public int SubsamplingX { get; set; }

    [XmlElement(ElementName = "subsamplingy")]
    public int SubsamplingY { get; set; }
}
