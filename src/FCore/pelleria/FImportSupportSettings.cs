/*
 * Stores the options applied to imported support files: a thickness in millimetres and a file-name
 * suffix. Each value sits behind a pass-through property tagged for both the prompt and the
 * options page, and its setter stores any value unchecked.
 */
using System;

namespace FCore.pelleria;

[Serializable]
public sealed class FImportSupportSettings : FSubSettings
{
	private float _supportFilesThickness = 0.35f;

	/// <summary>
	/// The starting suffix comes from a resource lookup when the instance is built, while the
	/// attributes carry their own default text.
	/// </summary>
	private string _supportFilesSuffix = ResourceStrings.GetString(1582481898);

	// Each setting carries both attribute families: the import prompt (SettingsEditor) reads the first, the configuration dialog's import page (StyleGroup) the second.
	[Range("Thickness", "AddThickness", SettingOwner.Application, SettingSection.MaterialiseMagicsThinSupports, 2, 0d, 10d, 0.10000000149011612, "mm")]
	[ScaledMeasure("Thickness", "AddThickness", SettingPage.OptionsImport, SettingKey.MaterialiseMagicsThinSupports, 2, 0d, 10d, 0.10000000149011612, "mm")]
	public float SupportFilesThickness
	{
		get
		{
			return _supportFilesThickness;
		}
		set
		{
			_supportFilesThickness = value;
		}
	}

	[Text("SupportFileNameDistinction", null, SettingOwner.Application, SettingSection.MaterialiseMagicsThinSupports, ".stl", false)]
	[CommentedItem("SupportFileNameDistinction", null, SettingPage.OptionsImport, SettingKey.MaterialiseMagicsThinSupports, ".stl", false)]
	public string SupportFilesSuffix
	{
		get
		{
			return _supportFilesSuffix;
		}
		set
		{
			_supportFilesSuffix = value;
		}
	}
}
