using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FCore.fjobV2.fvectorjob.welbetia3mf;

/// <summary>
/// XML classes to deserialize WelbeTia Job Processing Schema
/// </summary>

[Serializable(), XmlRoot(ElementName = "general")]
public sealed class FRSGeneral
{
    [XmlElement(ElementName = "packagemode")]
    public string PackageMode { get; set; }
}
[Serializable(), XmlRoot(ElementName = "print")]
public sealed class FRSPrint
{
    [XmlElement(ElementName = "additionalconfigstring")]
    public string AdditionalConfigString { get; set; }

}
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

[Serializable(), XmlRoot(ElementName = "sliceinfo")]
public sealed class FRSSliceinfo
{
    [XmlElement(ElementName = "slicestackinfo")]
    public FRSSlicestackinfo Stack { get; set; }

    [XmlElement(ElementName = "subsamplingz")]
    public int SubsamplingZ { get; set; }
}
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


[Serializable(), XmlRoot(ElementName = "source")]
public sealed class FRSSource
{
    [XmlElement(ElementName = "application")]
    public string Application { get; set; }

    [XmlElement(ElementName = "version")]
    public string Version { get; set; }

    /// <summary>
    /// Kept as text; no date format is enforced or parsed here.
    /// </summary>
    [XmlElement(ElementName = "date")]
    public string Date { get; set; }

    [XmlElement(ElementName = "extapplication")]
    public string ExtApplication { get; set; }

    [XmlElement(ElementName = "extversion")]
    public string ExtVersion { get; set; }

    /// <summary>
    /// Unlike Date, this is kept untyped, so its runtime type depends on the element's content;
    /// check it before use.
    /// </summary>
    [XmlElement(ElementName = "extdate")]
    public object ExtDate { get; set; }
}
[Serializable(), XmlRoot(ElementName = "targetmachine")]
public sealed class FRSTargetmachine
{
    [XmlElement(ElementName = "identifier")]
    public string Identifier { get; set; }
}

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
