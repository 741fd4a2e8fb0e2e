/// <summary>
/// Holds one on/off setting: a type tag, current and default values, tooltip, display name, and
/// visible and enabled flags. Each property reads and writes its own backing field with no checks,
/// so nothing keeps currentvalue tied to defaultvalue or reacts to a change.
/// </summary>
internal sealed class BoolSetting2
{
	private string _dataType;

	private bool _currentValue;

	private bool _defaultValue;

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

	public bool currentvalue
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

	public bool defaultvalue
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
