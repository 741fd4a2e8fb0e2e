/// <summary>
/// The names callers use for the main window's members. Each forwards to the member that does the
/// same step.
/// </summary>
internal sealed partial class DocumentManager
{
    // ---- The scene layer's 3D view ----

    public ModelView modelView => SceneView;
    public ModelView View => SceneView;
    public ModelView MainObject => SceneView;
    public ModelView renderer => SceneView;
    public ModelView Renderer => SceneView;

    /// <summary>The view whose unit meshes (Cylinder, Line, Circle, Disc, Cube, Square) the static draw helpers place.</summary>
    public ModelView Scene => SceneView;
    public ModelView Shapes => SceneView;

    /// <summary>The view's preview layers (gray boxes, lines and the split support preview).</summary>
    public ModelView Overlay => SceneView;

    // ---- Tool panel: "may a tool of type T be opened?" (ToolHostController.ClearToolIfNotOfType) ----

    public bool CanOpen<T>() => IsToolClosed<T>();
    public bool CanOpenPanel<T>() => IsToolClosed<T>();
    public bool CanOpenTool<T>() => IsToolClosed<T>();
    public bool CanShow<T>() => IsToolClosed<T>();
    public bool CanDock<T>() => IsToolClosed<T>();
    public bool HasPanel<T>() => IsToolClosed<T>();
    public bool IsAvailable<T>() => IsToolClosed<T>();
    public bool IsCurrentTab<T>() => IsToolClosed<T>();
    public bool IsToolAvailable<T>() => IsToolClosed<T>();
    public bool formsOpen<T>() => IsToolClosed<T>();

    /// <summary>Opening a tool in its item (ToolHostController.ActivateTool).</summary>
    public void ShowEditor(ControlBase tool, IToolItem item, bool replace) => ActivateTool(tool, item, replace);
    public void ShowPanel(ControlBase tool, IToolItem item, bool replace) => ActivateTool(tool, item, replace);
    public void DockPanel(ControlBase tool, IToolItem item, bool replace) => ActivateTool(tool, item, replace);
    public void VisualObjectSetup(ControlBase tool, IToolItem item, bool replace) => ActivateTool(tool, item, replace);

    /// <summary>Closes the active tool when it is of type T (ToolHostController.CloseToolOfType).</summary>
    public void RefreshPanel<T>() => CloseToolOfType<T>();

    /// <summary>Shows the active tool's caption again (ToolHostController.SyncToolPanelState).</summary>
    public void RefreshPage() => ShowToolCaption();

    /// <summary>Resets view state and tools after the settings were replaced (ToolHostController.ResetViewState).</summary>
    public void RefreshView() => host.ResetViewState();
    public void ReloadView() => host.ResetViewState();

    // ---- Cursor ----

    public void SetCursor(CursorShape shape) => ApplyCursorShape(shape);

    /// <summary>The bitmap shown with the cursor (null clears it).</summary>
    public void SetCursorBitmap(SkiaSharp.SKBitmap bitmap) => SetCursorFromBitmap(bitmap);
    public void SetCursorImage(SkiaSharp.SKBitmap bitmap) => SetCursorFromBitmap(bitmap);

    // ---- Tool panel column ----

    public int GetPanelWidth() => form.GetToolPanelWidth();
    public void SetPanelWidth(int width) => form.SetToolPanelWidth(width);
    public void TogglePanel() => form.ToggleToolPanel();

    // ---- The HTTP upload's dialog and item (the locator's file dialog and item args, AppHost.Locator) ----

    public ProfileFileDialog GetProfileDialog() => AppHost.Locator.GetRenderer();
    public ItemEventArgs CreateItemArgs(string path, bool flag) => AppHost.Locator.OpenMaterial(path, flag);
}
