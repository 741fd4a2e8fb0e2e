using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Helpers that set protected window properties of controls.
/// </summary>
internal static class WindowMessaging
{
    /// <summary>Turns on double buffering of the control to stop flicker while it redraws.</summary>
    public static void SetDoubleBuffered(Control control)
    {
        if (control == null)
        {
            return;
        }
        PropertyInfo property = typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
        property?.SetValue(control, true, null);
    }
}
