/// <summary>
/// Attribute carrying a Required flag and a Label string, both plain settable properties without
/// checks.
/// </summary>
internal sealed class OptionAttribute : System.Attribute
{
	private bool required;

	private string label;

	public bool Required
	{
		get
		{
			return required;
		}
		set
		{
			required = value;
		}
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
