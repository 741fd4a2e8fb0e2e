internal sealed class PathSetting3 : SettingsBase
{
    /// <summary>
    /// The default joins the AppHost.GetDataDirectory() result with a resource string. The setter stores any
    /// value as given.
    /// </summary>
    private string FilePath = string.Concat(AppHost.GetDataDirectory(), ResourceStrings.GetString(1582505820));
    public PathSetting3()
    {
    }
    [PropertyValueConverter("Path", null)]
    public string Path
    {
        get
        {
            return this.FilePath;
        }
        set
        {
            FilePath = value;
        }
    }
}
