/*
 * Holds one setting's state as plain fields behind get/set properties. Nothing validates the
 * values or ties them to each other, so callers may set any of them in any order.
 */
using System.Collections.Generic;

internal sealed class SettingOption
{
	private string kind;
	/// <summary>
	/// No range check against defaultValue or either list, so any int is accepted.
	/// </summary>
	private int currentValue;
	private int defaultValue;
	private string toolTip;
	private string showName;
	/// <summary>
	/// Both flags start false, and the strings start null, because no constructor sets them.
	/// </summary>
	private bool isVisible;
	private bool isEnabled;
	/// <summary>
	/// Both lists stay null until a setter assigns them, since nothing creates them.
	/// </summary>
	private List<string> showItems;
	private List<string> valueItems;
	public string Kind
	{
		get
		{
			SettingOption option = this;
			string result = option.kind;
			return result;
		}
		set
		{
			kind = value;
		}
	}
	public int currentvalue
	{
		get
		{
			SettingOption option = this;
			int result = option.currentValue;
			return result;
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
			SettingOption option = this;
			int result = option.defaultValue;
			return result;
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
			SettingOption option = this;
			string result = option.toolTip;
			return result;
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
			SettingOption option = this;
			string result = option.showName;
			return result;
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
			SettingOption option = this;
			bool result = option.isVisible;
			return result;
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
			SettingOption option = this;
			bool result = option.isEnabled;
			return result;
		}
		set
		{
			isEnabled = value;
		}
	}
	/// <summary>
	/// The setter stores the caller's list reference and the getter hands back that same list.
	/// Changes made through either reference are therefore seen by everyone holding it.
	/// </summary>
	public List<string> showlist
	{
		get
		{
			SettingOption option = this;
			List<string> result = option.showItems;
			return result;
		}
		set
		{
			showItems = value;
		}
	}
	public List<string> valuelist
	{
		get
		{
			SettingOption option = this;
			List<string> result = option.valueItems;
			return result;
		}
		set
		{
			valueItems = value;
		}
	}
}
