/// <summary>
/// Texts by section and key, for the parts of the program that name texts instead of using the
/// string tables. No translation file exists for them, so the key is the text: the key with
/// underscores as spaces.
/// </summary>
internal static class Language
{
    public static string T(string section, string key) => (key ?? string.Empty).Replace('_', ' ');
}

/// <summary>The word list of the interface language (FLanguage.GetLangDict().ON ...).</summary>
internal static class FLanguage
{
    private static readonly LanguageWords words = new LanguageWords();

    public static LanguageWords GetLangDict() => words;
}

internal sealed class LanguageWords
{
    public string ON { get; set; } = "On";

    public string OFF { get; set; } = "Off";
}
