/// <summary>
/// The enable/visible names of the panel controls for the integer and progress items, on the same
/// flags as the other items (ItemExtensions.ColorToggle): enabled is IsActive, visible is IsLocked.
/// </summary>
internal static class RenderItemExtensions
{
    public static void SetEnabled(this IScalableItem item, bool enabled) => item.IsActive(enabled);

    public static void SetVisible(this IScalableItem item, bool visible) => item.IsLocked(visible);

    public static void SetVisible(this IIntSettings item, bool visible) => item.IsLocked(visible);

    public static void SetEnabled(this IIntSettings item, bool enabled) => item.IsActive(enabled);
}
