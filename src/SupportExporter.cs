/*
 * Orients, auto-supports, duplicates and optionally nests the models of a list of print jobs as
 * one background task. The file also holds several small commands, two icon sketches, a licence
 * check and a base class for support processors. DoWork runs in a fixed order: it orients the
 * jobs, then generates supports, then gathers extracted supports and new copies into one undo
 * step. Only after that does it nest and export the resulting parts. Between jobs, three of its
 * loops check failedFlag; on failure they report through callback(true, null) and return early. No
 * undo step is recorded in that case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.fobject;
using FCore.pelleria;
using SkiaSharp;

internal sealed class SupportExporter : BackgroundTask, IComputeJob, IDisposable
{
	public SupportExporter(bool useLinkedCopies, List<PrintJobEntry> jobs, NotifyHandler handler, LogCallback log, bool exportFiles, bool exportOption, float exportSpacing, NestOrigin nestOrigin, int exportCount) : base(handler, log)
	{
		this.useLinkedCopies = useLinkedCopies;
		this.jobs = jobs;
		this.exportFiles = exportFiles;
		this.exportOption = exportOption;
		this.exportSpacing = exportSpacing;
		this.nestOrigin = nestOrigin;
		this.exportCount = exportCount;
	}

	protected override void DoWork()
	{
		// Starts with the model IDs of the included jobs. The clone branch appends to this list,
		// so nesting later receives both originals and cloned copies. Linked copies reach nesting
		// through LinkedCopyList instead.
		List<Guid> list = (from a in this.jobs
						   where a.IsIncluded
						   select a.ModelId).ToList<Guid>();
		List<FLinkedCopy> linkedCopies = null;
		// The overhang angle is read once and shared by every optimizer run below.
		float criticalBuildAngle = AppSettings.GetOverhangAngle();
		foreach (PrintJobEntry job in from a in this.jobs
								 where a.IsIncluded && a.OrientationMode != AutoOrientateOptimization.None
								 select a)
		{
			bool failed = this.failedFlag;
			if (failed)
			{
				this.callback(true, null);
				return;
			}
			// Eight calculations per model and a height of 0 above the platform, with the
			// optimisation target taken from each job.
			AutoOrientateSettings settings = new AutoOrientateSettings
			{
				AmountOfCalculations = 8,
				OptimizeOrientationFor = job.OrientationMode,
				MoveToHeightAbovePlatform = 0f,
				CriticalBuildAngle = criticalBuildAngle
			};
			List<RenderContext> list2 = new List<RenderContext>();
			list2.Add(job.Model);
			settings.StlObjects = list2;
			OrientationOptimizer2 optimizer = new OrientationOptimizer2(this.GetContext(), null, AppSettings.GetSelectedMachine(), settings);
			((IComputeJob)optimizer).Run(true);
			((IDisposable)optimizer).Dispose();
			// A change message is sent after each oriented job rather than once at the end.
			EventBus.Instance().Send<ChangedMessage>(new ChangedMessage());
		}
		// Jobs whose profile name equals this resource string are left out here. The extraction
		// loop below picks out jobs by that same name.
		using (IEnumerator<PrintJobEntry> enumerator = (from a in this.jobs
												   where a.IsIncluded && a.ProfileName != ResourceStrings2.mcg()
												   select a).GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PrintJobEntry job = enumerator.Current;
				bool failed = this.failedFlag;
				if (failed)
				{
					this.callback(true, null);
					return;
				}
				// The profile is matched by exact SName equality, and the first match wins. A job
				// with no matching profile is skipped without any message.
				FCore.pelleria.SupportProfile supportProfile = AppSettings.GetSelectedMachine().supportprofiles.FirstOrDefault((FCore.pelleria.SupportProfile a) => a.SName.Equals(job.ProfileName));
				if (supportProfile != null)
				{
					AutoSupportJob supportJob = new AutoSupportJob(this.GetContext(), null, new List<RenderContext>
					{
						job.Model
					}, supportProfile, false);
					// Supports are generated synchronously on this task, so all of them exist
					// before the copy loop starts.
					supportJob.RunSynchronously(true, true, true);
					supportJob.Dispose();
					EventBus.Instance().Send<ChangedMessage>(new ChangedMessage(true, false, true, true, true, true));
				}
			}
		}
		// Extracted supports and every new copy go into this single batch, so undo reverts them
		// together.
		SupportBatch batch = new SupportBatch();
		foreach (PrintJobEntry job in from a in this.jobs
								 where a.ProfileName == ResourceStrings2.mcg() && a.OrientationMode != AutoOrientateOptimization.None
								 select a)
		{
			SupportBatch supports = job.Model.ExtractChildren(true, true);
			if (supports.HasAny())
			{
				batch.AddRange(supports.Commands);
			}
		}
		CommandRegistry.Deselect.DeselectAll(false);
		foreach (PrintJobEntry job in from a in this.jobs
								 where a.IsIncluded
								 select a)
		{
			bool failed = this.failedFlag;
			if (failed)
			{
				this.callback(true, null);
				return;
			}
			// Copies includes the original, so only Copies - 1 extras are made. For example,
			// Copies = 3 adds two, while 0 or 1 adds none.
			if (job.Copies > 1)
			{
				for (int k = 0; k < job.Copies - 1; k++)
				{
					if (this.useLinkedCopies)
					{
						// The list is created lazily and stays null when no linked copy is made.
						// The export step checks for that.
						if (linkedCopies == null)
						{
							linkedCopies = new List<FLinkedCopy>();
						}
						// Each linked copy starts at Vector3.Zero2. When exporting, the linked
						// copies are handed to nesting through LinkedCopyList.
						FLinkedCopy item = new FLinkedCopy(job.Model, Vector3.Zero2);
						batch.Add(new LinkedCopyWrapper(item));
						linkedCopies.Add(item);
					}
					else
					{
						// The clone gets selection mask 0, is wrapped for the undo batch and
						// deselected. Its ID is then queued for nesting alongside the originals.
						RenderContext d = job.Model.Clone();
						d.SetSelectionMask(0U);
						batch.Add(new StlItemHolder(d));
						d.Deselect(0U);
						list.Add(d.Id);
					}
				}
			}
		}
		// An empty batch records no undo step.
		if (batch.HasAny())
		{
			AppSettings.UndoHistory.AddStep(batch, false);
		}
		if (this.exportFiles)
		{
			float sizeX = AppSettings.GetSelectedMachine().SizeX;
			float sizeY = AppSettings.GetSelectedMachine().SizeY;
			// With a dead zone, the usable area shrinks from each edge of the centred bed. For
			// example, SizeX 200, DeadzoneXmin 10 and DeadzoneXmax 5 give X starting at -90 with
			// width 185.
			if (AppSettings.GetSelectedMachine().SectionDeadZone)
			{
				Rect area = new Rect(-sizeX / 2f + AppSettings.GetSelectedMachine().DeadzoneXmin, -sizeY / 2f + AppSettings.GetSelectedMachine().DeadzoneYmin, sizeX - AppSettings.GetSelectedMachine().DeadzoneXmin - AppSettings.GetSelectedMachine().DeadzoneXmax, sizeY - AppSettings.GetSelectedMachine().DeadzoneYmin - AppSettings.GetSelectedMachine().DeadzoneYmax);
				AppSettings.SetCameraState(area);
			}
			else
			{
				Rect area = new Rect(-sizeX / 2f, -sizeY / 2f, sizeX, sizeY);
				AppSettings.SetCameraState(area);
			}
			// Nesting settings come from the constructor values. The X and Y bounds are read back
			// from the camera state just set above.
			ExportOptions exportOptions = new ExportOptions();
			exportOptions.OnlyRotationAngles = false;
			exportOptions.RotationSteps = this.exportCount;
			exportOptions.Corner = this.nestOrigin;
			exportOptions.Gap = this.exportSpacing;
			exportOptions.QuickOutline = false;
			exportOptions.MinX = AppSettings.GetCameraState().X;
			exportOptions.MaxX = AppSettings.GetCameraState().X + AppSettings.GetCameraState().Width;
			exportOptions.MinY = AppSettings.GetCameraState().Y;
			exportOptions.MaxY = AppSettings.GetCameraState().Y + AppSettings.GetCameraState().Height;
			exportOptions.assz = this.exportOption;
			if (linkedCopies != null && linkedCopies.Count > 0)
			{
				exportOptions.LinkedCopyList.AddRange(linkedCopies);
			}
			foreach (Guid guid in list)
			{
				// IDs are resolved against the loaded models, and any ID not found there is
				// skipped.
				RenderContext stl = AppSettings.LoadedModels.FirstOrDefault((RenderContext a) => a.Id.Equals(guid));
				if (stl != null)
				{
					exportOptions.Parts.Add(stl);
				}
			}
			CommandRegistry.Nesting.RunNesting(this.GetContext(), (NotifyHandler)null, exportOptions, true);
			// The camera state is cleared only after nesting has finished, and success is then
			// reported with false.
			AppSettings.SetCameraState(null);
			NotifyHandler handler = this.callback;
			handler?.Invoke(false, null);
		}
	}

	private bool useLinkedCopies;

	private List<PrintJobEntry> jobs;

	private bool exportFiles;

	private bool exportOption;

	private float exportSpacing;

	private NestOrigin nestOrigin;

	private int exportCount;
}


internal sealed class MagicsHelpCommand : CommandBase
{
	// The name the scene layer's new-version notice calls (AppHost.lsp).
	public void Refresh() => Execute();

	/// <summary>
	/// When it changes, the command opens the update form with the current version and the
	/// published version list.
	/// </summary>
	public MagicsHelpCommand() : base(ResourceStrings.GetString(1582520822))
	{
		base.AssignLabel(ResourceStrings.GetString(1582543103));
		base.AssignTooltip(ResourceStrings.GetString(1582543020));
		base.ToolbarOrder = 1044;
		base.AssignItemType(typeof(DiagramIcon));
		base.AssignCategory(ResourceStrings2.llj());
	}

	public override string Code()
	{
		return ResourceStrings2.ksw();
	}

	public override string GetDescriptionText()
	{
		return ResourceStrings2.ksz();
	}

	protected override void OnChanged(EventArgs args)
	{
		base.OnChanged(args);
		new UpdateForm(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582490161), true), AppSettings.CurrentVersion, true, AppSettings.PublishedVersions).__na237b08343d77cf55d1a1ba0();
	}
}

[ImageAttribute("Import magics thin supports", SettingsPage.File, "Import a set of files exported by Materialise magics with thin walled supports.", 0)]
internal sealed class ImportThinSupportsCommand : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public bool SupportsImported { get => ImportRequested; set => ImportRequested = value; }

    public float SupportFilesThickness { get => SupportThickness; set => SupportThickness = value; }

    public string SupportFilesSuffix { get => SupportSuffix; set => SupportSuffix = value; }

	public ImportThinSupportsCommand() : base(ResourceStrings.GetString(1582373402))
	{
		base.AssignLabel(ResourceStrings.GetString(1582562991));
		base.AssignTooltip(ResourceStrings.GetString(1582562991));
		base.AssignCategory(ResourceStrings2.mes());
		base.IsLocked(true);
		base.AssignItemType(typeof(ThinSupportImportIcon));
	}

	public override string Code()
	{
		return ResourceStrings2.lxf();
	}

	public override string GetDescriptionText()
	{
		return ResourceStrings2.lxf();
	}

	protected override void OnChanged(EventArgs args)
	{
		base.OnChanged(args);
		// Settings are applied only when the editor returns true. Thickness and suffix are stored
		// and ImportRequested is set before the ImportFile click, so that step can read them.
		if (SettingsEditor.ShowEditor(SettingOwner.Import, SettingSection.MaterialiseMagicsThinSupports, AppSettings.GetAppSettings().ImportSupportSettings))
		{
			FImportSupportSettings fimportSupportSettings = (FImportSupportSettings)AppHost.ActiveSettingsEditor().abbx();
			this.SupportThickness = fimportSupportSettings.SupportFilesThickness;
			this.SupportSuffix = fimportSupportSettings.SupportFilesSuffix;
			this.ImportRequested = true;
			CommandRegistry.ImportFile.PerformClick();
		}
	}

	public bool ImportRequested;

	public float SupportThickness;

	/// <summary>
	/// The suffix starts as an empty string rather than null.
	/// </summary>
	public string SupportSuffix = string.Empty;
}

internal sealed class ActionRunner : ComputeTask
{
	/// <summary>
	/// The given action is stored, and DoWork later runs it on the task.
	/// </summary>
	public ActionRunner(CommandCallback commandCallback, LogCallback log, Action onComplete) : base(commandCallback, log)
	{
		this.OnComplete = onComplete;
	}

	protected override void DoWork()
	{
		// A null action makes the task finish without doing anything.
		Action action = this.OnComplete;
		if (action == null)
		{
			return;
		}
		action();
	}

	public Action OnComplete;
}

internal sealed class ArrowSketch : CanvasBase
{
	/// <summary>
	/// Every coordinate lies between 0 and 1. Short bars sit on the left and right, and two stacked
	/// triangles form an arrow. The smaller foreground triangle is drawn after the inverse-coloured
	/// one, so it sits on top.
	/// </summary>
	protected override void DrawCanvas()
	{
		float num = 2f;
		this.DrawLine(0f, 0.1f, 0.3f, 0.1f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawLine(0f, 0.3f, 0.3f, 0.3f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawLine(0f, 0.7f, 0.3f, 0.7f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawLine(0f, 0.9f, 0.3f, 0.9f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawLine(0.7f, 0.3f, 1f, 0.3f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawLine(0.7f, 0.5f, 1f, 0.5f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawLine(0.7f, 0.7f, 1f, 0.7f, ThemeConfig.GetAccentFillColor(), num);
		this.DrawPolygon(new SKPoint[]
		{
			new SKPoint(0.25f, 0.25f),
			new SKPoint(0.25f, 0.75f),
			new SKPoint(0.75f, 0.5f)
		}, this.InverseColor(), false, ResourceStrings.GetString(1582508818), 1f);
		this.DrawPolygon(new SKPoint[]
		{
			new SKPoint(0.35f, 0.35f),
			new SKPoint(0.35f, 0.66f),
			new SKPoint(0.65f, 0.5f)
		}, this.ForegroundColor(), false, ResourceStrings.GetString(1582508818), 1f);
	}
}

internal sealed class TargetSketch : CanvasBase
{
	protected override void DrawCanvas()
	{
		// Four vertical bars hang from 0.4 down to the bottom, with a dot centred at (0.5, 0.4). A
		// red cross fills the square from 0.05 to 0.45 in the top-left corner.
		this.DrawLine(0.2f, 0.4f, 0.2f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
		this.DrawLine(0.4f, 0.4f, 0.4f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
		this.DrawLine(0.6f, 0.4f, 0.6f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
		this.DrawLine(0.8f, 0.4f, 0.8f, 1f, ThemeConfig.GetBorderFillColor(), 2f);
		this.DrawDot(new SKPoint(0.5f, 0.4f), 0.6f, ThemeConfig.GetAccentFillColor(), false);
		this.DrawLine(0.05f, 0.05f, 0.45000002f, 0.45000002f, SKColors.Red, 2f);
		this.DrawLine(0.45000002f, 0.05f, 0.05f, 0.45000002f, SKColors.Red, 2f);
	}
}

internal sealed class SupportedCheck : AppOptions
{
	/// <summary>
	/// The option is offered only when the app controller reports a licence.
	/// </summary>
	public override bool IsAvailable()
	{
		return AppStartup.GetAppController().HasLicense();
	}
}

internal abstract partial class SupportProcessor : HandlerBase
{
	/// <summary>
	/// Subclasses pass their name straight to HandlerBase.
	/// </summary>
	protected SupportProcessor(string name) : base(name)
	{
	}

	/// <summary>
	/// Called with the full contour list, the index of the contour being handled and the layer
	/// list.
	/// </summary>
	public abstract void Process(List<Contour> contours, int index, List<Layer> layers);

	/// <summary>
	/// The default does nothing, so overriding is optional.
	/// </summary>
	public virtual void Finish(List<Layer> layers)
	{
	}

	// Runs on the models after processing; nothing unless overridden.
	public virtual void ApplyPostProcessing(List<RenderContext> objects)
	{
	}

	public bool IsProcessed;
}
