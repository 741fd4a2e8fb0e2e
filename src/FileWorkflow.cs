/*
 * Opens model and project files through format-specific importers and saves the scene through
 * format-specific exporters, one background job at a time. The active view in AppSettings marks
 * the busy state: ActivateDocument and RunExport set it, and the completion callbacks clear it on
 * the UI thread through Profiler.RunOnUiThread. While it is set, OpenFile queues new importers in
 * QueuedDocuments, and CompleteImport starts them one by one. Startup arguments are either taken
 * as ActiveWork settings or collected as PendingFiles for OpenStartupFiles. After an export,
 * PostExportResult runs the follow-up actions requested through static flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class FileWorkflow
{
	/// <summary>
	/// Null until first set and empty after ClearCurrentFile; GetCurrentFileName treats both the
	/// same.
	/// </summary>
	private static string currentFilePath;
	/// <summary>
	/// Filled by HandleStartupArgs and read by OpenStartupFiles; nothing here clears it.
	/// </summary>
	public static List<string> PendingFiles = new List<string>();
	/// <summary>
	/// Read and reset by PostExportResult, which then runs ResetWorkspace once the running export
	/// has finished.
	/// </summary>
	public static bool ResetRequested = false;
	/// <summary>
	/// Read and reset by PostExportResult, which then calls OpenCommand.OpenFiles(false, false)
	/// after the export finishes.
	/// </summary>
	public static bool RefreshRequested = false;
	/// <summary>
	/// Keyed by file path and looked up by the importer's path in CompleteImport. TryAdd keeps the
	/// first callback registered for a path. The whole map is cleared when the queue is empty or an
	/// import aborts.
	/// </summary>
	public static Dictionary<string, Action<ModelImporter>> OpenCallbacks = new Dictionary<string, Action<ModelImporter>>();
	/// <summary>
	/// Holds importers created while another job was active; CompleteImport dequeues one each time
	/// an import ends without abort.
	/// </summary>
	public static Queue<ModelImporter> QueuedDocuments = new Queue<ModelImporter>();
	/// <summary>
	/// Collects finished importers that had skipPlacement set, so that one PlacementForm can show
	/// them all after the last import; cleared after that form is shown.
	/// </summary>
	public static List<ModelImporter> PlacementDocuments = new List<ModelImporter>();

	public static string GetCurrentFilePath()
	{
		return FileWorkflow.currentFilePath;
	}

	public static void SetCurrentFilePath(string path)
	{
		FileWorkflow.currentFilePath = path;
	}

	public static string GetCurrentFileName()
	{
		// For "models/part.stl" this returns "part.stl"; a null or empty path gives an empty
		// string rather than a Path call.
		if (string.IsNullOrEmpty(FileWorkflow.GetCurrentFilePath()))
		{
			return string.Empty;
		}
		return Path.GetFileName(FileWorkflow.GetCurrentFilePath());
	}

	/// <summary>
	/// With no arguments nothing happens. When ActiveWork.ValidateArguments accepts the arguments, they are read
	/// by position (indices 1 and 3, and a count of exactly 5 sets a flag), so fewer than four
	/// arguments would throw here. Otherwise each argument naming an existing file is kept for
	/// OpenStartupFiles, and other arguments are dropped without a message.
	/// </summary>
	public static void HandleStartupArgs(string[] args)
	{
		if (args.Length == 0)
		{
			return;
		}
		if (ActiveWork.ValidateArguments(args))
		{
			ActiveWork.SetBasePath(args[1]);
			ActiveWork.SetResourceFolder(args[3]);
			ActiveWork.SetIsInitialized(args.Length == 5);
			// Both save commands are switched off in this mode; this class never switches them
			// back on.
			CommandRegistry.Save.SetCommandEnabled(false);
			CommandRegistry.SaveAs.SetCommandEnabled(false);
			return;
		}
		for (int i = 0; i < args.Length; i++)
		{
			// FileInfo.Exists is false for directories and missing paths, so those arguments are
			// skipped.
			if (new FileInfo(args[i]).Exists)
			{
				FileWorkflow.PendingFiles.Add(args[i]);
			}
		}
	}

	public static void SetCurrentFile(string path)
	{
		FileWorkflow.SetCurrentFilePath(path);
		// Title is the file name, two spaces, then the theme's title label.
		AppHost.ajpy().SetHostTitle(Path.GetFileName(FileWorkflow.GetCurrentFilePath()) + "  " + ThemeConfig.GetTitleLabel());
	}

	public static void ClearCurrentFile()
	{
		// Uses an empty string, not null, so later IsNullOrEmpty checks see no current file.
		FileWorkflow.SetCurrentFilePath(string.Empty);
		AppHost.ajpy().SetHostTitle(ThemeConfig.GetTitleLabel());
	}

	public static void ResetWorkspace()
	{
		// Resources are released and support objects disposed before the lists are cleared,
		// because after Clear nothing here can reach them.
		foreach (FCore.objects.RenderContext context in AppSettings.LoadedModels)
		{
			context.ReleaseAll();
		}
		foreach (DataOptions options in AppSettings.SupportObjects)
		{
			options.Dispose();
		}
		// A fresh history is created first; its stacks and transaction depth are set up only after
		// the workspace and title are cleared.
		AppSettings.UndoHistory = new UndoRedoHistory();
		AppSettings.LoadedModels.Clear();
		AppSettings.SupportObjects.Clear();
		AppSettings.LinkedCopies.Clear();
		// The null-conditional allows a reset when no host window exists.
		AppHost.ajpy()?.CloseActiveTool();
		AppSettings.ResetIdCounter();
		FileWorkflow.ClearCurrentFile();
		AppSettings.UndoHistory.InitStacks();
		AppSettings.UndoHistory.ResetTransactionDepth();
		AppSettings.ComputeModelTotals();
		AppSettings.RefreshPrintState();
		// The broadcast comes last, so listeners see the emptied lists and recomputed totals.
		EventBus.Instance().Send<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
	}

	public static void OpenFile(string path, bool replaceExisting, bool runFlag, bool keepCurrentFile, bool skipPlacement, Action<ModelImporter> callback)
	{
		AppHost.ajqi().__n4fa049f9f31bda3ab33d3c14();
		AppSettings.vkd();
		// The callback is stored before any check, so it is still in the map if the open stops
		// early; it is removed only by the Clear in CompleteImport.
		if (callback != null)
		{
			FileWorkflow.OpenCallbacks.TryAdd(path, callback);
		}
		if (!File.Exists(path))
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.lhe() + Environment.NewLine + path);
			return;
		}
		// With no job running, the current selection is dropped before loading.
		if (AppSettings.GetActiveView() == null)
		{
			CommandRegistry.Deselect.PerformClick();
		}
		FileInfo fileInfo = new FileInfo(path);
		// Lowercases the extension and strips the dot, so "Part.STL" gives "stl".
		string id = fileInfo.Extension.ToLower().Replace(".", string.Empty);
		List<ExportFileName> list = AppHost.ModelFileFilters();
		Func<ExportFileName, string> selector = item => item.GetBaseName();
		// Extensions that match no base name of the model file filters are rejected with an error.
		if (!list.Select(selector).Contains(id))
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ngi() + "." + Environment.NewLine + id);
			return;
		}
		// Empty files are refused before any importer is built.
		if (fileInfo.Length == 0L)
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.lhb() + "  " + fileInfo.Name);
			return;
		}
		// Files over 500,000,000 bytes ask first when WarnForLargeFile is on. The size is shown in
		// decimal megabytes, truncated: 750,000,000 bytes gives 750. Answering no ends the open.
		if (fileInfo.Length > 500000000 && AppSettings.GetAppSettings().WarnForLargeFile)
		{
			long sizeMb = (long)((float)fileInfo.Length / 1000000f);
			if (!AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(string.Format(ResourceStrings2.lsl(), fileInfo.Name, sizeMb.ToString()), ResourceStrings2.njb(), ItemKind.Question))
			{
				return;
			}
		}
		ModelImporter importer = null;
		// The project format is matched against ThemeConfig.GetMissingText() with its dots
		// removed. Only this branch changes the current file and window title, unless
		// keepCurrentFile is set.
		if (id.Equals(ThemeConfig.GetMissingText().Replace(".", string.Empty)))
		{
			if (!keepCurrentFile)
			{
				FileWorkflow.SetCurrentFile(path);
			}
			CommandCallback onComplete = new CommandCallback(FileWorkflow.CompleteImport);
			LogCallback onStatus = new LogCallback(FileWorkflow.PostImportStatus);
			importer = new ProjectFileDocument(onComplete, onStatus, path);
		}
		else if (id.Equals("hds") || id.Equals("stl"))
		{
			// Both "hds" and "stl" use the same STL importer.
			importer = new ModelStlImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path);
		}
		else if (id.Equals("lwo"))
		{
			// The inner importer gets null callbacks; the wrapping ImportOperationTask carries the
			// completion and progress callbacks.
			importer = new ImportOperationTask(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), new GCodeImporter(null, null, path));
		}
		else if (id.Equals("obj"))
		{
			importer = new ObjImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path);
		}
		else if (id.Equals("ply"))
		{
			// PLY opens with millimeters as its unit and without a settings dialog.
			importer = new PlyImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path, FCore.pelleria.FUnit.Millimeters);
		}
		else if (id.Equals("3mf"))
		{
			importer = new ImportOperationTask(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), new ThreeMfImporter(null, null, path));
		}
		else if (id.Equals("rcp"))
		{
			importer = new CompressedStlImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path);
		}
		else if (id.Equals("scan"))
		{
			importer = new AmfModelImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path);
		}
		else if (id.Equals("slc"))
		{
			// A false result from the settings dialog ends the open without a message. The chosen
			// settings are then read back from AppHost.ActiveSettingsEditor().ApplySettings() and cast to this format's
			// settings type.
			if (!SettingsEditor.ShowEditor(SettingOwner.Import, SettingSection.Slc, AppSettings.GetAppSettings().ImportSlcSettings))
			{
				return;
			}
			FCore.pelleria.FImportSlcSettings slcSettings = (FCore.pelleria.FImportSlcSettings)AppHost.ActiveSettingsEditor().abbx();
			// The ImportSLC setting is passed negated. Only the SLC importer also receives
			// SplitIntoSeperateParts.
			importer = new SlcModelImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path, !slcSettings.ImportSLC, slcSettings.XYResolution, slcSettings.KeepSLCFile, slcSettings.ReduceMesh, (int)slcSettings.ReduceMeshPct, slcSettings.UseMultiThreading, slcSettings.SplitIntoSeperateParts);
		}
		else if (id.Equals("cli"))
		{
			// Same pattern as SLC: cancelling the dialog ends the open, and the chosen settings
			// are cast to the CLI settings type.
			if (!SettingsEditor.ShowEditor(SettingOwner.Import, SettingSection.Cli, AppSettings.GetAppSettings().ImportCliSettings))
			{
				return;
			}
			FCore.pelleria.FImportCliSettings cliSettings = (FCore.pelleria.FImportCliSettings)AppHost.ActiveSettingsEditor().abbx();
			importer = new CliImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path, !cliSettings.ImportSLC, cliSettings.XYResolution, cliSettings.KeepSLCFile, cliSettings.ReduceMesh, (int)cliSettings.ReduceMeshPct, cliSettings.UseMultiThreading);
		}
		else if (id.Equals("svg"))
		{
			if (!SettingsEditor.ShowEditor(SettingOwner.Import, SettingSection.Svg, AppSettings.GetAppSettings().ImportSvgSettings))
			{
				return;
			}
			// Only the inner SvgFileFormat gets the settings; it is wrapped like the LWO and 3MF
			// importers.
			FCore.pelleria.FImportSvgSettings svgSettings = (FCore.pelleria.FImportSvgSettings)AppHost.ActiveSettingsEditor().abbx();
			importer = new ImportOperationTask(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), new SvgFileFormat(null, null, path, !svgSettings.ImportSvg, svgSettings.XYResolution, svgSettings.KeepSvgFile, svgSettings.ReduceMesh, (int)svgSettings.ReduceMeshPct));
		}
		else if (id.Equals("ply"))
		{
			if (!SettingsEditor.ShowEditor(SettingOwner.Import, SettingSection.Ply, AppSettings.GetAppSettings().ImportPlySettings))
			{
				return;
			}
			FCore.pelleria.FUnit unit = ((FCore.pelleria.FImportPlySettings)AppHost.ActiveSettingsEditor().abbx()).ImportUnit;
			importer = new PlyImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path, unit);
		}
		// This check runs after the extension branches. When it is set, it replaces whatever
		// importer they built with an STL importer that uses the support suffix and thickness,
		// whatever the extension.
		if (CommandRegistry.ThinSupportImport.SupportsImported)
		{
			importer = new ModelStlImporter(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus), path, CommandRegistry.ThinSupportImport.SupportFilesSuffix, CommandRegistry.ThinSupportImport.SupportFilesThickness);
		}
		// Null here means the extension passed the filter but matched no branch, so the open ends
		// silently.
		if (importer == null)
		{
			return;
		}
		importer.replaceExisting = replaceExisting;
		importer.skipPlacement = skipPlacement;
		// A path is added to the recent list only after an importer exists.
		FileWorkflow.AddToRecentFiles(path);
		if (AppSettings.GetActiveView() != null)
		{
			// A queued importer later runs with runFlag false, since CompleteImport activates it
			// with false.
			FileWorkflow.QueuedDocuments.Enqueue(importer);
		}
		else
		{
			FileWorkflow.ActivateDocument(importer, runFlag);
		}
	}

	private static void AddToRecentFiles(string path)
	{
		if (AppSettings.GetAppSettings().RecentFiles == null)
		{
			AppSettings.GetAppSettings().RecentFiles = new List<string>();
		}
		// Removing first keeps the path unique, so reopening a file moves it to the front. The
		// comparison is by string equality, so different casing gives separate entries.
		AppSettings.GetAppSettings().RecentFiles.Remove(path);
		AppSettings.GetAppSettings().RecentFiles.Insert(0, path);
		int num = 10;
		if (AppSettings.GetAppSettings().RecentFiles.Count > num)
		{
			// Caps the list at 10. With 10 entries and a new path, the insert makes 11, and
			// RemoveRange(10, 1) drops the oldest.
			AppSettings.GetAppSettings().RecentFiles.RemoveRange(num, AppSettings.GetAppSettings().RecentFiles.Count - num);
		}
		CommandRegistry.RecentFileList.UpdateRecentFiles();
	}

	public static void ActivateDocument(ModelImporter importer, bool runFlag)
	{
		// Setting the active view first marks a job as running, so later OpenFile calls queue and
		// ExportFile refuses until CompleteImport clears it.
		AppSettings.SetActiveView(importer);
		AppHost.ajpy()?.QueueDefaultMode();
		importer.Run(runFlag);
	}

	/// <summary>
	/// Progress arrives from the importer and is handed to Profiler.RunOnUiThread to update the workspace
	/// progress display.
	/// </summary>
	public static void PostImportStatus(string text, int progress, int total, string detail)
	{
		Profiler.RunOnUiThread(delegate
		{
			AppHost.ajpy()?.workspace.aahp(progress, total, text);
		});
	}

	public static void CompleteImport(bool aborted, object importerObject, string error)
	{
		// Runs the whole completion on the UI thread, because it touches the host window and
		// shared lists.
		Profiler.RunOnUiThread(delegate
		{
			ModelImporter importer = (ModelImporter)importerObject;
			if (!string.IsNullOrEmpty(error) || aborted)
			{
				// An abort is logged through the same error call, even when the error text is
				// empty.
				AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(error);
			}
			else
			{
				importer.PublishCommands(null);
				importer.FinishImport();
				if (importer.skipPlacement)
				{
					FileWorkflow.PlacementDocuments.Add(importer);
				}
			}
			// The view is cleared before the callback and the next dequeue, so ActivateDocument
			// can set the next importer.
			AppSettings.SetActiveView(null);
			if (FileWorkflow.OpenCallbacks.ContainsKey(importer.GetFilePath()))
			{
				// The callback stays in the map after it runs, until the next Clear.
				FileWorkflow.OpenCallbacks[importer.GetFilePath()](importer);
			}
			// After an abort, the queue is not advanced. The remaining importers stay in
			// QueuedDocuments while the callbacks are cleared.
			if (FileWorkflow.QueuedDocuments.Count() > 0 && !aborted)
			{
				FileWorkflow.ActivateDocument(FileWorkflow.QueuedDocuments.Dequeue(), false);
			}
			else
			{
				FileWorkflow.OpenCallbacks?.Clear();
				AppHost.ajpy()?.QueueAlternateMode();
				// The placement form opens only when the last import finished without an error
				// text and had skipPlacement set. It receives every importer collected in the
				// batch.
				if (string.IsNullOrEmpty(error) && importer != null && importer.skipPlacement)
				{
					new PlacementForm(FileWorkflow.PlacementDocuments, AppHost.Locator.__n457240f10ed0bc2d6b24bf02("batch_result", true)).__na237b08343d77cf55d1a1ba0();
					FileWorkflow.PlacementDocuments.Clear();
				}
			}
		});
	}

	/// <summary>
	/// Exports are refused while a document is active or when nothing would be exported. On those
	/// refusals, and on the stream-data prompt, the pending flag StlLink.IsExportPending is cleared so its
	/// follow-up action does not run.
	/// </summary>
	public static void ExportFile(string path, bool skipSettings, bool selectionOnly)
	{
		AppHost.ajqi().__n4fa049f9f31bda3ab33d3c14();
		AppSettings.vkd();
		if (AppSettings.GetActiveView() != null)
		{
			AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.niy());
		}
		else if (string.IsNullOrEmpty(path))
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.lhf() + ".");
		}
		else if (FileScanBase.CountObjects(selectionOnly) == 0)
		{
			AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.mct());
			CommandRegistry.StlLink.IsExportPending = false;
		}
		else
		{
			// Unlike OpenFile, the extension here keeps its dot, for example ".stl".
			string extension = Path.GetExtension(path).ToLower();
			// For these five formats, if the scene holds stream entries, the user is asked first;
			// answering no cancels the export and the pending StlLink export.
			if (new string[5] { ".stl", ".obj", ".ply", ".scan", ".rcp" }.Contains(extension) && FileScanBase.HasStreamEntries(selectionOnly) && !AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(ResourceStrings2.lly(), ResourceStrings2.njb(), ItemKind.Question))
			{
				CommandRegistry.StlLink.IsExportPending = false;
				return;
			}
			BackgroundTask exporter = null;
			// The project format is compared with the dot included. A project save also becomes
			// the current file and window title.
			if (extension.Equals(ThemeConfig.GetMissingText()))
			{
				FileWorkflow.SetCurrentFile(path);
				NotifyHandler onResult = new NotifyHandler(FileWorkflow.PostExportResult);
				LogCallback onProgress = new LogCallback(FileWorkflow.PostExportStatus);
				exporter = new ProjectFileSaver(onResult, onProgress, path, selectionOnly);
			}
			else if (extension.Equals(".stl"))
			{
				// If the dialog is skipped or cancelled, the STL export still runs with default
				// settings.
				FCore.pelleria.FExportStlSettings stlSettings = new FCore.pelleria.FExportStlSettings();
				if (!skipSettings && SettingsEditor.ShowEditor(SettingOwner.Export, SettingSection.Stl, AppSettings.GetAppSettings().ExportStlSettings))
				{
					stlSettings = (FCore.pelleria.FExportStlSettings)AppHost.ActiveSettingsEditor().abbx();
				}
				exporter = new StlExporter2(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, stlSettings, selectionOnly, null, null);
			}
			else if (extension.Equals(".wrl"))
			{
				exporter = new ThreeMFSave(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, selectionOnly);
			}
			else if (extension.Equals(".obj"))
			{
				exporter = new ObjExporter(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, selectionOnly);
			}
			else if (extension.Equals(".ply"))
			{
				// Cancelling the PLY, SLC or SVG dialog leaves exporter null, so nothing runs and
				// no message is shown.
				if (SettingsEditor.ShowEditor(SettingOwner.Export, SettingSection.Ply, AppSettings.GetAppSettings().ExportPlySettings))
				{
					exporter = new PlyExporter(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, (FCore.pelleria.FExportPlySettings)AppHost.ActiveSettingsEditor().abbx(), selectionOnly);
				}
			}
			else if (extension.Equals(".scan"))
			{
				exporter = new AmfExporter(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, selectionOnly);
			}
			else if (extension.Equals(".rcp"))
			{
				exporter = new StlcExporter(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, selectionOnly);
			}
			else if (extension.Equals(".slc"))
			{
				if (SettingsEditor.ShowEditor(SettingOwner.Export, SettingSection.Slc, AppSettings.GetAppSettings().ExportSlcSettings))
				{
					exporter = new SlcExporter(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, (FCore.pelleria.FExportSlcSettings)AppHost.ActiveSettingsEditor().abbx(), selectionOnly);
				}
			}
			else if (extension.Equals(".svg"))
			{
				if (SettingsEditor.ShowEditor(SettingOwner.Export, SettingSection.Svg, AppSettings.GetAppSettings().ExportSvgSettings))
				{
					exporter = new SvgExporter(new NotifyHandler(FileWorkflow.PostExportResult), new LogCallback(FileWorkflow.PostExportStatus), path, (FCore.pelleria.FExportSvgSettings)AppHost.ActiveSettingsEditor().abbx(), selectionOnly);
				}
			}
			else
			{
				// An unknown extension is reported and nothing is exported.
				AppHost.GetErrorLogger().__n91dda341045a0987de75cd8d(ResourceStrings2.ngi());
				return;
			}
			if (exporter != null)
			{
				FileWorkflow.RunExport(exporter);
			}
		}
	}

	public static void RunExport(BackgroundTask exporter)
	{
		// The exporter becomes the active view so that PostExportResult can publish its message to
		// it.
		AppSettings.SetActiveView(exporter);
		AppHost.ajpy().QueueDefaultMode();
		try
		{
			exporter.Run(false);
		}
		catch (IOException ex)
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ldn() + "  " + ex.Message);
		}
	}

	public static void PostExportStatus(string text, int progress, int total, string detail)
	{
		Profiler.RunOnUiThread(delegate
		{
			AppHost.ajpy().workspace.aahp(progress, total, text);
		});
	}

	public static void PostExportResult(bool success, string message)
	{
		Profiler.RunOnUiThread(delegate
		{
			// Order matters: the result is published to the view, the view is cleared, and then
			// each pending flag is reset before its action, so each action runs once with no job
			// active.
			AppSettings.GetActiveView()?.PublishCommands(message);
			AppSettings.SetActiveView(null);
			AppHost.ajpy().QueueAlternateMode();
			if (FileWorkflow.ResetRequested)
			{
				FileWorkflow.ResetRequested = false;
				FileWorkflow.ResetWorkspace();
			}
			if (FileWorkflow.RefreshRequested)
			{
				FileWorkflow.RefreshRequested = false;
				CommandRegistry.OpenCommand.OpenFiles(false, false);
			}
			if (CommandRegistry.Exit.IsSaveConfirmed)
			{
				CommandRegistry.Exit.PerformClick(EventArgs.Empty);
			}
			if (CommandRegistry.StlLink.IsExportPending)
			{
				CommandRegistry.StlLink.IsExportPending = false;
				CommandRegistry.StlLink.StartStlLink();
			}
		});
	}

	public static void OpenStartupFiles()
	{
		if (FileWorkflow.PendingFiles != null)
		{
			if (FileWorkflow.PendingFiles.Count == 1)
			{
				// A single file sets only the path, without changing the window title.
				FileWorkflow.SetCurrentFilePath(FileWorkflow.PendingFiles[0]);
			}
			foreach (string file in FileWorkflow.PendingFiles)
			{
				bool replaceExisting = false;
				bool runFlag = false;
				bool keepCurrentFile = false;
				bool skipPlacement = false;
				// Every file opens with all flags false and no callback. Once the first import is
				// running, later ones are queued.
				FileWorkflow.OpenFile(file, replaceExisting, runFlag, keepCurrentFile, skipPlacement, null);
			}
		}
		// A base path set by HandleStartupArgs starts an ActiveWork document, using the same
		// completion and progress callbacks as the importers.
		if (!string.IsNullOrEmpty(ActiveWork.GetBasePath()))
		{
			FileWorkflow.ActivateDocument(new ActiveWork(new CommandCallback(FileWorkflow.CompleteImport), new LogCallback(FileWorkflow.PostImportStatus)), false);
		}
	}

	public static void Reserved()
	{
	}
}
