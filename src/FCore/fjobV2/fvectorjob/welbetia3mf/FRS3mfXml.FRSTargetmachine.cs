using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "targetmachine")]
public sealed class FRSTargetmachine
{
    [XmlElement(ElementName = "identifier")]
    public string Identifier { get; set; }
}
