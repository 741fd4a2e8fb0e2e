/*
 * Holds the description of one choice-type parameter: current and default selections, display
 * data, and two parallel lists of shown items and underlying values. Every member is a plain field
 * behind a property, with no checks.
 */
using System.Collections.Generic;

internal sealed class SelectableParameter
{
	private string inputType;

	/// <summary>
	/// The current and default choices are ints stored independently of the lists; nothing here
	/// checks them against list length.
	/// </summary>
	private int currentChoice;

	private int defaultChoice;

	private string tooltipText;

	private string displayName;

	private bool isVisible;

	private bool isEnabled;

	/// <summary>
	/// Both lists start as null until assigned, and nothing keeps their lengths equal.
	/// </summary>
	private List<object> displayItems;

	private List<object> valueItems;

	/// <summary>
	/// 文本框类型
	/// </summary>
	public string ParameterType
	{
		get
		{
			return inputType;
		}
		set
		{
			inputType = value;
		}
	}

	/// <summary>
	/// 现值
	/// </summary>
	public int currentvalue
	{
		get
		{
			return currentChoice;
		}
		set
		{
			currentChoice = value;
		}
	}

	/// <summary>
	/// 默认值
	/// </summary>
	public int defaultvalue
	{
		get
		{
			return defaultChoice;
		}
		set
		{
			defaultChoice = value;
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

	/// <summary>
	/// 显示值的列表
	/// </summary>
	public List<object> showlist
	{
		get
		{
			return displayItems;
		}
		set
		{
			displayItems = value;
		}
	}

	/// <summary>
	/// 取值列表
	/// </summary>
	public List<object> valuelist
	{
		get
		{
			return valueItems;
		}
		set
		{
			valueItems = value;
		}
	}
}
