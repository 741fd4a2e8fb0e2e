/// <summary>
/// Holds one integer parameter's settings as plain fields behind get/set properties: current and
/// default values, maximum and minimum limits, maximum and minimum alarm thresholds, a step, a
/// tooltip, a display name, a unit, a data-type string, and visible and enabled flags. It matches
/// DoubleParameter2 except that it has no decimals count. Each setter stores its value unchanged,
/// so callers must keep the values within range and consistent. A new instance starts with zeros,
/// null strings and both flags false.
/// </summary>
internal sealed class IntParameter2
{
	private string dataType;

	private int currentValue;

	private int defaultValue;

	private int maxValue;

	private int minValue;

	private int maxAlarmValue;

	private int minAlarmValue;

	private int stepValue;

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

	public int currentvalue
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

	public int defaultvalue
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

	public int maxvalue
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

	public int minvalue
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

	public int maxalarmvalue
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

	public int minalarmvalue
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

	public int stepvalue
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
