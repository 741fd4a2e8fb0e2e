using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

internal sealed class SystemInfoRecord
{
    /// <summary>
    /// Property initializers run first, so these calls run twice per instance; the constructor
    /// values are the ones kept.
    /// </summary>
    public SystemInfoRecord()
    {
        MachineId = ColorPalette.getmark();
        AppVersion = SceneState.installedVersion.ToString();
        OperatingSystem = RuntimeInformation.RuntimeIdentifier;
    }

    /// <summary>
    /// JSON keys differ from the property names; ToString prints the same keys.
    /// </summary>
    [JsonPropertyName("mark")]
    public string MachineId { get; set; } =  ColorPalette.getmark();

    /// <summary>
    /// Stays empty unless assigned after construction.
    /// </summary>
    [JsonPropertyName("opengl")]
    public string GraphicsApi { get; set; } = "";

    [JsonPropertyName("os")]
    public string OperatingSystem { get; set; } = RuntimeInformation.RuntimeIdentifier;

    [JsonPropertyName("Version")]
    public string AppVersion { get; set; } = SceneState.installedVersion.ToString();



    public override string ToString()
    {
        return $"mark : {MachineId}, " +
               $"opengl : {GraphicsApi}, " +
               $"os : {OperatingSystem}, " +
               $"Version : {AppVersion}";
    }
}
