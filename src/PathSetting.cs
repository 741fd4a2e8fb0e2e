internal sealed class PathSetting : SettingsBase
{

    [PropertyValueConverter("Path", null)]
    public string FilePath
    {
        get { return pathToFolder; }
        set { pathToFolder = value; }
    }

    /// <summary>
    /// The default path is the result of AppHost.GetDataDirectory() joined directly to a resource string, with
    /// no separator added between them.
    /// </summary>
    private string pathToFolder = AppHost.GetDataDirectory() + ResourceStrings.GetString(1582505820);
}
