/// <summary>
/// The main window of the running program: the window (MainForm) and the tool host that builds its
/// toolbars, menu and panels when the window is shown (ToolHostController.OnApplicationStart).
/// AppStartup.GetMainWindow returns it.
/// </summary>
internal sealed partial class DocumentManager
{
    private readonly MainForm form;
    private readonly ToolHostController host;

    public DocumentManager(MainForm form)
    {
        this.form = form;
        host = new ToolHostController(form);
        AppHost.SetToolHost(host);
        AppHost.Register(form, "GetMainForm", "MainWindow", "Current", "GetInstance", "Instance", "GetActiveView");
        AppHost.Register(host, "ajpy", "GetController", "GetMainWindow", "GetPanelHost", "GetDialogHost", "Windows", "GetPanels", "GetActiveRenderer", "TrayWorker3ds");
        AppHost.Register(host.workspace, "Viewport", "GetViewport", "GetView", "viewport", "MainView", "GetWorkspace");
        AppHost.Register(this, "Document");
        // The scene layer's view lies in the window's viewport panel under the AppHost layer's view,
        // so its set-up (ModelView.OnViewReady) runs when the window shows. The window's start then
        // marks it loaded, after the tool host's start readied its own view (Container.SetReady).
        IViewportHost viewHost = AppStartup.dialogFactory.CreateGraphicsContext(4);
        view = new ModelView(viewHost);
        ((System.Windows.Forms.Control)form.History()).Parent.Controls.Add((System.Windows.Forms.Control)viewHost);
        form.AddItemAddedHandler((sender, e) => view.SetLoaded(true));
        // The scene layer's commands end by publishing OptionFlags (their view changed): the window's view
        // applies the camera they set and redraws, as the AppHost layer's ChangedMessage.ResetView does. A
        // job's publish from its worker thread is not waited on (the worker may hold a part the redraw reads).
        MessageBus.GetInstance().Subscribe<OptionFlags>(message => { if (Profiler.IsUiThread()) host.workspace.ResetView(); });
    }

    private bool modified;

    /// <summary>True once an undo step changed a part (UndoRedoHistory sets it, as AppSettings.GetProject()).</summary>
    public bool IsModified() => modified;

    public void SetModified(bool value) => modified = value;

    private ModelView view;
    private ControlBase activeTool;
    private IToolItem activeToolItem;

    public MainForm GetForm() => form;

    public ToolHostController GetHost() => host;

    /// <summary>The 3D view of the scene layer, over a GL viewport from the dialog factory (4 samples).</summary>
    public ModelView SceneView => view;

    /// <summary>The 3D view of the window.</summary>
    public Container Viewport => host.workspace;

    public Container viewport => host.workspace;

    /// <summary>Closes the main window (the program then ends).</summary>
    public void CloseWindow()
    {
        if (form.InvokeRequired)
            form.BeginInvoke(new Action(form.Close));
        else
            form.Close();
    }

    /// <summary>Releases the window at program end.</summary>
    public void DisposeWindow()
    {
        if (!form.IsDisposed)
            form.Dispose();
    }

    // The tool panel of the scene layer (the same steps as ToolHostController's tool host, for the
    // scene layer's tools: editors and controllers shown in a tool item).

    /// <summary>Toolbars and menus are usable (false while a workflow runs).</summary>
    public void SetToolbarsEnabled(bool enabled) => host.SetHostEnabled(enabled);

    /// <summary>
    /// Shows a tool in its tool item. The same kind of tool already active is only shown again
    /// unless replace is set; otherwise the previous tool is closed first.
    /// </summary>
    public void ActivateTool(ControlBase tool, IToolItem item, bool replace)
    {
        if (tool == null)
            return;
        if (activeTool != null && activeTool.GetType() == tool.GetType() && !replace)
        {
            activeToolItem?.Show();
            return;
        }
        CloseActiveTool();
        // The tool is stored before its item is shown, so code running while it shows sees it.
        activeTool = tool;
        activeToolItem = item;
        item?.Show();
    }

    /// <summary>True when no tool of type T is active; when one is, its item is shown again.</summary>
    public bool IsToolClosed<T>()
    {
        if (activeTool == null || activeTool.GetType() != typeof(T))
            return true;
        activeToolItem?.Show();
        return false;
    }

    /// <summary>The active tool, or null.</summary>
    public ControlBase GetActiveTool() => activeTool;

    /// <summary>The preview scale of the active attached-object editor; 0.5 otherwise.</summary>
    public float GetAttachedPreviewScale() => activeTool is AttachedObjectEditor editor ? editor.GetAttachedScale() : 0.5f;

    /// <summary>Shows the active tool's caption on its item.</summary>
    public void ShowToolCaption()
    {
        if (activeTool is PersistentControl control && activeToolItem != null)
            activeToolItem.SetCaption(control.GetCaption());
    }

    /// <summary>Closes the active tool when it is of type T.</summary>
    public void CloseToolOfType<T>()
    {
        if (activeTool != null && activeTool.GetType() == typeof(T))
            CloseActiveTool();
    }

    /// <summary>Disposes the active tool and removes its item; nothing when no tool is active.</summary>
    public void CloseActiveTool()
    {
        if (activeTool == null)
            return;
        ControlBase tool = activeTool;
        IToolItem item = activeToolItem;
        activeTool = null;
        activeToolItem = null;
        (tool as IDisposable)?.Dispose();
        item?.Remove();
    }

    /// <summary>True when no tool is active.</summary>
    public bool HasNoActiveTool() => activeTool == null;

    /// <summary>Saves the active attached-object editor's settings to the support profile.</summary>
    public void SaveAttachedSettings()
    {
        if (activeTool is AttachedObjectEditor editor)
            editor.SaveAttachedSettings();
    }

    /// <summary>The settings the active attached-object editor holds, or null.</summary>
    public FCore.objects.FAttachedObjectSettings GetAttachedSettings() => (activeTool as AttachedObjectEditor)?.GetAttachedSettings();

    public void QueueHmiMode() => host.QueueDefaultMode();

    public void QueueEditMode() => host.QueueAlternateMode();

    /// <summary>The mouse cursor of the main window.</summary>
    public void ApplyCursorShape(CursorShape shape)
    {
        System.Windows.Forms.Cursor cursor;
        switch (shape)
        {
            case CursorShape.Wait: cursor = System.Windows.Forms.Cursors.WaitCursor; break;
            case CursorShape.Hand: cursor = System.Windows.Forms.Cursors.Hand; break;
            case CursorShape.Move:
            case CursorShape.Pan: cursor = System.Windows.Forms.Cursors.SizeAll; break;
            case CursorShape.Creation: cursor = System.Windows.Forms.Cursors.Cross; break;
            default: cursor = System.Windows.Forms.Cursors.Default; break;
        }
        if (form.InvokeRequired)
            form.BeginInvoke(new Action(() => form.Cursor = cursor));
        else
            form.Cursor = cursor;
    }

    public void SetCursorFromBitmap(SkiaSharp.SKBitmap bitmap) => host.SetHostBitmap(bitmap);

    public void ShowObjectContextMenu(int x, int y) => host.SetHostOffset(x, y);

    public void max(int x, int y) => host.SetHostExtent(x, y);

    public void ShowDataContextMenu(int x, int y) => host.SetHostAnchor(x, y);

    public void RunOnUiThread(Action action) => host.SetHostCallback(action);

    /// <summary>Switches the machine panel and the part tree refresh on or off.</summary>
    public void SetMachineViewActive(bool active) => host.SetMachineViewActive(active);
}
