/// <summary>
/// A plain property bag for one integer setting. It holds the type name, the current and default
/// values, range and alarm limits, the step, tooltip text, display name, unit, and visible and
/// enabled flags. No setter checks one value against another. Nothing keeps the current value
/// inside min and max, or the alarm limits inside the range. Integers start at 0, strings at null
/// and flags at false.
/// </summary>
internal sealed class ValueDescriptor
{
	private string typeName;
	private int currentValue;
	private int defaultValue;
	private int maxValue;
	private int minValue;
	private int maxAlarmValue;
	private int minAlarmValue;
	private int stepValue;
	private string toolTip;
	private string showName;
	private string unitName;
	private bool isVisible;
	private bool isEnabled;
	public string Type
	{
		get
		{
			return typeName;
		}
		set
		{
			typeName = value;
		}
	}

	/// <summary>
	/// The lower-case property names are part of the public surface, and renaming them changes what
	/// callers refer to by name.
	/// </summary>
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
			return unitName;
		}
		set
		{
			unitName = value;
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
