using System.Collections.Generic;
using FCore.pelleria;

/// <summary>
/// Names used by callers for existing layer-list members of <see cref="IProfileManager"/>.
/// The items are the slice layers (BatchItem, with their thickness).
/// </summary>
internal static class ProfileManagerNameExtensions
{
    public static List<BatchItem> GetLayers(this IProfileManager manager)
    {
        return manager.GetProfiles();
    }

    public static BatchItem GetLayer(this IProfileManager manager, int layer)
    {
        return manager.GetProfile(layer);
    }

    public static int GetLayerExposure(this IProfileManager manager, int layer, PrintProfile profile, Machine machine)
    {
        return manager.GetLayerLimit(layer, profile, machine);
    }

    public static int GetLayerCount(this IProfileManager manager)
    {
        return manager.GetCount();
    }
}
