using System;
using System.Collections.Generic;

/// <summary>
/// A file open or save dialog (ModelFileDialog) that takes its filter from a list of file types.
/// </summary>
public interface ProfileFileDialog : IDisposable
{
    string GetFileName();

    string[] GetFileNames();

    string GetFilter();

    void SetFilter(string filter);

    int GetFilterIndex();

    /// <summary>
    /// Shows the dialog for the given file types; true when the user chose a file. addAllFilter adds
    /// an "all files" entry, filterIndex (1-based, -1 for the default) preselects a type.
    /// </summary>
    bool ShowDialog2(List<ExportFileName> extensions, bool addAllFilter, bool multiselect, string title, int filterIndex = -1);
}

/// <summary>
/// The other names the panels use for ProfileFileDialog members.
/// </summary>
public static class ProfileFileDialogExtensions
{
    public static bool ShowDialog(this ProfileFileDialog dialog, List<ExportFileName> extensions, bool addAllFilter, bool multiselect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(extensions, addAllFilter, multiselect, title, filterIndex);

    public static bool Prompt(this ProfileFileDialog dialog, List<ExportFileName> extensions, bool addAllFilter, bool multiselect, string title, int filterIndex = -1)
        => dialog.ShowDialog2(extensions, addAllFilter, multiselect, title, filterIndex);

    public static bool __na237b08343d77cf55d1a1ba0(this ProfileFileDialog dialog, List<ExportFileName> extensions, bool b_anonymizeData, bool b_includeIps, string title, int filterIndex = -1)
        => dialog.ShowDialog2(extensions, b_anonymizeData, b_includeIps, title, filterIndex);

    public static string GetPath(this ProfileFileDialog dialog) => dialog.GetFileName();

    public static string GetChosenFile(this ProfileFileDialog dialog) => dialog.GetFileName();

    public static string[] GetPaths(this ProfileFileDialog dialog) => dialog.GetFileNames();

    public static string[] FileNames(this ProfileFileDialog dialog) => dialog.GetFileNames();

    public static string[] GetChosenFiles(this ProfileFileDialog dialog) => dialog.GetFileNames();

    public static int GetChosenFilterIndex(this ProfileFileDialog dialog) => dialog.GetFilterIndex();
}
