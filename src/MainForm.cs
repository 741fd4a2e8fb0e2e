using System.Collections.Generic;
using System.Windows.Forms;

public partial class MainForm : Form, IItemCollection
{
    private ContextMenuStrip panelmenuStrip;
    private ContextMenuStrip toolspanelmenuStrip;
    private ContextMenuStrip graphtoolbarmenuStrip;
    public void SelectItems(List<IProfileItem> items)
    {
        // Each call builds a fresh strip and drops the previous one; SwapItems throws if this was
        // never called first.
        panelmenuStrip = new ContextMenuStrip();
        // Forwarding key events keeps modifier state current while the menu holds focus.
        panelmenuStrip.KeyDown += HandleKeyDown;
        panelmenuStrip.KeyUp += HandleKeyUp;
        foreach (var item in items)
        {
            panelmenuStrip.Items.Add(CreateMenuItem(item));
        }
    }
    public void DeselectItems(List<IProfileItem> items)
    {
        toolspanelmenuStrip = new ContextMenuStrip();
        toolspanelmenuStrip.KeyDown += HandleKeyDown;
        toolspanelmenuStrip.KeyUp += HandleKeyUp;
        foreach (var item in items)
        {
            toolspanelmenuStrip.Items.Add(CreateMenuItem(item));
        }
    }
    public void ToggleItems(List<IProfileItem> items)
    {
        graphtoolbarmenuStrip = new ContextMenuStrip();
        graphtoolbarmenuStrip.KeyDown += HandleKeyDown;
        graphtoolbarmenuStrip.KeyUp += HandleKeyUp;
        foreach (var item in items)
        {
            graphtoolbarmenuStrip.Items.Add(CreateMenuItem(item));
        }
    }
    public new void Close()
    {
        // Exits the whole application instead of only closing this form.
        Application.Exit();
    }
    public void RemoveAt(int distance)
    {
        if (AppSettings.GetAppSettings().ToolPanelsOnLeft)
        {
            panelToolbeltSplitContainer.SplitterDistance = distance;
        }
        else
        {
            // The stored width is measured from the right edge when panels sit on the right, so
            // GetCount's value round-trips here. Example: width 1195, distance 350 gives splitter
            // 845.
            panelToolbeltSplitContainer.SplitterDistance = panelToolbeltSplitContainer.Width - distance; 
        }
    }
    public int GetCount()
    {
        if (AppSettings.GetAppSettings().ToolPanelsOnLeft)
        {
            return panelToolbeltSplitContainer.SplitterDistance;
        }
        else
        {
            // Returns the tool-panel width regardless of side, so a saved value stays valid if the
            // side setting changes.
            return panelToolbeltSplitContainer.Width - panelToolbeltSplitContainer.SplitterDistance;
        }
    }
    public void SwapItems(int x, int y)
    {
        panelmenuStrip.Show(glView, new(x, y));
    }
    public void MoveItem(int x, int y)
    {
        toolspanelmenuStrip.Show(glView, new(x, y));
    }
    public void ShowGraphToolbarMenu(int x, int y)
    {
        graphtoolbarmenuStrip.Show(glView, new(x, y));
    }

