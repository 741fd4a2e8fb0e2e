/*
 * Settings panel that previews and creates a grid of support pillars joined by sloped spans, sized
 * from six numeric inputs and the selected machine's build volume. The constructor seeds inputs
 * from the machine, subscribes to machine changes and draws a first preview. Each input or machine
 * change then calls RefreshPanel, which rebuilds the mesh without the recursive fill and passes it
 * to ajpy().pdd.aafr. OnSecondaryChanged builds the full mesh, wraps it as a positive model and
 * records it as one undo step.
 */
using System;
using System.Linq;


internal sealed class BranchTreePanel : SettingsPanelBase
{
	private INamedItem group;

	private IDisplaySettings table;

	private IColorItem heightLabel;

	private IFloatItem heightInput;

	private IColorItem thicknessLabel;

	private IFloatItem thicknessInput;

	private IColorItem countXLabel;

	private IFloatItem countXInput;

	private IColorItem countYLabel;

	private IFloatItem countYInput;

	private IColorItem minSizeLabel;

	private IFloatItem minSizeInput;

	private IColorItem angleLabel;

	private IFloatItem angleInput;

	public BranchTreePanel(ISceneNode node)
		: base(node, CommandRegistry.GenerateFloor)
	{
		LoadSettings();
		BoundingBox bounds = AppSettings.GetSelectedMachine().GetBuildVolumeBounds();
		// Height becomes half the volume height, and each count is how many heights, read back
		// from the input, fit across that axis plus 2. Example: a 200 × 200 × 250 volume gives
		// height 125 and counts (int)(200 / 125) + 2 = 3.
		heightInput.Ratio(bounds.Size().Height / 2f);
		countXInput.Ratio((int)(bounds.Size().X / heightInput.Ratio()) + 2);
		countYInput.Ratio((int)(bounds.Size().Y / heightInput.Ratio()) + 2);
		// The angle starts 5 degrees above the machine's overhang angle, and OnPrinterChanged
		// applies the same rule.
		angleInput.Ratio(AppSettings.GetOverhangAngle() + 5f);
		// The subscription is keyed by this panel's instance id.
		EventBus.Instance().AddSubscription<MachineChangedMessage>(OnPrinterChanged, GetInstanceId());
		// Draws the first preview once the inputs hold their seeded values.
		RefreshPanel();
	}

