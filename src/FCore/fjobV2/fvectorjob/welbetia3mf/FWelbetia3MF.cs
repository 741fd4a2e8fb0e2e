/*
 * Maps a job-info XML document onto classes for XmlSerializer, with FRSjobinfo as the root and
 * source, general, sliceinfo and processinfo as its children. Those children nest further: slice
 * info holds the slice stacks, and process info holds rasterize settings (target machine and
 * material) and print settings. Each class exposes public read/write properties backed by private
 * fields, and the XmlElement or XmlAttribute names fix the lowercase tags. The XmlRoot name on a
 * nested class only applies when that class is serialized on its own; inside a parent, the parent
 * property's XmlElement name is the tag written.
 */
using System.Xml.Serialization;

namespace FCore.fjobV2.fvectorjob.welbetia3mf {

    /// <summary>
    /// Carries only the additional configuration string found under the print element.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "print")]
    public sealed class FRSPrint
    {
        private string? additionalConfigString;
        /// <summary>
        /// A null value leaves the additionalconfigstring element out when written, and an absent
        /// element leaves it null when read.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "additionalconfigstring")]
        public string? AdditionalConfigString { get => additionalConfigString; set => additionalConfigString = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "processinfo")]

    public sealed class FRSProcessinfo
    {
        /// <summary>
        /// Both typed children are nullable, so a processinfo element may carry neither rasterize
        /// nor print.
        /// </summary>
        private FRSRasterize? rasterize;
        private FRSPrint? print;
        private object postProcess;

        [System.Xml.Serialization.XmlElement(ElementName = "rasterize")]
        public FRSRasterize? Rasterize
        {
            get => rasterize;
            set => rasterize = value;
        }

        [System.Xml.Serialization.XmlElement(ElementName = "print")]
        public FRSPrint? Print
        {
            get => print;
            set => print = value;
        }

        /// <summary>
        /// Typed as object, so no class in this file fixes the structure of the postprocess
        /// content.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "postprocess")]
        public object PostProcess { get => postProcess; set => postProcess = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "rasterize")]

    public sealed class FRSRasterize
    {
        /// <summary>
        /// Target machine and material are optional children; either stays null when its element is
        /// missing from the input.
        /// </summary>
        private FRSTargetmachine? targetMachine;
        private FRSTargetmaterial? targetMaterial;
        /// <summary>
        /// These are value types, so the subsampling elements are always written and read back as 0
        /// when missing.
        /// </summary>
        private int subSamplingX;
        private int subSamplingY;

        [System.Xml.Serialization.XmlElement(ElementName = "targetmachine")]
        public FRSTargetmachine? TargetMachine
        {
            get => targetMachine;
            set => targetMachine = value;
        }

        [System.Xml.Serialization.XmlElement(ElementName = "targetmaterial")]
        public FRSTargetmaterial? TargetMaterial
        {
            get => targetMaterial;
            set => targetMaterial = value;
        }

        [System.Xml.Serialization.XmlElement(ElementName = "subsamplingx")]
        public int SubSamplingX { get => subSamplingX; set => subSamplingX = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "subsamplingy")]
        public int SubSamplingY { get => subSamplingY; set => subSamplingY = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "sliceinfo")]
    public sealed class FRSSliceinfo
    {
        private FRSSlicestackinfo sliceStackInfo;
        private int subSamplingZ;

        [System.Xml.Serialization.XmlElement(ElementName = "slicestackinfo")]
        public FRSSlicestackinfo SliceStackInfo
        {
            get => sliceStackInfo;
            set => sliceStackInfo = value;
        }

        [System.Xml.Serialization.XmlElement(ElementName = "subsamplingz")]
        public int SubSamplingZ { get => subSamplingZ; set => subSamplingZ = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "slicestack")]

    public sealed class FRSSlicestack
    {
        private int no;
        private string contenttype;
        private string geometry;

        /// <summary>
        /// All three values are XML attributes of one slicestack element rather than child
        /// elements; No is written even when it is 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(AttributeName = "no")]
        public int No { get => no; set => no = value; }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "contenttype")]
        public string Contenttype { get => contenttype; set => contenttype = value; }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "geometry")]
        public string Geometry { get => geometry; set => geometry = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "slicestackinfo")]
    public sealed class FRSSlicestackinfo
    {
        private System.Collections.Generic.List<FRSSlicestack> sliceStacks;

        /// <summary>
        /// XmlElement on a list writes each item as a sibling slicestack element directly under
        /// slicestackinfo, with no wrapper element; reading two such children yields a list of two.
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "slicestack")]
        public System.Collections.Generic.List<FRSSlicestack> SliceStacks
        {
            get => sliceStacks;
            set => sliceStacks = value;
        }
    }


    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "targetmachine")]

    public sealed class FRSTargetmachine
    {
        private string identifier;

        [System.Xml.Serialization.XmlElement(ElementName = "identifier")]
        public string Identifier { get => identifier; set => identifier = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "targetmaterial")]

    public sealed class FRSTargetmaterial
    {
        private string identifier;
        /// <summary>
        /// ParameterSet and CuringType are plain integers, and this class puts no range on them.
        /// </summary>
        private int parameterSet;
        private int curingType;

        [System.Xml.Serialization.XmlElement(ElementName = "identifier")]
        public string Identifier { get => identifier; set => identifier = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "parameterset")]
        public int ParameterSet { get => parameterSet; set => parameterSet = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "curingtype")]
        public int CuringType { get => curingType; set => curingType = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "general")]

    public sealed class FRSGeneral
    {
        /// <summary>
        /// The package mode is kept as free text, and no set of allowed values is checked here.
        /// </summary>
        private string packageMode;

        [System.Xml.Serialization.XmlElement(ElementName = "packagemode")]
        public string PackageMode { get => packageMode; set => packageMode = value; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRoot(ElementName = "welbetiajobinfo")]

    public sealed class FRSjobinfo
    {
        /// <summary>
        /// The properties are declared in the order source, general, sliceinfo, processinfo, which
        /// is the order XmlSerializer writes the child elements.
        /// </summary>
        private FRSSource source;
        private FRSGeneral general;
        private FRSSliceinfo sliceInfo;
        private FRSProcessinfo processInfo;

        [System.Xml.Serialization.XmlElement(ElementName = "source")]
        public FRSSource Source
        {
            get => source;
            set => source = value;

        }

        [System.Xml.Serialization.XmlElement(ElementName = "general")]
        public FRSGeneral General
        {
            get => general;
            set => general = value;
        }

        [System.Xml.Serialization.XmlElement(ElementName = "sliceinfo")]
        public FRSSliceinfo SliceInfo
        {
            get => sliceInfo;
            set => sliceInfo = value;
        }

        [System.Xml.Serialization.XmlElement(ElementName = "processinfo")]
        public FRSProcessinfo ProcessInfo
        {
            get => processInfo;
            set => processInfo = value;
        }
    }
}
