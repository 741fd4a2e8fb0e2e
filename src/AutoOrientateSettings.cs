/*
 * Holds four auto-orientation options, each a plain get/set property over a private field with no
 * checks in the setter; the attribute on each property carries its name and, for the numeric ones,
 * further numbers and a unit text.
 */
using FCore.pelleria;

internal sealed class AutoOrientateSettings : PartBase
{
    AutoOrientateOptimization _OptimizeOrientationFor;
    /// <summary>
    /// Default 64 lies between the 16 and 324 on its attribute; the setter never clamps, so any
    /// value stays as set.
    /// </summary>
    int _AmountOfCalculations = 64;
    float _MoveToHeightAbovePlatform = 5f;
    float _CriticalBuildAngle = 30f;

    [Choice("OptimizeOrientationFor", null, typeof(AutoOrientateOptimization), true)]
    public AutoOrientateOptimization OptimizeOrientationFor { get => _OptimizeOrientationFor; set => _OptimizeOrientationFor = value; }

    [RangedIntegerField("AmountOfCalculations", null, 16, 324, 1, "-", false)]
    public int AmountOfCalculations { get => _AmountOfCalculations; set => _AmountOfCalculations = value; }

    [FloatSetting("MoveToHeightAbovePlatform", null, 0f, 100f, 1f, "mm")]
    public float MoveToHeightAbovePlatform { get => _MoveToHeightAbovePlatform; set => _MoveToHeightAbovePlatform = value; }

    [FloatSetting("CriticalBuildAngle", null, 10f, 90f, 1f, "°")]
    public float CriticalBuildAngle { get => _CriticalBuildAngle; set => _CriticalBuildAngle = value; }
}
