using System;
using System.Linq;
using FCore.objects;

/// <summary>
/// Plain parameter record. Setters store values as given, with no check that current lies between
/// min and max or within the alarm bounds.
/// </summary>
internal sealed class NumericParameter6
{

	private string kindText;

	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	private int decimalPlaces;

	private string tooltipText;

	private string displayName;

	private string unitText;

	private bool isVisible;

	private bool isEnabled;

	public string Kind
	{
		get
		{
			return kindText;
		}
		set
		{
			kindText = value;
		}
	}

	public double currentvalue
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

	public double defaultvalue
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

	public double maxvalue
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

	public double minvalue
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

	public double maxalarmvalue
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

	public double minalarmvalue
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

	public double stepvalue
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

	public int @decimal
	{
		get
		{
			return decimalPlaces;
		}
		set
		{
			decimalPlaces = value;
		}
	}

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

	public string Unit
	{
		get
		{
			return unitText;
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
