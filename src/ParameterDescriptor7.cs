/// <summary>
/// Has the same shape as BottomRestTimeAfterLift: a plain record of one numeric parameter with
/// type, current and default values, minimum and maximum, alarm limits, step, decimal places,
/// tooltip, display name, unit, and visible and enable flags. The setters store values as given
/// without validation, so the limits, step and decimal count constrain nothing by themselves.
/// </summary>
internal sealed class ParameterDescriptor7
{
    private string _name;
    private double _param1;
    private double _param2;
    private double _param3;
    private double _param4;
    private double _param5;
    private double _param6;
    private double _param7;
    private int _param8;
    private string _param9;
    private string _param10;
    private string _param11;
    private bool _param12;
    private bool _param13;
    public string type { get => _name; set => _name = value; }
    public double currentvalue { get => _param1; set => _param1 = value; }
    public double defaultvalue { get => _param2; set => _param2 = value; }
    public double maxvalue { get => _param3; set => _param3 = value; }
    public double minvalue { get => _param4; set => _param4 = value; }
    public double maxalarmvalue { get => _param5; set => _param5 = value; }
    public double minalarmvalue { get => _param6; set => _param6 = value; }
    public double stepvalue { get => _param7; set => _param7 = value; }
    public int @decimal { get => _param8; set => _param8 = value; }
    public string tooltip { get => _param9; set => _param9 = value; }
    public string showname { get => _param10; set => _param10 = value; }
    public string unit { get => _param11; set => _param11 = value; }
    public bool visible { get => _param12; set => _param12 = value; }
    public bool enable { get => _param13; set => _param13 = value; }
}
