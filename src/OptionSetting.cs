/*
 * Plain data holder for one boolean option: a value type name, current and default values,
 * tooltip, shown name, and visible and enabled flags. Each is a property over its own field, with
 * no validation or change notification.
 */
using System;

internal sealed class OptionSetting
{
	private string valueType;

	private bool currentValue;

	private bool defaultValue;

	private string toolTip;

	private string shownName;

	private bool isVisible;

	private bool isEnabled;

	public string ValueType
	{
		get
		{
			return valueType;
		}
		set
		{
			valueType = value;
		}
	}

	/// <summary>
	/// Current and default values are independent; nothing here resets one from the other.
	/// </summary>
	public bool currentvalue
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

	public bool defaultvalue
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
			return shownName;
		}
		set
		{
			shownName = value;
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
