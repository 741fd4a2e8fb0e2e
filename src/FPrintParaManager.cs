
/// <summary>
/// Holds the settings of one exposure profile as a single mutable object: a visibility flag, two
/// drop-height visibility flags, and one setting object per parameter, most of them split into a
/// bottom-layer and a normal-layer entry. Every property is a plain get/set over its own private
/// field, with no validation, change notification or link between members, so assigning one value
/// never updates another. Reference-typed members stay null and the flags stay false until a caller
/// assigns them, so readers must handle unset entries.
/// </summary>
internal sealed class ExposureSettings
{
    /// <summary>
    /// Defaults to false, so a newly created instance reports itself hidden until a caller sets it.
    /// </summary>
    private bool _visible;
    public bool visible
    {
        get { return _visible; }
        set { _visible = value; }
    }
    /// <summary>
    /// Only a flag; the class does not tie it to bottomlayerdropheight2, so setting it to false
    /// leaves that object in place.
    /// </summary>
    private bool _bottom_layer_drop_height_visible;
    public bool bottom_layer_drop_height_visible
    {
        get { return _bottom_layer_drop_height_visible; }
        set { _bottom_layer_drop_height_visible = value; }
    }
    /// <summary>
    /// Likewise kept apart from normallayerdropheight2; callers that hide or show that value must
    /// read this flag themselves.
    /// </summary>
    private bool _normal_layer_drop_height_visible;
    public bool normal_layer_drop_height_visible
    {
        get { return _normal_layer_drop_height_visible; }
        set { _normal_layer_drop_height_visible = value; }
    }
    /// <summary>
    /// The resin model choice and the resin tips text are stored separately; changing one does not
    /// change the other.
    /// </summary>
    private ChoiceSetting2 _matchingresinmodel;
    public ChoiceSetting2 matchingresinmodel
    {
        get { return _matchingresinmodel; }
        set { _matchingresinmodel = value; }
    }
    private TextSettings _matchingresintips;
    public TextSettings matchingresintips
    {
        get { return _matchingresintips; }
        set { _matchingresintips = value; }
    }
    private LayerHeightSetting _layerheight;
    public LayerHeightSetting layerheight
    {
        get { return _layerheight; }
        set { _layerheight = value;}
    }
    /// <summary>
    /// Nothing here checks this count against transitionlayercount or any other member; such rules,
    /// if any, live outside this class.
    /// </summary>
    private NumericParameter9 _bottomlayercount;
    public NumericParameter9 bottomlayercount
    {
        get { return _bottomlayercount; }
        set { _bottomlayercount = value;}
    }
    /// <summary>
    /// The normal and bottom exposure times use different types, ExposureTime and
    /// ParameterDescriptor4, so copying a value from one to the other cannot be a direct
    /// assignment.
    /// </summary>
    private ExposureTime _normalexposuretime;
    public ExposureTime normalexposuretime
    {
        get { return _normalexposuretime; }
        set { _normalexposuretime = value;}
    }
    private ParameterDescriptor4 _bottomlayerexposuretime;
    public ParameterDescriptor4 bottomlayerexposuretime
    {
        get { return _bottomlayerexposuretime; }
        set { _bottomlayerexposuretime = value;}
    }

    /// <summary>
    /// Count and type of transition layers are two separate members; either can be null while the
    /// other is set.
    /// </summary>
    private TransitionLayerCount _transitionlayercount;
    public TransitionLayerCount transitionlayercount
    {
        get { return _transitionlayercount; }
        set { _transitionlayercount = value; }
    }

    private TransitionLayerType _transitionlayertype;
    public TransitionLayerType transitionlayertype
    {
        get { return _transitionlayertype; }
        set { _transitionlayertype = value; }
    }

    private PrintWaitMode _printwaitmode;
    public PrintWaitMode printwaitmode
    {
        get { return _printwaitmode; }
        set { _printwaitmode = value; }
    }

