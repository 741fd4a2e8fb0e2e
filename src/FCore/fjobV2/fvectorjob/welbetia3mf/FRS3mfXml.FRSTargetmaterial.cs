using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "targetmaterial")]
public sealed class FRSTargetmaterial
{
    [XmlElement(ElementName = "identifier")]
    public string Identifier { get; set; }

    [XmlElement(ElementName = "parameterset")]
    public int ParameterSet { get; set; }

    [XmlElement(ElementName = "curingtype")]
    public int CuringType { get; set; }
}
