/// <summary>
/// The obfuscated toggle names the machine/print panel uses on its lists and buttons: in the
/// property-bag contract IsLocked is the visibility and IsActive the enabled state.
/// </summary>
public static class PropertyBagToggleExtensions
{
    /// <summary>Shows or hides the control.</summary>
    public static void __na666b8d8a16163d446789046(this IPropertyBag item, bool visible) => item.IsLocked(visible);

    /// <summary>Enables or disables the control.</summary>
    public static void __n512dab30db33982eaf3c6407(this IPropertyBag item, bool enabled) => item.IsActive(enabled);
}
