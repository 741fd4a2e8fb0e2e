/*
 * Implements DialogFactory by building a new dialog, picker, service, viewport or store on each
 * call, passing any arguments straight through and keeping no state. The one exception is
 * CreateSaveFileDialog, which returns whatever the locator's GetSettingsStore gives instead of
 * constructing anything.
 */
using OpenTK.Graphics;

public sealed class DefaultFactory : DialogFactory
{
    public ColorPicker CreateStore()
    {
        return new ColorPickerDialog();
    }

    public DialogBase CreateBuffer()
    {
        return new FileOpenPicker();
    }

    public ConfigurationSession CreateReader()
    {
        return new FolderPicker();
    }

    public IReportWriter CreateSession()
    {
        return new SaveFileService();
    }

    /// <summary>The save dialog in its IDocumentSession form (the service locator's), under the name the update window calls through AppHost.DialogFactory.</summary>
    public IDocumentSession CreateSaveFileDialog() => AppHost.Locator.GetSettingsStore();

    public IViewportHost CreateGraphicsContext(int samples)
    {
        // Keeps the default mode's color format and depth, fixes the stencil buffer at 8 bits and
        // takes the multisample count from the caller, so samples 4 gives a viewport with 4
        // samples per pixel.
        GraphicsMode defaultMode = GraphicsMode.Default;
        return new GlViewport(new GraphicsMode(defaultMode.ColorFormat, defaultMode.Depth, 8, samples));
    }

    public MainForm CreateTimer()
    {
        return new CursorFactory();
    }

    public IToolItem CreateFileStore(string text, bool wrap = false)
    {
        return new TooltipLayoutPanel(text, wrap);
    }

    public IPrintMachine CreateDirectoryStore(string path, bool create = true)
    {
        return new DirectoryStore(path, create);
    }
}
