/*
 * Carries one numeric setting as plain state: current and default values, hard limits, alarm
 * limits, step, decimal count, unit, tooltip, display name, and visibility and enabled flags.
 * Every property reads and writes its field directly. Nothing here clamps the current value into
 * the min–max range, rounds it to the decimal count or checks that min lies below max. Any such
 * rule rests with the code that fills or reads the item.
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

internal sealed class NumericSettingItem
{
	private string settingType;
	private double currentValue;
	private double defaultValue;
	private double maxValue;
	private double minValue;
	/// <summary>
	/// Alarm limits are held apart from minValue and maxValue, and no ordering among the four is
	/// enforced.
	/// </summary>
	private double maxAlarmValue;
	private double minAlarmValue;
	/// <summary>
	/// Step size is stored only; the current value is never checked against it here.
	/// </summary>
	private double stepValue;
	private int decimals;
	private string tooltipText;
	private string displayName;
	private string unitText;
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

	public double currentvalue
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

	public double defaultvalue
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

	public double maxvalue
	{
		get
		{
			return this.maxValue;
		}
		set
		{
			maxValue = value;
		}
	}

	public double minvalue
	{
		get
		{
			return this.minValue;
		}
		set
		{
			minValue = value;
		}
	}

	public double maxalarmvalue
	{
		get
		{
			return this.maxAlarmValue;
		}
		set
		{
			maxAlarmValue = value;
		}
	}

	public double minalarmvalue
	{
		get
		{
			return this.minAlarmValue;
		}
		set
		{
			minAlarmValue = value;
		}
	}

	public double stepvalue
	{
		get
		{
			return this.stepValue;
		}
		set
		{
			stepValue = value;
		}
	}

	/// <summary>
	/// The @ prefix lets the C# keyword decimal serve as the property name. It exposes an int count
	/// of decimals, not a decimal-typed value.
	/// </summary>
	public int @decimal
	{
		get
		{
			return this.decimals;
		}
		set
		{
			decimals = value;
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

	public string Unit
	{
		get
		{
			return this.unitText;
		}
		set
		{
			unitText = value;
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
