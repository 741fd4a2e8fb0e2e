/// <summary>
/// Groups thirty-five setting objects, each of its own declared type, together with a visible flag,
/// all exposed through public auto-properties with get and set. The class contains no logic,
/// validation or initialisers. The reference properties stay null until something assigns them, and
/// visible starts as false. Reading or changing a value goes through the members of the matching
/// property's type, so the behaviour belongs to those types, not to this class.
/// </summary>
internal sealed class SupportSettings2
{
    public bool visible { get; set; }
    public SupportDensityParameter supportdensity { get; set; }
    public NumericParameter10 supportlengthmin { get; set; }
    public NumericParameter11 autosupportangle { get; set; }
    public ParameterEntry2 touchtipdistance { get; set; }
    public ParameterSetting zliftheightinsupportmode { get; set; }
    public ParameterValues supportconnminheight { get; set; }
    public NumericConfigItem supportcrosswidth { get; set; }
    public ParameterInfo2 supporthiddenangle { get; set; }
    public BoolSetting2 benablesupportmodelcenter { get; set; }
    public ToggleSetting bshowsupportguideline { get; set; }
    public BooleanSetting mbrealtimeaddsup { get; set; }
    public CrossEnableSetting supportcrossenable { get; set; }
    public CheckSettings supportinshellenable { get; set; }
    public ToggleSetting2 supportEnhancedAutomaticEnable { get; set; }
    public BoolSetting supportslimattachflag { get; set; }
    public CrossSpacingParameter minimalsupportcrossspacingz { get; set; }
    public DecimalSettings maximalsupportcrossspacingxy { get; set; }
    public ParameterSnapshot supportmarginfromedge { get; set; }
    public AnalogPointConfig supportspacingfrommodel { get; set; }
    public PillarLengthParameter supportmaxsmallpillarlength { get; set; }
    public ContactOffsetParameter supportmaxoffsetfromcontact { get; set; }
    public SliderSettings supportcrossdiameter { get; set; }
    public SettingDescriptor2 heightofboss { get; set; }
    public NumericParameter8 distforktohornend { get; set; }
    public ParameterDescriptor5 triggerheightofLowmidsupdiam { get; set; }
    public ParameterDescriptor8 radiusofadsorption { get; set; }
    public MonitoredParameter modelbottomsupportdensity { get; set; }
    public DialParameters diameterofbossbottom { get; set; }
    public ParameterDescriptor7 middlesupportdistance { get; set; }
    public OptionSetting autoSupportAvoidHoles { get; set; }
    public ListItemConfig enhancedAutoSupportMode { get; set; }
    public ToggleSettings generateBidirectionalCrossStructure { get; set; }
    public BooleanSetting2 autoSnapping { get; set; }
    public NumericParameterInfo2 maxSnappingAngle { get; set; }
    public ToolItem boundarySupportAdditionMode { get; set; }
}
