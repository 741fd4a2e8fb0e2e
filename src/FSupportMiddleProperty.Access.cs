/// <summary>
/// Holds a visibility flag and eight parameter objects, each of a different descriptor type, for
/// one group of settings; it carries data only, with no logic or defaults, so every object
/// reference stays null until assigned.
/// </summary>
internal sealed class SupportMiddleParameters
{
    public bool visible { get; set; }
    public OptionDescriptor supportmiddleshape { get; set; }
    public ParameterSetting supportmiddlediameter { get; set; }
    public NumericItemData supportmiddlediameter2 { get; set; }
    public MaxGenFilletAngle supportmiddlemaxconnectangle { get; set; }
    public SettingDescriptor2 supportmiddlesmallpillarshape { get; set; }
    public MaxGroundConnectDepth supportmiddlesmallpillardiameter { get; set; }
    public NumericParameter7 supportmiddlesmallpillaruppercontactdepth { get; set; }
    public ParameterDefinition supportmiddlesmallpillarlowercontactdepth { get; set; }
}
