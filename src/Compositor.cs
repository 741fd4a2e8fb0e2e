using System;

/// <summary>
/// A folder selection dialog (the FolderPicker of SupportExporter.cs).
/// </summary>
public interface Compositor : IDisposable
{
    string GetSelectedFolder();

    void SetSelectedFolder(string path);

    /// <summary>Shows the dialog; true when the user chose a folder.</summary>
    bool ShowPicker();
}

/// <summary>
/// The other names the panels use for Compositor members.
/// </summary>
public static class CompositorExtensions
{
    public static bool ShowDialog(this Compositor dialog) => dialog.ShowPicker();

    public static bool Refresh(this Compositor dialog) => dialog.ShowPicker();

    public static bool __na237b08343d77cf55d1a1ba0(this Compositor dialog) => dialog.ShowPicker();

    public static string GetSelectedPath(this Compositor dialog) => dialog.GetSelectedFolder();

    public static string SelectedPath(this Compositor dialog) => dialog.GetSelectedFolder();

    public static string GetPickedFolder(this Compositor dialog) => dialog.GetSelectedFolder();

    public static void SetInitialFolder(this Compositor dialog, string path) => dialog.SetSelectedFolder(path);
}
