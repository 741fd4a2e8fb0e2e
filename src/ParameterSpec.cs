/*
 * Defines four data holders, ParameterSpec, SensorSpec, ActuatorSpec and ControlSpec, each with
 * the same fourteen public properties, plus a WinForms panel that keeps its scroll position. Each
 * property is a direct get/set over its own private backing field, with no validation, change
 * notification or side effects, so a value read back is exactly the value last written. The four
 * spec classes share no base type or interface, so code that treats them alike must copy or map
 * each property by hand. Until assigned, strings are null, numbers are zero and flags are false.
 */
#region class ParameterSpec
/// <summary>
/// Holds one parameter's value range, alarm limits, step, display precision, label texts, and
/// visibility and enable flags; it is sealed and internal, so only this assembly can create it.
/// </summary>
internal sealed class ParameterSpec
{
	private string _type;
	public string type
	{
		get { return this._type; }
		set { this._type = value; }
	}

	/// <summary>
	/// Setters store values as given, so nothing keeps currentvalue between minvalue and maxvalue
	/// or equal to defaultvalue; any clamping or reset must happen in the caller.
	/// </summary>
	private double _currentvalue;
	public double currentvalue
	{
		get { return this._currentvalue; }
		set { this._currentvalue = value; }
	}

	private double _defaultvalue;
	public double defaultvalue
	{
		get { return this._defaultvalue; }
		set { this._defaultvalue = value; }
	}

	private double _maxvalue;
	public double maxvalue
	{
		get { return this._maxvalue; }
		set { this._maxvalue = value; }
	}

	private double _minvalue;
	public double minvalue
	{
		get { return this._minvalue; }
		set { this._minvalue = value; }
	}

	/// <summary>
	/// The alarm limits are independent of minvalue and maxvalue; for example, maxvalue 100 with
	/// maxalarmvalue 120 is stored unchanged, and nothing checks that minalarmvalue is below
	/// maxalarmvalue.
	/// </summary>
	private double _maxalarmvalue;
	public double maxalarmvalue
	{
		get { return this._maxalarmvalue; }
		set { this._maxalarmvalue = value; }
	}

	private double _minalarmvalue;
	public double minalarmvalue
	{
		get { return this._minalarmvalue; }
		set { this._minalarmvalue = value; }
	}

	/// <summary>
	/// stepvalue starts at 0 and is not checked for sign or size, so a consumer dividing a range by
	/// it must handle zero itself.
	/// </summary>
	private double _stepvalue;
	public double stepvalue
	{
		get { return this._stepvalue; }
		set { this._stepvalue = value; }
	}

	private int _decimal;
	/// <summary>
	/// The @ prefix lets the C# keyword decimal serve as the property name; the member's name is
	/// plain decimal, which is what reflection and serializers see.
	/// </summary>
	public int @decimal
	{
		get { return this._decimal; }
		set { this._decimal = value; }
	}

	private string _tooltip;
	public string tooltip
	{
		get { return this._tooltip; }
		set { this._tooltip = value; }
	}

	private string _showname;
	public string showname
	{
		get { return this._showname; }
		set { this._showname = value; }
	}

	private string _unit;
	public string unit
	{
		get { return this._unit; }
		set { this._unit = value; }
	}

	/// <summary>
	/// visible and enable both start false, so a spec built without setting them reads as hidden
	/// and disabled to any code that honours these flags.
	/// </summary>
	private bool _visible;
	public bool visible
	{
		get { return this._visible; }
		set { this._visible = value; }
	}

	private bool _enable;
	public bool enable
	{
		get { return this._enable; }
		set { this._enable = value; }
	}
}
#endregion class ParameterSpec
#region class SensorSpec
/// <summary>
/// SensorSpec repeats ParameterSpec member for member with the same defaults; a change to one
/// class's members is not carried over to the others.
/// </summary>
internal sealed class SensorSpec
{
	private string _type;
	public string type
	{
		get { return this._type; }
		set { this._type = value; }
	}

	private double _currentvalue;
	public double currentvalue
	{
		get { return this._currentvalue; }
		set { this._currentvalue = value; }
	}

	private double _defaultvalue;
	public double defaultvalue
	{
		get { return this._defaultvalue; }
		set { this._defaultvalue = value; }
	}

	private double _maxvalue;
	public double maxvalue
	{
		get { return this._maxvalue; }
		set { this._maxvalue = value; }
	}

	private double _minvalue;
	public double minvalue
	{
		get { return this._minvalue; }
		set { this._minvalue = value; }
	}

	private double _maxalarmvalue;
	public double maxalarmvalue
	{
		get { return this._maxalarmvalue; }
		set { this._maxalarmvalue = value; }
	}

	private double _minalarmvalue;
	public double minalarmvalue
	{
		get { return this._minalarmvalue; }
		set { this._minalarmvalue = value; }
	}

	private double _stepvalue;
	public double stepvalue
	{
		get { return this._stepvalue; }
		set { this._stepvalue = value; }
	}

	private int _decimal;
	public int @decimal
	{
		get { return this._decimal; }
		set { this._decimal = value; }
	}

	private string _tooltip;
	public string tooltip
	{
		get { return this._tooltip; }
		set { this._tooltip = value; }
	}

