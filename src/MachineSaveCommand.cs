/*
 * Defines a slice exporter, a console command that refreshes a stored machine from a download, a
 * plain settings holder and a UI page that starts a placement tool. PrintDocument turns build
 * layers into numbered slice files, writes each slice on request, and when reading an archive,
 * rebuilds slices from the entries it accepts. MachineSaveCommand.Run checks the arguments and
 * that the machine exists, then UpdateMachine downloads the machine type, swaps the stored machine
 * for a renamed clone and merges the old print and support profiles into it. MachineSelectionPage,
 * when changed, installs a RepeatPlaceTool and locks itself until that tool calls back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FCore;
using FCore.pelleria;
using FCore.fui.Configuration.Dialogs;
using SkiaSharp;

/// <summary>
/// Exporter that writes one file per slice into a folder, which is then zipped and deleted.
/// </summary>
internal sealed class PrintDocument : SliceImageExporter
{
	/// <summary>
	/// Export constructor; sets up bit depth, zip extension and slice file name before any slice is
	/// written.
	/// </summary>
	public PrintDocument(string fileName, Machine machine, PrintProfile printProfile, SKBitmap skImg, int imgType, float amgUnits)
		: base(fileName, machine, printProfile, skImg, imgType, amgUnits)
	{
		SetExported(true);
		LayerCount = imgType;
		// 32-bit images are the default. Only the Bratelor download folder switches to 8-bit.
		SetBitDepth(32);
		if (ColorPalette.GetDownloadFolder() == WhiteLabel.Bratelor)
		{
			SetBitDepth(8);
		}
		// Extension and slice file name come from EncodedStringTable and are used by WriteSlice
		// and the zip step.
		ZipExtension = EncodedStringTable.LookupString(-2032512281);
		Zipped = true;
		// The slice folder is only an intermediate product; after zipping, only the archive
		// remains.
		SetDeleteFolderAfterZip(true);
		SetSliceFileName(EncodedStringTable.LookupString(-2032628450));
	}

	/// <summary>
	/// Reading constructor: only the file name is set, and slices are filled in later through
	/// TryParseEntry.
	/// </summary>
	public PrintDocument(string fileName)
		: base(fileName)
	{
		SetExported(true);
	}

	public override string GetFileExtension()
	{
		return Path;
	}

	/// <summary>
	/// Each new slice takes Slices.Count as its index, so numbering continues from slices already
	/// present: with 2 slices already there, three layers get indices 2, 3 and 4.
	/// </summary>
	public override void ApplySlices(List<BuildLayer> dsL)
	{
		foreach (BuildLayer d in dsL)
		{
			BasicLayerFactory item = new BasicLayerFactory(Slices.Count, d.ZPositionMm, d.ThicknessMm, null);
			item.AssignItems(d.GetItems());
			Slices.Add(item);
		}
	}

	/// <summary>
	/// A layerId with no matching slice is skipped silently, with no file written.
	/// </summary>
	protected override void WriteSlice(int layerId)
	{
		BuildLayer layer = Slices.Where((BuildLayer l) => l.LayerIndex == layerId).FirstOrDefault();
		if (layer == null)
		{
			return;
		}
		BasicLayerFactory basicLayer = (BasicLayerFactory)layer;
		// The file name is set once, on first write, and reused afterwards, so a slice rewritten
		// later overwrites the same file.
		if (basicLayer.Filename == null)
		{
			basicLayer.Filename = basicLayer.AppendSuffix(GetSliceFileName(), this);
		}
		using FileStream stream = new FileStream(Path + FileSystemHelper.GetSeparator() + basicLayer.Filename, FileMode.Create);
		basicLayer.WriteStream(stream, this);
	}

	/// <summary>
	/// Accepts an entry only if its extension matches and its name does not contain the excluded
	/// string; returning false leaves the entry to other handling.
	/// </summary>
	public override bool TryParseEntry(Stream stream, string fileName)
	{
		if (FileSystemHelper.GetLowerExtension(fileName).Equals(EncodedStringTable.LookupString(-2032512729)) && !fileName.ToLower().Contains(EncodedStringTable.LookupString(-2032627954)))
		{
			// The slice starts with zero index, position and thickness and the entry's name, and
			// is then read from the stream.
			BasicLayerFactory item = new BasicLayerFactory(0, 0f, 0f, fileName);
			item.ReadStream(stream, this);
			Slices.Add(item);
			return true;
		}
		return false;
	}
}
/// <summary>
/// Console command that replaces a stored machine with a freshly downloaded copy of its type.
/// </summary>
internal sealed class MachineSaveCommand : ElementBase2
{
	/// <summary>
	/// The same looked-up string serves as name, category and description; the command starts not
	/// dirty, with preview on and sort order 3.
	/// </summary>
	public MachineSaveCommand()
		: base(EncodedStringTable.LookupString(-2032651029))
	{
		SetCategory(EncodedStringTable.LookupString(-2032651029));
		SetDescription(EncodedStringTable.LookupString(-2032651029));
		SetDirty(false);
		SetPreview(true);
		SetSortOrder(3);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return EncodedStringTable.LookupString(-2032651029);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return EncodedStringTable.LookupString(-2032651029);
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
	}

	/// <summary>
	/// Blocks until the download callback has run. It returns Error if the machine id is unknown or
	/// the download fails, and Success once the replacement machine exists.
	/// </summary>
	public CommandResult UpdateMachine(MachineUpdateSettings querymachine)
	{
		Machine query = SceneState.GetSettings().Machines2.FirstOrDefault((Machine x) => x.Id.Equals(querymachine.MachineId));
		if (query == null)
		{
			AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634158));
			return CommandResult.Error;
		}
		SettingsManager machineUpdater = new SettingsManager();
		Machine copyFromFoundMachine = null;
		// Merge modes per profile list: TakeNew keeps only downloaded profiles, TakeOld replaces
		// them with clones of the old ones, Merge adds old profiles whose name is not already
		// present.
		MachineUpdateOptions.MergeOptions copyFromFoundMachineEnableMergeProfiles = querymachine.MergePrintProfiles;
		MachineUpdateOptions.MergeOptions copyFromFoundMachineEnableMergeSupports = querymachine.MergeSupportProfiles;
		// Shared with the completion callback, which clears it to release the wait loop below.
		bool waiting = true;
		machineUpdater.DownloadMachine(1, query.TypeId, true, delegate(string id, int vid, int pcnt, string stat)
		{
			AppStartup.LogConsole(id);
		}, delegate(bool hasError, object result, string errorMessage)
		{
			SelectionHelper.InvokeOnUiThread(delegate
			{
				if (hasError)
				{
					if (!string.IsNullOrEmpty(errorMessage))
					{
						AppStartup.LogConsole(errorMessage);
					}
				}
				else
				{
					Machine oldMachine = query;
					// The old machine is removed and a clone of the downloaded one added in its
					// place, keeping the old name and default flag.
					SceneState.GetSettings().Machines2.Remove(query);
					Machine machine = (Machine)result;
					copyFromFoundMachine = machine.CloneMachine();
					copyFromFoundMachine.Name = oldMachine.Name;
					if (query.Default)
					{
						copyFromFoundMachine.SetAsDefault();
					}
					SceneState.GetSettings().Machines2.Add(copyFromFoundMachine);
					if (copyFromFoundMachineEnableMergeProfiles != MachineUpdateOptions.MergeOptions.TakeNew)
					{
						if (copyFromFoundMachineEnableMergeProfiles == MachineUpdateOptions.MergeOptions.TakeOld)
						{
							copyFromFoundMachine.printprofiles.Clear();
						}
						using List<PrintProfile>.Enumerator enumerator = query.printprofiles.GetEnumerator();
						while (enumerator.MoveNext())
						{
							PrintProfile p = enumerator.Current;
							// Example: downloaded profiles A, B and old profiles B, C give A, B, C
							// under Merge, clones of B, C under TakeOld, and A, B under TakeNew.
							if (copyFromFoundMachineEnableMergeProfiles == MachineUpdateOptions.MergeOptions.Merge && copyFromFoundMachine.printprofiles.Any((PrintProfile l) => l.PName.Equals(p.PName)))
							{
								continue;
							}
							// Old profiles are cloned onto the new machine, not moved.
							copyFromFoundMachine.printprofiles.Add(p.CloneForMachine(query, copyFromFoundMachine, false, string.Empty));
						}
					}
					if (copyFromFoundMachineEnableMergeSupports != MachineUpdateOptions.MergeOptions.TakeNew)
					{
						if (copyFromFoundMachineEnableMergeSupports == MachineUpdateOptions.MergeOptions.TakeOld)
						{
							copyFromFoundMachine.supportprofiles.Clear();
						}
						using List<SupportProfile>.Enumerator enumerator2 = query.supportprofiles.GetEnumerator();
						while (enumerator2.MoveNext())
						{
							SupportProfile p2 = enumerator2.Current;
							if (copyFromFoundMachineEnableMergeSupports == MachineUpdateOptions.MergeOptions.Merge && copyFromFoundMachine.supportprofiles.Any((SupportProfile l) => l.SName.Equals(p2.SName)))
							{
								continue;
							}
							// Support profiles are duplicated under the new machine's id so they
							// belong to it.
							copyFromFoundMachine.supportprofiles.Add(p2.Duplicate(copyFromFoundMachine.Id, false, string.Empty));
						}
					}
					// If the replaced machine was the active one, the new machine is selected and
					// the now current machine, print profile and support profile are logged.
					if (SceneState.GetMachine().Id == query.Id)
					{
						SceneState.SelectMachine(copyFromFoundMachine.Id);
						AppStartup.LogConsole(string.Concat(EncodedStringTable.LookupString(-2032634233), SceneState.GetMachine().Id.ToString(), EncodedStringTable.LookupString(-2032513257), SceneState.GetMachine().Name, EncodedStringTable.LookupString(-2032509674)));
						AppStartup.LogConsole(string.Concat(EncodedStringTable.LookupString(-2032634130), SceneState.GetPrintProfile().PId.ToString(), EncodedStringTable.LookupString(-2032513257), SceneState.GetPrintProfile().PName, EncodedStringTable.LookupString(-2032509674)));
						AppStartup.LogConsole(string.Concat(EncodedStringTable.LookupString(-2032634125), SceneState.GetSupportProfile().SId.ToString(), EncodedStringTable.LookupString(-2032513257), SceneState.GetSupportProfile().SName, EncodedStringTable.LookupString(-2032509674)));
					}
				}
			});
			// Cleared on both the error and success paths, after the UI-thread dispatch is
			// requested.
			waiting = false;
		});
		// Polls every 100 ms on the calling thread until the download completes.
		while (waiting)
		{
			Thread.Sleep(100);
		}
		// Still null when the download reported an error, since only the success path assigns it.
		if (copyFromFoundMachine == null)
		{
			return CommandResult.Error;
		}
		AppStartup.LogConsole(copyFromFoundMachine.Id + EncodedStringTable.LookupString(-2032513257) + copyFromFoundMachine.Name + EncodedStringTable.LookupString(-2032651068));
		return CommandResult.Success;
	}

	public override CommandResult Run(params string[] arguments)
	{
		MachineUpdateSettings request = new MachineUpdateSettings();
		// Invalid arguments are reported before any lookup or download.
		if (!request.Parse(arguments))
		{
			return CommandResult.InvalidArguments;
		}
		// Unknown ids are rejected here, so no download starts for them.
		if (SceneState.GetSettings().Machines2.Count((Machine x) => x.Id.Equals(request.MachineId)) == 0)
		{
			AppStartup.LogConsole(EncodedStringTable.LookupString(-2032634158));
			return CommandResult.Error;
		}
		return UpdateMachine(request);
	}

	public override void Save()
	{
		MachineUpdateSettings settings = new MachineUpdateSettings();
		// Logs the command name with one substring removed, followed by a description of a fresh
		// MachineUpdateSettings.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + settings.DescribeProperties());
	}
}
/// <summary>
/// Setting binding that also carries copies, width, height, label and tag values, set once by the
/// constructor.
/// </summary>
internal sealed class JobSettings : SettingBindingAttribute
{
	private int _copies;

	private int _width;

	private int _height;

	private string _label;

	private string _tag;

	public int Copies
	{
		get
		{
			return _copies;
		}
		set
		{
			_copies = value;
		}
	}

	public int Width
	{
		get
		{
			return _width;
		}
		set
		{
			_width = value;
		}
	}

	public int Height
	{
		get
		{
			return _height;
		}
		set
		{
			_height = value;
		}
	}

	public string Label
	{
		get
		{
			return _label;
		}
		set
		{
			_label = value;
		}
	}

	public string Tag
	{
		get
		{
			return _tag;
		}
		set
		{
			_tag = value;
		}
	}

	public JobSettings(string xmlnodename, string descr, SettingPage xmlSerializerParams, SettingKey obmhelper, int copies, int width, int height, string label, string tag)
		: base(xmlnodename, descr, xmlSerializerParams, obmhelper)
	{
		Copies = copies;
		Width = width;
		Height = height;
		Label = label;
		Tag = tag;
	}
}
internal sealed partial class MachineSelectionPage : ElementBase2
{
	/// <summary>
	/// Page whose change event starts a placement tool and locks the page while that tool runs.
	/// </summary>
	public MachineSelectionPage()
		: base(EncodedStringTable.LookupString(-2032650083))
	{
		SetCategory(EncodedStringTable.LookupString(-2032482203));
		SetDescription(EncodedStringTable.LookupString(-2032482203));
		SetNotifying(true);
		SetElementType(typeof(QuadrantMarkerDrawer));
		SetHelpText(LocalizedStrings.LocalizedText1683());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText1663();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText1663();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// SetTool returning true means the tool was installed. Only then is the page hidden and
		// made read-only, and the layout item and its editor are set up in the main window.
		if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.RepeatPlaceToolTitle(), new Action(OnToolAccepted), new Action(ResetState), true, 0, false), false))
		{
			SetHidden(true);
			SetReadOnly(true);
			IToolItem toolItem = AppStartup.dialogFactory.SprueLayout2D(EncodedStringTable.LookupString(-2032498201), true);
			AttachedObjectEditor editor = new AttachedObjectEditor(toolItem, true, SceneState.GetSettings().SprueMulti2Settings);
			AppStartup.GetMainWindow().VisualObjectSetup(editor, toolItem, true);
		}
	}

	/// <summary>
	/// Callback given to the tool; it clears read-only but leaves the page hidden.
	/// </summary>
	public void ResetState()
	{
		SetReadOnly(false);
	}
}
