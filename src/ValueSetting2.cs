/// <summary>
/// Plain holder for one numeric setting; no setter checks limits, alarm bounds or step, so callers
/// must keep minvalue &lt;= currentvalue &lt;= maxvalue themselves.
/// </summary>
internal sealed class ValueSetting2
{

	private string mType;

	private double mCurrentvalue;

	private double mDefaultvalue;

	private double mMaxvalue;

	private double mMinvalue;

	/// <summary>
	/// Alarm bounds are kept apart from the hard limits and are not compared with them here.
	/// </summary>
	private double mMaxalarmvalue;

	private double mMinalarmvalue;

	private double mStepvalue;

	/// <summary>
	/// Digits shown after the decimal point; nothing here rounds the stored double to it.
	/// </summary>
	private int mDecimal;

	private string mTooltip;

	private string mShowname;

	private string mUnit;

	private bool mVisible;

	private bool mEnable;

	public string DataType
	{
		get
		{
			return this.mType;
		}
		set
		{
			this.mType = value;
		}
	}

	public double currentvalue
	{
		get
		{
			return this.mCurrentvalue;
		}
		set
		{
			this.mCurrentvalue = value;
		}
	}

	public double defaultvalue
	{
		get
		{
			return this.mDefaultvalue;
		}
		set
		{
			this.mDefaultvalue = value;
		}
	}

	public double maxvalue
	{
		get
		{
			return this.mMaxvalue;
		}
		set
		{
			this.mMaxvalue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return this.mMinvalue;
		}
		set
		{
			this.mMinvalue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return this.mMaxalarmvalue;
		}
		set
		{
			this.mMaxalarmvalue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return this.mMinalarmvalue;
		}
		set
		{
			this.mMinalarmvalue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return this.mStepvalue;
		}
		set
		{
			this.mStepvalue = value;
		}
	}

	/// <summary>
	/// Prefixed with @ because decimal is a C# keyword.
	/// </summary>
	public int @decimal
	{
		get
		{
			return this.mDecimal;
		}
		set
		{
			this.mDecimal = value;
		}
	}

	public string tooltip
	{
		get
		{
			return this.mTooltip;
		}
		set
		{
			this.mTooltip = value;
		}
	}

	public string showname
	{
		get
		{
			return this.mShowname;
		}
		set
		{
			this.mShowname = value;
		}
	}

	public string Unit
	{
		get
		{
			return this.mUnit;
		}
		set
		{
			this.mUnit = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.mVisible;
		}
		set
		{
			this.mVisible = value;
		}
	}

	public bool enable
	{
		get
		{
			return this.mEnable;
		}
		set
		{
			this.mEnable = value;
		}
	}

}
