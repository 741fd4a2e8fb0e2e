/*
 * Holds several unrelated helpers that share no state with each other. A settings dialog writes
 * bound values into a sub-settings object and can assign that object to matching properties of the
 * scene settings. A scanline rasterizer turns polygon edges into per-row coverage spans for a
 * device session. A cancellable task rebuilds each object's first mesh through a voxel grid and
 * marching cubes. The rest are toolbar commands, icon painters, a shader matrix uploader, a
 * timestamp and a manager that adds or removes entity labels on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SkiaSharp;

/// <summary>
/// Value type holding pass flags, counters, a cursor and a mode, so each copy keeps its own flags
/// and methods called on a copy leave the original unchanged.
/// </summary>
internal struct SolverState
{
	public bool flagA;

	public LongPoint cursor;

	public bool hasFirstPass;

	public bool hasSecondPass;

	public bool hasThirdPass;

	public bool finalFlag;

	public bool flagF;

	public bool flagG;

	public bool flagH;

	public bool flagI;

	public bool flagJ;

	public long countA;

	public long countB;

	public long countC;

	public SolverMode mode;

	/// <summary>
	/// Clears every flag, counter and the mode but leaves cursor untouched, so a reset state still
	/// remembers its last position.
	/// </summary>
	public void Reset()
	{
		hasFirstPass = false;
		hasSecondPass = false;
		hasThirdPass = false;
		finalFlag = false;
		flagA = false;
		flagI = false;
		flagF = false;
		flagG = false;
		flagH = false;
		flagJ = false;
		countA = 0L;
		countB = 0L;
		countC = 0L;
		mode = default(SolverMode);
	}

	/// <summary>
	/// Considers only the four pass flags; flagA and flagF to flagJ never affect the result.
	/// </summary>
	public bool HasAnyPass()
	{
		return hasFirstPass || hasSecondPass || hasThirdPass || finalFlag;
	}

	/// <summary>
	/// Needs one of the first two passes and one of the last two. For example, hasFirstPass alone
	/// gives false, and hasFirstPass with finalFlag gives true.
	/// </summary>
	public bool HasPassOrFinal()
	{
		if (!hasFirstPass && !hasSecondPass)
		{
			return false;
		}
		return hasThirdPass || finalFlag;
	}

	/// <summary>
	/// True when an odd number of the four pass flags are set. First and third set gives false;
	/// first, second and final set gives true.
	/// </summary>
	public bool ComputeParity()
	{
		return hasFirstPass ^ hasSecondPass ^ hasThirdPass ^ finalFlag;
	}
}
/// <summary>
/// Modal dialog that edits one SettingKey's bindings on a sub-settings object and reports through a
/// static flag whether the user accepted.
/// </summary>
internal sealed class SettingsDialog : PanelBase
{
	private List<SettingBindingAttribute> bindings;

	private SettingKey settingKey;

	private SettingPage settingPage;

	private FCore.pelleria.FSubSettings subSettings;

	/// <summary>
	/// Static, so every dialog shares it. Show reads it after Refresh, so it holds whatever
	/// OnAccepted or OnCancelled last wrote, in this dialog or an earlier one.
	/// </summary>
	private static bool accepted;

	private CheckBoxInput applyToProgramCheckBox = AppStartup.Controls.CreateCheckBox(EncodedStringTable.LookupString(-2032645844), LocalizedStrings.LocalizedText2272(), false, string.Empty);

	public SettingsDialog(IPrintMachine parentWindow, SettingPage settings, SettingKey window, FCore.pelleria.FSubSettings checkSettings)
		: base(parentWindow, LocalizedStrings.LocalizedText296(), true, false, false)
	{
		// The dialog edits the object returned by CloneSettings, not checkSettings itself; Apply
		// returns that object.
		SetSubSettings(checkSettings.CloneSettings());
		settingKey = window;
		settingPage = settings;
		SetBindings(SettingBindingAttribute.FindBindings(settings, new List<SettingKey> { window }));
		// Must run after the fields above are set, because it reads the bindings and settingKey.
		BuildLayout();
	}

	private List<SettingBindingAttribute> GetBindings()
	{
		return bindings;
	}

	private void SetBindings(List<SettingBindingAttribute> a)
	{
		bindings = a;
	}

	private FCore.pelleria.FSubSettings GetSubSettings()
	{
		return subSettings;
	}

	private void SetSubSettings(FCore.pelleria.FSubSettings a)
	{
		subSettings = a;
	}

	private void BuildLayout()
	{
		BuildButtons(true);
		// The page is built from the bindings found for this key together with the current scene
		// settings.
		LabelControl page = EnumHelper.BuildSettingsPage(GetBindings(), settingKey, SceneState.GetSettings());
		ProgressControl.SetVisible(false);
		((IToolItem)LanguageControl).AddItems(new IPersistable[] { page, applyToProgramCheckBox, PreviewControl });
	}

	public static bool Show(SettingPage settings, SettingKey window, FCore.pelleria.FSubSettings checkSettings)
	{
		// Builds the dialog on a new host, makes it the main view and refreshes it, then returns
		// the shared accepted flag.
		SettingsDialog dialog = new SettingsDialog(AppStartup.DialogService.CreateHost(EncodedStringTable.LookupString(-2032645828), true), settings, window, checkSettings);
		AppStartup.SetMainView(dialog);
		dialog.Refresh();
		return accepted;
	}

	public FCore.pelleria.FSubSettings Apply()
	{
		// Each binding writes the value from its own ConditionProvider into the sub-settings, so
		// the result reflects the dialog's current inputs.
		foreach (SettingBindingAttribute item in GetBindings())
		{
			item.SetSubValue(GetSubSettings(), item.ConditionProvider());
		}
		// When the box is ticked, the edited object is also set on the scene settings by
		// reflection, replacing the matching properties there.
		if (applyToProgramCheckBox.IsChecked())
		{
			PropertyInfo[] properties = typeof(FCore.code.PelleRia).GetProperties();
			foreach (PropertyInfo propertyInfo in properties)
			{
				// Matches on the exact runtime type of the sub-settings. Every PelleRia property
				// of that type receives this same instance, and properties declared as a base type
				// are not matched.
				if (propertyInfo.PropertyType == GetSubSettings().GetType())
				{
					propertyInfo.SetValue(SceneState.GetSettings(), GetSubSettings(), null);
				}
			}
		}
		// Returns the same edited instance whether or not it was pushed to the scene settings.
		return GetSubSettings();
	}

	protected override void OnAccepted(object sender, EventArgs e)
	{
		accepted = true;
	}

	protected override void OnCancelled(object sender, EventArgs e)
	{
		accepted = false;
	}
}
internal sealed partial class PathPlotter : RunSource
{
	/// <summary>
	/// Accumulates edge cells for the current path. The clipper converts coordinates to pixels and
	/// draws each segment into it.
	/// </summary>
	private CellRasterizer rasterizer;

	private SegmentClipper clipper;

	private FillRule fillRule;

	private bool autoClose;

	private int startX;

	private int startY;

	/// <summary>
	/// Moves from None to Moved to Drawing to Closed. Flush adds a closing edge only from Drawing,
	/// so a MoveTo with no LineTo adds nothing.
	/// </summary>
	private PathState state;

	/// <summary>
	/// First row still to emit. NextRun sets it, and FillNextRow advances it past each row it
	/// returns.
	/// </summary>
	private int currentRow;

	public PathPlotter(SegmentClipper media, AntiAliasSamples samples = AntiAliasSamples.Samples16)
	{
		// The sample setting goes to PixelPacker, whose Bits, Levels and masks are later read by
		// FillNextRow and ComputeOffset.
		PixelPacker.SetMode(samples);
		rasterizer = new CellRasterizer();
		clipper = media;
		fillRule = FillRule.NonZero;
		autoClose = true;
		startX = 0;
		startY = 0;
		state = PathState.None;
	}

	public void Clear()
	{
		rasterizer.Reset();
		state = PathState.None;
	}

	/// <summary>
	/// Discards the current path and hands the four rounded values to clipper.Activate; no edges
	/// are added to the rasterizer.
	/// </summary>
	public void DrawRectangle(double X, double Y, double U, double V)
	{
		Clear();
		clipper.Activate(clipper.ToRoundedPixel(X), clipper.ToRoundedPixel(Y), clipper.ToRoundedPixel(U), clipper.ToRoundedPixel(V));
	}

	public void MoveTo(double X, double Y)
	{
		// A sorted rasterizer means the previous path was already walked by NextRun, so a new path
		// starts from empty cells.
		if (rasterizer.IsSorted())
		{
			Clear();
		}
		// Closes the previous subpath before starting a new one, so each contour is filled as a
		// closed shape.
		if (autoClose)
		{
			Flush();
		}
		int x = clipper.ToRoundedPixel(X);
		startX = x;
		int y = startY = clipper.ToRoundedPixel(Y);
		clipper.UpdateCursor(x, y);
		state = PathState.Moved;
	}

	public void LineTo(double X, double Y)
	{
		clipper.DrawTo(rasterizer, clipper.ToRoundedPixel(X), clipper.ToRoundedPixel(Y));
		state = PathState.Drawing;
	}

	public void Flush()
	{
		if (state == PathState.Drawing)
		{
			// Draws back to the subpath's start point.
			clipper.DrawTo(rasterizer, startX, startY);
			state = PathState.Closed;
		}
	}

	/// <summary>
	/// Maps a contour centred on the origin into target pixels and flips Y. For size 10x10 and
	/// target 100x100, point (0,0) maps to (50,50) and point (5,5) maps to (100,0). Contours under
	/// three points are ignored.
	/// </summary>
	public void PlotPolygon(List<DoublePoint> contour, DoubleSize size, IntPair target)
	{
		if (contour.Count < 3)
		{
			return;
		}
		double x = 0.0;
		double y = 0.0;
		double halfWidth = size.X * 0.5f;
		double halfHeight = size.Y * 0.5f;
		double scaleX = (double)target.First / (double)size.X;
		double scaleY = (double)target.Second / (double)size.Y;
		if (rasterizer.IsSorted())
		{
			Clear();
		}
		x = (contour[0].X + halfWidth) * scaleX;
		y = (contour[0].Y * -1.0 + halfHeight) * scaleY;
		MoveTo(x, y);
		// Visits the remaining vertices in reverse. Winding direction does not change the fill,
		// because ComputeOffset takes the absolute value.
		for (int i = contour.Count - 1; i > 0; i--)
		{
			x = (contour[i].X + halfWidth) * scaleX;
			y = (contour[i].Y * -1.0 + halfHeight) * scaleY;
			LineTo(x, y);
		}
		Flush();
	}

	/// <summary>
	/// These four return the rasterizer's bounds, whatever their names: GetCount gives min X,
	/// GetFirst min Y, GetSecond max X and GetLast max Y.
	/// </summary>
	public int GetCount()
	{
		return rasterizer.GetMinX();
	}

	public int GetFirst()
	{
		return rasterizer.GetMinY();
	}

	public int GetSecond()
	{
		return rasterizer.GetMaxX();
	}

	public int GetLast()
	{
		return rasterizer.GetMaxY();
	}

	/// <summary>
	/// Must be called before FillNextRow. It closes the open subpath, sorts the cells and returns
	/// false when there are no segments.
	/// </summary>
	public bool NextRun()
	{
		if (autoClose)
		{
			Flush();
		}
		rasterizer.BucketSort();
		if (rasterizer.GetSegmentCount() == 0)
		{
			return false;
		}
		currentRow = rasterizer.GetMinY();
		return true;
	}

	/// <summary>
	/// Emits the next row that produces output and returns false once past max Y. A row that leaves
	/// session.GetIndex() at zero is skipped and the next row is tried.
	/// </summary>
	public bool FillNextRow(IDeviceSession session)
	{
		while (true)
		{
			if (currentRow > rasterizer.GetMaxY())
			{
				return false;
			}
			session.Clear();
			int remaining = rasterizer.GetRowCellCount(currentRow);
			ValueSnapshot[] cells;
			int index;
			rasterizer.GetRowCells(currentRow, out cells, out index);
			int cover = 0;
			while (remaining != 0)
			{
				ValueSnapshot cell = cells[index];
				int x = cell.MinX;
				int area = cell.OffsetY;
				cover += cell.OffsetX;
				// Merges consecutive cells sharing the same MinX. The loop stops on the first cell
				// with a different x and leaves cell and index pointing at it.
				while ((remaining = remaining - 1) != 0)
				{
					index++;
					cell = cells[index];
					if (cell.MinX != x)
					{
						break;
					}
					area += cell.OffsetY;
					cover += cell.OffsetX;
				}
				int coverage;
				if (area != 0)
				{
					// The shift is by Bits+1, because + binds tighter than <<. Subtracting the
					// merged area gives the partial coverage of this one pixel.
					coverage = ComputeOffset((cover << PixelPacker.Bits + 1) - area);
					if (coverage != 0)
					{
						session.SetBounds(x, coverage);
					}
					x++;
				}
				// Fills the gap up to, but not including, the next cell's x with the running
				// cover. For example, a cell at x=3 with area moves x to 4, and a next cell at 10
				// gives a 6-pixel span from 4 to 9.
				if (remaining != 0 && cell.MinX > x)
				{
					coverage = ComputeOffset(cover << PixelPacker.Bits + 1);
					if (coverage != 0)
					{
						session.SetSpan(x, cell.MinX - x, coverage);
					}
				}
			}
			if (session.GetIndex() != 0)
			{
				break;
			}
			currentRow++;
		}
		// Records the row on the session and steps past it, so the next call resumes on the
		// following row.
		session.SetIndex(currentRow);
		currentRow++;
		return true;
	}

	/// <summary>
	/// The shift works out to Bits+1, so with Bits=8 it is elpix&gt;&gt;9. For EvenOdd, the value
	/// is masked to one period and folded above Levels; the result is then clamped to MaxLevel.
	/// </summary>
	public int ComputeOffset(int elpix)
	{
		int num = elpix >> PixelPacker.Bits * 2 + 1 - PixelPacker.Bits;
		if (num < 0)
		{
			num = -num;
		}
		if (fillRule == FillRule.EvenOdd)
		{
			num &= PixelPacker.LevelMask;
			if (num > PixelPacker.Levels)
			{
				num = PixelPacker.DoubleLevels - num;
			}
		}
		if (num > PixelPacker.MaxLevel)
		{
			num = PixelPacker.MaxLevel;
		}
		return num;
	}
}
/// <summary>
/// Draws a red line near the bottom and two polygons in unit coordinates.
/// </summary>
internal sealed class PolylineDemoPainter : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawLine(0.1f, 0.9f, 0.9f, 0.9f, SKColors.Red, 1f);
		SKPoint[] polygon = new SKPoint[4]
		{
			new SKPoint(0.2f, 0f),
			new SKPoint(1f, 0.75f),
			new SKPoint(1f, 0.9f),
			new SKPoint(0.2f, 0.15f)
		};
		DrawPolygon(polygon, GetContrastColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		SKPoint[] polygon2 = new SKPoint[3]
		{
			new SKPoint(0.45f, 0.35f),
			new SKPoint(0.4f, 0.8f),
			new SKPoint(0.1f, 0.5f)
		};
		DrawPolygon(polygon2, ColorPalette.GetAccentColor(), false, EncodedStringTable.LookupString(-2032505798), 1f);
	}
}
/// <summary>
/// For each object group, voxelizes its first mesh with the offset, rebuilds a mesh by marching
/// cubes and queues an edit command. All commands are reported together when the loop ends.
/// </summary>
internal sealed class ProcessingTask : ContextBase, IProgressReporter, IDisposable
{
	private List<FCore.objects.ObjectGroup> objects;

	private CompositeGroup results;

	private VoxelSdfGrid grid;

	private MarchingCubesMesher mesher;

	private float offset;

	private float pixelSize;

	/// <summary>
	/// The pixelSize constructor leaves this at 100, and the maxSize constructor leaves pixelSize
	/// at 0, which forces it to be computed.
	/// </summary>
	private int maxSize = 100;

	public ProcessingTask(LogCallback logCallback, MessageCallback messageCallback, List<FCore.objects.ObjectGroup> stls, int maxSize, float offset)
		: base(messageCallback, logCallback)
	{
		objects = stls;
		this.maxSize = maxSize;
		results = new CompositeGroup();
		this.offset = offset;
	}

	public ProcessingTask(LogCallback logCallback, MessageCallback messageCallback, List<FCore.objects.ObjectGroup> stls, float pixelSize, float offset)
		: base(messageCallback, logCallback)
	{
		objects = stls;
		results = new CompositeGroup();
		this.offset = offset;
		this.pixelSize = pixelSize;
	}

	/// <summary>
	/// Flags only the grid and mesher currently held, so the stage in progress can stop before the
	/// loop sees cancelRequested.
	/// </summary>
	public override void Cancel()
	{
		if (grid != null)
		{
			grid.AbortRequested = true;
		}
		if (mesher != null)
		{
			mesher.cancelled = true;
		}
		base.Cancel();
	}

	protected override void Execute()
	{
		foreach (FCore.objects.ObjectGroup stl in objects)
		{
			if (cancelRequested)
			{
				break;
			}
			// Only the first mesh of each group is used. A group with no mesh ends the loop, so
			// later groups are not processed.
			MeshModel mesh = System.Linq.Enumerable.FirstOrDefault(stl.GetMeshes());
			if (mesh == null)
			{
				break;
			}
			// pixelSize carries over between objects and is recomputed when it is non-positive or
			// at least a tenth of the largest dimension. The argument uses integer division, so
			// maxSize 300 gives 100-33=67.
			if (pixelSize <= 0f || pixelSize >= stl.GetPrimaryBounds().GetSize().MaxComponent() / 10f)
			{
				pixelSize = MarchingCubesMesher.ComputeCellSize(stl.GetPrimaryBounds().GetSize(), maxSize / 3 - 33);
			}
			if (cancelRequested)
			{
				break;
			}
			// Progress is reported as 20, 40 and 60 out of 100 for voxelizing, meshing and
			// building.
			GetProgressHandler().Invoke(LocalizedStrings.VoxelizingText(), 20, 100, stl.DisplayName);
			grid = new VoxelSdfGrid(mesh, pixelSize, true, offset, false, true, null, null);
			grid.Generate();
			if (cancelRequested)
			{
				break;
			}
			GetProgressHandler().Invoke(LocalizedStrings.LocalizedText105(), 40, 100, stl.DisplayName);
			mesher = new MarchingCubesMesher(grid, offset, true);
			mesher.Build();
			if (cancelRequested)
			{
				break;
			}
			GetProgressHandler().Invoke(LocalizedStrings.ResourceText166(), 60, 100, stl.DisplayName);
			ObjectEditCommand command = new ObjectEditCommand(stl, new List<MeshModel> { mesher.BuildMesh() });
			results.AddChild(command);
			// Memory is compacted after each object, before the next grid is allocated.
			MemoryCompactor.CompactMemory();
			if (cancelRequested)
			{
				break;
			}
		}
		// Runs even after cancellation or an early stop, handing over the cancel flag and any
		// commands built so far.
		isRunning = false;
		Context(cancelRequested, results, null);
	}
}
/// <summary>
/// Uploads a 4x4 matrix to the shader uniform at location, row by row from M11 to M44.
/// </summary>
internal sealed class ItemFlagsApplier : ProgramFeature
{
	public ItemFlagsApplier(string name) : base(name)
	{
	}

	protected override string GetGlslType() => "mat4";

	public void ApplyFlags(ref Matrix42 a, bool b)
	{
		// A negative location means the uniform was not found, so the upload is skipped.
		if (location < 0)
		{
			return;
		}
		GlApi api = AppStartup.GetThemeManager();
		api.SetUniformMatrix(location, b, a.M11(), a.M12(), a.M13(), a.M14(), a.M21(), a.M22(), a.M23(), a.M24(), a.M31(), a.M32(), a.M33(), a.M34(), a.M41(), a.M42(), a.M43(), a.M44());
	}
}
/// <summary>
/// Captures the UTC time at construction. Format renders it with a format string from the string
/// table.
/// </summary>
public class CreationTimestamp
{
	private DateTime created;

	public CreationTimestamp()
	{
		SetCreated(DateTime.UtcNow);
	}

	private DateTime GetCreated()
	{
		return created;
	}

	private void SetCreated(DateTime a)
	{
		created = a;
	}

	public string Format()
	{
		return GetCreated().ToString(EncodedStringTable.LookupString(-2032523134));
	}
}
/// <summary>
/// Adds and removes text labels bound to scene entities. Each change is packed into a small object
/// and run on the UI thread.
/// </summary>
internal sealed class EntityFactory : ApplicationTimer
{
	private sealed class NamedEntityBuilder
	{
		public EntityFactory factory;

		public SceneEntity entity;

		public string name;

		public MessageButtons position;

		/// <summary>
		/// Does nothing if a label already points at this entity, so repeated calls leave one label
		/// per entity.
		/// </summary>
		internal void Build()
		{
			foreach (LayoutItem item in factory.modelView.GetWidgets())
			{
				TextLabel3 existing = item as TextLabel3;
				if (existing != null && existing.Entity == entity)
				{
					return;
				}
			}
			TextLabel3 label = new TextLabel3(name, factory.modelView, position, Theme.BottomMid);
			label.Entity = entity;
			factory.modelView.GetWidgets().Add(label);
			label.OnFocusLost();
		}
	}

	private sealed class EntityRemover
	{
		public EntityFactory factory;

		public SceneEntity entity;

		/// <summary>
		/// Collects matching labels first, so the widget collection is not changed while it is
		/// being enumerated. Widget order is refreshed only if something was removed.
		/// </summary>
		internal void Remove2()
		{
			List<TextLabel3> list = new List<TextLabel3>();
			foreach (LayoutItem item in factory.modelView.GetWidgets())
			{
				TextLabel3 label = item as TextLabel3;
				if (label != null && label.Entity == entity)
				{
					list.Add(label);
				}
			}
			if (list.Count == 0)
			{
				return;
			}
			foreach (TextLabel3 label in list)
			{
				RenderQueue.Enqueue(label);
				factory.modelView.GetWidgets().Remove(label);
			}
			factory.modelView.RefreshWidgetOrder();
		}
	}

	private ModelView modelView;

	public EntityFactory(ModelView graphicObjectHandler)
	{
		modelView = graphicObjectHandler;
	}

	/// <summary>
	/// Whatever the name, this queues removal of every label bound to outliner on the UI thread;
	/// nothing is added.
	/// </summary>
	public void AddEntity(SceneEntity outliner)
	{
		EntityRemover remover = new EntityRemover();
		remover.factory = this;
		remover.entity = outliner;
		SelectionHelper.InvokeOnUiThread(remover.Remove2);
	}

	public void AddNamedEntity(string text, MessageButtons icon, SceneEntity outliner)
	{
		NamedEntityBuilder builder = new NamedEntityBuilder();
		builder.factory = this;
		builder.entity = outliner;
		builder.name = text;
		builder.position = icon;
		SelectionHelper.InvokeOnUiThread(builder.Build);
	}

	public void AddCommandWidget(string name, Type elementType, bool defaultOn, EventHandler handler)
	{
		modelView.AddCommandWidget(name, elementType, defaultOn, handler);
	}
}
/// <summary>
/// Resets options, marks itself read-only and switches the scene to Left view mode before fitting
/// the view along negative X.
/// </summary>
[ToolbarHint(CommandCategory.View, "Switch the view to left view.", 0)]
internal sealed class ViewLeftCommand : SupportOptionsBase
{
	public ViewLeftCommand()
		: base(EncodedStringTable.LookupString(-2032532379))
	{
		SetCategory(EncodedStringTable.LookupString(-2032479407));
		SetDescription(EncodedStringTable.LookupString(-2032479407));
		SetElementType(typeof(LeftViewIcon));
		// The keys are combined as flags into one shortcut value.
		SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F1 | FCore.fservices.KeyService.FKey.F7 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
	}

	public override string GetTag()
	{
		return LocalizedStrings.ResourceText322();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.ResourceText322();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		ResetOptions();
		SetReadOnly(true);
		SceneState.viewMode = LayoutMode.Left;
		AppStartup.GetMainWindow().View.FitToBounds(-Vector33.UnitX);
	}
}
/// <summary>
/// Toggles island display, keeps its icon in step with the setting, invalidates every scene object
/// and publishes a refresh message.
/// </summary>
[ToolbarHint(CommandCategory.View, "Islands can cause failed parts. The draw island command shows the islands in your view when you orient the model. Consider adding extra drainage holes or a different orientation.", 0)]
internal sealed class ShowIslandsCommand : Command
{
	public ShowIslandsCommand()
		: base(EncodedStringTable.LookupString(-2032662781))
	{
		SetCategory(EncodedStringTable.LookupString(-2032481282));
		SetDescription(EncodedStringTable.LookupString(-2032442407));
		SetElementType(typeof(CurveSamplePainter));
		// Close sets the icon, element type and read-only state from the current setting,
		// overriding the element type set on the line before.
		Close();
		Priority = 1037;
	}

	public override string GetTag()
	{
		return LocalizedStrings.LocalizedText0253();
	}

	public override string GetDescription()
	{
		return LocalizedStrings.LocalizedText0263();
	}

	protected override void OnChanged(EventArgs e)
	{
		base.OnChanged(e);
		// The flip happens before Close, so Close shows the new state.
		SceneState.GetSettings().ShowIslands = !SceneState.GetSettings().ShowIslands;
		Close();
		foreach (FCore.objects.ObjectGroup item in SceneState.stlObjects)
		{
			item.Invalidate();
		}
		MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, false, false, true));
	}

	/// <summary>
	/// Shows one icon and element type when islands are shown and the other when hidden. The
	/// command is read-only while islands are shown.
	/// </summary>
	public override void Close()
	{
		SKBitmap icon;
		if (!SceneState.GetSettings().ShowIslands)
		{
			icon = IconCache.GetIcon(typeof(PolylineDemo), null);
		}
		else
		{
			icon = IconCache.GetIcon(typeof(CurveSamplePainter), null);
		}
		SetIcon(icon);
		Type type;
		if (SceneState.GetSettings().ShowIslands)
		{
			type = typeof(CurveSamplePainter);
		}
		else
		{
			type = typeof(PolylineDemo);
		}
		SetElementType(type);
		SetReadOnly(SceneState.GetSettings().ShowIslands);
	}
}
internal sealed partial class AntiAliasPanel : ToolBase
{
	/// <summary>
	/// Counter whose value DrawPanel updates.
	/// </summary>
	public CounterControl panel = new CounterControl(EncodedStringTable.LookupString(-2032409289));

	public AntiAliasPanel()
		: base(EncodedStringTable.LookupString(-2032427355))
	{
		string helpText = EncodedStringTable.LookupString(-2032427377);
		SetKeywords(EncodedStringTable.LookupString(-2032427629), new string[1] { EncodedStringTable.LookupString(-2032457959) });
		SetHelpText(helpText);
	}

	/// <summary>
	/// Ends the render queue and applies the transform before the counter value is set.
	/// </summary>
	public void DrawPanel(Matrix42 transform, float value)
	{
		RenderQueue.End();
		ApplyTransform(ref transform);
		panel.SetValue(value);
	}

	public override void OnActivated()
	{
		base.OnActivated();
		// The render queue is begun only when the AntiAliasingInterface setting is nonzero.
		if (SceneState.GetSettings().AntiAliasingInterface != 0)
		{
			RenderQueue.Begin();
		}
	}
}
/// <summary>
/// Draws a filled dot with a cross over it in the inverse contrast colour.
/// </summary>
internal sealed class CrossHairDemo : IconDrawer
{
	protected override void OnPaintContent()
	{
		SKColor color = GetInverseContrastColor();
		DrawDot(new SKPoint(0.5f, 0.5f), 0.9f, GetContrastColor(), false);
		DrawLine(0.3f, 0.5f, 0.7f, 0.5f, color, 2f);
		DrawLine(0.5f, 0.3f, 0.5f, 0.7f, color, 2f);
	}
}
/// <summary>
/// Draws a gray square, two stroked polygons in the top right, an outlined band across the middle
/// and a text label.
/// </summary>
internal sealed class ShapeDemo : IconDrawer
{
	protected override void OnPaintContent()
	{
		DrawRectangle(0.2f, 0.2f, 0.6f, 0.6f, SKColors.Gray, true, 1f);
		SKPoint[] polygon = new SKPoint[4]
		{
			new SKPoint(0.9f, 0f),
			new SKPoint(1f, 0.1f),
			new SKPoint(0.5f, 0.6f),
			new SKPoint(0.4f, 0.5f)
		};
		DrawPolygon(polygon, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		SKPoint[] polygon2 = new SKPoint[3]
		{
			new SKPoint(0.5f, 0f),
			new SKPoint(1f, 0f),
			new SKPoint(1f, 0.5f)
		};
		DrawPolygon(polygon2, ColorPalette.GetStrokePaint(), false, EncodedStringTable.LookupString(-2032505798), 1f);
		DrawRectangle(-0.1f, 0.4f, 1.2f, 0.6f, GetInverseContrastColor(), false, 1f);
		DrawText(GetContrastColor(), EncodedStringTable.LookupString(-2032478740), 0f, 0.4f, 1f, false);
	}
}
