internal sealed class NumericParameterSettings
{
	private string _type;

	/// <summary>
	/// Double fields start at 0.0, and NaN or infinity is stored as given because no setter checks
	/// it.
	/// </summary>
	private double _currentValue;

	private double _defaultValue;

	private double _maxValue;

	private double _minValue;

	private double _maxAlarmValue;

	private double _minAlarmValue;

	private double _stepValue;

	/// <summary>
	/// The property named after this field needs the @ prefix because decimal is a C# keyword.
	/// </summary>
	private int _decimal;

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

	public double currentvalue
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

	public double defaultvalue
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

	public double maxvalue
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

	public double minvalue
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

	public double maxalarmvalue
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

	public double minalarmvalue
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

	public double stepvalue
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

	public int @decimal
	{
		get
		{
			return _decimal;
		}
		set
		{
			_decimal = value;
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
