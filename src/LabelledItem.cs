/// <summary>
/// A setting binding attribute that also carries a display label, stored exactly as given and
/// defaulting to an empty string.
/// </summary>
internal sealed class LabelledItem : SettingBindingAttribute
{
    private string label;

    public LabelledItem(string name, string description, SettingPage page, SettingKey key, string label = "")
      : base(name, description, page, key)
    {
        Label = label;
    }

    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }
}
