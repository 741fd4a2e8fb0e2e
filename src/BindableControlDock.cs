/// <summary>
/// Docking of a bound control: with fill set it fills its parent, otherwise it is not docked.
/// Controls that are not Windows Forms controls are left as they are.
/// </summary>
internal static class BindableControlDock
{
    public static void SetDockFill(this IBindableControl control, bool fill)
    {
        if (control is System.Windows.Forms.Control winControl)
        {
            winControl.Dock = fill ? System.Windows.Forms.DockStyle.Fill : System.Windows.Forms.DockStyle.None;
        }
    }
}
