/*
 * Stores the SVG import options with the same fields, defaults and ranges as the SLC settings, but
 * without the part-splitting flag. Each property passes straight through to its field, its two
 * attributes give the prompt and the options page their captions and limits, and no setter checks
 * its value. A new instance converts to mesh at 0.1 mm with multithreading on and reduction off
 * but preset to 70%.
 */
using System;

namespace FCore.pelleria;

[Serializable]
public sealed class FImportSvgSettings : FSubSettings
{
	private bool _keepSvgFile;

	private bool _reduceMesh;

	/// <summary>
	/// Exposed as ImportSvg, not under its own name; true by default.
	/// </summary>
	private bool _convertToMesh = true;

	private float _resolutionXy = 0.1f;

	private float _reduceMeshPct = 70f;

	private bool _useMultiThreading = true;

	// Each setting carries both attribute families: the import prompt (SettingsEditor) reads the first, the configuration dialog's import page (StyleGroup) the second.
	[ChoiceAttribute2("ImportSVG", "ConvertToMesh", null, SettingOwner.Application, SettingSection.Svg)]
	[LabeledItem("ImportSVG", "ConvertToMesh", null, SettingPage.OptionsImport, SettingKey.Svg)]
	public bool ImportSvg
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
	/// The minimum and the step are the float 0.01 written as a double, and the maximum is 10 mm;
	/// the 0.1 default lies inside.
	/// </summary>
	[Range("XYResolution", null, SettingOwner.Application, SettingSection.Svg, 3, 0.009999999776482582, 10d, 0.009999999776482582, "mm", Visible = true)]
	[ScaledMeasure("XYResolution", null, SettingPage.OptionsImport, SettingKey.Svg, 3, 0.009999999776482582, 10d, 0.009999999776482582, "mm")]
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

	[CheckOption("KeepSVGFile", null, SettingOwner.Application, SettingSection.Svg, false, Visible = true)]
	[ExtraFlagItem("KeepSVGFile", null, SettingPage.OptionsImport, SettingKey.Svg, false)]
	public bool KeepSvgFile
	{
		get
		{
			return _keepSvgFile;
		}
		set
		{
			_keepSvgFile = value;
		}
	}

	[CheckOption("ReduceMesh", null, SettingOwner.Application, SettingSection.Svg, false, Visible = true)]
	[ExtraFlagItem("ReduceMesh", null, SettingPage.OptionsImport, SettingKey.Svg, false)]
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

	/// <summary>
	/// The range runs from 10 to 99 in steps of 1, and the 70 default lies inside it, but the
	/// setter stores 5 or 150 just the same.
	/// </summary>
	[Range("Percentage", null, SettingOwner.Application, SettingSection.Svg, 0, 10d, 99d, 1d, "%", Visible = true)]
	[ScaledMeasure("Percentage", null, SettingPage.OptionsImport, SettingKey.Svg, 0, 10d, 99d, 1d, "%")]
	public float ReduceMeshPct
	{
		get
		{
			return _reduceMeshPct;
		}
		set
		{
			_reduceMeshPct = value;
		}
	}

	[CheckOption("UseMultiThreadingForCalculation", null, SettingOwner.Application, SettingSection.Svg, false, Visible = true)]
	[ExtraFlagItem("UseMultiThreadingForCalculation", null, SettingPage.OptionsImport, SettingKey.Svg, false)]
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
