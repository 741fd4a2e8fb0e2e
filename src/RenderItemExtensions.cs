/// <summary>
/// The enable/visible names of the panel controls for the integer and progress items, on the same
/// flags as the other items (ItemExtensions.ColorToggle): enabled is IsActive, visible is IsLocked.
/// </summary>
internal static class RenderItemExtensions
{
    public static void SetEnabled(this IScalableItem item, bool enabled) => item.IsActive(enabled);

    public static void SetVisible(this IScalableItem item, bool visible) => item.IsLocked(visible);

    public static void SetEnabled(this IIntSettings item, bool enabled) => item.IsActive(enabled);

    /// <summary>The tooltip text, kept in the item's tag as PathRoutingView's items do.</summary>
    public static void SetToolTip(this IImageItem item, string text) => item.Tag(text);

}
