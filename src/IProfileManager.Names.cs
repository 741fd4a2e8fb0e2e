using System.Collections.Generic;
using FCore.pelleria;

/// <summary>
/// Names used by callers for existing layer-list members of <see cref="IProfileManager"/>.
/// The items are the slice layers (BatchItem, with their thickness).
/// </summary>
internal static class ProfileManagerNameExtensions
{
    public static List<BatchItem> __n3d4390fdf88c27b834984009(this IProfileManager manager)
    {
        return manager.GetProfiles();
    }

    public static BatchItem __naa24f878171088a83398ca10(this IProfileManager manager, int layer)
    {
        return manager.GetProfile(layer);
    }

    public static int __n59f42b2e5382c278e636252a(this IProfileManager manager, int layer, PrintProfile profile, Machine machine)
    {
        return manager.GetLayerLimit(layer, profile, machine);
    }

    public static int GetLayerCount(this IProfileManager manager)
    {
        return manager.GetCount();
    }
}
