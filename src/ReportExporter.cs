/*
 * Exports reports for 3D models in batch. For each file in an input folder, or for one fixed model
 * across every downloaded machine and print profile of every white label, it opens the model and
 * can orient and support it. It then fits the model into the build volume, renders top-view PNGs
 * and runs a slicing job into an output folder. OnStart does the work on a background task, which
 * blocks by polling flags that UI-thread callbacks clear: waitingForMachineList here, and a local
 * flag in ProcessMachine. Every control update goes through Profiler.RunOnUiThread, because the
 * worker calls the log and progress methods. The current white label, machine, print profile and
 * loaded models live in global app settings, so each step reads the context the previous one set.
 */
using FCore;
using FCore.pelleria;
using FCore.objects;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
///Test The Machine
/// </summary>
internal sealed partial class ReportExporter : ChartViewBase
{
	// Zone 2: Fields
	readonly Compositor compositor;
	/// <summary>
	/// Set only by OnCancel, and only while isRunning is true. The worker loops in OnStart check it
	/// between files or machines, never inside ProcessModel.
	/// </summary>
	bool cancelRequested;
	/// <summary>
	/// OnCancel asks the worker to stop only while this is true; otherwise it lets the cancel
	/// through at once.
	/// </summary>
	bool isRunning;
	/// <summary>
	/// Shared folder for the per-run images that ProcessModel writes. OnStart deletes and recreates
	/// it at each start.
	/// </summary>
	string screenshotDirectory;
	/// <summary>
	/// Handshake between the worker in OnStart and OnMachineListLoaded: set before each list
	/// download, cleared on the UI thread when the download ends.
	/// </summary>
	bool waitingForMachineList;
	/// <summary>
	/// Sum of the list sizes from every successful load. For example, lists of 3 and 5 machines
	/// give 8. UpdateOverallProgress uses it as the overall total.
	/// </summary>
	int totalMachineCount;
	/// <summary>
	/// Reset to 0 before the processing pass and raised after each ProcessMachine returns.
	/// ProcessModel uses it to decide when to open and dispose the model.
	/// </summary>
	int processedMachineCount;
	/// <summary>
	/// Sorted machine lists keyed by the white label that was active when each list loaded. Read by
	/// the second pass in OnStart.
	/// </summary>
	Dictionary<WhiteLabel, List<FMachineListDto>> machinesByLabel = new();
	INamedItem titleItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.mgn(), null);
	IDisplaySettings displayItem1 = AppHost.ControlToolkit.CreateSelectableItem(null);
	IToggleItem inputFolderBox = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582413871), string.Empty);
	IToggleItem outputFolderBox = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582414041), string.Empty);
	IImageItem browseInputButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.mpt(), null);
	IImageItem browseOutputButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.mpt(), null);
	IDisplaySettings displayItem2 = AppHost.ControlToolkit.CreateSelectableItem(null);
	IDisplaySettings displayItem3 = AppHost.ControlToolkit.CreateSelectableItem(null);
	IImageToggle allMachinesToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582414026), ResourceStrings.GetString(1582414069), false);
	IToggleItem fileTypesBox = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582413976), string.Empty);
	IToggleItem machineListBox = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582413963), string.Empty);
	IToggleItem logBox = AppHost.ControlToolkit.CreateKeyValue(ResourceStrings.GetString(1582414007), string.Empty);
	IImageItem loadMachinesButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings.GetString(1582413995), null);
	IIntSettings progressBar = AppHost.ControlToolkit.CreateProgressIndicator();
	IIntSettings overallProgressBar = AppHost.ControlToolkit.CreateProgressIndicator();
	IImageToggle orientAndSupportToggle = AppHost.ControlToolkit.CreateTextItem(ResourceStrings.GetString(1582447333), ResourceStrings.GetString(1582414163), false);

	// Zone 3: Constructors and finalizers
	public ReportExporter(Compositor compositor, ItemEventArgs args)
		: base(args, ResourceStrings.GetString(1582378921),  true,  true,  false)
	{
		// Builds and places the controls first, so the text and handlers below apply to controls
		// already in the view.
		InitializeLayout();
		// Both folders default to fixed subfolders of the user's desktop. The user can replace
		// them with the browse buttons.
		inputFolderBox.SetDisplayedText((Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + FileUtils.GetDirectorySeparator()) + ResourceStrings.GetString(1582414181));
		outputFolderBox.SetDisplayedText((Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + FileUtils.GetDirectorySeparator()) + ResourceStrings.GetString(1582414110));
		browseOutputButton.AddClickedHandler(OnBrowseOutputClicked);
		browseInputButton.AddClickedHandler(OnBrowseInputClicked);
		loadMachinesButton.AddClickedHandler(OnLoadMachinesClicked);
		this.compositor = compositor;
		categoryAxis.SetDisplayedText(string.Empty);
		// The start and cancel handlers come from the hosting args. OnStart and OnCancel return
		// booleans that those handlers consume.
		args.AddStartHandler(OnStart);
		args.AddCancelHandler(OnCancel);
	}

	// Zone 4: Methods
	/// <summary>
	/// The scene part (ObjectGroup) with the model's Id, which the top-view renderer draws; when the
	/// scene holds no such part (the window's model), AutoSupportJob.ToGroup's group of the model.
	/// </summary>
	static ObjectGroup GroupOf(RenderContext model) => SceneState.stlObjects.FirstOrDefault(group => group.Id == model.Id) ?? AutoSupportJob.ToGroup(model, true);

	/// <summary>
	/// Lays out the controls the fields create, top to bottom: the input folder with its browse
	/// button, the output folder with its browse button, the all-machines and orient-and-support
	/// switches with the machine-list button, the file-type, machine-list and log boxes, then the
	/// two progress bars. The chart is built first so its items exist before they are placed.
	/// </summary>
	void InitializeLayout()
	{
		// BuildChart must run first so categoryAxis and layout exist; the constructor and the
		// progress methods write to categoryAxis.
		BuildChart(true);
		displayItem1.SetPalette(new float[] { 80f, 20f });
		displayItem1.SetOptions(new object[] { inputFolderBox, browseInputButton });
		displayItem1.SetOptions(new object[] { outputFolderBox, browseOutputButton });
		displayItem2.SetPalette(new float[] { 100f });
		displayItem2.SetOptions(new object[] { allMachinesToggle });
		displayItem2.SetOptions(new object[] { orientAndSupportToggle });
		displayItem2.SetOptions(new object[] { loadMachinesButton });
		displayItem3.SetPalette(new float[] { 100f });
		displayItem3.SetOptions(new object[] { fileTypesBox });
		displayItem3.SetOptions(new object[] { machineListBox });
		displayItem3.SetOptions(new object[] { logBox });
		displayItem3.SetOptions(new object[] { progressBar });
		displayItem3.SetOptions(new object[] { overallProgressBar });
		((ISceneNode)Model).AddChildren(new IPropertyBag[] { titleItem, displayItem1, displayItem2, displayItem3, layout });
	}

	/// <summary>
	/// Opens a folder dialog and, if it reports a pick, stores the folder and recounts the file
	/// types for the new input folder.
	/// </summary>
	void OnBrowseInputClicked(object? sender, EventArgs e)
	{
		using Compositor dialog = AppHost.Locator.__n96b7f4fee0d805829dea732a();
		// The dialog is disposed when the handler returns, through the using declaration, whether
		// or not a folder was picked.
		if (dialog.__na237b08343d77cf55d1a1ba0())
		{
			inputFolderBox.SetDisplayedText(dialog.GetPickedFolder());
			UpdateFileTypeSummary();
		}
	}

	/// <summary>
	/// Same as OnBrowseInputClicked, but for the output folder. No summary is rebuilt, because
	/// output contents are never shown.
	/// </summary>
	void OnBrowseOutputClicked(object? sender, EventArgs e)
	{
		using Compositor dialog = AppHost.Locator.__n96b7f4fee0d805829dea732a();
		if (dialog.__na237b08343d77cf55d1a1ba0())
		{
			outputFolderBox.SetDisplayedText(dialog.GetPickedFolder());
		}
	}

	/// <summary>
	/// Rebuilds fileTypesBox with one line per extension and its file count for the input folder.
	/// </summary>
	void UpdateFileTypeSummary()
	{
		// On a missing folder it logs an error and returns, leaving the previous summary in the
		// box.
		if (!Directory.Exists(inputFolderBox.Heading()))
		{
			AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings.GetString(1582414312));
			return;
		}

		// Directory.GetFiles without a search option lists only the folder's own files, not its
		// subfolders.
		string[] files = Directory.GetFiles(inputFolderBox.Heading());
		Dictionary<string, int> counts = new Dictionary<string, int>();
		foreach (string file in files)
		{
			// Files are grouped by whatever FileUtils.GetLowerExtension returns. Three files where
			// two give the same value produce two entries, with counts 2 and 1.
			string extension = FileUtils.GetLowerExtension(file);
			if (counts.ContainsKey(extension))
			{
				counts[extension]++;
			}
			else
			{
				counts.Add(extension, 1);
			}
		}

		// Cleared first because the loop below builds the text by appending to the box's current
		// contents.
		fileTypesBox.SetDisplayedText(string.Empty);
		foreach (KeyValuePair<string, int> item in counts)
		{
			fileTypesBox.SetDisplayedText(fileTypesBox.Heading() + ResourceStrings.GetString(1582499358) + item
				.Key + ResourceStrings.GetString(1582414217) + item.Value.ToString()
				+ Environment.NewLine);
		}
	}

	void OnLoadMachinesClicked(object? sender, EventArgs e)
	{
		LoadMachineList();
	}

	/// <summary>
	/// Starts an asynchronous machine-list download. Progress goes to OnMachineListProgress and the
	/// result to OnMachineListLoaded, both of which switch to the UI thread.
	/// </summary>
	void LoadMachineList()
	{
		int timeout = 9999;
		ProjectActions actions = new ProjectActions();
		LogCallback progress = OnMachineListProgress;
		CommandCallback completed = OnMachineListLoaded;
		actions.BeginDownloadText(timeout, progress, completed, true);
	}

	/// <summary>
	/// Download callback: resets the status text and progress bar, then either logs the failure or
	/// shows and stores the sorted list.
	/// </summary>
	void OnMachineListLoaded(bool failed, object result, string message)
	{
		Profiler.RunOnUiThread(delegate
		{
			categoryAxis.SetDisplayedText(string.Empty);
			progressBar.Spacing(0);
			if (failed)
			{
				// A failure with an empty message is not logged; waitingForMachineList is still
				// cleared below.
				if (!string.IsNullOrEmpty(message))
				{
					AppHost.GetErrorLogger().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.kvo() + Environment.NewLine + Environment.NewLine + Environment.NewLine + message.Replace(ResourceStrings.GetString(1582503938), string.Empty));
				}
			}
			else
			{
				// The result is cast straight to a list of FMachineListDto and sorted by Name, so
				// the box and the processing order are alphabetical.
				List<FMachineListDto> list = ((List<FMachineListDto>)result)
					.OrderBy(machine => machine.Name)
					.ToList();
				totalMachineCount += list.Count;
				machineListBox.SetDisplayedText(string.Empty);
				foreach (FMachineListDto item in list)
				{
					machineListBox.SetDisplayedText(machineListBox.Heading() + item.Name + Environment.NewLine);
				}
				// A later load for the same white label replaces its list. OnStart clears the
				// dictionary before it reloads every label.
				machinesByLabel[ThemeConfig.GetWhiteLabel()] = list;
			}
			waitingForMachineList = false;
		});
	}

	/// <summary>
	/// Shows the download's status text and its percentage, computed by MathUtil.ToPercent from
	/// current and total.
	/// </summary>
	void OnMachineListProgress(string message, int current, int total, string detail)
	{
		Profiler.RunOnUiThread(delegate
		{
			categoryAxis.SetDisplayedText(message);
			progressBar.Spacing(MathUtil.ToPercent(current, total));
		});
	}

	/// <summary>
	/// Posts ResetProgress to the UI thread; safe to call from the worker or from job callbacks.
	/// </summary>
	void QueueResetProgress()
	{
		Profiler.RunOnUiThread(ResetProgress);
	}

	/// <summary>
	/// Job completion callback: success and message are ignored; it only queues a progress reset.
	/// </summary>
	void OnStepCompleted(bool success, string message)
	{
		Profiler.RunOnUiThread(delegate
		{
			QueueResetProgress();
		});
	}

	/// <summary>
	/// Shared progress callback for the orientation, support and slicing jobs. It sets the bar to a
	/// percentage and the status to the message followed by current and total.
	/// </summary>
	void OnJobProgress(string message, int current, int total, string detail)
	{
		Profiler.RunOnUiThread(delegate
		{
			progressBar.Spacing(MathUtil.ToPercent(current, total));
			categoryAxis.SetDisplayedText(message + ResourceStrings.GetString(1582499350) + current.ToString() + ResourceStrings.GetString(1582503838) + total.ToString() + ResourceStrings.GetString(1582499342));
		});
	}

	/// <summary>
	/// Unlike progressBar, this bar takes raw counts: Width gets the total and Spacing the count
	/// done, for example 4 of 20 machines.
	/// </summary>
	void UpdateOverallProgress(int current, int total)
	{
		Profiler.RunOnUiThread(delegate
		{
			overallProgressBar.Width(total);
			overallProgressBar.Spacing(current);
			categoryAxis.SetDisplayedText(string.Format(ResourceStrings.GetString(1582413896), current, total));
		});
	}

	/// <summary>
	/// Appends one line to the log box on the UI thread; the worker calls it throughout the run.
	/// </summary>
	void AppendLog(string line)
	{
		Profiler.RunOnUiThread(delegate
		{
			logBox.SetDisplayedText(logBox.Heading() + line + Environment.NewLine);
		});
	}

	/// <summary>
	/// Replaces the log's last line. For a log "A⏎B⏎": dropping the final newline gives "A⏎B", the
	/// last newline sits at index 1, Remove(1) leaves "A", and appending "⏎C⏎" gives "A⏎C⏎".
	/// </summary>
	void ReplaceLastLogLine(string line)
	{
		Profiler.RunOnUiThread(delegate
		{
			int index = logBox.Heading().Substring(0, logBox.Heading().Length - Environment.NewLine.Length).LastIndexOf(Environment.NewLine);
			logBox.SetDisplayedText(logBox.Heading().Remove(index));
			IToggleItem box = logBox;
			box.SetDisplayedText(box.Heading() + Environment.NewLine + line + Environment.NewLine);
		});
	}

	void ClearLog()
	{
		Profiler.RunOnUiThread(ClearLogNow);
	}

	/// <summary>
	/// Opens the file through FileWorkflow.OpenFile and logs its name. It returns true whatever the
	/// open did; ProcessModel ignores the result.
	/// </summary>
	bool OpenModel(string path)
	{
		FileWorkflow.OpenFile(path, false,  true,  false,  false, null);
		Profiler.RunOnUiThread(delegate
		{
			AppendLog(ResourceStrings.GetString(1582413950) + Path.GetFileName(path));
		});
		return true;
	}

	/// <summary>
	/// Prepares the screenshot folder and takes the input file list on the calling thread, then
	/// starts the batch on a thread-pool task and returns false without waiting for it.
	/// </summary>
	bool OnStart()
	{
		// Imports are auto-scaled for the rest of the session; this setting is not restored
		// afterwards.
		AppSettings.GetSettings().AutoScaleOnImport = true;
		screenshotDirectory = (outputFolderBox.Heading() + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582414270));
		if (Directory.Exists(screenshotDirectory))
		{
			Directory.Delete(screenshotDirectory,  true);
		}
		Directory.CreateDirectory(screenshotDirectory);
		// The file list is taken once here; files added to the folder during the run are not
		// processed.
		List<string> list = Directory.GetFiles(inputFolderBox.Heading()).ToList();
		Task.Run(delegate
		{
			if (allMachinesToggle.IsChecked())
			{
				machinesByLabel.Clear();
				// First pass: switches the global white label to each enum value in turn, so each
				// list download, and its key in machinesByLabel, belongs to that label.
				WhiteLabel[] array = (WhiteLabel[])Enum.GetValues(typeof(WhiteLabel));
				foreach (WhiteLabel whiteLabel in array)
				{
					WhiteLabel? customer = whiteLabel;
					ThemeConfig.SetWhiteLabel(customer.Value);
					AppendLog(ResourceStrings.GetString(1582413930) + whiteLabel);
					waitingForMachineList = true;
					LoadMachineList();
					// Polls every 100 ms. OnMachineListLoaded clears this flag on success and
					// failure, so each white label's load finishes before the next one starts.
					while (waitingForMachineList)
					{
						Thread.Sleep(100);
					}
				}

				// Second pass: the white label is set again for each label, because ProcessModel
				// builds per-machine output paths from ThemeConfig.GetWhiteLabel.
				processedMachineCount = 0;
				UpdateOverallProgress(0, totalMachineCount);
				WhiteLabel[] array2 = (WhiteLabel[])Enum.GetValues(typeof(WhiteLabel));
				foreach (WhiteLabel customer in array2)
				{
					ThemeConfig.SetWhiteLabel(customer);
					// A white label whose list did not load in the first pass is skipped.
					if (!machinesByLabel.TryGetValue(customer, out var machines))
					{
						continue;
					}
					foreach (FMachineListDto item in machines)
					{
						if (cancelRequested)
						{
							return;
						}
						ProcessMachine(item);
						processedMachineCount++;
						UpdateOverallProgress(processedMachineCount, totalMachineCount);
					}
				}
			}
			else
			{
				// Folder mode: each input file is processed once with the current machine and
				// profile settings.
				foreach (string file in list)
				{
					if (cancelRequested)
					{
						return;
					}
					ProcessModel(file, false);
				}
			}
		});
		return false;
	}

	/// <summary>
	/// While a run is active it only requests a stop and returns false; the worker exits at its
	/// next check. Otherwise it returns true.
	/// </summary>
	bool OnCancel()
	{
		if (isRunning)
		{
			cancelRequested = true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Empty: this view takes no action when the primary value changes.
	/// </summary>
	protected override void OnPrimaryChanged(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Empty: this view takes no action when the secondary value changes.
	/// </summary>
	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Processes one model with the selected machine and print profile: recreates its output
	/// folder, loads or reuses the model, optionally orients and supports it, fits it to the build
	/// volume, saves the images, slices it and then clears the scene.
	/// </summary>
	void ProcessModel(string file, bool perMachine)
	{
		// The loop body runs once; the break at its end leaves this single pass.
		for (int i = 0; i < 1; i++)
		{
			DebugDrawing.FlushAll();
			// Position of the current print profile within the selected machine's profiles. It is
			// logged as "index of count" with the profile name.
			int index = AppSettings.GetSelectedMachine().printprofiles.IndexOf(AppSettings.GetPrintProfile());
			int count = AppSettings.GetSelectedMachine().printprofiles.Count;
			string outputDirectory = outputFolderBox.Heading() + FileUtils.GetDirectorySeparator() + Path.GetFileName(file) + ResourceStrings.GetString(1582414245);
			// Per-machine runs write to output/whiteLabel/machine/profile, with the machine and
			// profile names sanitized, so repeated runs of the same fixed model do not collide.
			if (perMachine)
			{
				outputDirectory = outputFolderBox.Heading() + FileUtils.GetDirectorySeparator() + ThemeConfig.GetWhiteLabel().ToString() + FileUtils.GetDirectorySeparator() + FileUtils.SanitizeFileName(AppSettings.GetSelectedMachine().Name) + FileUtils.GetDirectorySeparator() + FileUtils.SanitizeFileName(AppSettings.GetPrintProfile().PName);
			}
			// The target folder is wiped, so results from an earlier run for the same file or
			// machine and profile are lost.
			if (Directory.Exists(outputDirectory))
			{
				Directory.Delete(outputDirectory,  true);
			}
			Directory.CreateDirectory(outputDirectory);
			string sliceDirectory = outputDirectory + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582414427);
			Directory.CreateDirectory(sliceDirectory);
			ClearLog();
			AppendLog(ResourceStrings.GetString(1582414405) + AppSettings.GetSelectedMachine().Name);
			AppendLog(ResourceStrings.GetString(1582414453) + index + ResourceStrings.GetString(1582503838) + count + ResourceStrings.GetString(1582503739) + AppSettings.GetPrintProfile().PName);
			AppendLog(ResourceStrings.GetString(1582414432) + Path.GetFileName(file));
			// Orientation and support run only when the toggle is on and the path contains neither
			// of two marker strings.
			bool skipPreparation = file.Contains(ResourceStrings.GetString(1582502794)) || file.Contains(ResourceStrings.GetString(1582414356));
			if (!orientAndSupportToggle.IsChecked())
			{
				skipPreparation =  true;
			}
			RenderContext model = AppSettings.LoadedModels.LastOrDefault();
			// In per-machine mode the model is opened only while processedMachineCount is 0.
			// OnStart raises that count after ProcessMachine returns, so every profile of the
			// first machine reopens the file, and later machines reuse the last loaded model.
			if (!perMachine || (perMachine && processedMachineCount == 0))
			{
				OpenModel(file);
				AppendLog(ResourceStrings.GetString(1582414340));
				model = AppSettings.LoadedModels.Last();
				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				AppendLog(ResourceStrings.GetString(1582414542) + stopwatch.ElapsedMilliseconds);
				// Blocks the worker while the model is still being inverted or traced, polling
				// every 500 ms and rewriting the last log line with the elapsed milliseconds.
				while (model.IsInverted() || model.IsTracing())
				{
					ReplaceLastLogLine(ResourceStrings.GetString(1582414542) + stopwatch.ElapsedMilliseconds);
					Thread.Sleep(500);
				}
				stopwatch.Stop();
				AppendLog(ResourceStrings.GetString(1582414576) + stopwatch.ElapsedMilliseconds + ResourceStrings.GetString(1582507890));
			}
			if (!skipPreparation)
			{
				AppendLog(ResourceStrings.GetString(1582414519));
				QueueResetProgress();
				AutoOrientateSettings settings = new AutoOrientateSettings();
				settings.AmountOfCalculations = 8;
				settings.CriticalBuildAngle = 30f;
				settings.MoveToHeightAbovePlatform = 0f;
				settings.OptimizeOrientationFor = AutoOrientateOptimization.Surface;
				settings.TargetModels.Add(model);
				// Orientation runs first on the model alone, then AutoSupportJob runs
				// synchronously on the oriented model; both report through OnJobProgress and
				// OnStepCompleted.
				AppSettings.SetActiveView(new OrientationOptimizer2(OnJobProgress, OnStepCompleted, AppSettings.GetSelectedMachine(), settings));
				AppSettings.GetActiveView().Run( true);
				AppendLog(ResourceStrings.GetString(1582414679));
				AppendLog(ResourceStrings.GetString(1582414711));
				List<RenderContext> models = new List<RenderContext>(1)
				{
					model
				};
				AppSettings.SetActiveView(new AutoSupportJob(OnJobProgress, OnStepCompleted, models, AppSettings.GetSupportProfile(),  false));
				AutoSupportJob job = (AutoSupportJob)AppSettings.GetActiveView();
				job.RunSynchronously( true,  true,  true);
				AppendLog(ResourceStrings.GetString(1582414617));
				AppendLog(ResourceStrings.GetString(1582414593));
				// Boxes are refreshed before reading so the check sees the oriented and supported
				// geometry.
				model.RefreshBoxes();
				BoundingBox modelBox = model.GetSecondaryBox();
				BoundingBox volume = AppSettings.GetSelectedMachine().GetBuildVolumeBounds();
				// Only X and Y are checked; height is not compared with the build volume.
				if (modelBox.GetMax().X > volume.GetMax().X || modelBox.GetMax().Y > volume.GetMax().Y || modelBox.GetMin().X < volume.GetMin().X || modelBox.GetMin().Y < volume.GetMin().Y)
				{
					// Uniform scale that brings both ends inside the volume. For X from -60 to 60
					// and a model from -40 to 80: min(|60/80|, |-60/-40|) = min(0.75, 1.5) = 0.75.
					// The smaller of the X and Y factors is used.
					float scaleX = Math.Min(Math.Abs(volume.GetMax().X / modelBox.GetMax().X), Math.Abs(volume.GetMin().X / modelBox.GetMin().X));
					float scaleY = Math.Min(Math.Abs(volume.GetMax().Y / modelBox.GetMax().Y), Math.Abs(volume.GetMin().Y / modelBox.GetMin().Y));
					float scale = Math.Min(scaleX, scaleY);
					model.SetSelectionMask(0u);
					Vector3 center = model.GetAverageSize();
					// Scales around the model's average X and Y at height 0.
					model.ScaleAroundPoint(scale,  scale,  scale, new Vector3(center.X, center.Y, 0f));
					model.RefreshBoxes();
					model.ScheduleUpdate();
					model.Deselect(0u);
				}
			}
			Profiler.RunOnUiThread(delegate
			{
				// Rendering happens on the UI thread: the model's group with and without supports,
				// plus the whole top view, each saved as a PNG in the output folder.
				SKBitmap withSupports = CommandRegistry.TopViewRenderer.RenderGroupImage(1024, 768, true, SKColors.Bisque, true, GroupOf(model));
				SKBitmap withoutSupports = CommandRegistry.TopViewRenderer.RenderGroupImage(1024, 768, false, SKColors.Bisque, true, GroupOf(model));
				SKBitmap overview = CommandRegistry.TopViewRenderer.RenderTopView();
				BitmapHelpers.SaveAsPng(overview, outputDirectory + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582484305));
				BitmapHelpers.SaveAsPng(withoutSupports, outputDirectory + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582537890));
				BitmapHelpers.SaveAsPng(withSupports, outputDirectory + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582413833));
			});
			AppendLog(ResourceStrings.GetString(1582414800));
			// Slices into the slice subfolder with the selected machine and profile; its
			// completion callback only queues a progress reset.
			SliceJob2 sliceJob = new SliceJob2(sliceDirectory, OnJobProgress, (bool success, object result, string message) =>
			{
				Profiler.RunOnUiThread(delegate
				{
					QueueResetProgress();
				});
			}, AppSettings.GetSelectedMachine(), AppSettings.GetPrintProfile());
			AppSettings.SetActiveView(sliceJob);
			sliceJob.Launch(true);
			AppendLog(ResourceStrings.GetString(1582414841));
			SKColor color = SKColors.LightCyan;
			int count1 = 0;
			double deviation1 = 0.0;
			int count2 = 0;
			double deviation2 = 0.0;
			if (deviation1 > 5.0)
			{
				color = (SKColors.Orange);
			}
			if (deviation2 > 5.0)
			{
				color = (SKColors.DarkRed);
			}
			// Saves one image per run into the shared screenshot folder, named from the model
			// file, the machine, and the two deviation and count pairs.
			BitmapHelpers.SaveAsPng(CommandRegistry.TopViewRenderer.RenderGroupImage(1024,  768,  false, color,  true, GroupOf(model)), screenshotDirectory + FileUtils.GetDirectorySeparator() + Path.GetFileName(file) + ResourceStrings.GetString(1582508459) + FileUtils.SanitizeFileName(AppSettings.GetSelectedMachine().Name) + ResourceStrings.GetString(1582508459) + deviation1.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582414822) + count1.ToString() + ResourceStrings.GetString(1582508459) + deviation2.ToString(ResourceStrings.GetString(1582504100)) + ResourceStrings.GetString(1582414822) + count2.ToString() + ResourceStrings.GetString(1582502960));
			if (color != SKColors.LightCyan && !perMachine)
			{
				new ProjectFileSaver(null, null, outputDirectory + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582414745), false).Launch(true);
			}
			// Cleanup on the UI thread: drops the active job, resets undo, forces a collection and
			// posts a change message. In folder mode it also disposes the model and empties the
			// loaded list.
			Profiler.RunOnUiThread(delegate
			{
				AppSettings.SetActiveView(null);
				if (!perMachine || (perMachine && processedMachineCount == totalMachineCount))
				{
					model.DisposeResources();
					AppSettings.LoadedModels.Clear();
				}
				AppSettings.UndoStack.InitStacks();
				GC.Collect();
				EventBus.Instance().Register(new ChangedMessage(true,  false,  false,  true,  false,  true));
				QueueResetProgress();
			});
			if (color == SKColors.DarkRed)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Downloads the entry's machine by TypeId, blocks until it is selected, then runs the fixed
	/// model for each of its print profiles.
	/// </summary>
	void ProcessMachine(FMachineListDto machineEntry)
	{
		// The local callbacks below capture this variable; OnMachineLoaded clears it on the UI
		// thread to release the 50 ms poll.
		bool waitingForMachine = true;
		ProjectActions actions = new ProjectActions();
		int timeout = 9999;
		Guid typeId = machineEntry.TypeId;
		LogCallback progress = OnMachineProgress;
		CommandCallback completed = OnMachineLoaded;
		actions.DownloadMachine(timeout, typeId,  true, progress, completed);
		while (waitingForMachine)
		{
			Thread.Sleep(50);
		}
		string modelPath = ResourceStrings.GetString(1582414729);
		// Runs the fixed model once for every print profile of the selected machine. The profile
		// is selected through Profiler.RunOnUiThread before each run.
		foreach (PrintProfile profile in AppSettings.GetSelectedMachine().printprofiles)
		{
			Profiler.RunOnUiThread(delegate
			{
				AppSettings.SelectPrintProfileById(profile.PId);
			});
			ProcessModel(modelPath,  true);
		}

		void OnMachineProgress(string message, int current, int total, string detail)
		{
			Profiler.RunOnUiThread(delegate
			{
				progressBar.Spacing(MathUtil.ToPercent(current, total));
				categoryAxis.SetDisplayedText(message);
			});
		}

		// A null result leaves the previous machine selected, yet the wait still ends and its
		// profiles are still processed.
		void OnMachineLoaded(bool failed, object result, string message)
		{
			Profiler.RunOnUiThread(delegate
			{
				progressBar.Spacing(0);
				categoryAxis.SetDisplayedText(string.Empty);
				if (result != null)
				{
					Machine machine = (Machine)result;
					// The settings' machine list is emptied first, so only the downloaded machine
					// remains in it before being selected by Id.
					AppSettings.GetSettings().Machines2.Clear();
					AppSettings.GetSettings().Machines2.Add(machine);
					AppSettings.SelectMachineById(machine.Id);
				}
				waitingForMachine = false;
			});
		}
	}

	/// <summary>
	/// Runs on the UI thread through QueueResetProgress: zeroes the job bar and clears the status
	/// text, leaving the overall bar unchanged.
	/// </summary>
	void ResetProgress()
	{
		progressBar.Spacing( 0);
		categoryAxis.SetDisplayedText(string.Empty);
	}

	/// <summary>
	/// Runs on the UI thread through ClearLog; ProcessModel calls it at the start of each run, so
	/// the log shows only the current model.
	/// </summary>
	void ClearLogNow()
	{
		logBox.SetDisplayedText(string.Empty);
	}
}
