using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "sliceinfo")]
public sealed class FRSSliceinfo
{
    [XmlElement(ElementName = "slicestackinfo")]
    public FRSSlicestackinfo Stack { get; set; }

    [XmlElement(ElementName = "subsamplingz")]
    public int SubsamplingZ { get; set; }
}
