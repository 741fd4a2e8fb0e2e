/// <summary>
/// Holds one integer setting along with its default value, lower and upper bounds, separate lower
/// and upper alarm bounds, a step size, display strings, and visibility and enable flags. Each
/// property reads or writes its own backing field directly, so nothing checks that the current
/// value lies within the bounds or that the minimum is below the maximum.
/// </summary>
internal sealed class PrintingMinuteValue
{
	private string dataType;

	private int currentValue;

	private int defaultValue;

	private int maxValue;

	private int minValue;

	/// <summary>
	/// The alarm bounds are stored apart from minValue and maxValue, and no relation between the
	/// two pairs is enforced.
	/// </summary>
	private int maxAlarmValue;

	private int minAlarmValue;

	private int stepValue;

	private string toolTip;

	private string showName;

	private string unit;

	private bool _visible;

	private bool _enable;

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

	/// <summary>
	/// Setting this accepts any int, even one outside minvalue to maxvalue or off the stepvalue
	/// grid.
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
			return unit;
		}
		set
		{
			unit = value;
		}
	}

	/// <summary>
	/// Both flags start as false until they are set.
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
