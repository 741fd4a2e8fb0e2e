/// <summary>
/// Holds one string setting with its key, label, owner and section, editable unless made read-only;
/// Text defaults to an empty string.
/// </summary>
internal sealed class TextAttribute : ListItemBase
{
    private string text;

    public TextAttribute(string key, string label, SettingOwner owner, SettingSection section, string text = "", bool isReadOnly = false)
        : base(key, label, owner, section)
    {
        Text = text;
        IsReadOnly = isReadOnly;
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }
}
