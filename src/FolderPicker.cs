/*
 * Wraps a single FolderBrowserDialog, created in the constructor with the new-folder button on,
 * and exposes its selected path, a way to show it, and its disposal.
 */
using System;
using System.Windows.Forms;

sealed partial class FolderPicker : ConfigurationSession, IDisposable
{
    private FolderBrowserDialog _dialog;
    public FolderPicker()
    {
        _dialog = new FolderBrowserDialog();
        _dialog.ShowNewFolderButton = true;
    }

    private FolderBrowserDialog GetDialog()
    {
        return _dialog;
    }

    public string GetSelectedPath()
    {
        return GetDialog().SelectedPath;
    }

    public void SetSelectedPath(string value)
    {
        GetDialog().SelectedPath = value;
    }

    public bool ShowFolderDialog()
    {
        // Any result other than OK, such as Cancel, gives false.
        return GetDialog().ShowDialog() == DialogResult.OK;
    }

    public void Dispose()
    {
        GetDialog().Dispose();
    }
}
