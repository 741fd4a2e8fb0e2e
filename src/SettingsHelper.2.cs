/*
 * Converts values held in a PelleRia settings object: the anti-aliasing choice to a sample count,
 * and culture names to and from the FCulture enum. When no machines are configured, it also builds
 * a path from resource strings.
 */
using FCore.pelleria;
using System.Globalization;

internal static class SettingsHelper {
    public static int GetAntiAliasingSamples(
        FCore.code.PelleRia settings
        ) {
        // Only the four, eight and two choices map to counts. Any other value yields 0.
        if (settings.AntiAliasingInterface ==
            AntiAliasing.four) {
            return 4;
        }

        if (settings.AntiAliasingInterface ==
            AntiAliasing.eight) {
            return 8;
        }

        if (settings.AntiAliasingInterface ==
            AntiAliasing.two) {
            return 2;
        }

        return 0;
    }

    //usercommits the culture
    public static void ApplyCulture(
        FCore.code.PelleRia settings,
        string culture
        ) {
        // Enum member names use underscores, so a value like "en-US" becomes "en_US" before
        // parsing. A name with no matching member makes Enum.Parse throw.
        var s = culture.Replace(
            '-',
            '_'
            );
        settings.fculture = (FCore.pelleria.FCulture)
            System.Enum.Parse(
                typeof(FCore.pelleria.FCulture),
                s
                );
    }

    //returns the culture info of the configured culture
    public static CultureInfo GetCultureInfo(
        FCore.code.PelleRia settings
        ) {
        // Reverses ApplyCulture's mapping by turning underscores back into hyphens. The false
        // argument tells CultureInfo not to apply the user's overrides.
        return new CultureInfo(
            settings.fculture.ToString().Replace(
                '_',
                '-'
                ),
            false
            );
    }

    public static string GetMachineListPath(
        FCore.code.PelleRia settings
        ) {
        // A path is returned only when the machine list is null or empty. Otherwise the result is
        // the empty string.
        if (settings.Machines2 == null ||
            settings.Machines2.Count == 0) {
            return ResourceStrings2.lvr() + ResourceStrings.GetString(1582503020) +
                ResourceStrings2.mcw();
        }

        return string.Empty;
    }

    /// <summary>Same as ApplyCulture (the name some callers use).</summary>
    public static void SetCulture(FCore.code.PelleRia settings, string culture) {
        ApplyCulture(settings, culture);
    }

    /// <summary>
    /// Follows the same rule as GetMachineListPath but builds the path from different string
    /// sources.
    /// </summary>
    public static string GetMachinesPath(FCore.code.PelleRia settings) {
        if (settings.Machines2 == null || settings.Machines2.Count == 0) {
            return LocalizedStrings.LocalizedText044() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243();
        }

        return string.Empty;
    }
}
