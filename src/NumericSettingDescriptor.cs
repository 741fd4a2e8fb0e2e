/// <summary>
/// A plain holder for one numeric setting: its type string, current and default values, min and max
/// limits, alarm limits, step, decimal count, tooltip, display name, unit, and visible and enabled
/// flags.
/// </summary>
internal sealed class NumericSettingDescriptor {
	private string typeValue;

	/// <summary>
	/// Every property below only stores and returns its backing field. No setter clamps
	/// currentvalue into minvalue..maxvalue or checks that min does not exceed max, so any such
	/// rule has to be kept by the code that fills this object.
	/// </summary>
	private double currentValue;

	private double defaultValue;

	private double maxValue;

	private double minValue;

	private double maxAlarmValue;

	private double minAlarmValue;

	private double stepValue;

	private int decimalValue;

	private string tooltipValue;

	private string shownameValue;

	private string unitValue;

	private bool visibleValue;

	private bool enableValue;

	public string type {
		get {
			return typeValue;
		}
		set {
			typeValue = value;
		}
	}

	public double currentvalue {
		get {
			return currentValue;
		}
		set {
			currentValue = value;
		}
	}

	public double defaultvalue {
		get {
			return defaultValue;
		}
		set {
			defaultValue = value;
		}
	}

	public double maxvalue {
		get {
			return maxValue;
		}
		set {
			maxValue = value;
		}
	}

	public double minvalue {
		get {
			return minValue;
		}
		set {
			minValue = value;
		}
	}

	public double maxalarmvalue {
		get {
			return maxAlarmValue;
		}
		set {
			maxAlarmValue = value;
		}
	}

	public double minalarmvalue {
		get {
			return minAlarmValue;
		}
		set {
			minAlarmValue = value;
		}
	}

	public double stepvalue {
		get {
			return stepValue;
		}
		set {
			stepValue = value;
		}
	}

	/// <summary>
	/// The verbatim prefix is needed because decimal is a C# keyword.
	/// </summary>
	public int @decimal {
		get {
			return decimalValue;
		}
		set {
			decimalValue = value;
		}
	}

	public string tooltip {
		get {
			return tooltipValue;
		}
		set {
			tooltipValue = value;
		}
	}

	public string showname {
		get {
			return shownameValue;
		}
		set {
			shownameValue = value;
		}
	}

	public string unit {
		get {
			return unitValue;
		}
		set {
			unitValue = value;
		}
	}

	public bool visible {
		get {
			return visibleValue;
		}
		set {
			visibleValue = value;
		}
	}

	public bool enable {
		get {
			return enableValue;
		}
		set {
			enableValue = value;
		}
	}
}
