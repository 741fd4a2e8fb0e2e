using System;

/// <summary>
/// A folder selection dialog (FolderPicker).
/// </summary>
public interface ConfigurationSession : IDisposable
{
    string GetSelectedPath();

    void SetSelectedPath(string value);

    /// <summary>Shows the dialog; true when the user chose a folder.</summary>
    bool ShowFolderDialog();
}

/// <summary>
/// The other names the panels use for ConfigurationSession members.
/// </summary>
public static class ConfigurationSessionExtensions
{
    public static bool ShowDialog(this ConfigurationSession dialog) => dialog.ShowFolderDialog();

    public static bool IsOpen(this ConfigurationSession dialog) => dialog.ShowFolderDialog();

    public static bool PickFolder(this ConfigurationSession dialog) => dialog.ShowFolderDialog();

    public static string GetPath(this ConfigurationSession dialog) => dialog.GetSelectedPath();

    public static string GetSelectedFolder(this ConfigurationSession dialog) => dialog.GetSelectedPath();

    public static string GetChosenFolder(this ConfigurationSession dialog) => dialog.GetSelectedPath();

    public static void SetInitialFolder(this ConfigurationSession dialog, string path) => dialog.SetSelectedPath(path);
}
