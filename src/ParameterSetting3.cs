/*
 * Holds the description of one integer-valued parameter: current and default values, hard limits,
 * alarm limits, step, and display data such as name, unit, tooltip, visibility and enabled state.
 * Every member is a plain field behind a property, with no checks or side effects.
 */
using System.Windows.Forms;

internal sealed class ParameterSetting3
{
	private string parameterType;

	/// <summary>
	/// Stored exactly as set; nothing here keeps it between minValue and maxValue.
	/// </summary>
	private int currentValue;

	private int defaultValue;

	private int maxValue;

	private int minValue;

	/// <summary>
	/// The alarm limits are kept apart from the hard limits, and no ordering between the two pairs
	/// is enforced here.
	/// </summary>
	private int maxAlarmValue;

	private int minAlarmValue;

	/// <summary>
	/// Being an int, the step cannot be fractional.
	/// </summary>
	private int stepValue;

	private string tooltipText;

	private string displayName;

	private string unit;

	private bool isVisible;

	private bool isEnabled;

	/// <summary>
	/// 文本框类型
	/// </summary>
	public string ParameterType
	{
		get
		{
			return parameterType;
		}
		set
		{
			parameterType = value;
		}
	}

	/// <summary>
	/// 现值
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

	/// <summary>
	/// 默认值
	/// </summary>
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

	/// <summary>
	/// 最大值
	/// </summary>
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

	/// <summary>
	/// 最小值
	/// </summary>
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

	/// <summary>
	/// 最大警报值
	/// </summary>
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

	/// <summary>
	/// 最小警报值
	/// </summary>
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

	/// <summary>
	/// 步长值
	/// </summary>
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

	/// <summary>
	/// 工具提示
	/// </summary>
	public string tooltip
	{
		get
		{
			return tooltipText;
		}
		set
		{
			tooltipText = value;
		}
	}

	/// <summary>
	/// 显示名称
	/// </summary>
	public string showname
	{
		get
		{
			return displayName;
		}
		set
		{
			displayName = value;
		}
	}

	/// <summary>
	/// 单位
	/// </summary>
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
	/// 文本框可见属性
	/// </summary>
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
	/// 文本框启用属性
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
