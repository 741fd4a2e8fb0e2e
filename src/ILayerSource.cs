using System.Collections.Generic;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// The layer heights of the plate for the current print profile (uniform, adaptive, formula or
/// data table): the slices as Segment2 (thickness, middle Z, index), their exposures, and whether
/// the plan must be made again. Several members are the same call under another name.
/// </summary>
internal interface ILayerSource
{
    /// <summary>Plans the layers for the parts.</summary>
    void LoadLayers(List<ObjectGroup> objects, PrintProfile profile);

    void CreateZLayers(List<ObjectGroup> parts, PrintProfile profile);

    void Slice(List<ObjectGroup> objects, PrintProfile profile);

    void __nee80709a9c59fb072a78a4a7(List<ObjectGroup> parts, PrintProfile profile);

    /// <summary>Exposure of layer index in ms.</summary>
    int GetLayerExposure(int index, PrintProfile profile, Machine machine);

    int GetExposureTime(int index, PrintProfile profile, Machine machine);

    int __n4015aa84012b909ba0d79102(int index, PrintProfile profile, Machine machine);

    /// <summary>Layer index (clamped), or null without layers.</summary>
    Segment2 GetLayer(int index);

    Segment2 __n0ae8d2eea9510af8062c0dd7(int index);

    int GetLayerCount();

    int __n660f15cd887e9e37158f892d();

    /// <summary>The layers (the live list).</summary>
    List<Segment2> GetSliceParameters();

    List<Segment2> __n3b2685110cdfb1b7e73877b8();

    /// <summary>A picture of the layer thicknesses (thick light, thin dark).</summary>
    SKBitmap __n5a36e9268d21303390cdece7(int width, int height, SKColor background);

    /// <summary>True when the plan must be made again (parts or profile changed).</summary>
    bool IsOutdated();

    void SetOutdated(bool value);

    bool __n9de77debb2277890bcbbfeea();

    /// <summary>True when there are layers.</summary>
    bool __nf5dc2b87379857a302841fc3();

    /// <summary>True when every layer has the same thickness.</summary>
    bool __n3447730cbc342f92ecf05bd0();
}
