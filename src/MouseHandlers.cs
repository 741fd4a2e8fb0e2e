using System.Windows.Forms;

/// <summary>
/// Mouse-wheel and tooltip helpers of the panels; the names older controls use for ToolTipHelper.
/// </summary>
internal static class MouseHandlers
{
    /// <summary>Stops the wheel from changing a number box or list unless the settings allow it.</summary>
    public static void HandleMouseWheel(object sender, MouseEventArgs e)
    {
        ToolTipHelper.HandleMouseWheel(sender, e);
    }

    /// <summary>Stops the wheel from changing the control at all.</summary>
    public static void MouseWheelDisable(object sender, MouseEventArgs e)
    {
        if (e is HandledMouseEventArgs handled)
        {
            handled.Handled = true;
        }
    }

    public static void SuppressWheel(object sender, MouseEventArgs e)
    {
        MouseWheelDisable(sender, e);
    }

    /// <summary>Sets up a tooltip with the program's look and delays.</summary>
    public static void InitToolTip(ToolTip toolTip)
    {
        ToolTipHelper.ConfigureToolTip(toolTip);
    }

    public static void ConfigureToolTip(ToolTip toolTip)
    {
        ToolTipHelper.ConfigureToolTip(toolTip);
    }

    /// <summary>Sets up the tooltip of a tool strip with the program's look and delays.</summary>
    public static void ConfigureStripToolTip(ToolStrip strip)
    {
        ToolTipHelper.ConfigureStripToolTip(strip);
    }

    /// <summary>Gives the control (and its children) its tooltip text in the tooltip.</summary>
    public static void ClearAndAdd(ToolTip toolTip, object control)
    {
        if (control is IPersistable persistable)
        {
            ToolTipHelper.ApplyToolTipText(toolTip, persistable);
        }
    }
}
