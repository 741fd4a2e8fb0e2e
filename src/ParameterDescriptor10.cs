/// <summary>
/// Holds the description of one numeric parameter: its data type, current and default values, lower
/// and upper bounds, lower and upper alarm thresholds, step size, decimal count, tooltip, display
/// name, unit, and visibility and enabled flags. Each property reads or writes its backing field
/// directly, so nothing ties the values together. A current value outside the bounds, a minimum
/// above the maximum, a zero step or a negative decimal count is stored as given. Until set, the
/// numbers are 0, the strings null and both flags false.
/// </summary>
internal sealed class ParameterDescriptor10
{
	private string dataType;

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

	private string unitName;

	private bool isVisible;

	private bool isEnabled;

	public string DataType
	{
		get
		{
			ParameterDescriptor10 self = this;
			return self.dataType;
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
			ParameterDescriptor10 self = this;
			return self.currentValue;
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
			ParameterDescriptor10 self = this;
			return self.defaultValue;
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
			ParameterDescriptor10 self = this;
			return self.maxValue;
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
			ParameterDescriptor10 self = this;
			return self.minValue;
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
			ParameterDescriptor10 self = this;
			return self.maxAlarmValue;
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
			ParameterDescriptor10 self = this;
			return self.minAlarmValue;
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
			ParameterDescriptor10 self = this;
			return self.stepValue;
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
			ParameterDescriptor10 self = this;
			return self.decimals;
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
			ParameterDescriptor10 self = this;
			return self.toolTip;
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
			ParameterDescriptor10 self = this;
			return self.showName;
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
			ParameterDescriptor10 self = this;
			return self.unitName;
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
			ParameterDescriptor10 self = this;
			return self.isVisible;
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
			ParameterDescriptor10 self = this;
			return self.isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
