using System;
using System.Collections.Generic;
using System.Reflection;
using SkiaSharp;

internal sealed class ParameterItem
{
	private string kind;

	private string currentValue;

	private string defaultValue;

	private string toolTip;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	public string Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
		}
	}

	public string currentvalue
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

	public string defaultvalue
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
}
