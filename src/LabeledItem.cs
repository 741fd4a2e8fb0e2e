/// <summary>
/// Setting binding attribute that also keeps a label and a description in fields. The label goes to
/// the base constructor and to Label, while the description is stored only in Description2.
/// </summary>
internal sealed class LabeledItem : SettingBindingAttribute
{
	private string label;
	private string description;

	public LabeledItem(string label, string description, string settingName, SettingPage page, SettingKey key) : base(label, settingName, page, key)
	{
		this.Description2 = description;
		this.Label = label;
	}

	public string Label
	{
		get
		{
			return this.label;
		}

		set
		{
			this.label = value;
		}
	}

	public string Description2
	{
		get
		{
			return this.description;
		}

		set
		{
			this.description = value;
		}
	}
}
