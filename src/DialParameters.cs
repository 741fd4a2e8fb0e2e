/*
 * Plain holder for one adjustable numeric setting. Each property reads and writes its own backing
 * field with no checks, clamping or change notification, so a caller can set currentvalue outside
 * minvalue..maxvalue, or set the alarm limits, in any order. Nothing in the class ties the fields
 * to each other.
 */
using FCore.objects;

/// <summary>
/// Describes a numeric parameter with its limits, alarms and display settings.
/// </summary>
internal sealed class DialParameters
{
	/// <summary>
	/// currentvalue is never reset to defaultvalue anywhere in this class; a caller must copy it
	/// explicitly.
	/// </summary>
	private string _type;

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

	private double _currentValue;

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

	private double _defaultValue;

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

	private double _maxValue;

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

	private double _minValue;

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

	private double _maxAlarmValue;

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

	private double _minAlarmValue;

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

	/// <summary>
	/// Stored as given; zero or negative steps are not rejected here.
	/// </summary>
	private double _stepValue;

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

	private int _decimals;

	/// <summary>
	/// The name carries @ because decimal is a C# keyword; it holds the count of decimal places for
	/// the value.
	/// </summary>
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

	private string _tooltip;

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

	private string _showName;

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

	private string _unit;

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

	private bool _visible;

	/// <summary>
	/// visible and enable are separate flags, and both stay false until a caller sets them.
	/// </summary>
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

	private bool _enable;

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
