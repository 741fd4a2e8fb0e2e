using System.Diagnostics;

/// <summary>
/// Console output, user messages and folders of AppHost. In console mode text goes to standard
/// output; with windows it goes to the error logger (message boxes) or the trace log.
/// </summary>
internal static partial class AppHost
{
    private static readonly List<string> debugLines = new List<string>();
    private static string statusText = string.Empty;

    /// <summary>Lines written by the console commands, in order (also kept when no console is attached).</summary>
    public static List<string> ConsoleLines { get; } = new List<string>();

    public static event Action<string> ConsoleLineWritten;

    public static event Action<string> StatusChanged;

    public static event Action<string> HostMessageSent;

    private static void Emit(string text)
    {
        text = text ?? string.Empty;
        lock (ConsoleLines)
            ConsoleLines.Add(text);
        if (AppStartup.consoleMode)
            Console.WriteLine(text);
        else
            Trace.WriteLine(text);
        ConsoleLineWritten?.Invoke(text);
    }

    public static void Log(string text) => Emit(text);

    public static void WriteLine(string text) => Emit(text);

    public static void Output(string text) => Emit(text);

    public static void WriteConsole(string text) => Emit(text);

    public static void WriteConsoleLine(string text) => Emit(text);

    public static void WriteHosted(string text) => Emit(text);

    public static void WriteMessage(string text) => Emit(text);

    public static void WriteOutput(string text) => Emit(text);

    public static void SendMessageToConsole(string text) => Emit(text);

    /// <summary>Console line of the registry's commands (their usage, argument errors and results, as AppStartup.LogConsole is their twins').</summary>
    public static void WriteCommandOutput(string text) => Emit(text);

    public static void AddDebug(string text)
    {
        lock (debugLines)
            debugLines.Add(text);
        Trace.WriteLine(text);
    }

    public static IReadOnlyList<string> GetDebugLines()
    {
        lock (debugLines)
            return debugLines.ToArray();
    }

    /// <summary>Sends a line to the host application when embedded, else to the console.</summary>
    public static void SendMessage(string text)
    {
        HostMessageSent?.Invoke(text);
        Emit(text);
    }

    public static void SetStatus(string text)
    {
        statusText = text ?? string.Empty;
        StatusChanged?.Invoke(statusText);
        if (AppStartup.consoleMode)
            Emit(statusText);
    }

    public static string GetStatus() => statusText;

    public static void ShowHelp(string text) => Emit(text);

    public static void ShowMessage(string text)
    {
        if (AppStartup.consoleMode || AppStartup.GetErrorLogger() == null)
            Emit(text);
        else
            AppStartup.GetErrorLogger().ShowMessage(text);
    }

    public static void ShowError(string text)
    {
        if (AppStartup.consoleMode || AppStartup.GetErrorLogger() == null)
            Emit(text);
        else
            AppStartup.GetErrorLogger().ShowError(text);
    }

    /// <summary>Shows the message; the caller then ends the program with Shutdown.</summary>
    public static void ShowFatalMessage(string text) => ShowError(text);

    // ---- folders ------------------------------------------------------------------------------

    private static string Ensure(string path)
    {
        Directory.CreateDirectory(path);
        return path;
    }

    private static string ExeFolder()
    {
        string location = typeof(AppHost).Assembly.Location;
        return string.IsNullOrEmpty(location) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(location);
    }

    /// <summary>Data folder without trailing separator.</summary>
    public static string GetAppDataPath() => AppStartup.GetDataFolder().TrimEnd('/', '\\');

    public static string GetDataFolder() => AppStartup.GetDataFolder();

    public static string GetDataPath() => AppStartup.GetDataFolder();

    public static string GetSettingsFolder() => AppStartup.GetDataFolder();

    /// <summary>Data folder with trailing separator (used to build file paths below it).</summary>
    public static string GetDataDirectory() => AppStartup.GetDataFolder();

    public static string GetApplicationDirectory() => ExeFolder();

    public static string GetApplicationPath() => ExeFolder();

    public static string GetInstallFolder() => ExeFolder();

    /// <summary>Folder of the helper tools shipped beside the program.</summary>
    public static string GetToolsFolder() => ExeFolder();

    public static string GetTempFolder() => Ensure(Path.Combine(AppStartup.GetDataFolder(), "Temp")) + Path.DirectorySeparatorChar;

    public static string GetTempDirectory() => GetTempFolder();

    public static string GetCacheRoot() => Ensure(Path.Combine(AppStartup.GetDataFolder(), "Cache")) + Path.DirectorySeparatorChar;

    public static string GetTraceFolder() => Ensure(AppStartup.GetLogFilePath());

    public static string GetDefaultPath() => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
}
