/// <summary>
/// The dialog and window factory of the start chain (DefaultFactory): colour picker, file, folder
/// and save dialogs, the GL view, the main window, tool windows and panel hosts.
/// AppStartup.dialogFactory holds the one instance.
/// </summary>
internal interface DialogFactory
{
    ColorPicker CreateStore();

    DialogBase CreateBuffer();

    ConfigurationSession CreateReader();

    IReportWriter CreateSession();

    IViewportHost CreateGraphicsContext(int samples);

    MainForm CreateTimer();

    IToolItem CreateFileStore(string text, bool wrap = false);

    IPrintMachine CreateDirectoryStore(string path, bool create = true);
}