    /// <summary>
    /// The six rest-time members form three bottom/normal pairs (before lift, after retract, after
    /// lift), and each of the six has its own type.
    /// </summary>
    private NumericItemConfig _normalresttimebeforelift;
    public NumericItemConfig normalresttimebeforelift
    {
        get { return _normalresttimebeforelift; }
        set { _normalresttimebeforelift = value;}
    }
    private MeasuredValueSettings _bottomresttimebeforelift;
    public MeasuredValueSettings bottomresttimebeforelift
    {
        get { return _bottomresttimebeforelift; }
        set { _bottomresttimebeforelift = value;}
    }
    private AlarmNumericConfig _normalresttimeafterretract;
    public AlarmNumericConfig normalresttimeafterretract
    {
        get { return _normalresttimeafterretract; }
        set { _normalresttimeafterretract = value;}
    }
    private BottomRestTimeAfterRetract _bottomresttimeafterretract;
    public BottomRestTimeAfterRetract bottomresttimeafterretract
    {
        get { return _bottomresttimeafterretract; }
        set { _bottomresttimeafterretract = value;}
    }
    private RangeParameter _normalresttimeafterlift;
    public RangeParameter normalresttimeafterlift
    {
        get { return _normalresttimeafterlift; }
        set { _normalresttimeafterlift = value;}
    }
    private BottomRestTimeAfterLift _bottomresttimeafterlift;
    public BottomRestTimeAfterLift bottomresttimeafterlift
    {
        get { return _bottomresttimeafterlift; }
        set { _bottomresttimeafterlift = value;}
    }

