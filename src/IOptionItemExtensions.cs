using System.Windows.Forms;

/// <summary>
/// Layout helpers for IOptionItem under the names the panels use.
/// </summary>
public static class IOptionItemExtensions
{
    /// <summary>Sets the control's width in pixels (items that are not controls are left as they are).</summary>
    public static void SetWidth(this IOptionItem item, int width)
    {
        if (item is Control control)
        {
            control.Width = width;
        }
    }
}
