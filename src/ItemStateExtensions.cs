using System;
using System.Windows.Forms;

/// <summary>Names the pages use for the enabled state and window steps of the host controls.</summary>
public static class ItemStateExtensions
{
    /// <summary>Whether the button can be clicked (its active state).</summary>
    public static bool IsEnabled(this IImageItem item) => item.IsActive();

    public static void SetEnabled(this IIntSetting item, bool enabled) => item.IsEnabled(enabled);

    public static void SetEnabled(this IImageToggle item, bool enabled) => item.IsEnabled(enabled);

    /// <summary>Sets the height of the text box in pixels.</summary>
    public static void SetControlHeight(this IToggleItem item, int height)
    {
        if (item is Control control)
            control.Height = height;
    }

    /// <summary>Enables or disables a section with all its controls (its active state).</summary>
    public static void SetSectionEnabled(this INamedItem section, bool enabled) => section.IsActive(enabled);

    /// <summary>Lays the page's window out again after its contents changed.</summary>
    public static void Invalidate(this ItemEventArgs window) => window.Reload();

    public static void SetEnabled(this IImageExporter list, bool enabled) => list.IsActive(enabled);

    /// <summary>Shows or hides the progress bar control.</summary>
    public static void SetVisible(this IIntSettings bar, bool visible)
    {
        if (bar is Control control)
            control.Visible = visible;
    }

    /// <summary>Leaves the page: the window it is shown in closes.</summary>
    public static void Back(this ItemEventArgs window) => window.Close();

    /// <summary>Runs the handler when the page's window is first shown.</summary>
    public static void AddShownHandler(this ItemEventArgs window, EventHandler handler)
    {
        if (window is Form form)
            form.Shown += handler;
    }
}

/// <summary>Names the machine list uses for the progress bar.</summary>
internal static class ProgressBarExtensions
{
    /// <summary>Shows or hides the bar.</summary>
    public static void SetVisible(this ProgressBar bar, bool visible) => bar.Visible = visible;
}

/// <summary>Showing a chart-style page (ChartViewBase) in its window.</summary>
internal static class ChartViewExtensions
{
    /// <summary>Shows the page's window and waits until it is closed.</summary>
    public static void ShowModal(this ChartViewBase page)
    {
        if (page.Model is PanelWindow window)
            window.ShowModal();
    }
}
