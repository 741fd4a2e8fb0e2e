/*
 * Static helpers that convert PelleRia settings into runtime values: the antialiasing choice into
 * a sample count, and culture names to and from the FCulture enum. A further helper returns a
 * message when the machine list is empty.
 */
using System.Globalization;
using FCore.code;
using FCore.pelleria;

internal static class SettingsHelper
{

    /// <summary>
    /// four gives 4, eight gives 8, two gives 2; any other value gives 0.
    /// </summary>
    public static int GetAntiAliasSamples(PelleRia a)
    {
        if (a.AntiAliasingInterface == AntiAliasing.four)
        {
            return 4;
        }
        if (a.AntiAliasingInterface == AntiAliasing.eight)
        {
            return 8;
        }
        if (a.AntiAliasingInterface == AntiAliasing.two)
        {
            return 2;
        }

        return 0;
    }
    
    public static void SetCulture(PelleRia settings, string a)
    {
        // Enum member names use underscores, so "en-GB" becomes en_GB. A name with no matching
        // member makes Enum.Parse throw.
        string a2 = a.Replace('-', '_');
        settings.fculture = (FCulture)Enum.Parse(typeof(FCulture), a2);
    }

    public static CultureInfo GetCultureInfo(PelleRia settings)
    {
        // Reverses the underscore mapping; false makes CultureInfo ignore user overrides.
        return new CultureInfo(settings.fculture.ToString().Replace('_', '-'), false);
    }

    public static string GetMachinesPath(PelleRia settings)
    {
        // A null or empty list yields the two localized texts joined by a table string. Any
        // populated list yields an empty string.
        if (settings.Machines2 == null || settings.Machines2.Count == 0)
        {
            return LocalizedStrings.LocalizedText044() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText243();
        }
        return string.Empty;
    }
}
