using System;

/// <summary>
/// Builds the dialogs and windows (DefaultFactory): file, folder and colour dialogs, the windows
/// that host panels (IPrintMachine) and tool windows (IToolItem).
/// </summary>
internal interface DialogFactory
{
    ColorPicker CreateStore();

    DialogBase CreateBuffer();

    ConfigurationSession CreateReader();

    IReportWriter CreateSession();

    IViewportHost CreateGraphicsContext(int samples);

    MainForm CreateTimer();

    /// <summary>A tool window with the given title; wrap lets its content wrap.</summary>
    IToolItem CreateFileStore(string text, bool wrap = false);

    /// <summary>A dialog window that hosts a panel, with the given title.</summary>
    IPrintMachine CreateDirectoryStore(string path, bool create = true);
}

/// <summary>
/// The other names the panels use for DialogFactory methods; each builds the same dialog or window
/// as the DialogFactory method it calls.
/// </summary>
internal static class DialogFactoryExtensions
{
    // Windows that host a panel.
    public static IPrintMachine CreateWindowHost(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine CreateDialog(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine CreateDialogHost(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine CreateHost(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine CreateOwner(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine CreateProgressHost(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine GetDialog(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine GetDialogOwner(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine GetOwner(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine GetText(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine GetMachine(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine FindToolItem(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine LoadResource(this DialogFactory f, string title, bool create = true) => f.CreateDirectoryStore(title, create);

    public static IPrintMachine GetMainPanel(this DialogFactory f) => f.CreateDirectoryStore(string.Empty, true);

    // Tool windows.
    public static IToolItem CreateToolItem(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem CreateToolHost(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem CreateToolPanel(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem CreateToolWindow(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem FindTool(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem GetItem(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem GetTool(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem GetToolItem(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem OpenDialog(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem SprueLayout2D(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    public static IToolItem IconAccept(this DialogFactory f, string text, bool wrap = false) => f.CreateFileStore(text, wrap);

    // File, folder, save and colour dialogs.
    public static DialogBase Create(this DialogFactory f) => f.CreateBuffer();

    public static DialogBase CreateOpenFileDialog(this DialogFactory f) => f.CreateBuffer();

    public static DialogBase CreateOpenDialog(this DialogFactory f) => f.CreateBuffer();

    public static DialogBase CreateFileDialog(this DialogFactory f) => f.CreateBuffer();

    public static ConfigurationSession CreateFolderDialog(this DialogFactory f) => f.CreateReader();

    public static IReportWriter CreateDialog(this DialogFactory f) => f.CreateSession();

    public static IReportWriter CreateReportWriter(this DialogFactory f) => f.CreateSession();

    public static IReportWriter CreateSaveDialog(this DialogFactory f) => f.CreateSession();

    public static IReportWriter CreateSaveFileDialog(this DialogFactory f) => f.CreateSession();

    public static ColorPicker CreateColorPicker(this DialogFactory f) => f.CreateStore();

}
