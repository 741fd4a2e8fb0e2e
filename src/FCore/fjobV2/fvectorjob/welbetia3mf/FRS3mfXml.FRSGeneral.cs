using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "general")]
public sealed class FRSGeneral
{
    [XmlElement(ElementName = "packagemode")]
    public string PackageMode { get; set; }
}
