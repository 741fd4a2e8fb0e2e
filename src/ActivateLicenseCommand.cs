/*
 * Collects several application pieces: a command that asks for confirmation on the console or in a
 * dialog, calls the controller's RemoveLicense and exits on success; a per-layer correction that
 * grows or shrinks slice contours with Clipper offsets; a thin argument-name wrapper over
 * NamedFunction; a three-integer settings record behind a depth header; and a save command. The
 * commands share application state through the static AppStartup, SceneState and ConfigLoader
 * members. Both successful removal paths set SceneState.isDirty before AppStartup.Exit. The
 * correction copies its amounts once at construction; for each layer it picks a bottom,
 * transition, normal or formula amount and then offsets each chunk.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ClipperLib;
using SkiaSharp;

[ToolbarHint(CommandCategory.Help, "\nYou can move your license to another computer.\n" + "Go to 'Help -> remove license' to remove the license and deactivate your computer. \n" + "This requires internet connection. The program will close afterwards. Now you can activate your license on another computer.\n", 0)]
internal sealed class ActivateLicenseCommand : NamedCommand
{

	/// <summary>
	/// Registers the name, category, description, element type and preview flag with the base.
	/// Category and description come from the same lookup key, so they are always identical.
	/// </summary>
	public ActivateLicenseCommand()
		: base(EncodedStringTable.LookupString(-2032517622))
	{
		SetCategory(EncodedStringTable.LookupString(-2032438518));
		SetDescription(EncodedStringTable.LookupString(-2032438518));
		SetElementType(typeof(ArtworkPainter));
		SetPreview(true);
	}

	/// <summary>
	/// Every change notification runs the removal flow with default arguments, and the returned
	/// result is discarded.
	/// </summary>
	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		ActivateLicense(new CommandArgs());
	}

	/// <summary>
	/// Console mode prints a prompt, reads one line and goes on only if that line equals one
	/// expected reply; any other reply returns Cancelled. Dialog mode asks through Confirm, and a
	/// declined dialog falls through to Success. In both modes RemoveLicense reports success with a
	/// null or empty string and failure with a message.
	/// </summary>
	public CommandResult ActivateLicense(CommandArgs arguments)
	{
		if (AppStartup.consoleMode)
		{
			AppStartup.LogConsole(EncodedStringTable.LookupString(-2032664569));
			if (AppStartup.ReadConsole().Equals(EncodedStringTable.LookupString(-2032664498)))
			{
				string text = AppStartup.GetAppController().RemoveLicense();
				if (string.IsNullOrEmpty(text))
				{
					AppStartup.LogConsole(LocalizedStrings.LocalizedText004());
					AppStartup.LogConsole(EncodedStringTable.LookupString(-2032664506));
					// On the console the success lines stay readable for 10000 ms, ten seconds,
					// before the process exits.
					Thread.Sleep(10000);
					SceneState.isDirty = true;
					AppStartup.Exit();
				}
				else
				{
					// Only the console branch reports failure through the result. The dialog
					// branch shows the message and then falls through to Success.
					AppStartup.LogConsole(text);
					return CommandResult.Error;
				}
			}
			else
			{
				return CommandResult.Cancelled;
			}
		}
		else if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.RemoveLicenseConfirmText(), LocalizedStrings.LocalizedText1642()))
		{
			string text2 = AppStartup.GetAppController().RemoveLicense();
			if (string.IsNullOrEmpty(text2))
			{
				AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText004());
				SceneState.isDirty = true;
				AppStartup.Exit();
			}
			else
			{
				AppStartup.GetErrorLogger().ShowError(text2);
			}
		}
		return CommandResult.Success;
	}

	/// <summary>
	/// The tokens are parsed first, so a parse failure returns InvalidArguments without any prompt
	/// being shown.
	/// </summary>
	public override CommandResult Run(params string[] args)
	{
		CommandArgs arguments = new CommandArgs();
		if (!arguments.Parse(args))
		{
			return CommandResult.InvalidArguments;
		}
		return ActivateLicense(arguments);
	}

	public override void Save()
	{
		CommandArgs arguments = new CommandArgs();
		// The usage line is the command name with one substring removed, then a separator, then
		// the argument usage text.
		AppStartup.LogConsole(GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + arguments.GetUsage());
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText1642();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText1642();
	}
}

/// <summary>
/// Per-layer contour offset. The value-only constructor sets the normal and bottom amounts to the
/// same value and sets the bottom layer count to 0. Transition, inside and formula stay at their
/// defaults, so that instance only ever applies the single amount.
/// </summary>
internal sealed class XYCompensationTool : CorrectionBase
{

	private double compensation;

	private double bottomCompensation;

	private int bottomLayerCount;

	private bool skipSupports;

	/// <summary>
	/// Number of layers after the bottom layers over which the amount ramps from the bottom value
	/// to the normal value. It is only used when useTransitionLayers is set.
	/// </summary>
	private int transitionLayers;

	private bool useTransitionLayers;

	/// <summary>
	/// Hole amounts, normal and bottom. They replace the outer pair for holes only when useInside
	/// is set.
	/// </summary>
	private double insideCompensation;

	private double bottomInsideCompensation;

	private bool useInside;

	/// <summary>
	/// When non-empty, the formula result replaces the bottom, transition and inside choices. The
	/// profile value is trimmed and null becomes empty.
	/// </summary>
	private string formula = string.Empty;

	public XYCompensationTool(double value)
		: base(LocalizedStrings.ResourceText1712())
	{
		compensation = value;
		bottomCompensation = value;
		bottomLayerCount = 0;
	}

	public XYCompensationTool(FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
		: base(LocalizedStrings.ResourceText1712())
	{
		compensation = profile.XYCompensation;
		bottomCompensation = profile.XYCompensationBottom;
		bottomLayerCount = profile.GetBottomLayerCount(machine.Type);
		skipSupports = profile.XYCompensationSkipSupports;
		transitionLayers = profile.TransitionLayers;
		useTransitionLayers = profile.XYCompensationTransitionLayers;
		formula = ListUtil.EmptyIfNull(profile.XYCompensationFormula).Trim();
		useInside = profile.XYCompensationUseInside;
		insideCompensation = profile.XYCompensationInside;
		bottomInsideCompensation = profile.XYCompensationBottomInside;
	}

	/// <summary>
	/// A formula counts as compensation even if it would evaluate to zero. Without a formula, only
	/// nonzero normal or bottom amounts count; inside amounts are not checked.
	/// </summary>
	public bool HasCompensation()
	{
		if (string.IsNullOrEmpty(formula))
		{
			return compensation != 0.0 || bottomCompensation != 0.0;
		}
		return true;
	}

	/// <summary>
	/// Returns the amount for one layer. A formula wins if present; otherwise layers below
	/// bottomLayerCount get the bottom amount, ramp layers get an interpolated amount, and the rest
	/// get the normal amount. The out flags tell ProcessLayer which case was taken.
	/// </summary>
	private double GetCompensation(BuildLayer layer, bool inside, out bool isBottom, out bool isTransition)
	{
		double offset = compensation;
		double bottomOffset = bottomCompensation;
		// Non-short-circuit & on two bools. The inside pair replaces the outer pair only when
		// inside amounts are enabled and the caller asks for a hole.
		if (useInside & inside)
		{
			offset = insideCompensation;
			bottomOffset = bottomInsideCompensation;
		}
		double result = offset;
		isBottom = false;
		isTransition = false;
		int layerIndex = layer.LayerIndex;
		if (!string.IsNullOrEmpty(formula))
		{
			// A fresh formula context is built for every layer. It holds the max height and total
			// volume over the sliceable parts, the machine and profile, the layer's index and
			// bottom Z, and the slicer's layer count.
			float maxHeight = ModelMath.GetMaxHeight(SceneState.GetSliceableParts(true));
			float totalVolume = ModelMath.GetTotalVolume(SceneState.GetSliceableParts(true));
			ReportBuilder builder = new ReportBuilder(new Type[4]
			{
				typeof(FCore.pelleria.Machine),
				typeof(FCore.pelleria.PrintProfile),
				typeof(LayerRecord),
				typeof(PrintJobProperties)
			});
			builder.Register(SceneState.GetMachine());
			builder.Register(SceneState.GetPrintProfile());
			builder.Register(new LayerRecord(layerIndex, layer.ZBottom));
			builder.Register(new PrintJobProperties(SceneState.GetSlicer().GetLayerCount(), totalVolume, maxHeight));
			float value = 0f;
			// Evaluate returns an error text, and only an empty one means success. On any error
			// the layer gets 0, which ProcessLayer then treats as nothing to do.
			if (builder.Evaluate(formula, out value).Equals(string.Empty))
			{
				result = value;
			}
			else
			{
				result = 0.0;
			}
		}
		else if (layerIndex < bottomLayerCount)
		{
			result = bottomOffset;
			isBottom = true;
		}
		else if (useTransitionLayers && transitionLayers > 0 && layerIndex >= bottomLayerCount && layerIndex < bottomLayerCount + transitionLayers)
		{
			isTransition = true;
			// Linear ramp in 1 + transitionLayers steps. Example: with 5 bottom layers, 3
			// transition layers, bottom 0.2 and normal 0.05, the increment is (0.05-0.2)/4 =
			// -0.0375, so layers 5, 6 and 7 get 0.1625, 0.125 and 0.0875, and layer 8 gets the
			// normal 0.05.
			int step = layerIndex - bottomLayerCount + 1;
			double increment = (offset - bottomOffset) / (double)(1 + transitionLayers);
			result = bottomOffset + (double)step * increment;
		}
		return result;
	}

	/// <summary>
	/// Offsets the layer's chunks in place or replaces them. The early exit looks only at the
	/// normal amount, the bottom amount and the formula, so inside-only amounts leave the layer
	/// untouched.
	/// </summary>
	public override void ProcessLayer(BuildLayer layer)
	{
		List<Chunk> chunks = layer.GetItems();
		if (compensation == 0.0 && bottomCompensation == 0.0 && string.IsNullOrEmpty(formula))
		{
			return;
		}
		bool isBottom = false;
		bool isTransition = false;
		// The first call uses inside=false. Its result decides the zero exit, and its flags drive
		// the support test below.
		double offset = GetCompensation(layer, false, out isBottom, out isTransition);
		// A zero amount, including one from a failed formula, leaves the layer unchanged and is
		// not timed.
		if (offset == 0.0)
		{
			return;
		}
		Stopwatch stopwatch = StartTimer();
		List<Chunk> added = new List<Chunk>();
		List<Chunk> removed = new List<Chunk>();
		foreach (Chunk item in chunks)
		{
			// When skipSupports is set, supports are passed over on normal layers but still offset
			// on bottom and transition layers.
			if (!skipSupports || !item.IsSupport || isBottom || isTransition)
			{
				List<List<IntPoint>> paths = new List<List<IntPoint>>();
				paths.Add(GeometryHelpers2.ToIntPoints(item.Points));
				// The amount is recomputed for each chunk only without a formula and with inside
				// amounts enabled. The flags it overwrites depend only on the layer index, so they
				// keep their values.
				if (string.IsNullOrEmpty(formula) && useInside)
				{
					offset = GetCompensation(layer, item.IsHole(), out isBottom, out isTransition);
				}
				double sign = 1.0;
				// Holes are offset by the negated amount, so 0.1 becomes -0.1.
				if (item.IsHole())
				{
					sign = -1.0;
				}
				List<List<IntPoint>> offsetPaths = GeometryHelpers2.OffsetPaths(paths, sign * offset, true);
				// With one result path, the chunk is updated in place. A hole comes back reversed
				// and keeps its hole flag.
				if (offsetPaths.Count == 1)
				{
					item.Points = GeometryHelpers2.ToDoublePoints(offsetPaths[0]);
					if (item.IsHole())
					{
						item.Reverse();
						item.SetHole(true);
					}
					item.UpdateBounds();
					item.UpdateArea();
					continue;
				}
				// A contour that splits is replaced by one new chunk per path, each built from the
				// original. Paths from a hole are reversed.
				if (offsetPaths.Count > 1)
				{
					removed.Add(item);
					{
						foreach (List<IntPoint> path in offsetPaths)
						{
							Chunk part = new Chunk(GeometryHelpers2.ToDoublePoints(path), item);
							if (sign < 0.0)
							{
								part.Reverse();
							}
							added.Add(part);
						}
						continue;
					}
				}
				// A contour that vanishes under the offset is dropped.
				if (offsetPaths.Count == 0)
				{
					removed.Add(item);
				}
			}
		}
		// Additions and removals are collected and applied only after the loop, because changing
		// the list while foreach walks it would throw. The removed chunks are found by reference.
		if (added.Count > 0)
		{
			chunks.AddRange(added);
		}
		if (removed.Count > 0)
		{
			foreach (Chunk obsolete in removed)
			{
				chunks.Remove(obsolete);
			}
		}
		StopTimer(stopwatch);
	}

	/// <summary>
	/// Draws a white filled ellipse and a red outline whose radii are larger by half the normal
	/// amount in pixels. Example: compensation 0.1 and pixelSize 0.05 give 2 px × 0.5 = 1 px.
	/// Bottom, inside and formula amounts are not shown.
	/// </summary>
	public SKBitmap CreatePreview(int width, int height, float pixelSize)
	{
		float extra = (float)(compensation / (double)pixelSize) * 0.5f;
		SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(width, height);
		using (SKCanvas canvas = new SKCanvas(bitmap))
		{
			canvas.Clear(SKColors.Black);
			using SKPaint paint = new SKPaint();
			paint.IsAntialias = false;
			paint.Color = SKColors.White;
			paint.Style = SKPaintStyle.Fill;
			// The ellipse is inset 10 px horizontally and 6 px vertically. The radii use integer
			// division, so a width of 101 gives a centre and base radius from 50.
			canvas.DrawOval(width / 2, height / 2, width / 2 - 10, height / 2 - 6, paint);
			paint.Style = SKPaintStyle.Stroke;
			paint.Color = SKColors.Red;
			paint.StrokeWidth = 1f;
			canvas.DrawOval(width / 2, height / 2, (float)(width / 2 - 10) + extra, (float)(height / 2 - 6) + extra, paint);
			return bitmap;
		}
	}
}

/// <summary>
/// The argument-names view of NamedFunction: the same name, parent link and names array, so the
/// two trees (CallNode/ExpressionNode and BinaryExpression/ExpressionNode2) can hold each other.
/// </summary>
internal abstract class ParameterizedFunction : NamedFunction
{
	protected ParameterizedFunction(string name, string[] argumentNames, NamedFunction parent)
		: base(name, argumentNames, parent)
	{
	}

	public string[] GetArgumentNames()
	{
		return GetParameterNames();
	}

	public void SetArgumentNames(string[] value)
	{
		SetParameterNames(value);
	}
}

/// <summary>
/// Three integers that default to 3, 33 and 333, written after a depth header that carries
/// PropertyCount.
/// </summary>
[FileType(FCore.io.FTypes.IfTestObj3)]
internal class TestSettings : ISerializableSettings
{

	private int firstValue = 3;

	private int secondValue = 33;

	private int thirdValue = 333;

	private short propertyCount = 3;

	public short PropertyCount
	{
		get
		{
			return propertyCount;
		}
	}

	public TestSettings()
	{
	}

	public void SetPropertyCount(short count)
	{
		propertyCount = count;
	}

	/// <summary>
	/// Reads in the same order Serialize writes: the depth header, then the three ints. Deserialize
	/// never assigns propertyCount.
	/// </summary>
	public void Deserialize(IValueReader reader)
	{
		SerializationHelper.LoadDepth(reader);
		firstValue = reader.ReadInt();
		secondValue = reader.ReadInt();
		thirdValue = reader.ReadInt();
	}

	public void Serialize(SettingsWriter writer)
	{
		// The header value comes from SetPropertyCount or the default 3, and it does not change
		// with the number of ints actually written.
		SerializationHelper.ApplyDepth(writer, PropertyCount);
		writer.WriteInt(firstValue);
		writer.WriteInt(secondValue);
		writer.WriteInt(thirdValue);
	}
}

[ToolbarHint("Save", CommandCategory.File, "Save your work as the current file. Gives the ability to enter a filename if the current work hasn't been saved yet.", 0)]
internal sealed class SaveCommand : ElementBase2
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public void qnz(bool primary, bool secondary) => SetSaveFlags(primary, secondary);
    // The name the new document calls it by (AppHost.Scene).
    public void Initialize(bool primary, bool secondary) => SetSaveFlags(primary, secondary);


	public SaveCommand() : base(EncodedStringTable.LookupString(-2032531856))
	{
		SetCategory(EncodedStringTable.LookupString(-2032481165));
		SetDescription(EncodedStringTable.LookupString(-2032481165));
		SetElementType(typeof(ProfileSketch));
		// The shortcut is the bitwise OR of four key flags, so all four are combined into one
		// value.
		SetShortcut(FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
		SetHelpText(LocalizedStrings.LocalizedText2212());
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText2212();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText2212();
	}

	/// <summary>
	/// Both flags go into static ConfigLoader fields, so every instance shares them. The command is
	/// refreshed after the change.
	/// </summary>
	public void SetSaveFlags(bool primary, bool secondary)
	{
		ConfigLoader.primarySaveFlag = primary;
		ConfigLoader.secondarySaveFlag = secondary;
		Refresh(System.EventArgs.Empty);
	}

	/// <summary>
	/// The order of the checks matters: an empty scene shows a warning and stops, then comes the
	/// special hand-off, then a save to the current file without a dialog, and only when no file
	/// name exists is the user asked for one.
	/// </summary>
	protected override void OnChanged(System.EventArgs e)
	{
		base.OnChanged(e);
		if (SceneState.stlObjects.Count == 0)
		{
			AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText234());
			return;
		}
		// For this white-label folder with session settings loaded, the work is handed back to the
		// session's job folder (LaunchCommand) instead of saving.
		if (ColorPalette.GetDownloadFolder().Equals(FCore.WhiteLabel.DordaNor) && PrintSessionLoader.GetSettings() != null)
		{
			var host = AppHost.FindCommand(nameof(LaunchCommand));
			System.EventArgs args = new System.EventArgs();
			host.Refresh(args);
			return;
		}
		if (!string.IsNullOrEmpty(ConfigLoader.GetCurrentFileName()))
		{
			ConfigLoader.SaveProject(ConfigLoader.GetCurrentFileName(), false, false);
			return;
		}
		// The dialog is created for each save and disposed by the using block. The filter index
		// from the last save is restored first and stored back only when IsOpen reports true.
		using (IReportWriter dialog = AppStartup.dialogFactory.CreateSaveDialog())
		{
			dialog.SetTag(LocalizedStrings.LocalizedText2212());
			dialog.WriteEntries(AppStartup.GetMachineLinks(), false);
			dialog.SetCount(SceneState.GetSettings().SaveDialogFilterIndex);
			if (dialog.IsOpen())
			{
				SceneState.GetSettings().SaveDialogFilterIndex = dialog.GetCount();
				ConfigLoader.SaveProject(dialog.GetName(), false, false);
			}
		}
	}
}
