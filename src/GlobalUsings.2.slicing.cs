// Names of the slicing and file parts that are one type with another (same members, used the same way).
// ExportContext2 is the completion callback of background jobs: (success, message), as NotifyHandler.
global using ExportContext2 = NotifyHandler;
// The layer planners' base: AdaptiveLayerSlicer, LayerPlanner (kz) and SliceBuilder (LayerBuilderBase) share it.
global using kz = LayerSlicerBase;
global using LayerBuilderBase = LayerSlicerBase;
