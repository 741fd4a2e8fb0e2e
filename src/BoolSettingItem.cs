/*
 * Holds one on/off setting as plain state: a type tag, current and default values, tooltip,
 * display name, and visibility and enabled flags. Each property reads and writes its backing field
 * directly, with no validation or change notification. Callers must keep the current and default
 * values in step themselves.
 */
using AnyComponent;
using System.Windows.Forms;
using FCore.Components;
using FCore.fcanvas;
using FCore.fservices.KeyService;
using FCore.fui;
using FCore;
using FCore.fpgl;
using FCore.fservices.XServcies;
using FCoreSecs;
using FCore.fservices.Dump;
using FCore.fservices.AxtraService.Model;
using FCore.pelleria;

internal sealed class BoolSettingItem
{
	private string settingType;
	private bool currentValue;
	private bool defaultValue;
	private string tooltipText;
	private string displayName;
	private bool isVisible;
	private bool isEnabled;

	public string SettingType
	{
		get
		{
			return this.settingType;
		}
		set
		{
			settingType = value;
		}
	}

	/// <summary>
	/// Public names differ from their fields only in casing. A setter stores any value, including
	/// one equal to the default, and nothing records that a change happened.
	/// </summary>
	public bool currentvalue
	{
		get
		{
			return this.currentValue;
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
			return this.defaultValue;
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
			return this.tooltipText;
		}
		set
		{
			tooltipText = value;
		}
	}

	public string showname
	{
		get
		{
			return this.displayName;
		}
		set
		{
			displayName = value;
		}
	}

	public bool visible
	{
		get
		{
			return this.isVisible;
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
			return this.isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

}
