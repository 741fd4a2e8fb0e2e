  /// <summary>
  /// Holds one string setting: type name, current and default values, tooltip, display name, and
  /// visibility and enabled flags. Each property reads and writes its own private field with no
  /// checks, so null or empty strings are kept as given, and current and default values are never
  /// compared here.
  /// </summary>
  internal sealed class SettingItem4
  {
    private string typeName;
    private string currentValue;
    private string defaultValue;
    private string tooltipText;
    private string showNameText;
    private bool isVisible;
    private bool isEnabled;

    public string Type
    {
      get => this.typeName;
      set => this.typeName = value;
    }

    public string currentvalue
    {
      get => this.currentValue;
      set => this.currentValue = value;
    }

    public string defaultvalue
    {
      get => this.defaultValue;
      set => this.defaultValue = value;
    }

    public string tooltip
    {
      get => this.tooltipText;
      set => this.tooltipText = value;
    }

    public string showname
    {
      get => this.showNameText;
      set => this.showNameText = value;
    }

    public bool visible
    {
      get => this.isVisible;
      set => this.isVisible = value;
    }

    public bool enable
    {
      get => this.isEnabled;
      set => this.isEnabled = value;
    }
  }
