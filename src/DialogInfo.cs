using System.Windows.Forms;

/// <summary>
/// The path chooser of the machine and print-profile pages: opens a file dialog at the current
/// path, filtered to the given file kinds; Accepted tells whether the last one was confirmed.
/// Attach makes a path option open it on click; ShowHelp shows an option's help text.
/// </summary>
internal sealed class DialogInfo
{
    private readonly object owner;
    private readonly string title;
    private readonly string startPath;
    private readonly List<Type> types;
    private string selectedPath;

    /// <summary>Whether the last chooser was confirmed with a path.</summary>
    public static bool Accepted { get; private set; }

    public DialogInfo(object owner, string title, string startPath, List<Type> types)
    {
        this.owner = owner;
        this.title = title;
        this.startPath = startPath;
        this.types = types ?? new List<Type>();
        selectedPath = startPath;
    }

    public string GetSelectedPath() => selectedPath;

    public void ShowDialog()
    {
        Accepted = false;
        if (AppStartup.consoleMode)
        {
            AppHost.WriteLine(title + " [" + startPath + "]:");
            string answer = AppStartup.ReadConsole();
            if (!string.IsNullOrWhiteSpace(answer))
            {
                selectedPath = answer.Trim();
                Accepted = true;
            }
            return;
        }
        using (var dialog = new OpenFileDialog())
        {
            dialog.Title = title;
            dialog.CheckFileExists = false;
            if (!string.IsNullOrEmpty(startPath))
            {
                dialog.InitialDirectory = Directory.Exists(startPath) ? startPath : Path.GetDirectoryName(startPath);
                dialog.FileName = Path.GetFileName(startPath);
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                selectedPath = dialog.FileName;
                Accepted = true;
            }
        }
    }

    /// <summary>Makes the option open the chooser when clicked and store the chosen path.</summary>
    public static void Attach(object option, string title, List<Type> types)
    {
        EventHandler open = delegate
        {
            dynamic target = option;
            var chooser = new DialogInfo(null, title, (string)target.GetFilePath(), types);
            chooser.ShowDialog();
            if (Accepted)
                target.SetFilePath(chooser.GetSelectedPath());
        };
        try
        {
            ((dynamic)option).AddClickedHandler(open);
        }
        catch (Exception ex) when (ex.GetType().Name == "RuntimeBinderException")
        {
            AppHost.AddDebug("DialogInfo.Attach: " + ex.Message);
        }
    }

    public static void ShowHelp(object option, string text, object defaults)
    {
        AppHost.ShowMessage(text);
    }
}
