// Stand-in for the resources behind LocalizedStrings, which are not in this source: the resource
// manager reads src/LocalizedStrings.resx, shipped empty, so GetString answers null for every key.
using System.Globalization;
using System.Resources;

internal sealed partial class LocalizedStrings
{
    private static ResourceManager resourceManager;

    internal static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager() =>
        resourceManager ??= new ResourceManager("LocalizedStrings", typeof(LocalizedStrings).Assembly);

    internal static ResourceManager qya() => GetResourceManager();
}
