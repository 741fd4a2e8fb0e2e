/// <summary>
/// List item that adds a Caption string, defaulting to empty, and sets IsReadOnly from the
/// constructor's state argument.
/// </summary>
internal sealed class NamedSetting : ListItemBase
{
	private string caption;

	public NamedSetting(string name, string text, SettingOwner owner, SettingSection section, string captionText = "", bool state = false)
		: base(name, text, owner, section)
	{
		Caption = captionText;
		IsReadOnly = state;
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}
}
