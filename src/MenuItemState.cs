/// <summary>
/// Plain holder for one menu item's settings: a type string, current and default flags, tooltip
/// text, display name, visibility and enabled state. The lowercase properties read and write their
/// fields directly, with no validation or change notification.
/// </summary>
internal sealed class MenuItemState
{
	private System.String itemType;

	private System.Boolean currentValue;

	private System.Boolean defaultValue;

	private System.String toolTipText;

	private System.String displayName;

	private System.Boolean isVisible;

	private System.Boolean isEnabled;

	public System.String ItemType
	{
		get
		{
			return itemType;
		}
		set
		{
			itemType = value;
		}
	}

	/// <summary>
	/// currentvalue and defaultvalue are separate fields, and setting one never touches the other.
	/// </summary>
	public System.Boolean currentvalue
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

	public System.Boolean defaultvalue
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

	public System.String tooltip
	{
		get
		{
			return toolTipText;
		}
		set
		{
			toolTipText = value;
		}
	}

	public System.String showname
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

	public System.Boolean visible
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

	public System.Boolean enable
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
