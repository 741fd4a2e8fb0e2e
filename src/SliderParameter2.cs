/// <summary>
/// Plain data holder for a slider's settings. No setter checks the current value against the
/// limits, the alarm limits against the range, or the step or decimals count, so callers must keep
/// those in order.
/// </summary>
internal sealed class SliderParameter2
{
	private string _type;

	private double _currentValue;

	private double _defaultValue;

	private double _maxValue;

	private double _minValue;

	private double _maxAlarmValue;

	private double _minAlarmValue;

	private double _stepValue;

	private int _decimals;

	private string _tooltip;

	private string _showName;

	private string _unit;

	private bool _visible;

	private bool _enable;

	public string type
	{
		get
		{
			return this._type;
		}
		set
		{
			this._type = value;
		}
	}

	public double currentvalue
	{
		get
		{
			return this._currentValue;
		}
		set
		{
			this._currentValue = value;
		}
	}

	public double defaultvalue
	{
		get
		{
			return this._defaultValue;
		}
		set
		{
			this._defaultValue = value;
		}
	}

	public double maxvalue
	{
		get
		{
			return this._maxValue;
		}
		set
		{
			this._maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return this._minValue;
		}
		set
		{
			this._minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return this._maxAlarmValue;
		}
		set
		{
			this._maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return this._minAlarmValue;
		}
		set
		{
			this._minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return this._stepValue;
		}
		set
		{
			this._stepValue = value;
		}
	}

	public int @decimal
	{
		get
		{
			return this._decimals;
		}
		set
		{
			this._decimals = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this._tooltip;
		}
		set
		{
			this._tooltip = value;
		}
	}

	public string showname
	{
		get
		{
			return this._showName;
		}
		set
		{
			this._showName = value;
		}
	}

	public string unit
	{
		get
		{
			return this._unit;
		}
		set
		{
			this._unit = value;
		}
	}

	public bool visible
	{
		get
		{
			return this._visible;
		}
		set
		{
			this._visible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this._enable;
		}
		set
		{
			this._enable = value;
		}
	}
}
