//auto support settings
internal sealed class SupportSettings
{
    /// <summary>
    /// visible is the only plain bool here, and with no constructor it starts false.
    /// </summary>
    public bool visible { get; set; }

    /// <summary>
    /// Each property is a public auto-property with no initializer, so it holds its type's default
    /// until a caller assigns it. The class contains no logic that links one property to another.
    /// </summary>
    public ParameterDescriptor10 supportdensity { get; set; }
    public ChannelSettings2 supportlengthmin { get; set; }
    public ToolParameter autosupportangle { get; set; }
    public TouchTipDistanceParameter touchtipdistance { get; set; }
    public LiftHeightParameter zliftheightinsupportmode { get; set; }
    public ParameterSpec3 supportconnminheight { get; set; }
    public SliderSetting supportcrosswidth { get; set; }
    public NumericSettingInfo supporthiddenangle { get; set; }
    public SettingItem5 benablesupportmodelcenter { get; set; }
    public SettingOption bshowsupportguideline { get; set; }
    public RealtimeSupportOption mbrealtimeaddsup { get; set; }
    public BoolSetting2 supportcrossenable { get; set; }
    public ControlDescriptor supportinshellenable { get; set; }

    /// <summary>
    /// Every property has its own declared type, so a value built for one cannot be stored in
    /// another unless the two types are related.
    /// </summary>
    public EnhancedAutoOption supportEnhancedAutomaticEnable { get; set; }
    public SlimAttachOption supportslimattachflag { get; set; }
    public ParameterDescriptor11 minimalsupportcrossspacingz { get; set; }
    public CrossSpacingParameter maximalsupportcrossspacingxy { get; set; }
    public NumericParameter5 supportmarginfromedge { get; set; }
    public NumericInputSpec supportspacingfrommodel { get; set; }
    public PillarLengthParameter supportmaxsmallpillarlength { get; set; }
    public ParameterSpec2 supportmaxoffsetfromcontact { get; set; }
    public NumericSliderSetting supportcrossdiameter { get; set; }
    public BossHeightParameter heightofboss { get; set; }
    public ForkDistanceParameter distforktohornend { get; set; }
    public NumericFieldDescriptor triggerheightofLowmidsupdiam { get; set; }
    public AdsorptionRadiusParameter radiusofadsorption { get; set; }
    public BottomDensityParameter modelbottomsupportdensity { get; set; }
    public NumericSetting6 diameterofbossbottom { get; set; }
    public ParameterSettings2 middlesupportdistance { get; set; }
    public SwitchItemData autoSupportAvoidHoles { get; set; }
    public SettingItem enhancedAutoSupportMode { get; set; }
    public OptionDescriptor2 generateBidirectionalCrossStructure { get; set; }
    public SettingDescriptor autoSnapping { get; set; }
    public GaugeSettings2 maxSnappingAngle { get; set; }
    public ParameterDescriptor8 boundarySupportAdditionMode { get; set; }
}
