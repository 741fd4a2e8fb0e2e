using System;
using SkiaSharp;

	/// <summary>
	/// Holds the description of a value widget.
	/// </summary>
	internal sealed class ColorValue
	{
		/// <summary>
		/// String
		/// </summary>
		private string dataType;

		/// <summary>
		/// int
		/// </summary>
		private int currentNumber;

		/// <summary>
		/// int
		/// </summary>
		private int defaultNumber;

		/// <summary>
		/// int
		/// </summary>
		private int maxNumber;

		/// <summary>
		/// int
		/// </summary>
		private int minNumber;

		/// <summary>
		/// int
		/// </summary>
		private int maxAlarmNumber;

		/// <summary>
		/// int
		/// </summary>
		private int minAlarmNumber;

		/// <summary>
		/// int
		/// </summary>
		private int stepNumber;

		/// <summary>
		/// String
		/// </summary>
		private string tooltipText;

		/// <summary>
		/// String
		/// </summary>
		private string showNameText;

		/// <summary>
		/// String
		/// </summary>
		private string unitText;

		/// <summary>
		/// bool
		/// </summary>
		private bool isVisible;

		/// <summary>
		/// bool
		/// </summary>
		private bool isEnabled;

		///<summary>
		/// string
		///</summary>
		public string DataType
		{
			get
			{
				return this.dataType;
			}
			set
			{
				this.dataType = value;
			}
		}


		///<summary>
		/// int
		///</summary>
		public int currentvalue
		{
			get
			{
				return this.currentNumber;
			}
			set
			{
				this.currentNumber = value;
			}
		}
		/// <summary>
		/// int
		/// </summary>
		public int defaultvalue
		{
			get
			{
				return this.defaultNumber;
			}
			set
			{
				this.defaultNumber = value;
			}
		}
		/// <summary>
		/// int
		/// </summary>
		public int maxvalue
		{
			get
			{
				return this.maxNumber;
			}
			set
			{
				this.maxNumber = value;
			}
		}
		/// <summary>
		/// int
		/// </summary>
		public int minvalue
		{
			get
			{
				return this.minNumber;
			}
			set
			{
				this.minNumber = value;
			}
		}
		/// <summary>
		/// int
		/// </summary>
		public int maxalarmvalue
		{
			get
			{
				return this.maxAlarmNumber;
			}
			set
			{
				this.maxAlarmNumber = value;
			}
		}
		/// <summary>
		/// int
		/// </summary>
		public int minalarmvalue
		{
			get
			{
				return this.minAlarmNumber;
			}
			set
			{
				this.minAlarmNumber = value;
			}
		}
		/// <summary>
		/// int
		/// </summary>
		public int stepvalue
		{
			get
			{
				return this.stepNumber;
			}
			set
			{
				this.stepNumber = value;
			}
		}
		/// <summary>
		/// string
		/// </summary>
		public string tooltip
		{
			get
			{
				return this.tooltipText;
			}
			set
			{
				this.tooltipText = value;
			}
		}
		/// <summary>
		/// string
		/// </summary>
		public string showname
		{
			get
			{
				return this.showNameText;
			}
			set
			{
				this.showNameText = value;
			}
		}
		/// <summary>
		/// string
		/// </summary>
		public string Unit
		{
			get
			{
				return this.unitText;
			}
			set
			{
				this.unitText = value;
			}
		}
		/// <summary>
		/// bool
		/// </summary>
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
		/// <summary>
		/// bool
		/// </summary>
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
