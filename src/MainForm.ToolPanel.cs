using System;
using System.Windows.Forms;

/// <summary>Width and visibility of the tool panel column (dragged and toggled from the 3D view's panel handle).</summary>
public partial class MainForm
{
    private bool ToolPanelsOnPanel1 => ReferenceEquals(toolPanelsHost, panelToolbeltSplitContainer.Panel1);

    /// <summary>Current width of the tool panel column in pixels.</summary>
    public int GetToolPanelWidth() => toolPanelsHost.Width;

    /// <summary>
    /// Sets the tool panel column to the given width, kept within both panels' minimum sizes.
    /// </summary>
    public void SetToolPanelWidth(int width)
    {
        SplitContainer split = panelToolbeltSplitContainer;
        int available = split.Width - split.SplitterWidth;
        int toolMin = ToolPanelsOnPanel1 ? split.Panel1MinSize : split.Panel2MinSize;
        int viewMin = ToolPanelsOnPanel1 ? split.Panel2MinSize : split.Panel1MinSize;
        width = Math.Max(toolMin, Math.Min(width, available - viewMin));
        if (width < 0)
            return;
        split.SplitterDistance = ToolPanelsOnPanel1 ? width : available - width;
    }

    /// <summary>Hides the tool panel column, or shows it again.</summary>
    public void ToggleToolPanel()
    {
        if (ToolPanelsOnPanel1)
            panelToolbeltSplitContainer.Panel1Collapsed = !panelToolbeltSplitContainer.Panel1Collapsed;
        else
            panelToolbeltSplitContainer.Panel2Collapsed = !panelToolbeltSplitContainer.Panel2Collapsed;
    }
}
