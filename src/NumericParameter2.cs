/// <summary>
/// Holds the settings of one integer parameter: its value with a default, bounds, alarm thresholds
/// and a step, plus display text and visible and enabled flags. Each property reads and writes its
/// backing field with no checks. So nothing here keeps the current value within the bounds, keeps
/// the alarm thresholds between them, or keeps the step above zero.
/// </summary>
internal sealed class NumericParameter2
{
    private string ttype;
    private int tcurrentvalue;
    private int tdefaultvalue;
    private int tmaxvalue;
    private int tminvalue;
    private int tmaxalarmvalue;
    private int tminalarmvalue;
    private int tstepvalue;
    private string ttooltip;
    private string tshowname;
    private string tunit;
    private bool fvisible;
    private bool fenable;

    public string ParameterType { get => ttype; set => ttype = value; }
    public int currentvalue { get => tcurrentvalue; set => tcurrentvalue = value; }
    public int defaultvalue { get => tdefaultvalue; set => tdefaultvalue = value; }
    public int maxvalue { get => tmaxvalue; set => tmaxvalue = value; }
    public int minvalue { get => tminvalue; set => tminvalue = value; }
    public int maxalarmvalue { get => tmaxalarmvalue; set => tmaxalarmvalue = value; }
    public int minalarmvalue { get => tminalarmvalue; set => tminalarmvalue = value; }
    public int stepvalue { get => tstepvalue; set => tstepvalue = value; }
    public string tooltip { get => ttooltip; set => ttooltip = value; }
    public string showname { get => tshowname; set => tshowname = value; }
    public string Unit { get => tunit; set => tunit = value; }
    public bool visible { get => fvisible; set => fvisible = value; }
    public bool enable { get => fenable; set => fenable = value; }
}
