using System;
using System.Collections.Generic;

/// <summary>
/// A file open or save dialog (FileOpenPicker) that takes its filter from a list of file types.
/// </summary>
public interface DialogBase : IDisposable
{
    string SelectedFileName();

    string[] SelectedFileNames();

    string GetFilter();

    void SetFilter(string value);

    int GetFilterIndex();

    /// <summary>
    /// Shows the dialog for the given file types; true when the user chose a file. saveOption adds
    /// an "all files" entry, filterIndex (1-based, -1 for the default) preselects a type.
    /// </summary>
    bool ShowDialog2(List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1);
}

/// <summary>
/// The other names the panels use for DialogBase members.
/// </summary>
public static class DialogBaseExtensions
{
    public static bool ShowDialog(this DialogBase dialog, List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(formats, saveOption, multiSelect, title, filterIndex);

    public static bool ShowOpenDialog(this DialogBase dialog, List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(formats, saveOption, multiSelect, title, filterIndex);

    public static bool SelectFolder(this DialogBase dialog, List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(formats ?? new List<TemplateEntry>(), saveOption, multiSelect, title, filterIndex);

    public static bool Show(this DialogBase dialog, List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(formats, saveOption, multiSelect, title, filterIndex);

    public static bool PickFile(this DialogBase dialog, List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(formats, saveOption, multiSelect, title, filterIndex);

    /// <summary>Shows the dialog for any file.</summary>
    public static bool ShowDialog(this DialogBase dialog) => dialog.ShowDialog2(new List<TemplateEntry>(), true, false, string.Empty, -1);

    public static string[] GetFileNames(this DialogBase dialog) => dialog.SelectedFileNames();

    public static string[] GetSelectedFiles(this DialogBase dialog) => dialog.SelectedFileNames();

    public static string GetSelectedFile(this DialogBase dialog) => dialog.SelectedFileName();

    public static string GetSelectedPath(this DialogBase dialog) => dialog.SelectedFileName();

    public static string GetPickedFile(this DialogBase dialog) => dialog.SelectedFileName();
}
