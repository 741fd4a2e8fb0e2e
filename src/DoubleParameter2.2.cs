/// <summary>
/// Holds one adjustable decimal setting; the setters store values as given, so nothing here keeps
/// min &lt;= default &lt;= max or checks alarm limits.
/// </summary>
internal sealed class DoubleParameter2
{
	private string dataType;

	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	/// <summary>
	/// Stored as a plain int with no range check; a negative value or one above 15 is accepted
	/// here.
	/// </summary>
	private int decimals;

	private string toolTip;

	private string showName;

	private string unit;

	private bool isVisible;

	private bool isEnabled;

	public string DataType
	{
		get
		{
			return dataType;
		}
		set
		{
			dataType = value;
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

	/// <summary>
	/// A zero or negative step is accepted as given.
	/// </summary>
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

	/// <summary>
	/// Stored separately from visible, so a hidden setting can still be enabled.
	/// </summary>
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
