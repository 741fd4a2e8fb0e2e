/// <summary>
/// Bundles the settings for a raft under one visibility flag: its shape, area ratio, thickness,
/// height, angle, grid poly length and grid width, each held as its own parameter type. The class
/// adds no behaviour, and every property simply stores or returns what it is given.
/// </summary>
internal sealed class RaftSettings
{
    /// <summary>
    /// Starts false. The seven fields below hold their types' default values until a caller assigns
    /// them, because no constructor or initializer sets them.
    /// </summary>
    private bool isVisible;
    private RaftShapeValue raftShape;
    private AreaRatioValue raftAreaRatio;
    private NumericParameter7 raftThickness;
    private HeightValue raftHeight;
    private AnalogPointSpec raftAngle;
    private PolyLengthValue raftGridPolyLen;
    private ValueSetting raftGridWidth;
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
    /// No property checks its input, so a partly filled RaftSettings is a normal state for this
    /// class, and readers must handle entries that were never assigned.
    /// </summary>
    public RaftShapeValue raftshape
    {
        get
        {
            return this.raftShape;
        }
        set
        {
            this.raftShape = value;
        }
    }
    public AreaRatioValue raftarearatio
    {
        get
        {
            return this.raftAreaRatio;
        }
        set
        {
            this.raftAreaRatio = value;
        }
    }
    public NumericParameter7 raftthickness
    {
        get
        {
            return this.raftThickness;
        }
        set
        {
            this.raftThickness = value;
        }
    }
    public HeightValue raftheight
    {
        get
        {
            return this.raftHeight;
        }
        set
        {
            this.raftHeight = value;
        }
    }
    public AnalogPointSpec raftangle
    {
        get
        {
            return this.raftAngle;
        }
        set
        {
            this.raftAngle = value;
        }
    }
    public PolyLengthValue raftgridpolylen
    {
        get
        {
            return this.raftGridPolyLen;
        }
        set
        {
            this.raftGridPolyLen = value;
        }
    }
    public ValueSetting raftgridwidth
    {
        get
        {
            return this.raftGridWidth;
        }
        set
        {
            this.raftGridWidth = value;
        }
    }
}
