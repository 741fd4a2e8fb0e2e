/// <summary>
/// The main window of the running program: the window (MainForm) and the tool host that builds its
/// toolbars, menu and panels when the window is shown (ToolHostController.OnApplicationStart).
/// AppStartup.GetMainWindow returns it.
/// </summary>
internal sealed class DocumentManager
{
    private readonly MainForm form;
    private readonly ToolHostController host;

    public DocumentManager(MainForm form)
    {
        this.form = form;
        host = new ToolHostController(form);
        AppHost.SetToolHost(host);
        AppHost.Register(form, "GetMainForm", "MainWindow", "Current", "GetInstance", "Instance", "GetView", "GetActiveView");
        AppHost.Register(host, "ajpy", "GetController");
        AppHost.Register(host.workspace, "Viewport", "GetViewport", "viewport", "MainView", "GetWorkspace");
    }

    public MainForm GetForm() => form;

    public ToolHostController GetHost() => host;

    /// <summary>The 3D view of the window.</summary>
    public Container Viewport => host.workspace;

    public Container viewport => host.workspace;

    /// <summary>Closes the main window (the program then ends).</summary>
    public void mbb()
    {
        if (form.InvokeRequired)
            form.BeginInvoke(new Action(form.Close));
        else
            form.Close();
    }

    /// <summary>Releases the window at program end.</summary>
    public void mbc()
    {
        if (!form.IsDisposed)
            form.Dispose();
    }
}
