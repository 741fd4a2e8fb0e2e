/// <summary>
/// Holds the settings for automatic part orientation as four properties on top of PartSearchFilter.
/// The defaults are 64 calculations, a 5 mm lift above the platform and a 30° critical build angle.
/// The optimization target starts at its enum's zero value. The attributes declare the editor
/// ranges: 16–324 in steps of 1, 0–100 mm and 10–90°. The setters themselves store any value
/// without checking it.
/// </summary>
internal sealed class AutoOrientationSettings : PartSearchFilter
{
    private int amountOfCalculations = 64;

    private float moveToHeightAbovePlatform = 5f;

    private float criticalBuildAngle = 30f;

    private FCore.pelleria.AutoOrientateOptimization optimizeOrientationFor;

    [@EnumSetting("OptimizeOrientationFor", null, typeof(FCore.pelleria.AutoOrientateOptimization), true)]
    public FCore.pelleria.AutoOrientateOptimization OptimizeOrientationFor
    {
        get
        {
            return optimizeOrientationFor;
        }
        set
        {
            optimizeOrientationFor = value;
        }
    }

    [IntegerRangeParameter("AmountOfCalculations", null, 16, 324, 1, "-", false)]
    public int AmountOfCalculations
    {
        get
        {
            return amountOfCalculations;
        }
        set
        {
            amountOfCalculations = value;
        }
    }

    [BoundedFloatProperty("MoveToHeightAbovePlatform", null, 0f, 100f, 1f, "mm")]
    public float MoveToHeightAbovePlatform
    {
        get
        {
            return moveToHeightAbovePlatform;
        }
        set
        {
            moveToHeightAbovePlatform = value;
        }
    }

    [BoundedFloatProperty("CriticalBuildAngle", null, 10f, 90f, 1f, "°")]
    public float CriticalBuildAngle
    {
        get
        {
            return criticalBuildAngle;
        }
        set
        {
            criticalBuildAngle = value;
        }
    }
}
