using System.Globalization;
using System.Resources;

internal sealed partial class LocalizedStrings
{
    // The texts come from LocalizedStrings.resx, shipped empty: GetString answers null for every key.
    private static ResourceManager resourceManager;

    internal static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager() =>
        resourceManager ??= new ResourceManager("LocalizedStrings", typeof(LocalizedStrings).Assembly);

    internal static ResourceManager qya() => GetResourceManager();
}
