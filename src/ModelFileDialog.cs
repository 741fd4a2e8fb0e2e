/*
 * Wraps a WinForms OpenFileDialog for choosing model files, building its filter from a list of
 * ExportFileName entries and checking the chosen files against that list after the user confirms.
 * ShowDialog2 is the entry point: it sets the filter through SetExtensionFilter, which also stores
 * the list in AllowedExtensions. It then shows the dialog and calls HasValidExtension, which
 * compares each selected file's lower-cased extension with the entries' base names. A rejected
 * selection raises a warning through the app notifier and makes ShowDialog2 return false; Dispose
 * releases the inner dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Naming Conventions", "IDE1006:Naming Styles", Justification = "<Pending>")]
sealed class ModelFileDialog : ProfileFileDialog, IDisposable
{
    OpenFileDialog openFileDialog;

    IEnumerable<ExportFileName> allowedExtensions;

    public ModelFileDialog()
    {
        OpenFileDialog = new OpenFileDialog();
    }

    OpenFileDialog OpenFileDialog
    {
        get
        {
            return openFileDialog;
        }
        set
        {
            openFileDialog = value;
        }
    }

    IEnumerable<ExportFileName> AllowedExtensions
    {
        get
        {
            return allowedExtensions;
        }
        set
        {
            allowedExtensions = value;
        }
    }

    public System.String GetFileName()
    {
        return OpenFileDialog.FileName;
    }

    public System.String[] GetFileNames()
    {
        return OpenFileDialog.FileNames;
    }

    public System.String GetFilter()
    {
        return OpenFileDialog.Filter;
    }

    public void SetFilter(System.String filter)
    {
        OpenFileDialog.Filter = filter;
    }

    public System.Int32 GetFilterIndex()
    {
        return OpenFileDialog.FilterIndex;
    }

    /// <summary>
    /// Returns true only when the user pressed OK and, if a list was given, the selection matched
    /// it; filterIndex is applied only above 0 because FileDialog filter indexes are one-based, and
    /// -1 keeps the dialog's current choice.
    /// </summary>
    public System.Boolean ShowDialog2(System.Collections.Generic.List<ExportFileName> extensions, System.Boolean addAllFilter, System.Boolean multiselect, System.String title, System.Int32 filterIndex = -1)
    {
        if (extensions != null)
            SetExtensionFilter(extensions, addAllFilter);
        else
            OpenFileDialog.Filter = System.String.Empty;
        OpenFileDialog.Multiselect = multiselect;
        if (!System.String.IsNullOrEmpty(title))
            OpenFileDialog.Title = title;
        if (filterIndex > 0)
            OpenFileDialog.FilterIndex = filterIndex;
        if (OpenFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            return false;
        // With a null list no check runs, so any chosen file is accepted.
        if (extensions != null)
        {
            if (!HasValidExtension())
            {
                AppHost.GetNotifier().ShowWarning(ResourceStrings2.GetUnsupportedFileText() + ResourceStrings.GetString(1582503739) + OpenFileDialog.FileName);
                return false;
            }
        }
        return true;
    }

    public void Dispose()
    {
        OpenFileDialog.Dispose();
    }

    /// <summary>
    /// Builds the filter by concatenation: first the optional combined entry, then one entry per
    /// extension, with a separator string put before each entry that follows earlier text, so the
    /// filter never starts with a separator.
    /// </summary>
    void SetExtensionFilter(List<ExportFileName> extensions, bool addAllFilter)
    {
        OpenFileDialog.Filter = System.String.Empty;

        AllowedExtensions = extensions;

        if (addAllFilter)
            OpenFileDialog.Filter += ExportFileName.JoinFileNames(extensions);

        for (int i = 0; i < extensions.Count; i++)
        {
            System.String entry = extensions[i].BuildFileName();
            if (OpenFileDialog.Filter.Length > 0)
                entry = ResourceStrings.GetString(1582527197) + entry;
            OpenFileDialog.Filter += entry;
        }
    }

    /// <summary>
    /// Relies on AllowedExtensions having been set by SetExtensionFilter, which ShowDialog2
    /// guarantees by calling this only when a list was passed.
    /// </summary>
    System.Boolean HasValidExtension()
    {
        if (OpenFileDialog.Multiselect)
        {
            // An empty selection fails the check.
            if (OpenFileDialog.FileNames == null || OpenFileDialog.FileNames.Length == 0)
                return false;

            foreach (System.String fileName in OpenFileDialog.FileNames)
            {
                // The extension is lower-cased before an ordinal Equals, so base names must be
                // lower case to match; one unmatched file rejects the whole selection.
                System.String extension = System.IO.Path.GetExtension(fileName).Replace(ResourceStrings.GetString(1582499358), System.String.Empty).ToLower();
                if (AllowedExtensions.Count(x => x.GetBaseName().Equals(extension)) == 0)
                    return false;
            }
            return true;
        }
        else
        {
            // With no file name or no list, the single-file check fails.
            if (System.String.IsNullOrEmpty(OpenFileDialog.FileName) || AllowedExtensions == null)
                return false;
            var extension = GetSelectedExtension();
            return AllowedExtensions.Count(x => x.GetBaseName().Equals(extension)) > 0;
        }
    }

    /// <summary>
    /// Returns an empty string when no file or list is set; otherwise applies the same extension
    /// clean-up and lower-casing as the multi-select branch.
    /// </summary>
    System.String GetSelectedExtension()
    {
        if (System.String.IsNullOrEmpty(OpenFileDialog.FileName) || AllowedExtensions == null)
            return System.String.Empty;

        return System.IO.Path.GetExtension(GetFileName()).Replace(ResourceStrings.GetString(1582499358), System.String.Empty).ToLower();
    }
}
