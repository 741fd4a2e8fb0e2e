/*
 * Holds one integer-valued option: a type string, current and default values, a tooltip, a display
 * name, visibility and enabled flags, and two object lists, showlist and valuelist. Every property
 * is a plain getter and setter with no checks, so nothing keeps the lists the same length or ties
 * currentvalue to either list.
 */
using System.Collections.Generic;

internal sealed class SettingItem
	{
		private string optionType;

		private int currentValue;

		private int defaultValue;

		private string toolTip;

		private string showName;

		private bool isVisible;

		private bool isEnabled;

		/// <summary>
		/// The setters store the caller's list reference, so later changes to that list show
		/// through here.
		/// </summary>
		private List<object> showList;

		private List<object> valueList;

		public string OptionType
		{
			get
			{
				return optionType;
			}
			set
			{
				optionType = value;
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
