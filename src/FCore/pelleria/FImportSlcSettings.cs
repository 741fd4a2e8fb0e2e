/*
 * Stores the SLC import options as private fields behind pass-through properties. The two
 * attributes on each property give the prompt and the options page their captions, ranges and
 * units. No setter checks or links values: each stores what it is given, and the ranges exist only
 * in the attributes. Defaults come from the field initializers, so a new instance converts to
 * mesh, splits parts and uses multithreading at 0.1 mm resolution, with reduction off but preset
 * to 70%.
 */
using System;

namespace FCore.pelleria;

[Serializable]
public sealed class FImportSlcSettings : FSubSettings
{
	private bool _keepSlcFile;

	private bool _reduceMesh;

	/// <summary>
	/// Exposed as ImportSLC, not under its own name; true by default.
	/// </summary>
	private bool _convertToMesh = true;

	/// <summary>
	/// The 0.1 mm default lies inside the 0.01 to 10 mm range that the XYResolution attributes
	/// declare.
	/// </summary>
	private float _resolutionXy = 0.1f;

	private bool _splitIntoSeperateParts = true;

	/// <summary>
	/// Stays at 70 even while _reduceMesh is false; the attributes allow 10 to 99 in steps of 1.
	/// </summary>
	private float _reduceMeshPct = 70f;

	private bool _useMultiThreading = true;

	// Each setting carries both attribute families: the import prompt (SettingsEditor) reads the first, the configuration dialog's import page (StyleGroup) the second.
	[ChoiceAttribute2("ImportSLC", "ConvertToMesh", null, SettingOwner.Application, SettingSection.Slc)]
	[LabeledItem("ImportSLC", "ConvertToMesh", null, SettingPage.OptionsImport, SettingKey.Slc)]
	public bool ImportSLC
	{
		get
		{
			return _convertToMesh;
		}
		set
		{
			_convertToMesh = value;
		}
	}

	/// <summary>
	/// The minimum and the step are the float 0.01 written as a double, and the maximum is 10 mm.
	/// </summary>
	[Range("XYResolution", null, SettingOwner.Application, SettingSection.Slc, 3, 0.009999999776482582, 10d, 0.009999999776482582, "mm", Visible = true)]
	[ScaledMeasure("XYResolution", null, SettingPage.OptionsImport, SettingKey.Slc, 3, 0.009999999776482582, 10d, 0.009999999776482582, "mm")]
	public float XYResolution
	{
		get
		{
			return _resolutionXy;
		}
		set
		{
			_resolutionXy = value;
		}
	}

	/// <summary>
	/// Unlike the other checkboxes, the prompt attribute here sets Visible = false, and the page
	/// attribute passes true where its siblings pass false.
	/// </summary>
	[CheckOption("SplitSlcIntoSeperateParts", "SplitSlcIntoSeperatePartsDesc", SettingOwner.Application, SettingSection.Slc, false, Visible = false)]
	[ExtraFlagItem("SplitSlcIntoSeperateParts", "SplitSlcIntoSeperatePartsDesc", SettingPage.OptionsImport, SettingKey.Slc, true)]
	public bool SplitIntoSeperateParts
	{
		get
		{
			return _splitIntoSeperateParts;
		}
		set
		{
			_splitIntoSeperateParts = value;
		}
	}

	[CheckOption("KeepSLCFile", null, SettingOwner.Application, SettingSection.Slc, false, Visible = true)]
	[ExtraFlagItem("KeepSLCFile", null, SettingPage.OptionsImport, SettingKey.Slc, false)]
	public bool KeepSLCFile
	{
		get
		{
			return _keepSlcFile;
		}
		set
		{
			_keepSlcFile = value;
		}
	}

	[CheckOption("ReduceMesh", null, SettingOwner.Application, SettingSection.Slc, false, Visible = true)]
	[ExtraFlagItem("ReduceMesh", null, SettingPage.OptionsImport, SettingKey.Slc, false)]
	public bool ReduceMesh
	{
		get
		{
			return _reduceMesh;
		}
		set
		{
			_reduceMesh = value;
		}
	}

	[Range("Percentage", null, SettingOwner.Application, SettingSection.Slc, 0, 10d, 99d, 1d, "%", Visible = true)]
	[ScaledMeasure("Percentage", null, SettingPage.OptionsImport, SettingKey.Slc, 0, 10d, 99d, 1d, "%")]
	public float ReduceMeshPct
	{
		// The getter returns the stored value as is, so a value of 5 or 150 written in code comes
		// back unchanged, outside the 10 to 99 attribute range.
		get
		{
			return _reduceMeshPct;
		}
		set
		{
			_reduceMeshPct = value;
		}
	}

	[CheckOption("UseMultiThreadingForCalculation", null, SettingOwner.Application, SettingSection.Slc, false, Visible = true)]
	[ExtraFlagItem("UseMultiThreadingForCalculation", null, SettingPage.OptionsImport, SettingKey.Slc, false)]
	public bool UseMultiThreading
	{
		get
		{
			return _useMultiThreading;
		}
		set
		{
			_useMultiThreading = value;
		}
	}
}
