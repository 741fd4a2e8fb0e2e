/*
 * Holds the printer build size in millimetres and the resolution in micrometres for JSON, keeping
 * unknown JSON properties in ExtraValues. Zero values can be filled in from the current machine
 * and print profile.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ScreenGeometry
{
    public float sizeX_mm { get; set; }

    public float sizeY_mm { get; set; }

    public float sizeZ_mm { get; set; }

    public float resolutionX_um { get; set; }

    public float resolutionY_um { get; set; }

    public float resolutionZ_um { get; set; }

    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtraValues { get; set; }

    public void ApplyPrinterDefaults()
    {
        // A single zero size replaces all three sizes, including the non-zero ones. Sizes are
        // filled first, so the resolution below uses the filled values.
        if (sizeX_mm == 0f || sizeY_mm == 0f || sizeZ_mm == 0f)
        {
            sizeX_mm = SceneState.GetMachine().SizeX;
            sizeY_mm = SceneState.GetMachine().SizeY;
            sizeZ_mm = SceneState.GetMachine().SizeZ;
        }

        if (resolutionX_um == 0f || resolutionY_um == 0f || resolutionZ_um == 0f)
        {
            // Microns per pixel: a 120 mm axis over 2560 pixels gives 120*1000/2560 = 46.875.
            resolutionX_um = sizeX_mm * 1000f / SceneState.GetMachine().PixelsX;
            resolutionY_um = sizeY_mm * 1000f / SceneState.GetMachine().PixelsY;
            resolutionZ_um = SceneState.GetPrintProfile().LayerThickness;
        }
    }
}
