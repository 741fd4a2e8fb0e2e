/*
 * Drives a slicing panel: it fills machine and print-profile lists from the application settings,
 * shows previews, warnings and the output file name, and starts a slice job. Selection handlers
 * write the choice back to the shared AppSettings state and then call UpdateSetting, which
 * refreshes the panel from that state. allok validates the output and settings in a fixed order,
 * then creates a SliceJob2 whose progress and finish callbacks run on the UI thread.
 * OpenCheck(false) locks the controls while the job runs, and OnSliceFinished unlocks them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore;
using FCore.pelleria;

internal sealed class SliceSettingsPanel2 : ChartViewBase
{
	private INamedItem machine_header;

	private IDisplaySettings machine_settings;

	private IDisplaySettings profile_settings;

	private ISelectionList<Machine> machineproperty;

	private ISelectionList<PrintProfile> profileproperty;

	private IImageItem leftbtn;

	private IImageStyle machinepreview;

	private IImageStyle profilepreview;

	private IColorItem bleedshrinkage_label;

	private IToggleItem NameLabel_property;

	private IColorItem xycurve_label;

	private IToggleItem SizeLabel_property;

	private IColorItem materialheight_label;

	private IToggleItem NormalExposureTime_property;

	private INamedItem output_header;

	private IDisplaySettings output_settings;

	private IColorItem slicefilename_label;

	private IToggleItem SliceFileName_property;

	private IColorItem Extension_property;

	private IToggleItem OutputFolder_property;

	private IImageItem rightbtn;

	private INamedItem progress_header;

	private IDisplaySettings progress_settings;

	private CommandListView<PreviewItem2> chartpnl;

	private IColorItem materialorpp_text;

	private IToggleItem progress_text;

	private IIntSettings progress_bar;

	private static readonly int WIDTH = 75;

	/// <summary>
	/// Picks the folder in this priority order: the work base path under one white-label setting,
	/// the trace folder when scale display and debug tracing are both on, the default folder, the
	/// last used folder if it still exists, and finally the desktop. The default folder is returned
	/// without checking that it exists.
	/// </summary>
	public string GetSliceFolder()
	{
		if (ThemeConfig.GetWhiteLabel() == WhiteLabel.DordaNor && !string.IsNullOrEmpty(ActiveWork.GetBasePath()))
		{
			return ActiveWork.GetBasePath();
		}
		if (ThemeConfig.GetShowScale())
		{
			if (DebugTrace.IsEnabled())
			{
				return AppHost.GetTraceFolder();
			}
			// With scale display on but tracing off, this only warns and then falls through to the
			// normal lookup.
			AppHost.GetMessenger().HandleWarning(ResourceStrings.GetString(1582415649));
		}
		if (!string.IsNullOrEmpty(AppSettings.GetSettings().DefaultSliceFolder))
		{
			return AppSettings.GetSettings().DefaultSliceFolder;
		}
		if (!string.IsNullOrEmpty(AppSettings.GetSettings().LastUsedSliceFolder) && Directory.Exists(AppSettings.GetSettings().LastUsedSliceFolder))
		{
			return AppSettings.GetSettings().LastUsedSliceFolder;
		}
		return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
	}

	/// <summary>
	/// A machine must be selected in machineproperty by the end of this block, because its profiles
	/// are read unconditionally below. An unknown or null guid leaves the list's current selection
	/// as it is.
	/// </summary>
	public void SelectMachineAndProfile(Guid? machineguid, Guid? profileguid)
	{
		machineproperty.FObjects = AppSettings.GetSettings().Machines2.OrderBy((Machine by) => by.Name).ToList();
		if (machineguid.HasValue)
		{
			Machine machine = AppSettings.GetSettings().Machines2.FirstOrDefault((Machine by) => by.Id.Equals(machineguid.Value));
			if (machine != null)
			{
				machineproperty.FSelectedObject = machine;
			}
		}
		profileproperty.FObjects = machineproperty.FSelectedObject.printprofiles.OrderBy((PrintProfile by) => by.PName).ToList();
		if (profileguid.HasValue)
		{
			PrintProfile printProfile = machineproperty.FSelectedObject.printprofiles.FirstOrDefault((PrintProfile by) => by.PId.Equals(profileguid.Value));
			if (printProfile != null)
			{
				profileproperty.FSelectedObject = printProfile;
			}
		}
	}

	private void Openexplorerfolder(object sender, EventArgs e)
	{
		using Compositor classOpenFileDialog = AppHost.Dialogs.dialog_folder();
		if (classOpenFileDialog.ShowDialog())
		{
			OutputFolder_property.SetPropertyValue(classOpenFileDialog.GetSelectedPath());
		}
	}

	/// <summary>
	/// Joins the trimmed folder and the trimmed file name with the platform separator, after
	/// stripping two resource strings from the name. It then swaps one substring for another across
	/// the whole path. As a side effect it stores the untrimmed folder as LastUsedSliceFolder.
	/// </summary>
	public string BuildOutputPath()
	{
		string text = OutputFolder_property.Heading().Trim() + FileUtils.GetDirectorySeparator() + SliceFileName_property.Heading().Trim().Replace(ResourceStrings.GetString(1582503838), string.Empty)
			.Replace(ResourceStrings.GetString(1582508705), string.Empty);
		AppSettings.GetSettings().LastUsedSliceFolder = OutputFolder_property.Heading();
		return text.Replace(ResourceStrings.GetString(1582415857), ResourceStrings.GetString(1582508705));
	}

	private void Profileviewbutton(object sender, EventArgs e)
	{
		// Both ids are captured before the configuration panel opens, so SelectMachineAndProfile
		// can restore the same machine and profile afterwards.
		Guid dcguid = profileproperty.FSelectedObject.PId;
		Guid mcguid = machineproperty.FSelectedObject.Id;
		CommandRegistry.ConfigurationPanel.OpenPanel(ResourceStrings.GetString(1582382908) + AppSettings.GetSelectedMachine().Id.ToString(), ResourceStrings.GetString(1582394668));
		SelectMachineAndProfile(mcguid, dcguid);
		UpdateSetting();
	}

	/// <summary>
	/// Makes the machine chosen in the list the global machine and reloads its profiles. No profile
	/// is explicitly selected here.
	/// </summary>
	private void ProfileGridViewButton(object sender, EventArgs e)
	{
		Machine selectedObject = machineproperty.FSelectedObject;
		AppSettings.SelectMachineById(selectedObject.Id);
		profileproperty.FObjects = selectedObject.printprofiles.OrderBy((PrintProfile by) => by.PName).ToList();
		UpdateSetting();
	}

	private void ChangeCurrentDCButton(object sender, EventArgs e)
	{
		AppSettings.SelectPrintProfileById(profileproperty.FSelectedObject.PId);
		UpdateSetting();
	}

	/// <summary>
	/// Refreshes in this order: previews, chart, file name and extension, then the joined warning
	/// texts. The warning and edit items are visible only when the profile has PCanEdit set.
	/// updatecolors runs last to set the material line and the status message.
	/// </summary>
	private void UpdateSetting()
	{
		updatePropertyGrid();
		updateprofilegridchart();
		updatebuttons();
		NameLabel_property.SetPropertyValue(string.Join(ResourceStrings.GetString(1582499431), AppSettings.GetPrintProfile().GetBleedAndShrinkageWarnings(AppSettings.GetSelectedMachine()).ToArray()));
		SizeLabel_property.SetPropertyValue(string.Join(ResourceStrings.GetString(1582499431), AppSettings.GetPrintProfile().GetXYAndCurveWarnings(AppSettings.GetSelectedMachine()).ToArray()));
		NameLabel_property.SetVisible(AppSettings.GetPrintProfile().PCanEdit);
		SizeLabel_property.SetVisible(AppSettings.GetPrintProfile().PCanEdit);
		xycurve_label.SetVisible(AppSettings.GetPrintProfile().PCanEdit);
		bleedshrinkage_label.SetVisible(AppSettings.GetPrintProfile().PCanEdit);
		materialheight_label.SetVisible(AppSettings.GetPrintProfile().PCanEdit);
		NormalExposureTime_property.SetVisible(AppSettings.GetPrintProfile().PCanEdit);
		updatecolors();
	}

	private void updatePropertyGrid()
	{
		if (machineproperty.FSelectedObject != null)
		{
			machinepreview.Image(machineproperty.FSelectedObject.RenderBitmap(machinepreview.GetWidth(), default(bool), default(bool)));
		}
		if (profileproperty.FSelectedObject != null)
		{
			profilepreview.Image(profileproperty.FSelectedObject.RenderPreview(profilepreview.GetWidth()));
		}
	}

	/// <summary>
	/// Clears the chart first, so entries from a previous selection do not remain. Each item adds
	/// its image, its name and a row holding its scale and ratio.
	/// </summary>
	private void updateprofilegridchart()
	{
		chartpnl.Clear();
		List<PreviewItem2> list = AppSettings.BuildPreviewList();
		for (int i = 0; i < list.Count; i++)
		{
			chartpnl.AddValues(list[i], list[i].Image, list[i].Name, new string[2] { list[i].Scale, list[i].Ratio });
		}
	}

	/// <summary>
	/// The name comes from the profile, the machine and the job number; with scale display on, it
	/// is replaced by a random GUID. The extension is the format's own extension if it has one,
	/// otherwise the zip extension when the machine zips, otherwise empty.
	/// </summary>
	private void updatebuttons()
	{
		SliceFileName_property.SetPropertyValue(DataOptions.ResolveJobName(AppSettings.GetPrintProfile(), AppSettings.GetSelectedMachine(), AppSettings.GetSliceEngine().GetJobNumber()));
		if (ThemeConfig.GetShowScale())
		{
			Guid guid = Guid.NewGuid();
			SliceFileName_property.SetPropertyValue(guid.ToString());
		}
		if (DataOptions.HasOwnExtension(AppSettings.GetSelectedMachine().SliceFormatId))
		{
			Extension_property.SetPropertyValue(ResourceStrings.GetString(1582499358) + DataOptions.GetExtension(AppSettings.GetSelectedMachine().SliceFormatId, AppSettings.GetSelectedMachine().ZipExtension));
			slicefilename_label.SetPropertyValue(ResourceStrings2.SliceFileNameText());
			return;
		}
		if (AppSettings.GetSelectedMachine().Zip)
		{
			Extension_property.SetPropertyValue(ResourceStrings.GetString(1582499358) + AppSettings.GetSelectedMachine().ZipExtension);
		}
		else
		{
			Extension_property.SetPropertyValue(string.Empty);
		}
		slicefilename_label.SetPropertyValue(ResourceStrings2.FileNameText());
	}

	/// <summary>
	/// Divides the first model total by 110 percent of the machine's X by Y area. For example, 220
	/// / (1.1 × 10 × 20) gives 1.0. A zero size gives infinity or NaN instead of an exception.
	/// </summary>
	private void updatecolors()
	{
		float num = AppSettings.ComputeModelTotals().Item1;
		float num2 = num / (1.1f * AppSettings.GetSelectedMachine().SizeX * AppSettings.GetSelectedMachine().SizeY);
		NormalExposureTime_property.SetPropertyValue(ResourceStrings.GetString(1582415848) + num2.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582415842) + ResourceStrings2.UnitText() + ResourceStrings.GetString(1582499342));
		// Only the first matching message is shown, checked in this order: license text, parts
		// outside XY, parts below the platform, broken models (when that warning is on), then too
		// little material (when the required amount is positive). If none matches, the message is
		// hidden.
		if (AppSettings.GetLicenseVerified())
		{
			materialorpp_text.SetVisible(true);
			materialorpp_text.SetCategory(ItemKind.Warning);
			materialorpp_text.SetPropertyValue(ResourceStrings2.LicenseWarningText());
			return;
		}
		if (AppSettings.partOutsideXYCount > 0)
		{
			materialorpp_text.SetVisible(true);
			materialorpp_text.SetCategory(ItemKind.Error);
			if (AppSettings.partOutsideXYCount == 1)
			{
				materialorpp_text.SetPropertyValue(AppSettings.partOutsideXYCount + ResourceStrings.GetString(1582503020) + ResourceStrings2.PartOutsideText());
			}
			else
			{
				materialorpp_text.SetPropertyValue(AppSettings.partOutsideXYCount + ResourceStrings.GetString(1582503020) + ResourceStrings2.PartsOutsideText());
			}
			return;
		}
		if (AppSettings.partBelowPlatformCount > 0)
		{
			materialorpp_text.SetVisible(true);
			materialorpp_text.SetCategory(ItemKind.Error);
			if (AppSettings.partBelowPlatformCount == 1)
			{
				materialorpp_text.SetPropertyValue(AppSettings.partBelowPlatformCount + ResourceStrings.GetString(1582503020) + ResourceStrings2.PartsBelowPlatformText());
			}
			else
			{
				materialorpp_text.SetPropertyValue(AppSettings.partBelowPlatformCount + ResourceStrings.GetString(1582503020) + ResourceStrings2.PartsBelowPlatformText());
			}
			return;
		}
		if (AppSettings.brokenPlatformCount > 0 && AppSettings.GetSettings().WarnForBrokenModelsBeforeSlicing)
		{
			materialorpp_text.SetVisible(true);
			materialorpp_text.SetCategory(ItemKind.Error);
			materialorpp_text.SetPropertyValue(AppSettings.brokenPlatformCount + ResourceStrings.GetString(1582503020) + ResourceStrings2.BrokenModelsText());
		}
		else if (num < (float)AppSettings.GetSelectedMachine().RequiredMaterialMl && AppSettings.GetSelectedMachine().RequiredMaterialMl > 0)
		{
			materialorpp_text.SetVisible(true);
			materialorpp_text.SetCategory(ItemKind.Warning);
			materialorpp_text.SetPropertyValue(ResourceStrings2.NotEnoughMaterialText() + ResourceStrings.GetString(1582503739) + AppSettings.GetSelectedMachine().RequiredMaterialMl + ResourceStrings.GetString(1582415767));
		}
		else
		{
			materialorpp_text.SetVisible(false);
		}
	}

	protected override void OnSecondaryChanged(object ob, EventArgs ea)
	{
	}

	/// <summary>
	/// Stops at the first failed check, usually after showing a warning. The job starts only when
	/// every check passes.
	/// </summary>
	private bool allok()
	{
		if (string.IsNullOrEmpty(OutputFolder_property.Heading()))
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.OutputFolderText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.EmptyValueText());
			return false;
		}
		if (string.IsNullOrEmpty(SliceFileName_property.Heading()))
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.SliceFileNameText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.EmptyValueText());
			return false;
		}
		// A non-empty result from the replace helper is treated as the offending characters, and
		// those characters are shown in the warning.
		if (!string.IsNullOrEmpty(FileUtils.ReplaceInvalidPathChars(OutputFolder_property.Heading())))
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.OutputFolderText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.InvalidCharactersText() + ResourceStrings.GetString(1582503739) + FileUtils.ReplaceInvalidPathChars(OutputFolder_property.Heading()));
			return false;
		}
		if (!string.IsNullOrEmpty(FileUtils.ReplaceInvalidFileNameChars(SliceFileName_property.Heading())))
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.SliceFileNameText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.InvalidCharactersText() + ResourceStrings.GetString(1582503739) + FileUtils.ReplaceInvalidFileNameChars(SliceFileName_property.Heading()));
			return false;
		}
		// Any exception raised while checking the path is reported the same way as a missing
		// folder.
		try
		{
			if (!Directory.Exists(OutputFolder_property.Heading()))
			{
				AppHost.GetMessenger().HandleWarning(ResourceStrings2.OutputFolderText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.FolderNotFoundText() + Environment.NewLine + Environment.NewLine + OutputFolder_property.Heading());
				return false;
			}
		}
		catch (Exception)
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.OutputFolderText() + ResourceStrings.GetString(1582503020) + ResourceStrings2.FolderNotFoundText() + Environment.NewLine + Environment.NewLine + OutputFolder_property.Heading());
			return false;
		}
		// If the output location cannot be created, this returns without a warning of its own.
		if (!DataOptions.CreateForFormat(BuildOutputPath(), AppSettings.GetSelectedMachine(), AppSettings.GetPrintProfile(), null, 0, 0f).CreateOutputFolder())
		{
			return false;
		}
		string text = AppHost.GetFormatRegistry().GetFormatNotice(AppSettings.GetSelectedMachine().SliceFormatId);
		if (!string.IsNullOrEmpty(text))
		{
			AppHost.GetMessenger().InfoHandler(text, ResourceStrings2.FormatNoticeTitle(), ItemKind.Warning);
		}
		// The machine's file-name pattern must contain at least one of three tokens.
		if (!AppSettings.GetSelectedMachine().SliceFileName.Contains(ResourceStrings.GetString(1582415755)) && !AppSettings.GetSelectedMachine().SliceFileName.Contains(ResourceStrings.GetString(1582415797)) && !AppSettings.GetSelectedMachine().SliceFileName.Contains(ResourceStrings.GetString(1582415778)))
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.FileNamePatternText());
			return false;
		}
		if (AppSettings.GetPrintProfile().LayerMode == FLayerMode.AdaptiveOnSurfaceAngle && AppSettings.GetPrintProfile().AntiAliasing3d)
		{
			AppHost.GetMessenger().HandleWarning(ResourceStrings2.AdaptiveLayersText() + Environment.NewLine + ResourceStrings2.AntiAliasing3dText() + Environment.NewLine + ResourceStrings2.IncompatibleSettingsText());
			return false;
		}
		// When broken models exist and the warning setting is on, the user must confirm; declining
		// cancels the slice.
		if (AppSettings.brokenPlatformCount > 0 && AppSettings.GetSettings().WarnForBrokenModelsBeforeSlicing && !AppHost.GetMessenger().SelectionBox(ResourceStrings2.BrokenModelsTitle(), ResourceStrings2.BrokenModelsText()))
		{
			return false;
		}
		// Two change messages bracket the selection clear and the camera reset. BuildOutputPath
		// runs again here and stores the last used folder a second time. Controls are locked
		// before Run, so the machine, profile and paths cannot change while the job runs.
		EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
		CommandRegistry.ClearSelectionCommand.Execute();
		CommandRegistry.CameraCommand.ResetView(default(Vector3?), default(Vector3?));
		EventBus.Instance().Register<ChangedMessage>(new ChangedMessage(true, false, false, true, false, true));
		AppSettings.SetActiveView(new SliceJob2(BuildOutputPath(), new LogCallback(OnSliceProgress), new CommandCallback(OnSliceFinished), AppSettings.GetSelectedMachine(), AppSettings.GetPrintProfile()));
		OpenCheck(false);
		AppSettings.GetActiveView().Run(false);
		return false;
	}

	/// <summary>
	/// Returns true only when no SliceJob2 is the active view. Otherwise it returns false, and it
	/// aborts the job if the job is running and the user confirms. The active view is checked again
	/// after the dialog because OnSliceFinished sets it to null.
	/// </summary>
	private bool KeepAlreadySlicingFile()
	{
		if (AppSettings.GetActiveView() != null && AppSettings.GetActiveView() is SliceJob2)
		{
			if (AppSettings.GetActiveView().IsRunning() && AppHost.GetMessenger().SelectionBox(ResourceStrings2.SlicingBusyTitle(), ResourceStrings2.StopSlicingText()) && AppSettings.GetActiveView() != null)
			{
				AppSettings.GetActiveView().Abort();
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Toggles every input that could change the job: the inherited series, both buttons, both
	/// lists, both path fields and model interaction.
	/// </summary>
	private void OpenCheck(bool opencheck)
	{
		primarySeries.SetEnabled(opencheck);
		leftbtn.SetEnabled(opencheck);
		rightbtn.SetEnabled(opencheck);
		machineproperty.SetEnabled(opencheck);
		profileproperty.SetEnabled(opencheck);
		OutputFolder_property.SetEnabled(opencheck);
		SliceFileName_property.SetEnabled(opencheck);
		Model.SetInteractive(opencheck);
	}

	protected override void OnPrimaryChanged(object ob, EventArgs ea)
	{
	}

	/// <summary>
	/// Runs on the UI thread. Newlines are stripped so the status stays on one line.
	/// </summary>
	public void OnSliceProgress(string message, int current, int total, string filename)
	{
		Profiler.RunOnUiThread(() =>
		{
			progress_text.SetPropertyValue(message.Replace(Environment.NewLine, string.Empty));
			progress_bar.Spacing(MathUtil.ToPercent(current, total));
		});
	}

	/// <summary>
	/// On the UI thread, the job's commands are published before the active view is cleared; then
	/// the controls are unlocked and the progress display is reset.
	/// </summary>
	public void OnSliceFinished(bool success, object context, string message)
	{
		Profiler.RunOnUiThread(() =>
		{
			AppSettings.GetActiveView()?.PublishCommands(message);
			AppSettings.SetActiveView(null);
			OpenCheck(true);
			progress_bar.Spacing(0);
			progress_text.SetPropertyValue(string.Empty);
			// A FileFormatBase reports its own path. Zipped output adds the separator string and
			// the zip extension. Any other output reports the path with a trailing directory
			// separator. A null context reports no path.
			if (context != null)
			{
				DataOptions dataOptions = (DataOptions)context;
				if ((object)dataOptions is FileFormatBase)
				{
					CommandRegistry.SliceResultCommand.Report(dataOptions.Path, success);
				}
				else if (dataOptions.Zipped)
				{
					CommandRegistry.SliceResultCommand.Report(string.Concat(dataOptions.Path, ResourceStrings.GetString(1582499358), dataOptions.ZipExtension), success);
				}
				else
				{
					CommandRegistry.SliceResultCommand.Report(string.Concat(dataOptions.Path, FileUtils.GetDirectorySeparator()), success);
				}
			}
			else
			{
				CommandRegistry.SliceResultCommand.Report(null, success);
			}
			// A failed slice reloads the model.
			if (!success)
			{
				Model.Reload();
			}
		});
	}
}
