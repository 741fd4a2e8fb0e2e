/*
 * Holds one choice-list setting: integer current and default values, display text, visible and
 * enabled flags, and two object lists. Every property is a plain get and set with no validation.
 */
using System.Collections.Generic;

internal sealed class ListSetting
{
	private string _dataType;

	/// <summary>
	/// Any int is stored, negative included. Nothing checks it against defaultvalue or against the
	/// size of either list.
	/// </summary>
	private int _currentValue;

	private int _defaultValue;

	private string _tooltip;

	private string _showName;

	private bool _visible;

	private bool _enable;

	/// <summary>
	/// showlist and valuelist are set independently, and nothing keeps them the same length.
	/// </summary>
	private System.Collections.Generic.List<object> _showList;

	private System.Collections.Generic.List<object> _valueList;

	public string DataType
	{
		get
		{
			return _dataType;
		}
		set
		{
			_dataType = value;
		}
	}

	public int currentvalue
	{
		get
		{
			return _currentValue;
		}
		set
		{
			_currentValue = value;
		}
	}

	public int defaultvalue
	{
		get
		{
			return _defaultValue;
		}
		set
		{
			_defaultValue = value;
		}
	}

	public string tooltip
	{
		get
		{
			return _tooltip;
		}
		set
		{
			_tooltip = value;
		}
	}

	public string showname
	{
		get
		{
			return _showName;
		}
		set
		{
			_showName = value;
		}
	}

	public bool visible
	{
		get
		{
			return _visible;
		}
		set
		{
			_visible = value;
		}
	}

	public bool enable
	{
		get
		{
			return _enable;
		}
		set
		{
			_enable = value;
		}
	}

	public System.Collections.Generic.List<object> showlist
	{
		get
		{
			return _showList;
		}
		set
		{
			_showList = value;
		}
	}

	/// <summary>
	/// The setter keeps the reference it is given, so later changes made through the caller's list
	/// show up here. Null is accepted.
	/// </summary>
	public System.Collections.Generic.List<object> valuelist
	{
		get
		{
			return _valueList;
		}
		set
		{
			_valueList = value;
		}
	}
}
