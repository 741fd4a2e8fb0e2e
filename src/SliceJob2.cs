/*
 * Runs one slicing job that turns the scene's objects into an exported print file, and builds a
 * timing report afterwards; the file also holds a small index-pair struct, an array check, a
 * command item and two test-pattern canvases. Execute fixes the order of the stages. Layer
 * modifiers change every object, then a TimelineBuilder slices the objects into layers through the
 * slice processors and support modifiers. Next an exporter gets exposure times, pixel filters and
 * post-processors and writes the file, and finally the layer modifiers are undone in reverse. The
 * stopwatches and processor lists that Execute fills are read back by BuildReport, which
 * FinishSlicing reaches through WriteLog before it clears the builder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FCore;
using FCore.fmath;
using FCore.fobject;
using FCore.pelleria;
using FCore.helpers;
using FCore.objects;
using FEngine;
using FEngine.algorithm;
using FEngine.framebuffer;
using FEngine.optimization;
using FEngine.renderer;
using FToolkit;
using LibFoxTree;
using OpenTK.Windowing.Common.Input;
using SkiaSharp;
using Path = System.IO.Path;
using Rectangle = System.Drawing.Rectangle;
using Environment = System.Environment;
using Timer = System.Windows.Forms.Timer;

/// <summary>
/// Pair of indices into a position array plus an integer tag; First, Second and Extra are only
/// other names for Start, End and Tag.
/// </summary>
public struct IndexPair : IEquatable<GridPosition>
{
	public IndexPair(int a, int d)
	{
		this.Start = a;
		this.End = d;
		// The two-argument form leaves Tag at -2, so -2 marks a pair that was built without a tag.
		this.Tag = -2;
	}

	public IndexPair(int a, int d, int o)
	{
		this.Start = a;
		this.End = d;
		this.Tag = o;
	}

	public Vector3 Subtract(Vector3[] a)
	{
		// Gives the vector from the Start point to the End point: with Start = 1 and End = 3 it
		// returns a[3] - a[1]. An index outside the array throws IndexOutOfRangeException.
		return a[this.End] - a[this.Start];
	}

	public override int GetHashCode()
	{
		// The order matters here: (1,2) hashes to (391+1)*23+2 = 9018, while (2,1) hashes to
		// (391+2)*23+1 = 9040.
		return (391 + this.Start.GetHashCode()) * 23 + this.End.GetHashCode();
	}

	/// <summary>Indicates whether this instance and a specified object are equal.</summary>
	public bool Equals(GridPosition a)
	{
		// Compares Start with the grid position's Column and End with its Row.
		return this.Start == a.Column && this.End == a.Row;
	}

	public void Swap()
	{
		// After a swap, Subtract returns the negated vector. Because this is a struct, calling
		// Swap on a copy (for example a list element read by value) leaves the stored pair
		// unchanged.
		int num = this.Start;
		this.Start = this.End;
		this.End = num;
	}

	public int Start;
	public int End;
	public int Tag;

	/// <summary>Same as Start (the name some callers use).</summary>
	public int First
	{
		get { return this.Start; }
		set { this.Start = value; }
	}

	/// <summary>Same as End (the name some callers use).</summary>
	public int Second
	{
		get { return this.End; }
		set { this.End = value; }
	}

	/// <summary>Same as Tag (the name some callers use).</summary>
	public int Extra
	{
		get { return this.Tag; }
		set { this.Tag = value; }
	}

	/// <summary>Same as Subtract: positions[Second] - positions[First].</summary>
	public Vector3 GetDifference(Vector3[] positions)
	{
		return this.Subtract(positions);
	}
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ArrayUtil
{
	/// <summary>
	/// Throws ArgumentNullException for a null array instead of returning false, so a true result
	/// means at least one element.
	/// </summary>
	internal static bool IsNotEmpty<T>(T[] a)
	{
		if (a == null)
		{
			throw new ArgumentNullException();
		}
		return a.Length != 0;
	}
}

/// <summary>
/// Command entry whose code and description text come from ResourceStrings2. The constructor stores
/// NamedPageText as its description, while Description() returns NamedPageHint.
/// </summary>
internal class NamedPage : CommandBase
{
	public NamedPage(string text) : base(text)
	{
		this.SetDescription(ResourceStrings2.NamedPageText());
	}

	public override string Code()
	{
			return ResourceStrings2.NamedPageTitle();
		}




	public override string Description()
	{
			return ResourceStrings2.NamedPageHint();
		}




	/// <summary>
	/// Adds nothing to the base behaviour; it only forwards the event.
	/// </summary>
	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
	}
}

/// <summary>
/// Test canvas that draws one eight-point outline in coordinates from 0 to 1. It fills the shape
/// with the theme's border colour, then strokes it with the header colour at width 2. The
/// constructor turns on diagonalLines in the base canvas.
/// </summary>
internal sealed class PolygonTestPattern : CanvasBase
{
	public PolygonTestPattern(int seed) : base(seed, ResourceStrings.GetString(1582532339))
	{
		this.diagonalLines = true;
	}

	protected override void DrawNoiseStuff()
	{
		SKPoint[] array = new SKPoint[]
		{
			new SKPoint(0.05f, 0.3f),
			new SKPoint(0.95f, 0.3f),
			new SKPoint(0.8f, 0.65f),
			new SKPoint(0.6f, 0.65f),
			new SKPoint(0.55f, 0.4f),
			new SKPoint(0.45f, 0.4f),
			new SKPoint(0.4f, 0.65f),
			new SKPoint(0.2f, 0.65f)
		};
		// The outline uses its own point array with the same coordinates as the fill, so the
		// stroke sits exactly on the filled shape's edge.
		SKPoint[] array2 = new SKPoint[]
		{
			new SKPoint(0.05f, 0.3f),
			new SKPoint(0.95f, 0.3f),
			new SKPoint(0.8f, 0.65f),
			new SKPoint(0.6f, 0.65f),
			new SKPoint(0.55f, 0.4f),
			new SKPoint(0.45f, 0.4f),
			new SKPoint(0.4f, 0.65f),
			new SKPoint(0.2f, 0.65f)
		};
		// The fill is drawn first so that the 2-wide line stays visible on top of it.
		this.DrawPathFill(array, ThemeConfig.GetBorderFillColor(), false, ResourceStrings.GetString(1582508818), 1f);
		this.DrawPathLine(array2, ThemeConfig.GetHeaderFillColor(), 2f);
	}
}

/// <summary>
/// Test canvas made of a 4 by 4 grid of quarter-size cells, with a triangle and two frames near the
/// lower-right corner.
/// </summary>
internal sealed class CheckerboardTestPattern : CanvasBase
{
	protected override void DrawNoiseStuff()
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				// A random colour is drawn for every cell, even when the checks below replace it.
				SKColor color = this.RandomColor();
				// Cells where i > j turn gray and cells on the diagonal turn light gray; only
				// cells with i < j keep their random colour. For example, i=2, j=1 is gray, i=1,
				// j=1 is light gray, and i=0, j=3 stays random.
				if (i > j)
				{
					color = SKColors.Gray;
				}
				if (i == j)
				{
					color = SKColors.LightGray;
				}
				this.DrawRect(i * 0.25f, j * 0.25f, 0.25f, 0.25f, color, false, 1f);
			}
		}
		// A second pass over the same 16 cells draws each one in gray with the boolean argument
		// set to true, on top of the coloured pass.
		for (int k = 0; k < 4; k++)
		{
			for (int l = 0; l < 4; l++)
			{
				this.DrawRect(k * 0.25f, l * 0.25f, 0.25f, 0.25f, SKColors.Gray, true, 1f);
			}
		}
		SKPoint[] array = new SKPoint[]
		{
			new SKPoint(0.4f, 0.4f),
			new SKPoint(0.9f, 0.6f),
			new SKPoint(0.6f, 0.9f)
		};
		// The gray frame is drawn before the triangle and the coloured frame after it, so the
		// triangle covers the first frame and the second frame covers the triangle.
		this.DrawFrame(0.7f, 0.7f, 1f, 1f, SKColors.Gray, 3f);
		this.DrawPathFill(array, this.RandomColor(), true, ResourceStrings.GetString(1582528879), 1f);
		this.DrawFrame(0.7f, 0.7f, 0.95f, 0.95f, this.RandomColor(), 2f);
	}
}

internal sealed partial class SliceJob2 : ComputeTask, IComputeJob, IDisposable
{
	/// <summary>
	/// The job works on machine.Clone() and on the profile re-created by CloneFor for that clone.
	/// Only layerThickness is read from the profile that was passed in.
	/// </summary>
	public SliceJob2(string fileName, LogCallback logCallback, CommandCallback commandCallback, Machine machine, PrintProfile profile2) : base(commandCallback, logCallback)
	{
		this.fileName = fileName;
		this.layerThickness = profile2.LayerThickness;
		this.machineExport = machine.Clone();
		this.profile2Export = profile2.CloneFor(machine, this.machineExport, false, string.Empty);
		this.previewBgColor = SKColors.White;
		// Preview settings come from the first PreviewPng export entry of the machine. Without
		// such an entry the background stays white and previewWatermark keeps its field default of
		// true.
		if (machine.exportfiles.FirstOrDefault((MachineExportFile a) => a.FTypeId == MachineExportFileType.PreviewPng) is { } machineExportFile)
		{
			this.previewWatermark = machineExportFile.FPreviewWatermark;
			this.previewBgColor = BitmapHelpers.ParseColor(machineExportFile.FPreviewBgColor);
		}
		this.progressTimerInterval = AppSettings.GetProgressTimerInterval();
		// These three file-related exception types all map to the same file-access message.
		this.GetExceptionMessages().Add(typeof(IOException), ResourceStrings2.FileAccessError());
		this.GetExceptionMessages().Add(typeof(UnauthorizedAccessException), ResourceStrings2.FileAccessError());
		this.GetExceptionMessages().Add(typeof(DirectoryNotFoundException), ResourceStrings2.FileAccessError());
	}

	public DataOptions GetExporter()
	{
		return this.exporter;
	}

	public void SetExporter(DataOptions result)
	{
		this.exporter = result;
	}

	/// <summary>
	/// The 1024x768 preview is rendered on the first call and cached. Later calls return the same
	/// bitmap, even if the scene has changed since then.
	/// </summary>
	public SKBitmap GetPreviewBitmap()
	{
		if (this.previewBitmap == null)
		{
			this.previewBitmap = CommandRegistry.Renderer.RenderObjects(1024, 768, false, this.previewBgColor, this.previewWatermark, null);
		}
		return this.previewBitmap;
	}

	protected override void Execute()
	{
		GC.Collect();
		DebugTrace.Begin();
		this.sliceProcessTimer.Start();
		// The modifiers are created and applied to every object before slicing. The end of Execute
		// undoes them in reverse order, whether or not the job was cancelled.
		this.layerModifiers = this.CreateLayerModifiers();
		foreach (FStl stl in AppSettings.GetObjects(false))
		{
			foreach (ElapsedTracker layerModifier in this.layerModifiers)
			{
				layerModifier.Apply(stl);
			}
		}
		ProgressReporter.Report(1, 100, ResourceStrings2.SlicingStatus());
		AppSettings.GetPlatform().ApplyProfile(AppSettings.GetObjects(true), AppSettings.GetSliceSettings());
		this.sliceProcessors = this.CreateSliceProcessors();
		this.supportModifiers = this.CreateSupportModifiers();
		foreach (SupportProcessor supportModifier in this.supportModifiers)
		{
			supportModifier.OnItemsLoaded(AppSettings.GetObjects(false));
		}
		// The stored thickness is scaled by 0.001 before slicing; a stored 50 becomes 0.05. The
		// slicer stopwatch times the whole timeline build.
		this.timelineBuilder = CreateSlicer(AppSettings.GetObjects(false), AppSettings.GetLinkedCopies(), this.sliceProcessors, this.supportModifiers, this.IsCancelled, this.layerThickness * 0.001f, this.slicerWatch);
		this.layers = this.timelineBuilder.Channels;
		// With no layers the job sets its cancelled flag and reports an error. The undo loop and
		// FinishSlicing still run after this.
		if (this.timelineBuilder.Channels == null || this.timelineBuilder.Channels.Count == 0)
		{
			this.cancelled = true;
			this.ReportError(ResourceStrings.GetString(1582506476));
		}
		if (!this.IsCancelled())
		{
			// The exporter needs the final layer count and the preview bitmap, so it can only be
			// created once slicing has finished.
			this.SetExporter(DataOptions.CreateForFormat(this.fileName, this.machineExport, this.profile2Export, this.GetPreviewBitmap(), this.layers.Count, this.progressTimerInterval));
			this.GetExporter().Addons = this.CreateAddons();
			this.directToDisk = AppSettings.GetPreferences().ForceDirectWriteToDisk;
			// A memory exporter always uses the in-memory path, whatever the direct-write
			// preference says.
			if (this.GetExporter() is MemoryExporter)
			{
				this.directToDisk = false;
			}
			this.PrepareLayers();
		}
		if (!this.IsCancelled() && this.directToDisk)
		{
			// Direct writing is opened before ProcessLayers so that layers can be written during
			// processing. It is closed later with CloseDirectWrite; without direct writing,
			// WriteToFile is used instead.
			this.GetExporter().BeginDirectWrite();
		}
		if (!this.IsCancelled())
		{
			this.writerWatch.Start();
			// Each pixel filter renders the objects before the exporter processes the layers,
			// because ProcessLayers receives those filters.
			this.pixelFilters = this.CreatePixelFilters();
			foreach (ExposureInfo pixelFilter in this.pixelFilters)
			{
				pixelFilter.RenderLayers(AppSettings.GetObjects(false));
			}
			this.resinPostProcessors = this.CreateResinPostProcessors();
			this.GetExporter().ProcessLayers(this.pixelFilters, this.resinPostProcessors, this.directToDisk, this.IsCancelled);
			this.writerWatch.Stop();
			// The resin post-processors run after writerWatch has stopped, so their time is not
			// counted in the writer time in the report.
			foreach (ResinPostProcessor resinPostProcessor in this.resinPostProcessors)
			{
				resinPostProcessor.Run(this.jobContext);
			}
		}
		if (!this.IsCancelled())
		{
			if (this.directToDisk)
			{
				this.exportWatch.Start();
				this.GetExporter().CloseDirectWrite();
				this.exportWatch.Stop();
			}
			else
			{
				this.exportWatch.Start();
				this.GetExporter().WriteToFile(this.IsCancelled);
				this.exportWatch.Stop();
			}
		}
		// Reverses the stored list in place, so the last modifier applied is the first one undone.
		// BuildReport later lists the modifiers in this reversed order.
		this.layerModifiers.Reverse();
		foreach (FStl stl2 in AppSettings.GetObjects(false))
		{
			foreach (ElapsedTracker layerModifier2 in this.layerModifiers)
			{
				layerModifier2.LoadFrom(stl2);
			}
		}
		this.FinishSlicing();
	}

	/// <summary>
	/// Sorts the given stopwatch around the whole build. A null linkedCopies is allowed and simply
	/// skipped.
	/// </summary>
	public static TimelineBuilder CreateSlicer(List<FStl> stlObjects, List<FLinkedCopy> linkedCopies, List<ActionHandlerBase> sliceProcessors, List<SupportProcessor> supportModifiers, Func<bool> giveUpFunc, float layerThickness, Stopwatch sw)
	{
		sw.Start();
		TimelineBuilder builder = new TimelineBuilder(AppSettings.GetPlatform().GetProfiles(), AppSettings.GetPreferences().CPUSlicingMultiThreaded);
		builder.CancelCheck = giveUpFunc;
		builder.Processors = sliceProcessors;
		builder.Transforms = supportModifiers;
		foreach (FStl stlobject in stlObjects)
		{
			builder.AddEntriesFromProvider(stlobject);
		}
		if (linkedCopies != null)
		{
			foreach (FLinkedCopy fLinkedCopy in linkedCopies)
			{
				builder.AddLinkedCopy(fLinkedCopy);
			}
		}
		// Enabled SlcDocument objects from AllObjects are also added as profile sources, on top of
		// the entries added from stlObjects.
		foreach (SlcDocument slcDocument in AppSettings.AllObjects.Where((FStl a) => a.Enabled && a is SlcDocument))
		{
			builder.AddProfileSource(slcDocument);
		}
		// The timeline is built only after every entry, linked copy and profile source has been
		// added.
		builder.BuildTimeline(AppSettings.GetSliceSettings().CurveReductionEpsilon);
		sw.Stop();
		return builder;
	}

	private void PrepareLayers()
	{
		for (int i = 0; i < this.layers.Count; i++)
		{
			// Each layer gets its exposure time from the platform by layer index. For example,
			// index 0 and index 10 may get different limits.
			this.layers[i].ExposureTimeMs = AppSettings.GetPlatform().GetLayerLimit(i, this.profile2Export, this.machineExport);
		}
		this.GetExporter().SetLayers(this.layers);
		for (int j = 0; j < this.layers.Count; j++)
		{
			// The same per-index values are assigned again to the exporter's Layers after
			// SetLayers, so both lists carry them. This loop expects the exporter's list to have
			// at least layers.Count entries.
			this.GetExporter().Layers[j].ExposureTimeMs = AppSettings.GetPlatform().GetLayerLimit(j, this.profile2Export, this.machineExport);
		}
		// LayerCount follows the exporter's list, not the job's own list.
		this.GetExporter().LayerCount = this.GetExporter().Layers.Count;
		this.GetExporter().Objects.AddRange(AppSettings.GetObjects(true));
		this.GetExporter().LinkedCopies.AddRange(AppSettings.GetLinkedCopies());
	}

	/// <summary>
	/// Processor order is the slicing order. Fill rule: Slc with separate support files and
	/// Welbetia 3MF use NonZero, PulseSlicer RAV uses Positive, and all other formats use
	/// EvenOdd.
	/// </summary>
	protected List<ActionHandlerBase> CreateSliceProcessors()
	{
		List<ActionHandlerBase> list = new List<ActionHandlerBase>();
		list.Add(new FlipScaler(this.machineExport));
		list.Add(new FilteredProcessor(this.profile2Export, this.machineExport));
		PolyFillType fillType = PolyFillType.EvenOdd;
		if ((this.machineExport.SliceFormatId == SliceFormat.Slc && AppSettings.GetPreferences().ExportSlcSettings.SeperateSupportFiles) || this.machineExport.SliceFormatId == SliceFormat.Welbetia_3MF)
		{
			fillType = PolyFillType.NonZero;
		}
		if (this.machineExport.SliceFormatId == SliceFormat.PulseSlicer_RAV)
		{
			fillType = PolyFillType.Positive;
		}
		DefaultModifier defaultModifier = new DefaultModifier();
		defaultModifier.Mode = fillType;
		list.Add(defaultModifier);
		if (AppSettings.GetPreferences().SliceClipping == SliceClippingOption.ClipPartsOnDeadZoneBorder || AppSettings.GetPreferences().SliceClipping == SliceClippingOption.ClipPartsOnPlatformBorder)
		{
			list.Add(new ClipProcessor());
		}
		list.Add(new SlaCorrectionFilter(this.machineExport));
		return list;
	}

	public List<SupportProcessor> CreateSupportModifiers()
	{
		List<SupportProcessor> list = new List<SupportProcessor>();
		// Support is added here only for inkjet machines that have support enabled but do not
		// handle it in the pixel post-processor. CreateAddons covers the opposite setting, so only
		// one of the two paths adds support. This method reads AppSettings.GetMachine() rather
		// than the cloned machine.
		if (AppSettings.GetMachine().Type == MachineType.Inkjet && AppSettings.GetMachine().InkjetAddSupport && !AppSettings.GetMachine().InkjetAddSupportInPixelPostProcessor)
		{
			list.Add(new SupportPrepareModifier());
			list.Add(new SupportOffsetModifier(AppSettings.GetMachine().InkjetSupportOffset));
			list.Add(new SupportCageModifier(AppSettings.GetMachine().InkjetSupportShape, AppSettings.GetMachine().InkjetSupportHoleSize, AppSettings.GetMachine().InkjetSupportWallThickness, AppSettings.GetMachine().InkjetSupportConeLayers));
		}
		return list;
	}

	public List<ExportAddon> CreateAddons()
	{
		List<ExportAddon> list = new List<ExportAddon>();
		if (AppSettings.GetMachine().Type == MachineType.Inkjet)
		{
			if (AppSettings.GetMachine().InkjetAddSupport && AppSettings.GetMachine().InkjetAddSupportInPixelPostProcessor)
			{
				list.Add(new InkjetSupportAddon(AppSettings.GetMachine(), this.fileName));
			}
			// The bottom-layers addon is independent of the support setting and only needs a
			// positive layer count.
			if (AppSettings.GetMachine().InkjetSupportBottomLayers > 0)
			{
				list.Add(new BottomLayersAddon(AppSettings.GetMachine(), this.fileName));
			}
		}
		return list;
	}

	protected List<ExposureInfo> CreatePixelFilters()
	{
		// List order is the order in which the pixel filters render and are handed to the
		// exporter.
		List<ExposureInfo> list = new List<ExposureInfo>();
		if (this.profile2Export.AntiAliasing3d)
		{
			list.Add(new PrintJobRenderer(this.profile2Export, this.machineExport));
		}
		// Both dimming values must be above 1e-6, so a zero or near-zero wall thickness or
		// percentage turns pixel dimming off.
		if (this.profile2Export.PixelDimmingWallThickness > 1E-06f && this.profile2Export.PixelDimmingPct > 1E-06f)
		{
			list.Add(new LayerCalculator(this.machineExport.PixelsX, this.machineExport.PixelsY, this.machineExport.SizeX, this.profile2Export.PixelDimmingPct, this.profile2Export.PixelDimmingWallThickness, this.profile2Export.PixelDimmingSkipBottomLayers, this.profile2Export.PixelDimmingUseGrid));
		}
		if (this.machineExport.LightMaskActivated)
		{
			list.Add(new LightMaskExposure(this.machineExport));
		}
		if (AppSettings.IsCalibrationPending())
		{
			list.Add(new CalibrationFilter(AppSettings.CalibrationStart, AppSettings.CalibrationStep, this.profile2Export.LayerThickness));
			// The pending calibration is used up here: clearing the flag means only this job gets
			// the calibration filter.
			AppSettings.SetCalibrationPending(false);
		}
		if (this.profile2Export.NonLinearGrayScaleFilterActive)
		{
			list.Add(new GrayScaleFilter(this.profile2Export, this.machineExport));
		}
		if (this.machineExport.Type == MachineType.Inkjet)
		{
			list.Add(new InkjetColorMapper(this.profile2Export, this.machineExport));
		}
		return list;
	}

	protected List<ElapsedTracker> CreateLayerModifiers()
	{
		List<ElapsedTracker> list = new List<ElapsedTracker>();
		// The layer-modifier list is also the order in which the modifiers are applied to each
		// object.
		if (this.profile2Export.ShrinkageScaleCorrection)
		{
			list.Add(new ScaledRenderEffect(this.profile2Export.ShrinkageScaleX, this.profile2Export.ShrinkageScaleY, this.profile2Export.ShrinkageScaleZ, true));
		}
		if (this.profile2Export.ZBleedCorrection > 0f)
		{
			list.Add(new TimedSurfaceRenderer(this.profile2Export.ZBleedCorrection, this.profile2Export.ZBleedIgnoreBottom, this.profile2Export.ZBleedBottomVerticesMargin));
		}
		// FinalLayerModifier is always last, so after the reverse in Execute it is the first to
		// be undone.
		list.Add(new FinalLayerModifier());
		return list;
	}

	protected List<ResinPostProcessor> CreateResinPostProcessors()
	{
		return new List<ResinPostProcessor>
		{
			new DefaultResinPostProcessor()
		};
	}

	private void FinishSlicing()
	{
		ProgressReporter.Report(100, 100, ResourceStrings2.SliceDoneStatus());
		DebugTrace.Write("trace end");
		this.sliceProcessTimer.Stop();
		if (AppSettings.GetPreferences().SliceLog)
		{
			// The log path is the directory of fileName plus a resource file name. For example,
			// "a/b/out.x" with "/" as separator splits into a, b and out.x, rejoins the first two
			// as "a/b/", and then appends the name.
			string[] array = this.fileName.Split(new string[]
			{
				FileUtils.GetSeparator()
			}, StringSplitOptions.RemoveEmptyEntries);
			string text = string.Empty;
			for (int i = 0; i < array.Length - 1; i++)
			{
				text = text + array[i] + FileUtils.GetSeparator();
			}
			text += ResourceStrings.GetString(1582506374);
			// WriteLog builds the report here, before timelineBuilder is cleared below, because
			// BuildReport reads the builder's stopwatches.
			this.WriteLog(text);
		}
		this.timelineBuilder = null;
		this.running = false;
		// The callback receives the cancel state and the exporter; the exporter can be null if the
		// job stopped before it was created.
		this.finishedCallback?.Invoke(this.IsCancelled(), this.GetExporter(), null);
	}

	public void SetExtraLogLines(List<string> lines)
	{
		this.extraLogLines = lines;
	}

	public List<string> BuildReport()
	{
		// A cancelled job reports a single line and reads none of the timings.
		if (this.IsCancelled())
		{
			return new List<string>
			{
				ResourceStrings.GetString(1582506418)
			};
		}
		List<string> list = new List<string>();
		list.Add(ResourceStrings.GetString(1582506586));
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582506524));
		foreach (ElapsedTracker layerModifier in this.layerModifiers)
		{
			list.Add(ResourceStrings.GetString(1582506553) + layerModifier.GetLabel() + ResourceStrings.GetString(1582503739) + layerModifier.totalElapsedMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582507890));
		}
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582506538) + this.slicerWatch.ElapsedMilliseconds.ToString() + ResourceStrings.GetString(1582507890));
		list.Add(ResourceStrings.GetString(1582506699) + this.timelineBuilder.BuildWatch.ElapsedMilliseconds.ToString());
		// Sums the processors' own times and divides by the wall time of the processing phase.
		// With multithreaded slicing this can exceed 1; for example, 800 ms of processor time
		// within 400 ms of wall time gives 2.0.
		long processorTotal = this.sliceProcessors.Sum((ActionHandlerBase a) => a.ElapsedMs);
		long processMs = this.timelineBuilder.ProcessWatch.ElapsedMilliseconds;
		float processorRatio = (float)processorTotal / (float)processMs;
		list.Add(ResourceStrings.GetString(1582506734) + processMs.ToString() + ResourceStrings.GetString(1582506633) + processorRatio.ToString(ResourceStrings.GetString(1582506660)));
		foreach (ActionHandlerBase sliceProcessor in this.sliceProcessors)
		{
			// Each processor gets its proportional part of the wall time. A processor with 200 of
			// 800 summed ms in a 400 ms phase shows 100 ms, with a share of 0.25.
			float ms = (float)sliceProcessor.ElapsedMs / (float)processorTotal * this.timelineBuilder.ProcessWatch.ElapsedMilliseconds;
			float share = ms / this.timelineBuilder.ProcessWatch.ElapsedMilliseconds;
			list.Add(ResourceStrings.GetString(1582506847) + sliceProcessor.GetName() + ResourceStrings.GetString(1582503739) + ms.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582506835) + share.ToString(ResourceStrings.GetString(1582506821)));
		}
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582506876));
		foreach (SupportProcessor supportModifier in this.supportModifiers)
		{
			list.Add(ResourceStrings.GetString(1582506847) + supportModifier.GetName() + ResourceStrings.GetString(1582503739) + supportModifier.ElapsedMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582507890));
		}
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582506782));
		foreach (ExportAddon addon in this.GetExporter().Addons)
		{
			list.Add(ResourceStrings.GetString(1582506847) + addon.GetName() + ResourceStrings.GetString(1582503739) + addon.ElapsedMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582507890));
		}
		list.Add(string.Empty);
		// The detailed writer breakdown is only available when the exporter is an ElementContext.
		// Otherwise only the total writer time is printed.
		if (this.GetExporter() is ElementContext context)
		{
			// The writer total adds up the filter, process, prepare and write times; compress time
			// is not included, yet the compress line below is scaled against this same total.
			long writerTotal = this.pixelFilters.Sum((ExposureInfo a) => a.ElapsedMs) + context.ProcessMs + context.PrepareMs + context.WriteMs;
			long writerMs = this.writerWatch.ElapsedMilliseconds;
			float writerRatio = (float)writerTotal / (float)writerMs;
			list.Add(ResourceStrings.GetString(1582506804) + writerMs.ToString() + ResourceStrings.GetString(1582506633) + writerRatio.ToString(ResourceStrings.GetString(1582506660)));
			float prepareMs = (float)context.PrepareMs / (float)writerTotal * this.writerWatch.ElapsedMilliseconds;
			float prepareShare = prepareMs / this.writerWatch.ElapsedMilliseconds;
			list.Add(ResourceStrings.GetString(1582506962) + prepareMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582506835) + prepareShare.ToString(ResourceStrings.GetString(1582506821)));
			foreach (ExposureInfo pixelFilter in this.pixelFilters)
			{
				float ms = (float)pixelFilter.ElapsedMs / (float)writerTotal * this.writerWatch.ElapsedMilliseconds;
				float share = ms / this.writerWatch.ElapsedMilliseconds;
				list.Add(ResourceStrings.GetString(1582506847) + pixelFilter.BuildReport() + ResourceStrings.GetString(1582506887) + ms.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582506925) + share.ToString(ResourceStrings.GetString(1582506821)));
			}
			float processStepMs = (float)context.ProcessMs / (float)writerTotal * this.writerWatch.ElapsedMilliseconds;
			float processShare = processStepMs / this.writerWatch.ElapsedMilliseconds;
			list.Add(ResourceStrings.GetString(1582506915) + processStepMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582506835) + processShare.ToString(ResourceStrings.GetString(1582506821)));
			float compressMs = (float)context.CompressMs / (float)writerTotal * this.writerWatch.ElapsedMilliseconds;
			float compressShare = compressMs / this.writerWatch.ElapsedMilliseconds;
			list.Add(ResourceStrings.GetString(1582509164) + compressMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582506835) + compressShare.ToString(ResourceStrings.GetString(1582506821)));
			// The write line appears only for direct-to-disk jobs.
			if (this.directToDisk)
			{
				float writeMs = (float)context.WriteMs / (float)writerTotal * this.writerWatch.ElapsedMilliseconds;
				float writeShare = writeMs / this.writerWatch.ElapsedMilliseconds;
				list.Add(ResourceStrings.GetString(1582509072) + writeMs.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582506835) + writeShare.ToString(ResourceStrings.GetString(1582506821)));
			}
			else
			{
				list.Add(ResourceStrings.GetString(1582509110));
			}
		}
		else
		{
			list.Add(ResourceStrings.GetString(1582509296) + this.writerWatch.ElapsedMilliseconds.ToString());
		}
		list.Add(string.Empty);
		// The export time and the extra lines appear only when extraLogLines is not null. The
		// field starts as an empty list, so only SetExtraLogLines(null) hides them.
		if (this.extraLogLines != null)
		{
			list.Add(ResourceStrings.GetString(1582509200) + this.exportWatch.ElapsedMilliseconds.ToString() + ResourceStrings.GetString(1582507890));
			foreach (string item in this.extraLogLines)
			{
				list.Add(ResourceStrings.GetString(1582506553) + item + ResourceStrings.GetString(1582507890));
			}
		}
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582509225));
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582509425) + this.sliceProcessTimer.ElapsedMilliseconds.ToString() + ResourceStrings.GetString(1582507890));
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582509314));
		list.Add(string.Empty);
		long total = 0L;
		// The triangle total counts every object plus all of its children.
		foreach (FStl stlobject in AppSettings.GetObjects(true))
		{
			list.Add(string.Concat(new string[]
			{
				ResourceStrings.GetString(1582506553),
				stlobject.Name,
				ResourceStrings.GetString(1582509508),
				stlobject.GetTriangleCount().ToString(),
				ResourceStrings.GetString(1582503700)
			}));
			total += stlobject.GetTriangleCount();
			foreach (ChildItem child in stlobject.GetChildren())
			{
				list.Add(string.Concat(new string[]
				{
					ResourceStrings.GetString(1582506847),
					child.Name,
					ResourceStrings.GetString(1582503709),
					child.GetTriangleCount().ToString(),
					ResourceStrings.GetString(1582503700)
				}));
				total += child.GetTriangleCount();
			}
		}
		list.Add(ResourceStrings.GetString(1582509555) + total.ToString());
		list.Add(string.Empty);
		list.Add(string.Empty);
		list.Add(ResourceStrings.GetString(1582509452));
		return list;
	}

	public void WriteLog(string fileName)
	{
		// The report is built before the file is opened. Any exception while writing is passed to
		// ReportError instead of being thrown to the caller.
		List<string> list = this.BuildReport();
		try
		{
			using (StreamWriter streamWriter = new StreamWriter(fileName))
			{
				foreach (string value in list)
				{
					streamWriter.WriteLine(value);
				}
			}
		}
		catch (Exception ex)
		{
			this.ReportError(ResourceStrings2.FileAccessError() + ResourceStrings.GetString(1582503739) + Environment.NewLine + fileName + Environment.NewLine + ex.Message);
		}
	}

	/// <summary>
	/// Set by Execute and set to null in FinishSlicing, after the log has been written.
	/// </summary>
	private TimelineBuilder timelineBuilder;

	private DataOptions exporter;

	private float layerThickness;

	private string fileName;

	private Machine machineExport;

	private PrintProfile profile2Export;

	private SKBitmap previewBitmap;

	/// <summary>
	/// The same list as the builder's Channels; PrepareLayers sets exposure times on it.
	/// </summary>
	private List<Layer> layers;

	private float progressTimerInterval;

	private bool directToDisk;

	/// <summary>
	/// Reversed in place at the end of Execute.
	/// </summary>
	private List<ElapsedTracker> layerModifiers;

	private List<ActionHandlerBase> sliceProcessors;

	private List<SupportProcessor> supportModifiers;

	private List<ExposureInfo> pixelFilters;

	private List<ResinPostProcessor> resinPostProcessors;

	/// <summary>
	/// Covers the timeline build done in CreateSlicer.
	/// </summary>
	private Stopwatch slicerWatch = new Stopwatch();

	/// <summary>
	/// Covers pixel-filter rendering and exporter layer processing.
	/// </summary>
	private Stopwatch writerWatch = new Stopwatch();

	/// <summary>
	/// Covers only the final close or write of the export file.
	/// </summary>
	private Stopwatch exportWatch = new Stopwatch();

	/// <summary>
	/// Runs from the start of Execute until FinishSlicing.
	/// </summary>
	private Stopwatch sliceProcessTimer = new Stopwatch();

	private SKColor previewBgColor = SKColors.White;

	private bool previewWatermark = true;

	private List<string> extraLogLines = new List<string>();
}