    /// <summary>
    /// Light-off time also has a normal and a bottom entry with different types,
    /// ParameterDescriptor2 and NumericDescriptor.
    /// </summary>
    private ParameterDescriptor2 _lightofftime;
    public ParameterDescriptor2 lightofftime
    {
        get { return _lightofftime; }
        set { _lightofftime = value;}
    }
    private NumericDescriptor _bottomlightofftime;
    public NumericDescriptor bottomlightofftime
    {
        get { return _bottomlightofftime; }
        set { _bottomlightofftime = value;}
    }
    /// <summary>
    /// Lift height appears twice for each layer kind: bottomlayerliftheight and
    /// normallayerliftheight here, and bottomlayerliftheight2 and normallayerliftheight2 below. All
    /// four are separate fields of distinct types, so updating one leaves its counterpart as it
    /// was.
    /// </summary>
    private SliderParameter2 _bottomlayerliftheight;
    public SliderParameter2 bottomlayerliftheight
    {
        get { return _bottomlayerliftheight; }
        set { _bottomlayerliftheight = value;}
    }
    private NormalLayerLiftHeight _normallayerliftheight;
    public NormalLayerLiftHeight normallayerliftheight
    {
        get { return _normallayerliftheight; }
        set { _normallayerliftheight = value;}
    }
    private BottomLayerLiftHeight2 _bottomlayerliftheight2;
    public BottomLayerLiftHeight2 bottomlayerliftheight2
    {
        get { return _bottomlayerliftheight2; }
        set { _bottomlayerliftheight2 = value;}
    }
    private SliderParameter _normallayerliftheight2;
    public SliderParameter normallayerliftheight2
    {
        get { return _normallayerliftheight2; }
        set { _normallayerliftheight2 = value;}
    }
    /// <summary>
    /// Lift speed follows the same pattern as lift height: four independent members, a plain and a
    /// "2" entry for bottom and normal layers.
    /// </summary>
    private ParameterDefinition _bottomlayerliftspeed;
    public ParameterDefinition bottomlayerliftspeed
    {
        get { return _bottomlayerliftspeed; }
        set { _bottomlayerliftspeed = value;}
    }
    private NormalLayerLiftSpeed _normallayerliftspeed;
    public NormalLayerLiftSpeed normallayerliftspeed
    {
        get { return _normallayerliftspeed; }
        set { _normallayerliftspeed = value;}
    }
    private BottomLayerLiftSpeed2 _bottomlayerliftspeed2;
    public BottomLayerLiftSpeed2 bottomlayerliftspeed2
    {
        get { return _bottomlayerliftspeed2; }
        set { _bottomlayerliftspeed2 = value;}
    }
    private DoubleSettingItem _normallayerliftspeed2;
    public DoubleSettingItem normallayerliftspeed2
    {
        get { return _normallayerliftspeed2; }
        set { _normallayerliftspeed2 = value;}
    }
    /// <summary>
    /// Drop speed repeats the pattern with four independent members, each of its own type.
    /// </summary>
    private BottomLayerDropSpeed _bottomlayerdropspeed;
    public BottomLayerDropSpeed bottomlayerdropspeed
    {
        get { return _bottomlayerdropspeed; }
        set { _bottomlayerdropspeed = value;}
    }
    private AnalogSettings _normallayerdropspeed;
    public AnalogSettings normallayerdropspeed
    {
        get { return _normallayerdropspeed; }
        set { _normallayerdropspeed = value;}
    }
    private BottomLayerDropSpeed2 _bottomlayerdropspeed2;
    public BottomLayerDropSpeed2 bottomlayerdropspeed2
    {
        get { return _bottomlayerdropspeed2; }
        set { _bottomlayerdropspeed2 = value;}
    }
    private NormalLayerDropSpeed2 _normallayerdropspeed2;
    public NormalLayerDropSpeed2 normallayerdropspeed2
    {
        get { return _normallayerdropspeed2; }
        set { _normallayerdropspeed2 = value;}
    }
    /// <summary>
    /// Drop height has only "2" entries, and unlike the pairs above the normal entry comes before
    /// the bottom one; their visibility is given by the flags near the top of the class.
    /// </summary>
    private NormalLayerDropHeight2 _normallayerdropheight2;
    public NormalLayerDropHeight2 normallayerdropheight2
    {
        get { return _normallayerdropheight2; }
        set { _normallayerdropheight2 = value;}
    }
    private BottomLayerDropHeight2 _bottomlayerdropheight2;
    public BottomLayerDropHeight2 bottomlayerdropheight2
    {
        get { return _bottomlayerdropheight2; }
        set { _bottomlayerdropheight2 = value;}
    }
    /// <summary>
    /// Edge exposure distance has a normal entry and a bottom entry of different types,
    /// EdgeExposureMm and DoubleParameter2.
    /// </summary>
    private EdgeExposureMm _edgeexposuremm;
    public EdgeExposureMm edgeexposuremm
    {
        get { return _edgeexposuremm; }
        set { _edgeexposuremm = value; }
    }
    private DoubleParameter2 _bottomedgeexposuremm;
    public DoubleParameter2 bottomedgeexposuremm
    {
        get { return _bottomedgeexposuremm; }
        set { _bottomedgeexposuremm = value; }
    }

    /// <summary>
    /// Edge exposure times follow the same normal/bottom split, using EdgeExposureTimes and
    /// NumericParameter.
    /// </summary>
    private EdgeExposureTimes _edgeexposuretimes;
    public EdgeExposureTimes edgeexposuretimes
    {
        get { return _edgeexposuretimes; }
        set { _edgeexposuretimes = value; }
    }
    private NumericParameter _bottomedgeexposuretimes;
    public NumericParameter bottomedgeexposuretimes
    {
        get { return _bottomedgeexposuretimes; }
        set { _bottomedgeexposuretimes = value; }
    }

    /// <summary>
    /// Last member; like the rest it is null until assigned.
    /// </summary>
    private AcModeOption _ac_mode_type;
    public AcModeOption ac_mode_type
    {
        get { return _ac_mode_type; }
        set { _ac_mode_type = value; }
    }
}
