using System.Diagnostics;

/// <summary>Names callers use on MessageService for existing helpers.</summary>
internal sealed partial class MessageService
{
    /// <summary>Opens a web address or file with the shell (same as <see cref="FileLauncher.OpenUrl"/>).</summary>
    public static Process OpenUrl(string url, string args = null) => FileLauncher.OpenUrl(url, args);
}
