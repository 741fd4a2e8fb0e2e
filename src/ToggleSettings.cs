/*
 * Holds one on/off setting as plain get and set properties over private fields: a type string,
 * current and default booleans, tooltip, display name, and visibility and enabled flags. It has no
 * range, step or unit members, and nothing ties the current value to the default. Unset members
 * read false or null.
 */
#nullable disable
internal sealed class ToggleSettings
{
  private string _type;
  private bool _currentValue;
  private bool _defaultValue;
  private string _tooltip;
  private string _showName;
  private bool _visible;
  private bool _enable;

  public string Type
  {
    get => this._type;
    set => this._type = value;
  }

  public bool currentvalue
  {
    get => this._currentValue;
    set => this._currentValue = value;
  }

  public bool defaultvalue
  {
    get => this._defaultValue;
    set => this._defaultValue = value;
  }

  public string tooltip
  {
    get => this._tooltip;
    set => this._tooltip = value;
  }

  public string showname
  {
    get => this._showName;
    set => this._showName = value;
  }

  public bool visible
  {
    get => this._visible;
    set => this._visible = value;
  }

  public bool enable
  {
    get => this._enable;
    set => this._enable = value;
  }
}
