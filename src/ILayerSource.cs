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

    void PlanLayers(List<ObjectGroup> parts, PrintProfile profile);

    /// <summary>Exposure of layer index in ms.</summary>
    int GetLayerExposure(int index, PrintProfile profile, Machine machine);

    int GetExposureTime(int index, PrintProfile profile, Machine machine);

    int GetLayerExposureTime(int index, PrintProfile profile, Machine machine);

    /// <summary>Layer index (clamped), or null without layers.</summary>
    Segment2 GetLayer(int index);

    Segment2 GetLayerAt(int index);

    int GetLayerCount();

    int GetSliceCount();

    /// <summary>The layers (the live list).</summary>
    List<Segment2> GetSliceParameters();

    List<Segment2> GetLayers();

    /// <summary>A picture of the layer thicknesses (thick light, thin dark).</summary>
    SKBitmap CreateThicknessBitmap(int width, int height, SKColor background);

    /// <summary>True when the plan must be made again (parts or profile changed).</summary>
    bool IsOutdated();

    void SetOutdated(bool value);

    bool GetOutdated();

    /// <summary>True when there are layers.</summary>
    bool HasLayers();

    /// <summary>True when every layer has the same thickness.</summary>
    bool HasUniformLayers();
}