    // IItemCollection names for members of this form.
    public void ReorderItem(int from, int to) => ShowGraphToolbarMenu(from, to);
    // The right-click menus SelectionController opens on the window (AppHost.Current()), as the scene layer's pick opens them through the main window (ShowObjectContextMenu, max, may).
    public void ShowObjectContextMenu(int x, int y) => SwapItems(x, y);
    public void ShowChildContextMenu(int x, int y) => MoveItem(x, y);
    public void ShowDataContextMenu(int x, int y) => ShowGraphToolbarMenu(x, y);
    public void CloseKind(ItemKind2 kind) => HidePanel(kind);
    public void Code(string value) => SetCode(value);
    public void SetCursor(CursorKind kind) => ApplyStyle(kind);
    // The names ModeBase calls the window by: the tool host's view (shows the mode's name) and, as the scene layer's
    // ScreenBase.Exit closes the window's tool (DocumentManager.CloseActiveTool), the tool host's CloseActiveTool.
    internal Container Workspace => AppHost.GetToolHost().workspace;
    /// <summary>The view the open-edge repair panel draws its preview on (AppHost.GetInstance().Viewport).</summary>
    internal Container Viewport => Workspace;
    /// <summary>The view's shared unit cone (its sphere field, a 10-sided fan to z 1) that GizmoRenderer's static arrow draws stretch (AppHost.GetInstance().Gizmos.LineMesh).</summary>
    internal MainForm Gizmos => this;
    internal GizmoRenderer LineMesh => Workspace.sphere;
    /// <summary>The view the picked points, live support help and on-view panels draw on (AppHost.GetMainForm().Renderer / .Viewer, AppHost.GetInstance().renderer).</summary>
    internal Container Renderer => Workspace;
    internal Container Viewer => Workspace;
    internal Container renderer => Workspace;
    /// <summary>The view whose shared point renderer PointRenderer.RenderStatic draws with (AppHost.GetInstance().Renderers.Points).</summary>
    internal Container Renderers => Workspace;
    /// <summary>The view a linked copy draws its box-mode marker and reads the hovered pick id with (AppHost.Instance().Scene.BoxRenderer / HighlightId).</summary>
    internal Container Scene => Workspace;
    /// <summary>The view whose shared unit meshes WireMesh's static draws use (AppHost.Current().Meshes.LineMesh).</summary>
    internal Container Meshes => Workspace;
    /// <summary>The view and the window's check SelectionController picks by (AppHost.Current().Document, IsInspectorOpen: no tool open, as the scene layer's pick asks the main window's HasNoActiveTool).</summary>
    internal Container Document => Workspace;
    public bool IsInspectorOpen() => AppStartup.GetMainWindow().HasNoActiveTool();
    public void RefreshSolution() => AppHost.GetToolHost().CloseActiveTool();
    // The names the jobs call the window by as AppHost.Instance(): the error logger's messages and questions (the exit's question
    // is yes/no/cancel: ExitCommand keeps the program on a dismissed one), the tool panel opened as the tool host reopens it,
    // a tool panel's primary action (PersistentControl.OnPrimaryClicked: the window closes its tool), the view's redraw.
    public void ShowWarning(string text) => AppStartup.GetErrorLogger().ShowWarning(text);
    public bool? ShowYesNo(string text, string caption) => AppStartup.GetErrorLogger().AskYesNoCancel(text, caption);
    public void LogError(string text) => AppStartup.GetErrorLogger().LogError(text);
    public void ShowMessage(string text, string caption) => AppStartup.GetErrorLogger().ShowMessage(text, caption);
    public bool Confirm(string text, string caption) => AppStartup.GetErrorLogger().Confirm(text, caption);
    public void SetToolPanelVisible(bool visible) => OpenKind(ItemKind2.Tool, visible);
    public void FinishTool() => AppStartup.GetMainWindow().CloseActiveTool();
    public void RedrawView() => AppSettings.RedrawView();
    // The tool host's ClearToolIfNotOfType under the names the nesting, smoothing and slice-curves-to-mesh commands ask the window by.
    public bool NeedsView<T>() => AppHost.GetToolHost().ClearToolIfNotOfType<T>();
    public bool HasCommand<T>() => AppHost.GetToolHost().ClearToolIfNotOfType<T>();
    public bool TryGetPanel<T>() => AppHost.GetToolHost().ClearToolIfNotOfType<T>();
    // The support edit command's steps: back to the placeholder mode (AppSettings.ResetTool), then its editor as the active tool.
    public void ActivateDefaultState() => AppSettings.ResetTool();
    public void AddStaticPage(IPreviewProvider page, ISceneNode node, bool replace) => AppHost.GetToolHost().ActivateTool(page, node, replace);
}
