/*
 * Gathers four strings that describe the running environment: a title label from ThemeConfig, a
 * resource string held in OpenGl, the runtime identifier from RuntimeInformation, and the text of
 * AppSettings.CurrentVersion. They are exposed under fixed System.Text.Json property names and
 * joined into one line by ToString.
 */
using System;
using System.Text.Json.Serialization;

internal sealed class EnvironmentInfo
{
    private string mark = ThemeConfig.GetTitleLabel();
    private string openGl = ResourceStrings.GetString(1582537599);
    private string os = System.Runtime.InteropServices.RuntimeInformation.RuntimeIdentifier;
    private string version = AppSettings.CurrentVersion.ToString();
    /// <summary>
    /// Field initializers run before this body, so Mark, Version and Os are computed twice and the
    /// second result is kept. OpenGl keeps only its initializer value.
    /// </summary>
    public EnvironmentInfo()
    {
        Mark = ThemeConfig.GetTitleLabel();
        Version = AppSettings.CurrentVersion.ToString();
        Os = System.Runtime.InteropServices.RuntimeInformation.RuntimeIdentifier;
    }
    [JsonPropertyName("mark")]
    public string Mark
    {
        get
        {
            return this.mark;
        }
        set
        {
            this.mark = value;
        }
    }
    [JsonPropertyName("opengl")]
    public string OpenGl
    {
        get
        {
            return this.openGl;
        }
        set
        {
            this.openGl = value;
        }
    }
    [JsonPropertyName("os")]
    public string Os
    {
        get
        {
            return this.os;
        }
        set
        {
            this.os = value;
        }
    }
    /// <summary>
    /// This JSON key is capitalised as "Version", while the three keys above are lowercase.
    /// </summary>
    [JsonPropertyName("Version")]
    public string Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }
    /// <summary>
    /// Emits the values in the order Mark, OpenGl, Os, Version. Each value is preceded by its own
    /// resource string plus the shared 1582503739 string, and the 1582499431 string follows every
    /// value except Version.
    /// </summary>
    public override string ToString() => $"{ResourceStrings.GetString(1582537573)}{ResourceStrings.GetString(1582503739)}{Mark}{ResourceStrings.GetString(1582499431)}{ResourceStrings.GetString(1582537502)}{ResourceStrings.GetString(1582503739)}{OpenGl}{ResourceStrings.GetString(1582499431)}{ResourceStrings.GetString(1582537485)}{ResourceStrings.GetString(1582503739)}{Os}{ResourceStrings.GetString(1582499431)}{ResourceStrings.GetString(1582536876)}{ResourceStrings.GetString(1582503739)}{Version}";
}
