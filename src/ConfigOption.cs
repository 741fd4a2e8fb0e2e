/// <summary>
/// Holds one boolean option: a type string, current and default values, a tooltip, a display name,
/// and visibility and enabled flags. Each is exposed through a lowercase-named property with a
/// plain getter and setter, with no checks or change events, and the default is never copied into
/// the current value here.
/// </summary>
internal sealed class ConfigOption
	{
		private string optionType;

		private bool currentValue;

		private bool defaultValue;

		private string toolTip;

		private string showName;

		private bool isVisible;

		private bool isEnabled;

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
