/// <summary>
/// Holds the settings of one whole-number parameter: current and default values, a range, alarm
/// limits, a step, a label, a unit and two flags. Each property only stores or returns its field,
/// so nothing keeps the current value inside the range or keeps min below max.
/// </summary>
internal sealed class IntParameterSettings
{
	private string _type;

	private int _currentValue;

	private int _defaultValue;

	private int _maxValue;

	private int _minValue;

	/// <summary>
	/// Stored apart from the _maxValue/_minValue range, and no code here ties the alarm limits to
	/// that range.
	/// </summary>
	private int _maxAlarmValue;

	private int _minAlarmValue;

	/// <summary>
	/// Starts at zero like every int field until it is set, and a zero or negative step is not
	/// rejected here.
	/// </summary>
	private int _stepValue;

	private string _tooltip;

	private string _showName;

	private string _unit;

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

	public int currentvalue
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

	public int defaultvalue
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

	public int maxvalue
	{
		get
		{
			return _maxValue;
		}
		set
		{
			_maxValue = value;
		}
	}

	public int minvalue
	{
		get
		{
			return _minValue;
		}
		set
		{
			_minValue = value;
		}
	}

	public int maxalarmvalue
	{
		get
		{
			return _maxAlarmValue;
		}
		set
		{
			_maxAlarmValue = value;
		}
	}

	public int minalarmvalue
	{
		get
		{
			return _minAlarmValue;
		}
		set
		{
			_minAlarmValue = value;
		}
	}

	public int stepvalue
	{
		get
		{
			return _stepValue;
		}
		set
		{
			_stepValue = value;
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

	public string unit
	{
		get
		{
			return _unit;
		}
		set
		{
			_unit = value;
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
