/// <summary>
/// Groups the settings that describe one resin: its kind, density, cost, unit choice, cost measure,
/// mass unit, color, transparency flag and name, plus a visibility flag. Each property just stores
/// and returns its field with no checks, so a profile holds whatever objects callers assign.
/// visible is a plain bool and reads false until it is set.
/// </summary>
internal sealed class ResinProfile
{
    bool isVisible;
    public bool visible { set { isVisible = value; } get { return isVisible; } }
    ResinKind resinType;
    public ResinKind resintype { set { resinType = value; } get { return resinType; } }
    DensityScale resinDensity;
    public DensityScale resindensity { set { resinDensity = value; } get { return resinDensity; } }
    CostAmount resinCost;
    public CostAmount resincost { set { resinCost = value; } get { return resinCost; } }
    ChoiceParameter resinUnit;
    public ChoiceParameter resinunit { set { resinUnit = value; } get { return resinUnit; } }
    ParameterSetting2 resinCostMeasure;
    public ParameterSetting2 resincostmeasure { set { resinCostMeasure = value; } get { return resinCostMeasure; } }
    MassUnit resinMassUnit;
    public MassUnit resinmassunit { set { resinMassUnit = value; } get { return resinMassUnit; } }
    ColorValue colorValue;
    public ColorValue color { set { colorValue = value; } get { return colorValue; } }
    TransparencyFlag transparency;
    public TransparencyFlag is_transparent { set { transparency = value; } get { return transparency; } }
    TextSettings2 nameSettings;
    public TextSettings2 Name { set { nameSettings = value; } get { return nameSettings; } }
}
