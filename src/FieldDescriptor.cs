/// <summary>
/// Stores a string Type, string current and default values, tooltip and display-name strings, and
/// visible and enable flags, each exposed through a property that reads and writes its backing
/// field directly, with no validation, conversion or change notification.
/// </summary>
internal sealed class FieldDescriptor
{
	private string _type;

	private string _currentValue;

	private string _defaultValue;

	private string _toolTip;

	private string _showName;

	private bool _visible;

	private bool _enable;

	public string Type
	{
		get
		{
			return _type;
		}
		set
		{
			_type = value;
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
			return _toolTip;
		}
		set
		{
			_toolTip = value;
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
