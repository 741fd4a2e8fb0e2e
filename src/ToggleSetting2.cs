/// <summary>
/// Holds one on/off setting: its current and default values, a data-type string, a display name, a
/// tooltip, and visible and enable flags. Each property reads and writes its backing field
/// directly, with no checks or change notification, so currentvalue and defaultvalue can differ
/// freely.
/// </summary>
internal sealed class ToggleSetting2
{
	private string mType;

	private bool mCurrentvalue;

	private bool mDefaultvalue;

	private string mTooltip;

	private string mShowname;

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

	public bool currentvalue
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

	public bool defaultvalue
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
