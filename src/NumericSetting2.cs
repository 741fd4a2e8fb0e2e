/// <summary>
/// Holds one numeric setting as plain get/set properties: current and default values, a min/max
/// range, min/max alarm values, a step, a decimal count, display text, a unit and visibility and
/// enabled flags. No setter checks anything, so currentvalue may fall outside minvalue..maxvalue,
/// the alarm values may lie outside the range, and a zero or negative step is kept as given; any
/// clamping or rounding to the decimal count must happen in the code that uses the object.
/// </summary>
internal sealed class NumericSetting2
{
	private string settingType;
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
	
	public string Type
	{
		get
		{
			return settingType;
		}
		set
		{
			settingType = value;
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
	/// Because decimal is a C# keyword, callers must write the escaped name, as in
	/// setting.@decimal.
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
