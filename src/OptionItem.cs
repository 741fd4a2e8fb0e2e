/*
 * Holds one option's settings as plain get/set properties over private fields, with no validation
 * or change notification. The two lists are null until assigned, and nothing ties showlist and
 * valuelist to the same length. currentvalue and defaultvalue are independent ints that no code
 * here keeps in any range.
 */
using System.Collections.Generic;

internal sealed class OptionItem {
	private string itemType;

	private int currentValue;

	private int defaultValue;

	private string tooltipText;

	private string showName;

	private bool isVisible;

	private bool isEnabled;

	private List<object> showItems;

	private List<object> valueItems;

	public string ItemType {
		get {
			return itemType;
		}
		set {
			itemType = value;
		}
	}

	public int currentvalue {
		get {
			return currentValue;
		}
		set {
			currentValue = value;
		}
	}

	public int defaultvalue {
		get {
			return defaultValue;
		}
		set {
			defaultValue = value;
		}
	}

	public string tooltip {
		get {
			return tooltipText;
		}
		set {
			tooltipText = value;
		}
	}

	public string showname {
		get {
			return showName;
		}
		set {
			showName = value;
		}
	}

	public bool visible {
		get {
			return isVisible;
		}
		set {
			isVisible = value;
		}
	}

	public bool enable {
		get {
			return isEnabled;
		}
		set {
			isEnabled = value;
		}
	}

	public List<object> showlist {
		get {
			return showItems;
		}
		set {
			showItems = value;
		}
	}

	public List<object> valuelist {
		get {
			return valueItems;
		}
		set {
			valueItems = value;
		}
	}
} 
