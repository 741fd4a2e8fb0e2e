/// <summary>
/// Which print-profile values the user may see and change: each profile keeps one right per group
/// of values (RightsZBleedCorrection, RightsDlp, ...); a group is open when its right is above 0.
/// </summary>
internal static class UserRights
{
    public static bool HasRight(int right) => right > 0;
}
