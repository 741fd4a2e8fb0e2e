/*
 * Holds one channel's settings as a plain bag of values: a type name, current and default values,
 * a min/max range, min/max alarm limits, a step, a decimal count, display texts and
 * visible/enabled flags. Each property reads or writes its backing field directly, with no checks
 * and no change notification.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Until set, numbers are 0, strings null and both flags false, so a new instance is hidden and
/// disabled with a 0 to 0 range.
/// </summary>
sealed class ChannelSettings2
	{
		string typeName;
		double currentValue;
		double defaultValue;

		double maxValue;
		double minValue;

		double maxAlarmValue;
		double minAlarmValue;

		double stepValue;
		int decimals;
		string toolTip;
		string showName;
		string unitName;

		bool isVisible;
		bool isEnabled;

		public string Type
		{
			get
			{

				return this.typeName;
			}
			set
			{
				this.typeName = value;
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
				this.currentValue = value;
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
				this.defaultValue = value;
			}
		}

		/// <summary>
		/// Nothing ties minvalue, maxvalue, the alarm limits and currentvalue together, and any
		/// ordering between them is left to the caller.
		/// </summary>
		public double maxvalue
		{
			get
			{

				return this.maxValue;
			}
			set
			{
				this.maxValue = value;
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
				this.minValue = value;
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
				this.maxAlarmValue = value;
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
				this.minAlarmValue = value;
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
				this.stepValue = value;
			}
		}

		public int @decimal
		{
			get
			{

				return this.decimals;
			}
			set
			{
				this.decimals = value;
			}
		}

		public string tooltip
		{
			get
			{

				return this.toolTip;
			}
			set
			{
				this.toolTip = value;
			}
		}

		public string showname
		{
			get
			{

				return this.showName;
			}
			set
			{
				this.showName = value;
			}
		}

		public string Unit
		{
			get
			{

				return this.unitName;
			}
			set
			{
				this.unitName = value;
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
				this.isVisible = value;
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
				this.isEnabled = value;
			}
		}
	}
