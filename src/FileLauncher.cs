using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// Starts other programs: opens a file, folder or web address with the desktop's default
/// program (xdg-open on Linux, open on macOS, the shell on Windows) or runs a program.
/// </summary>
internal static class FileLauncher
{
    /// <summary>Opens target (file, folder or address) with its default program; args are passed on when given.</summary>
    public static Process Open(string target, string args)
    {
        if (string.IsNullOrEmpty(target))
        {
            return null;
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            ProcessStartInfo info = new ProcessStartInfo(target) { UseShellExecute = true };
            if (!string.IsNullOrEmpty(args))
            {
                info.Arguments = args;
            }
            return Process.Start(info);
        }
        string opener = RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "open" : "xdg-open";
        return Process.Start(new ProcessStartInfo(opener, Quote(target) + (string.IsNullOrEmpty(args) ? string.Empty : " " + args)) { UseShellExecute = false });
    }

    public static Process OpenUrl(string url, string args) => Open(url, args);

    public static Process OpenFile(string path, string args) => Open(path, args);

    /// <summary>Runs a program with arguments; through the shell when useShell is set.</summary>
    public static Process Run(string program, string args, bool useShell)
    {
        ProcessStartInfo info = new ProcessStartInfo(program, args ?? string.Empty) { UseShellExecute = useShell };
        return Process.Start(info);
    }

    private static string Quote(string text) => text.Contains(" ") && !text.StartsWith("\"") ? "\"" + text + "\"" : text;
}
