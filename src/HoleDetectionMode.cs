/// <summary>
/// The hole page's combo (0-2): the orientation optimizer's angle set (AngleSet) HoleDetectionJob
/// fits each piece with.
/// </summary>
public enum HoleDetectionMode
{
    Standard,
    Quick,
    EveryFiveDegrees,
}
