/// <summary>
/// Holds one free-text setting: string current and default values, tooltip, display name, and
/// visible and enabled flags. Every string property accepts null as well as empty text and keeps
/// the two distinct. No length, format or default relation is enforced on assignment.
/// </summary>
internal sealed class TextSetting
{
	private string _dataType;

	private string _currentValue;

	private string _defaultValue;

	private string _tooltip;

	private string _showName;

	private bool _visible;

	private bool _enable;

	public string DataType
	{
		get
		{
			return _dataType;
		}
		set
		{
			_dataType = value;
		}
	}

	public string currentvalue
	{
		get
		{
			return _currentValue;
		}
		set
		{
			_currentValue = value;
		}
	}

	public string defaultvalue
	{
		get
		{
			return _defaultValue;
		}
		set
		{
			_defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return _tooltip;
		}
		set
		{
			_tooltip = value;
		}
	}

	public string showname
	{
		get
		{
			return _showName;
		}
		set
		{
			_showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return _visible;
		}
		set
		{
			_visible = value;
		}
	}

	public bool enable
	{
		get
		{
			return _enable;
		}
		set
		{
			_enable = value;
		}
	}
}
