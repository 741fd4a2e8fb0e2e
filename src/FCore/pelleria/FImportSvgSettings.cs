using System;

namespace FCore.pelleria;

/// <summary>
/// Mirrors the SLC import settings without the split-into-parts flag. Shared options should stay in
/// step between the two.
/// </summary>
[Serializable]
public sealed class FImportSvgSettings : FSubSettings
{
	private bool _keepSvgFile;

	private bool _reduceMesh;

	/// <summary>
	/// Exposed as ImportSvg; defaults to true.
	/// </summary>
	private bool _convertToMesh = true;

	private float _resolutionXy = 0.1f;

	/// <summary>
	/// Default 70 percent. This only matters once ReduceMesh, which starts false, is set.
	/// </summary>
	private float _reduceMeshPct = 70f;

	private bool _useMultiThreading = true;

	[ChoiceAttribute2("ImportSVG", "ConvertToMesh", null, SettingOwner.Application, SettingSection.Svg)]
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

	[Range("XYResolution", null, SettingOwner.Application, SettingSection.Svg, 3, 0.009999999776482582, 10d, 0.009999999776482582, "mm", Visible = true)]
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

	[Range("Percentage", null, SettingOwner.Application, SettingSection.Svg, 0, 10d, 99d, 1d, "%", Visible = true)]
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
