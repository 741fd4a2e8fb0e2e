/// <summary>
/// A setting binding that also carries a free-text comment. The constructor stores the optional
/// description as that comment and sets the hidden flag, defaulting to an empty string and false.
/// </summary>
internal sealed class CommentedItem : SettingBindingAttribute
{
	private string comment;

	public CommentedItem(string name, string initDefValueAsString, SettingPage page, SettingKey key, string description = "", bool isHidden = false)
		: base(name, initDefValueAsString, page, key)
	{
		Comment = description;
		IsHidden = isHidden;
	}

	public string Comment
	{
		get
		{
			return comment;
		}
		set
		{
			comment = value;
		}
	}
}
