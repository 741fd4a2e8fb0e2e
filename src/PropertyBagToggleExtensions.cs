/// <summary>
/// The toggle names the machine/print panel uses on its lists and buttons: in the
/// property-bag contract IsLocked is the visibility and IsActive the enabled state.
/// </summary>
public static class PropertyBagToggleExtensions
{
    /// <summary>Shows or hides the control.</summary>
    public static void SetControlVisible(this IPropertyBag item, bool visible) => item.IsLocked(visible);

    /// <summary>Enables or disables the control.</summary>
    public static void SetControlEnabled(this IPropertyBag item, bool enabled) => item.IsActive(enabled);
}
