/// <summary>
/// Plain mutable holder for one integer setting and its display data: current, default, minimum,
/// maximum, alarm minimum and maximum, and step values, plus tooltip, display name, unit text and
/// visible and enabled flags. Each property only reads or writes its own private backing field.
/// Nothing keeps the current value between the minimum and maximum, orders the alarm limits or
/// checks the step, so callers that rely on those ranges must enforce them. Unset strings stay null
/// and numbers stay zero.
/// </summary>
internal sealed class PwmValue
{
	private string type_;

	private int currentvalue_;

	private int defaultvalue_;

	private int maxvalue_;

	private int minvalue_;

	private int maxalarmvalue_;

	private int minalarmvalue_;

	private int stepvalue_;

	private string tooltip_;

	private string showname_;

	private string unit_;

	private bool visible_;

	private bool enable_;

	public string ValueType
	{
		get
		{
			return type_;
		}
		set
		{
			type_ = value;
		}
	}

	public int currentvalue
	{
		get
		{
			return currentvalue_;
		}
		set
		{
			currentvalue_ = value;
		}
	}

	public int defaultvalue
	{
		get
		{
			return defaultvalue_;
		}
		set
		{
			defaultvalue_ = value;
		}
	}

	public int maxvalue
	{
		get
		{
			return maxvalue_;
		}
		set
		{
			maxvalue_ = value;
		}
	}

	public int minvalue
	{
		get
		{
			return minvalue_;
		}
		set
		{
			minvalue_ = value;
		}
	}

	public int maxalarmvalue
	{
		get
		{
			return maxalarmvalue_;
		}
		set
		{
			maxalarmvalue_ = value;
		}
	}

	public int minalarmvalue
	{
		get
		{
			return minalarmvalue_;
		}
		set
		{
			minalarmvalue_ = value;
		}
	}

	public int stepvalue
	{
		get
		{
			return stepvalue_;
		}
		set
		{
			stepvalue_ = value;
		}
	}

	public string tooltip
	{
		get
		{
			return tooltip_;
		}
		set
		{
			tooltip_ = value;
		}
	}

	public string showname
	{
		get
		{
			return showname_;
		}
		set
		{
			showname_ = value;
		}
	}

	public string Unit
	{
		get
		{
			return unit_;
		}
		set
		{
			unit_ = value;
		}
	}

	public bool visible
	{
		get
		{
			return visible_;
		}
		set
		{
			visible_ = value;
		}
	}

	public bool enable
	{
		get
		{
			return enable_;
		}
		set
		{
			enable_ = value;
		}
	}
}
