/*
 * Holds a single string setting, Path, which starts at AppHost.GetDefaultPath() until assigned.
 */
#nullable disable
internal sealed class PathSettings : SettingsBase
{
  private string path = AppHost.GetDefaultPath();

  [PropertyValueConverter("Path", null)]
  public string Path
  {
    get => this.path;
    set => this.path = value;
  }
}
