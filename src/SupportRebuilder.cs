using System.Collections.Generic;

/// <summary>
/// Layer source of the uniform mode: every layer has the print profile's layer thickness (in
/// microns), from the plate to the top of the models. The bottom layers use the bottom exposure.
/// </summary>
internal sealed class SupportRebuilder : LayerSourceBase
{
    public SupportRebuilder() : base(true, false, false)
    {
    }

    public override void LoadLayers(List<ObjectGroup> objects, FCore.pelleria.PrintProfile profile)
    {
        float totalHeight = ModelMath.GetMaxHeight(objects);
        float layerHeight = profile == null || profile.LayerThickness <= 0f ? 0.05f : profile.LayerThickness * 0.001f;
        RebuildSlices(profile, totalHeight, layerHeight);
    }

    public override int GetLayerExposure(int index, FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
    {
        return index < profile.ExposureNrOfBottomLayers ? profile.ExposureTimeBottom : profile.ExposureTime;
    }
}
