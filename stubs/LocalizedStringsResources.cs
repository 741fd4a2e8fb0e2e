// Stand-in for the resources behind LocalizedStrings, which are not in this source: the resource
// manager reads src/LocalizedStrings.resx, shipped empty, so GetString answers each key with the key
// itself (as the string-table stand-in does), and never with a made-up text.
using System.Globalization;
using System.Resources;

internal sealed partial class LocalizedStrings
{
    private static ResourceManager resourceManager;

    internal static CultureInfo resourceCulture;

    internal static ResourceManager GetResourceManager() =>
        resourceManager ??= new KeyResourceManager();

    internal static ResourceManager qya() => GetResourceManager();

    private sealed class KeyResourceManager : ResourceManager
    {
        public KeyResourceManager() : base("LocalizedStrings", typeof(LocalizedStrings).Assembly) { }

        public override string GetString(string name, CultureInfo culture) => base.GetString(name, culture) ?? name;
    }
}
