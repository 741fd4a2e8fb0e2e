/// <summary>
/// A plain holder for one on/off setting: type string, current and default flags, tooltip, display
/// name, and visible and enabled flags. Each property only stores and returns its field.
/// </summary>
internal sealed class SettingDescriptor3 {
	private string typeValue;

	/// <summary>
	/// Nothing ties currentvalue to defaultvalue, so the code that fills the object sets each one
	/// on its own.
	/// </summary>
	private bool currentValue;

	private bool defaultValue;

	private string tooltipValue;

	private string shownameValue;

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

	public bool currentvalue {
		get {
			return currentValue;
		}
		set {
			currentValue = value;
		}
	}

	public bool defaultvalue {
		get {
			return defaultValue;
		}
		set {
			defaultValue = value;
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
