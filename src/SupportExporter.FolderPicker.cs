using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.fobject;
using FCore.pelleria;
using SkiaSharp;

/// <summary>
/// Wraps a FolderBrowserDialog that can create new folders; Dispose releases the dialog.
/// </summary>
internal sealed class FolderPicker : Compositor, IDisposable
{
	public FolderPicker()
	{
		this.SetDialog(new FolderBrowserDialog());
		this.GetDialog().ShowNewFolderButton = true;
	}

	private FolderBrowserDialog GetDialog()
	{
		return this.dialog;
	}

	private void SetDialog(FolderBrowserDialog value)
	{
		this.dialog = value;
	}

	public string GetSelectedFolder()
	{
		return this.GetDialog().SelectedPath;
	}

	public void SetSelectedFolder(string path)
	{
		this.GetDialog().SelectedPath = path;
	}

	/// <summary>
	/// True only when the user confirms with OK; cancel or close returns false.
	/// </summary>
	public bool ShowPicker()
	{
		return this.GetDialog().ShowDialog() == DialogResult.OK;
	}

	public void Dispose()
	{
		this.GetDialog().Dispose();
	}

	private FolderBrowserDialog dialog;
}