	protected override void BuildControls()
	{
		BuildFullLayout();
		group = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.klv());
		table = AppHost.ControlToolkit.CreateSelectableItem();
		heightLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.llh());
		heightInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582380790), 50f, 10f, 200f, 1f, ResourceStrings.GetString(1582504287));
		thicknessLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.kud());
		thicknessInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582388983), 4f, 1f, 200f, 1f, ResourceStrings.GetString(1582504287));
		countXLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lja());
		countXInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582388966), 2f, 1f, 100f, 1f, ResourceStrings.GetString(1582502986));
		countYLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.ljb());
		countYInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582388890), 2f, 1f, 100f, 1f, ResourceStrings.GetString(1582502986));
		minSizeLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lyw());
		minSizeInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582388878), 0.5f, 0.1f, 1000f, 1f, ResourceStrings.GetString(1582504287));
		angleLabel = AppHost.ControlToolkit.CreateThemedLabel(ResourceStrings2.lie());
		angleInput = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582552024), 30f, 0.1f, 180f, 1f, ResourceStrings.GetString(1582508935));
		table.SetPalette(70f, 30f);
		// Six label and input rows go into table, which is then placed in group and attached to
		// ControlRow.
		table.SetOptions(heightLabel, heightInput);
		table.SetOptions(thicknessLabel, thicknessInput);
		table.SetOptions(countXLabel, countXInput);
		table.SetOptions(countYLabel, countYInput);
		table.SetOptions(minSizeLabel, minSizeInput);
		table.SetOptions(angleLabel, angleInput);
		group.AddChild(table);
		BindingManager.AddChildren(group, ControlRow);
	}

	protected override void OnLoaded()
	{
		// All six inputs share one handler, so any edit rebuilds the preview through RefreshPanel.
		heightInput.AddScaleChangedHandler(OnInputChanged);
		countXInput.AddScaleChangedHandler(OnInputChanged);
		countYInput.AddScaleChangedHandler(OnInputChanged);
		minSizeInput.AddScaleChangedHandler(OnInputChanged);
		angleInput.AddScaleChangedHandler(OnInputChanged);
		thicknessInput.AddScaleChangedHandler(OnInputChanged);
	}

	private void OnInputChanged(object sender, System.EventArgs e)
	{
		RefreshPanel();
	}

	private void OnPrinterChanged(MachineChangedMessage message)
	{
		// Height follows SizeZ / 2 of the new machine, as in the constructor, but the X and Y
		// counts are not recomputed and keep their current values.
		heightInput.Ratio(AppSettings.GetSelectedMachine().SizeZ / 2f);
		angleInput.Ratio(AppSettings.GetOverhangAngle() + 5f);
		RefreshPanel();
	}

	protected override void OnSecondaryChanged(object sender, System.EventArgs e)
	{
		// Profiler.Begin and Profiler.End bracket the whole creation, including the undo step.
		Profiler.Begin();
		string text = ResourceStrings.GetString(1582388922);
		float height = heightInput.Ratio();
		// The model's name joins a resource string, the current height formatted with a resource
		// format, and a resource suffix.
		RenderContext stl = new RenderContext(text + height.ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582504287));
		// Builds the full mesh with the recursive AddBranches fill, unlike the preview that
		// RefreshPanel builds.
		FaceMesh mesh = BuildMesh(true);
		// Clearing first leaves the generated mesh as the model's only mesh, and its bounds size
		// becomes the original size before boxes and initialisation run.
		stl.GetMeshList().Clear();
		stl.GetMeshList().Add(mesh);
		stl.SetOriginalSize(mesh.GetBounds().Size());
		stl.RefreshBoxes();
		stl.Initialize();
		stl.SetMode(ItemKind3.Positive);
		stl.RebuildTracerDefaultAsync();
		// Everything added to batch enters UndoHistory as a single step.
		SupportBatch batch = new SupportBatch();
		batch.Add(new StlItemHolder(stl));
		// Only when at least one loaded model has mode Positive and the error logger call returns
		// true does each such model get an FStlRegistration in the same batch.
		if (AppSettings.LoadedModels.Where((RenderContext other) => other.GetMode() == ItemKind3.Positive).Count() > 0 && AppHost.GetErrorLogger().__nf5859e0acd80433d6a308163(ResourceStrings2.kys(), ResourceStrings2.kyo()))
		{
			foreach (RenderContext existing in AppSettings.LoadedModels.Where((RenderContext other) => other.GetMode() == ItemKind3.Positive))
			{
				batch.Add(new FStlRegistration(existing));
			}
		}
		AppSettings.UndoHistory.AddStep(batch);
		Profiler.End();
	}

	private void OnChanged(ChangedEventArgs args)
	{
		RefreshPanel();
	}

	/// <summary>
	/// IsFillingControls stays true for the whole rebuild. Old test warnings are cleared first so BuildMesh can
	/// raise a fresh one.
	/// </summary>
	protected override void RefreshPanel()
	{
		IsFillingControls = true;
		ClearValidation();
		AppHost.ajpy().pdd.aagf(value: true);
		// Because withBranches is false, the preview holds the pillars and their direct spans but
		// no recursive fill.
		FaceMesh mesh = BuildMesh(false);
		AppHost.ajpy().pdd.aafr(mesh);
		IsFillingControls = false;
		// ChangedMessage goes out only after IsFillingControls has been reset.
		EventBus.Instance().Send(new ChangedMessage());
	}

	public override void Dispose()
	{
		base.Dispose();
		// Dispose repeats RefreshPanel's opening steps, clearing test validations and calling
		// aagf(true), but passes no mesh on.
		ClearValidation();
		AppHost.ajpy().pdd.aagf(value: true);
		EventBus.Instance().Send(new ChangedMessage());
	}

	private void ClearValidation()
	{
		// Removes results in the ValidationResult.Tests category, the same category in which
		// BuildMesh reports its out-of-volume error.
		AppHost.ajqg().__n8128e213fd971d60dca9029d(ValidationResult.Tests);
	}

	protected override void SetSecondaryControlEnabled(bool enabled)
	{
		base.SetSecondaryControlEnabled(enabled);
		// group follows the enabled state of the secondary control.
		group.IsActive(enabled);
	}

	/// <summary>
	/// Lays pillars on a (countX + 1) × (countY + 1) grid of points and adds sloped spans from each
	/// pillar toward its neighbours. It can also fill every cell with AddBranches, then merges all
	/// parts into one locked FaceMesh and checks it against the build volume.
	/// </summary>
	private FaceMesh BuildMesh(bool withBranches)
	{
		System.Collections.Generic.List<Mesh> list = new System.Collections.Generic.List<Mesh>();
		float thickness = thicknessInput.Ratio();
		float height = heightInput.Ratio();
		float angle = angleInput.Ratio();
		// The margin is 1% of SizeX and is used on both axes, so SizeX 200 gives a margin of 2.
		float margin = AppSettings.GetSelectedMachine().SizeX / 100f;
		// Usable width and depth leave out the dead zones, but when SectionDeadZone is false the
		// full machine size is used instead.
		float width = AppSettings.GetSelectedMachine().SizeX - AppSettings.GetSelectedMachine().DeadzoneXmin - AppSettings.GetSelectedMachine().DeadzoneXmax;
		float depth = AppSettings.GetSelectedMachine().SizeY - AppSettings.GetSelectedMachine().DeadzoneYmin - AppSettings.GetSelectedMachine().DeadzoneYmax;
		if (!AppSettings.GetSelectedMachine().SectionDeadZone)
		{
			float sizeX = AppSettings.GetSelectedMachine().SizeX;
			float sizeY = AppSettings.GetSelectedMachine().SizeY;
			width = sizeX;
			depth = sizeY;
		}
		int countX = (int)countXInput.Ratio();
		int countY = (int)countYInput.Ratio();
		float minThickness = minSizeInput.Ratio();
		float minCell = minThickness * 4f;
		// The pitch spreads the usable span, less both margins and one pillar thickness, over
		// count intervals. Example: width 200, margin 2, thickness 4 and countX 3 give (200 − 4 −
		// 4) / 3 = 64.
		float cellX = (width - 2f * margin - thickness) / (float)countX;
		float cellY = (depth - 2f * margin - thickness) / (float)countY;
		// The drop is how far below height each span starts: tan(angle) times each pitch, taking
		// the larger product. At 45° with pitches 64 and 50 it is 64.
		float drop = (float)System.Math.Max(Math.Tan(angle * (Math.PI / 180.0)) * (double)cellX, Math.Tan(angle * (Math.PI / 180.0)) * (double)cellY);
		// The first pillar centre starts at the volume's left edge, −SizeX/2, and moves past
		// DeadzoneXmin when SectionDeadZone is set. It then moves by the margin and half a
		// thickness, so SizeX 200, no dead zone, margin 2 and thickness 4 give −100 + 2 + 2 = −96.
		float x = (0f - AppSettings.GetSelectedMachine().SizeX) / 2f + (AppSettings.GetSelectedMachine().SectionDeadZone ? AppSettings.GetSelectedMachine().DeadzoneXmin : 0f) + margin + thickness / 2f;
		float y = (0f - AppSettings.GetSelectedMachine().SizeY) / 2f + (AppSettings.GetSelectedMachine().SectionDeadZone ? AppSettings.GetSelectedMachine().DeadzoneYmin : 0f) + margin + thickness / 2f;
		// Inclusive bounds give countX + 1 columns and countY + 1 rows of grid points.
		for (int i = 0; i <= countX; i++)
		{
			bool evenX = (i & 1) == 0;
			for (int j = 0; j <= countY; j++)
			{
				bool evenY = (j & 1) == 0;
				// Pillars stand only where i and j share parity, forming a checkerboard. With
				// counts 2 × 2 they go at (0,0), (0,2), (1,1), (2,0) and (2,2).
				if ((evenX && evenY) || (!evenX && !evenY))
				{
					WireBox pillar = new WireBox(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x, y, 0f), new Vector3(x, y, height), thickness, thickness);
					list.Add(pillar);
					// Each x or y neighbour has the other parity and holds no pillar. Spans run
					// from height − drop at the pillar up to full height, one pitch plus half a
					// thickness toward that neighbour, so spans from the surrounding pillars meet
					// over it. The index checks skip spans that would leave the grid.
					if (i < countX)
					{
						BranchMesh branchRight = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x, y, height - drop), new Vector3(x + cellX + thickness / 2f, y, height), new Vector3(x, y, height), thickness / 2f);
						list.Add(branchRight);
					}
					if (i > 0)
					{
						BranchMesh branchLeft = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x, y, height - drop), new Vector3(x - cellX - thickness / 2f, y, height), new Vector3(x, y, height), thickness / 2f);
						list.Add(branchLeft);
					}
					if (j < countY)
					{
						BranchMesh branchUp = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x, y, height - drop), new Vector3(x, y + cellY + thickness / 2f, height), new Vector3(x, y, height), thickness / 2f);
						list.Add(branchUp);
					}
					if (j > 0)
					{
						BranchMesh branchDown = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x, y, height - drop), new Vector3(x, y - cellY - thickness / 2f, height), new Vector3(x, y, height), thickness / 2f);
						list.Add(branchDown);
					}
				}
				// Every point except those in the last row and column starts a cell fill, using a
				// sixth of the pillar thickness and slightly under half the drop.
				if (i < countX && j < countY && withBranches)
				{
					AddBranches(list, x, y, cellX, cellY, thickness / 6f, height, drop / 2.05f, minCell, minThickness);
				}
				y += cellY;
			}
			// y returns to the first row, using the same formula, before x moves to the next
			// column.
			y = (0f - AppSettings.GetSelectedMachine().SizeY) / 2f + (AppSettings.GetSelectedMachine().SectionDeadZone ? AppSettings.GetSelectedMachine().DeadzoneYmin : 0f) + margin + thickness / 2f;
			x += cellX;
		}
		FaceMesh mesh = FaceMesh.MergeMeshes(list, AppSettings.GetAppSettings().NodeLineColor);
		BoundingBox bounds = AppSettings.GetSelectedMachine().GetBuildVolumeBounds();
		// The small inflation stops vertices that lie exactly on the volume's faces from failing
		// the test.
		bounds.Inflate(0.001f);
		foreach (Vector3 vertex in mesh.GetVertices())
		{
			// At most one error is raised, since the loop stops at the first vertex outside the
			// volume.
			if (!bounds.OverlapsVector(vertex))
			{
				AppHost.ajqg().__nc21898f3d44c4ad0a2c5edd0(ResourceStrings2.lig(), ItemKind.Error, ValidationResult.Tests);
				break;
			}
		}
		mesh.IsLocked = true;
		return mesh;
	}

	/// <summary>
	/// Adds four spans across one cell, each rising from height − drop at an edge midpoint to full
	/// height just past the cell centre. It then recurses into the four quadrants with half the
	/// thickness and half the drop while either half-size exceeds minCell.
	/// </summary>
	private void AddBranches(System.Collections.Generic.List<Mesh> list, float x, float y, float cellX, float cellY, float thickness, float height, float drop, float minCell, float minThickness)
	{
		// The offset is a twelfth of the x pitch on both axes, so opposite spans overshoot the
		// centre by it and overlap by twice that length.
		float offset = cellX / 12f;
		// The thickness never falls below the min-size input, even as recursion halves it.
		thickness = System.Math.Max(minThickness, thickness);
		BranchMesh first = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x + cellX / 2f, y, height - drop), new Vector3(x + cellX / 2f, y + cellY / 2f + offset, height), new Vector3(x + cellX / 2f, y, height), thickness);
		list.Add(first);
		BranchMesh second = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x + cellX / 2f, y + cellY, height - drop), new Vector3(x + cellX / 2f, y + cellY / 2f - offset, height), new Vector3(x + cellX / 2f, y + cellY, height), thickness);
		list.Add(second);
		BranchMesh third = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x, y + cellY / 2f, height - drop), new Vector3(x + cellX / 2f + offset, y + cellY / 2f, height), new Vector3(x, y + cellY / 2f, height), thickness);
		list.Add(third);
		BranchMesh fourth = new BranchMesh(AppSettings.GetAppSettings().NodeLineColor, new Vector3(x + cellX, y + cellY / 2f, height - drop), new Vector3(x + cellX / 2f - offset, y + cellY / 2f, height), new Vector3(x + cellX, y + cellY / 2f, height), thickness);
		list.Add(fourth);
		float halfX = cellX / 2f;
		float halfY = cellY / 2f;
		// Example: a 64 × 64 cell with min size 0.5 (minCell 2) recurses on cells of 64, 32, 16, 8
		// and 4, stopping at 4 because its half, 2, is not above 2. That is 341 calls and 1364
		// spans per grid cell.
		if (halfY > minCell || halfX > minCell)
		{
			AddBranches(list, x, y, halfX, halfY, thickness / 2f, height, drop / 2f, minCell, minThickness);
			AddBranches(list, x + halfX, y, halfX, halfY, thickness / 2f, height, drop / 2f, minCell, minThickness);
			AddBranches(list, x + halfX, y + halfY, halfX, halfY, thickness / 2f, height, drop / 2f, minCell, minThickness);
			AddBranches(list, x, y + halfY, halfX, halfY, thickness / 2f, height, drop / 2f, minCell, minThickness);
		}
	}
}
