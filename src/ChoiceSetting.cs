/*
 * Holds one list-style setting as plain get/set properties with no checks: an integer current and
 * default value, display text, visibility and enabled flags, and two object lists. Nothing here
 * ties currentvalue to either list or keeps the lists the same length.
 */
using System.Collections.Generic;

internal sealed class ChoiceSetting
{
	private string settingType;
	private int currentValue;
	private int defaultValue;
	private string toolTip;
	private string showName;
	private bool isVisible;
	private bool isEnabled;
	/// <summary>
	/// Both lists are stored and returned as the same reference the caller passed, null included.
	/// </summary>
	private List<object> showList;
	private List<object> valueList;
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
	public List<object> showlist
	{
		get
		{
			return showList;
		}
		set
		{
			showList = value;
		}
	}
	
	public List<object> valuelist
	{
		get
		{
			return valueList;
		}
		set
		{
			valueList = value;
		}
	}
}
