/// <summary>
/// Describes one numeric setting with its kind, current and default values, hard limits, alarm
/// limits, step size, decimal places, tooltip, display name, unit, and visibility and enabled
/// flags. Every property reads or writes its own backing field and nothing more. Setters do not
/// compare values against the minimum, maximum or alarm bounds, and they do not round to the
/// decimal count, so any checking against these limits has to be done by whatever code reads the
/// object.
/// </summary>
internal sealed class NumericParameter4 {
	private string kind;

	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	private int decimals;

	private string toolTip;

	private string showName;

	private string unit;

	private bool isVisible;

	private bool isEnabled;

	public string Kind {
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public double currentvalue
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

	public double defaultvalue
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

	public double maxvalue
	{
		get
		{
			return maxValue;
		}
		set
		{
			maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return minValue;
		}
		set
		{
			minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return maxAlarmValue;
		}
		set
		{
			maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return minAlarmValue;
		}
		set
		{
			minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return stepValue;
		}
		set
		{
			stepValue = value;
		}
	}

	/// <summary>
	/// The @ prefix lets the C# keyword decimal serve as the property name.
	/// </summary>
	public int @decimal
	{
		get
		{
			return decimals;
		}
		set
		{
			decimals = value;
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

	public string Unit
	{
		get
		{
			return unit;
		}
		set
		{
			unit = value;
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