	private string _showname;
	public string showname
	{
		get { return this._showname; }
		set { this._showname = value; }
	}

	private string _unit;
	public string unit
	{
		get { return this._unit; }
		set { this._unit = value; }
	}

	private bool _visible;
	public bool visible
	{
		get { return this._visible; }
		set { this._visible = value; }
	}

	private bool _enable;
	public bool enable
	{
		get { return this._enable; }
		set { this._enable = value; }
	}
}
#endregion class SensorSpec
#region class ActuatorSpec
/// <summary>
/// ActuatorSpec has the same fourteen properties and defaults as the other spec classes but is a
/// separate type, so it cannot be passed where a SensorSpec or ControlSpec is expected.
/// </summary>
internal sealed class ActuatorSpec
{
	private string _type;
	public string type
	{
		get { return this._type; }
		set { this._type = value; }
	}

	private double _currentvalue;
	public double currentvalue
	{
		get { return this._currentvalue; }
		set { this._currentvalue = value; }
	}

	private double _defaultvalue;
	public double defaultvalue
	{
		get { return this._defaultvalue; }
		set { this._defaultvalue = value; }
	}

	private double _maxvalue;
	public double maxvalue
	{
		get { return this._maxvalue; }
		set { this._maxvalue = value; }
	}

	private double _minvalue;
	public double minvalue
	{
		get { return this._minvalue; }
		set { this._minvalue = value; }
	}

	private double _maxalarmvalue;
	public double maxalarmvalue
	{
		get { return this._maxalarmvalue; }
		set { this._maxalarmvalue = value; }
	}

	private double _minalarmvalue;
	public double minalarmvalue
	{
		get { return this._minalarmvalue; }
		set { this._minalarmvalue = value; }
	}

	private double _stepvalue;
	public double stepvalue
	{
		get { return this._stepvalue; }
		set { this._stepvalue = value; }
	}

	private int _decimal;
	public int @decimal
	{
		get { return this._decimal; }
		set { this._decimal = value; }
	}

	private string _tooltip;
	public string tooltip
	{
		get { return this._tooltip; }
		set { this._tooltip = value; }
	}

	private string _showname;
	public string showname
	{
		get { return this._showname; }
		set { this._showname = value; }
	}

	private string _unit;
	public string unit
	{
		get { return this._unit; }
		set { this._unit = value; }
	}

	private bool _visible;
	public bool visible
	{
		get { return this._visible; }
		set { this._visible = value; }
	}

	private bool _enable;
	public bool enable
	{
		get { return this._enable; }
		set { this._enable = value; }
	}
}
#endregion class ActuatorSpec
#region class ControlSpec
/// <summary>
/// ControlSpec is the last of the four identical holders; like the others it keeps no reference to
/// any other object and has no behaviour beyond storing values.
/// </summary>
internal sealed class ControlSpec
{
	private string _type;
	public string type
	{
		get { return this._type; }
		set { this._type = value; }
	}

	private double _currentvalue;
	public double currentvalue
	{
		get { return this._currentvalue; }
		set { this._currentvalue = value; }
	}

	private double _defaultvalue;
	public double defaultvalue
	{
		get { return this._defaultvalue; }
		set { this._defaultvalue = value; }
	}

	private double _maxvalue;
	public double maxvalue
	{
		get { return this._maxvalue; }
		set { this._maxvalue = value; }
	}

	private double _minvalue;
	public double minvalue
	{
		get { return this._minvalue; }
		set { this._minvalue = value; }
	}

	private double _maxalarmvalue;
	public double maxalarmvalue
	{
		get { return this._maxalarmvalue; }
		set { this._maxalarmvalue = value; }
	}

	private double _minalarmvalue;
	public double minalarmvalue
	{
		get { return this._minalarmvalue; }
		set { this._minalarmvalue = value; }
	}

	private double _stepvalue;
	public double stepvalue
	{
		get { return this._stepvalue; }
		set { this._stepvalue = value; }
	}

	private int _decimal;
	public int @decimal
	{
		get { return this._decimal; }
		set { this._decimal = value; }
	}

	private string _tooltip;
	public string tooltip
	{
		get { return this._tooltip; }
		set { this._tooltip = value; }
	}

	private string _showname;
	public string showname
	{
		get { return this._showname; }
		set { this._showname = value; }
	}

	private string _unit;
	public string unit
	{
		get { return this._unit; }
		set { this._unit = value; }
	}

	private bool _visible;
	public bool visible
	{
		get { return this._visible; }
		set { this._visible = value; }
	}

	private bool _enable;
	public bool enable
	{
		get { return this._enable; }
		set { this._enable = value; }
	}
}
#endregion class ControlSpec

#region class NoAutoScrollPanel
/// <summary>
/// Panel whose ScrollToControl override returns DisplayRectangle.Location, which reflects the
/// current scroll offset, so the AutoScrollPosition set from that result stays where the user left
/// it.
/// </summary>
public class NoAutoScrollPanel: System.Windows.Forms.Panel
{
	protected override System.Drawing.Point ScrollToControl(System.Windows.Forms.Control activeControl)
	{
		// Returning the current location prevents the panel from
		// scrolling to the active control when the panel loses and regains focus
		return this.DisplayRectangle.Location;
	}
}
#endregion NoAutoScrollPanel
