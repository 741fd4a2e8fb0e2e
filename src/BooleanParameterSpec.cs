/// <summary>
/// Holds a boolean setting: its current value, default value, type string, tooltip, display name,
/// and visible and enabled flags. Each property simply reads or writes its own backing field.
/// </summary>
internal sealed class BooleanParameterSpec
{
	/// <summary>
	/// The strings start as null and the bools as false; defaultvalue is never copied into
	/// currentvalue here.
	/// </summary>
	private string valueType;

	private bool currentValue;

	private bool defaultValue;

	private string toolTip;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	public string ValueType
	{
		get
		{
			return valueType;
		}
		set
		{
			valueType = value;
		}
	}

	public bool currentvalue
	{
		get
		{
			return currentValue;
		}
		set
		{
			currentValue = value;
		}
	}

	public bool defaultvalue
	{
		get
		{
			return defaultValue;
		}
		set
		{
			defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return toolTip;
		}
		set
		{
			toolTip = value;
		}
	}

	public string showname
	{
		get
		{
			return showName;
		}
		set
		{
			showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
