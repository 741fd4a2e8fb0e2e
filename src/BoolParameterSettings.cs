/// <summary>
/// Holds the settings of one on/off parameter as plain properties, each reading or writing one
/// private field with no checks, so any string, including null, is kept as given.
/// </summary>
internal sealed class BoolParameterSettings
{
	private string _type;

	/// <summary>
	/// Independent of _defaultValue: nothing here copies one into the other, and both start false
	/// until set.
	/// </summary>
	private bool _currentValue;

	private bool _defaultValue;

	private string _tooltip;

	private string _showName;

	private bool _visible;

	private bool _enable;

	public string type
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
