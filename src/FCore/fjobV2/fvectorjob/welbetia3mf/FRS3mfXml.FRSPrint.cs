using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "print")]
public sealed class FRSPrint
{
    [XmlElement(ElementName = "additionalconfigstring")]
    public string AdditionalConfigString { get; set; }

}
