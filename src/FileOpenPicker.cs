/*
 * Wraps an OpenFileDialog whose filter ShowDialog2 builds from a list of TemplateEntry formats
 * before showing it. When formats are given, the choice is checked afterwards: every chosen file's
 * extension, lowercased, must equal some format's GetSlug, or an error is shown and false is
 * returned. The formats are kept in a field so this check can run after the dialog closes. Dispose
 * releases the wrapped dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

internal sealed class FileOpenPicker : DialogBase, IDisposable
{
    private OpenFileDialog fileDialog;

    private IEnumerable<TemplateEntry> formatList;

    public FileOpenPicker()
    {
        SetDialog(new OpenFileDialog());
    }

    private OpenFileDialog Dialog => fileDialog;

    private void SetDialog(OpenFileDialog value)
    {
        fileDialog = value;
    }

    private IEnumerable<TemplateEntry> Formats => formatList;

    private void SetFormats(IEnumerable<TemplateEntry> value)
    {
        formatList = value;
    }

    public string SelectedFileName()
    {
        return Dialog.FileName;
    }

    public string[] SelectedFileNames()
    {
        return Dialog.FileNames;
    }

    public string GetFilter()
    {
        return Dialog.Filter;
    }

    public void SetFilter(string value)
    {
        Dialog.Filter = value;
    }

    public int GetFilterIndex()
    {
        return Dialog.FilterIndex;
    }

    /// <summary>
    /// FilterIndex is 1-based, so only values above 0 are applied and the default -1 keeps the
    /// dialog's current index; the result is true only for OK followed by a passing check.
    /// </summary>
    public bool ShowDialog2(List<TemplateEntry> formats, bool saveOption, bool multiSelect, string title, int filterIndex = -1)
    {
        if(formats != null)
            ApplyFormats(formats, saveOption);
        else
            Dialog.Filter = string.Empty;

        Dialog.Multiselect = multiSelect;
        if(!string.IsNullOrEmpty(title))
            Dialog.Title = title;
        if(filterIndex > 0)
            Dialog.FilterIndex = filterIndex;

        if(Dialog.ShowDialog() != DialogResult.OK)
            return false;

        if(formats != null && !ValidateSelection())
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.ResourceText0582() +
                                                  EncodedStringTable.LookupString(-2032513939) + Dialog.FileName);
            return false;
        }

        return true;
    }

    public void Dispose()
    {
        Dialog.Dispose();
    }

    private void ApplyFormats(List<TemplateEntry> formats, bool saveOption)
    {
        Dialog.Filter = string.Empty;
        SetFormats(formats);
        // With saveOption, the entry built by JoinEntries comes first and the per-format entries
        // follow it.
        if(saveOption) Dialog.Filter += TemplateEntry.JoinEntries(formats);
        for(var i = 0; i < formats.Count; i++)
        {
            string filter = formats[i].BuildQualifiedName();
            // The separator is put in front only when the filter already has text, so the first
            // entry never starts with it.
            if(Dialog.Filter.Length > 0)
                filter = EncodedStringTable.LookupString(-2032524678) + filter;
            Dialog.Filter += filter;
        }
    }

    private bool ValidateSelection()
    {
        // In multiselect mode, one file that matches no format rejects the whole selection.
        if(Dialog.Multiselect)
        {
            if(Dialog.FileNames == null || Dialog.FileNames.Length == 0) return false;
            foreach(string file in Dialog.FileNames)
            {
                // The looked-up text is removed from the extension and the rest is lowercased, so
                // the comparison with GetSlug is exact and case-insensitive only on the file side.
                string ext = Path.GetExtension(file).Replace(EncodedStringTable.LookupString(-2032509585), string.Empty).ToLower();
                if(Formats.Count(t1 => t1.GetSlug().Equals(ext)) == 0)
                    return false;
            }

            return true;
        }

        if(string.IsNullOrEmpty(Dialog.FileName) || Formats == null)
            return false;
        string extension = GetSelectedExtension();
        return Formats.Count(t => t.GetSlug().Equals(extension)) > 0;
    }

    private string GetSelectedExtension()
    {
        if(string.IsNullOrEmpty(Dialog.FileName) || Formats == null)
            return string.Empty;
        return Path.GetExtension(SelectedFileName()).Replace(EncodedStringTable.LookupString(-2032509585), string.Empty).ToLower();
    }
}
