using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
/// <summary>
/// Root of the job description; each section stays null when its element is missing.
/// </summary>
[Serializable(), XmlRoot(ElementName = "welbetiajobinfo")]
public sealed class FRSjobinfo
{
    [XmlElement(ElementName = "source")]
    public FRSSource Source { get; set; }

    [XmlElement(ElementName = "general")]
    public FRSGeneral General { get; set; }

    [XmlElement(ElementName = "sliceinfo")]
    public FRSSliceinfo Slicing { get; set; }

    [XmlElement(ElementName = "processinfo")]
    public FRSProcessinfo Processing { get; set; }
}
