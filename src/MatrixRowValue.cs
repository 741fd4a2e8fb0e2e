/// <summary>
/// Holds the settings for one row of integer values: current and default values, bounds, alarm
/// bounds and step size, together with tooltip, display name, unit, and visible and enabled flags.
/// Each property reads or writes its backing field directly, with no validation. Nothing here keeps
/// the current value within min and max or keeps the alarm limits ordered, so callers must enforce
/// those rules. A new instance holds zeros, null strings and false flags.
/// </summary>
internal sealed class MatrixRowValue
{
	string typeName;

	int currentValue;

	int defaultValue;

	int maxValue;

	int minValue;

	int maxAlarmValue;

	int minAlarmValue;

	int stepValue;

	string toolTip;

	string showName;

	string unitName;

	bool isVisible;

	bool isEnabled;
	public string TypeName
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
