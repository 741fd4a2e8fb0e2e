using System;
using System.Collections.Generic;
using System.Xml.Serialization;
namespace FCore.fjobV2.fvectorjob.welbetia3mf;
[Serializable(), XmlRoot(ElementName = "slicestackinfo")]
public sealed class FRSSlicestackinfo
{
    /// <summary>
    /// Maps repeated slicestack elements placed directly under slicestackinfo, with no wrapper
    /// element; may be null or empty if none appear.
    /// </summary>
    [XmlElement(ElementName = "slicestack")]
    public List<FRSSlicestack> Slices { get; set; }
}
