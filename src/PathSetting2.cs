/// <summary>
/// Setting holding one path string, defaulting to the application host's default path.
/// </summary>
internal sealed class PathSetting2 : SettingsBase
{
    private string path = AppHost.GetDefaultPath();

    [PropertyValueConverter("Path", null)] public string Path { get { return path; } set { path = value; } }
}
