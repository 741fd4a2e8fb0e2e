// Names of the slicing and file parts that are one type with another (same members, used the same way).
// ExportContext2 is the completion callback of background jobs: (success, message), as NotifyHandler.
global using ExportContext2 = NotifyHandler;
// The layer planners' base: AdaptiveLayerSlicer, LayerPlanner and SliceBuilder (LayerBuilderBase) share it.
global using LayerBuilderBase = LayerSlicerBase;
// AMF export: a material is Material (id and Color2), a metadata element is AmfMetadata.
global using AmfMaterial = Material;
// Raster jobs built on ElementContext under other base names (ExportJob, ExportJob2, SvgExportLayer).
global using ExportBase = ElementContext;
global using LayerExporterBase = ElementContext;
// Files that write pelleria.SliceFormat (and other pelleria.X) with only `using FCore;`.
global using pelleria = FCore.pelleria;
// Types of these parts that exist under another name or namespace.
global using PrintProfileCommand = FCore.fui.Configuration.Panels.PrintProfileCommand;
global using GCodeEndOfLineChar = FCore.fjobV2.machineexportfiles.gcode_zaxis.GCodeEndOfLineChar;
global using AmfRoot = AMFRoot;
global using SVGExporter = SvgExporter;
global using FGcodeFileDisplay = GcodeFileDisplay;
// A sprue profile point (position along the axis, half width) is a Vector2, as DrawAlongAxis takes.
global using ProfilePoint = Vector2;
// A resin post-processor is a LayerSetting (the second list a job's ProcessLayers takes).
global using ResinPostProcessor = LayerSetting;
// The last layer modifier of a slice job prepares and then releases the merged vertices.
global using FinalLayerModifier = ModelCleaner;
// Parameters of the printer's parameter file (FPrintParaManager): numeric ones are ParameterDefinition,
// the transition layer type is a text parameter.
global using NormalLayerLiftSpeed = ParameterDefinition;
global using NormalLayerDropSpeed2 = ParameterDefinition;
global using TransitionLayerType = TextParameter;
// Parameter types of the resin profile under the names the other copy of ResinProfile uses.
global using ResinKind = ValueDescriptor2;
// 3MF / AMF XML elements that exist under other names.
global using MetadataXmlObject = MetadataEntry;
global using ThreeMFMetadata = MetadataEntry;
global using BaseXmlObject = BaseMaterial;
global using ObjectXmlObject = ModelObject;
global using ThreeMFObject = ModelObject;

global using VolumeMetadata = AmfMetadata;
global using FStl = FCore.objects.RenderContext;
// The printer's JSON parameter document (printerinfo, material, support) is ProjectFileRecord (ProjectFileRecord.cs).
global using ProfileDocument = ProjectFileRecord;
// Printer config (PrintConfig, the JSON "advanced" block): the anti-alias level is an int choice with
// show/value lists like the blur pixel value, the mask switch an on/off setting like the blur switch.
global using AntiAliasLevelValue = ImageBlurPixelValue;
global using ImageMaskSetting = BooleanParameterSpec;
