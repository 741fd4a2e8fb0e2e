/*
 * Shows hollowing and mesh-reduction settings for the current selection and starts the hollow
 * command on it. BuildLayout creates the controls, and OnInitializeLayout routes their change
 * events through ColumnValueChange to RefreshView; a ChangedMessage2 on the message bus also
 * triggers RefreshView. RefreshView enables the panels according to the selection size, shows the
 * largest cell size over the selected models, and shows a warning when a model is too small for
 * the chosen resolution or wall thickness. OnSaveRequested copies the control values into a
 * HollowSettings object and passes it to HollowOperation. OnWorkCompleted then logs the result on
 * the UI thread and records it in undo history.
 */
using FCore.objects;
using System;
using System.Linq;

/// <summary>
/// 抽壳参数面板
/// </summary>
internal sealed class PageCacheSettingsView : ProgressPageBase
{
	private LabelControl hollowPanel;

	private IFrameSettings hollowGrid;

	private INamedColorItem descriptionLabel;

	private INamedColorItem wallThicknessLabel;

	private IFloatSettings wallThicknessInput;

	private INamedColorItem resolutionLabel;

	private ComboControl resolutionInput;

	private INamedColorItem cellSizeLabel;

	private CheckBoxInput afterFinishCheckBox;

	private LabelControl reducePanel;

	private IFrameSettings reduceGrid;

	private CheckBoxInput reduceMeshCheckBox;

	private INamedColorItem reduceByLabel;

	private ComboControl reduceByInput;

	/// <summary>
	/// Set to warning style in BuildLayout; RefreshView hides it on each pass and shows it, with a
	/// message, when a selected model fails one of the size checks.
	/// </summary>
	private INamedColorItem jgs;

	public PageCacheSettingsView(IToolItem toolItem)
		: base(toolItem, LocalizedStrings.ResourceText112(), typeof(SphereIconDrawing))
	{
		// RefreshView reads the controls, so the UI is initialised before the subscription and
		// before the first refresh.
		InitializeUI();
		// The subscription is keyed by this instance's id, so the view refreshes whenever a
		// ChangedMessage2 is published.
		MessageBus.GetInstance().Subscribe<ChangedMessage2>(delegate(ChangedMessage2 d)
		{
			this.RefreshView();
		}, GetInstanceId());
		RefreshView();
	}

	/// <summary>
	/// 加载样式
	/// </summary>
	protected override void BuildLayout()
	{
		InitializeControls(true);
		hollowPanel = AppStartup.Controls.FAddDialogPanel(LocalizedStrings.ResourceText113(), null);
		hollowGrid = AppStartup.Controls.FAddThinListView(null);
		descriptionLabel = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.ResourceText107());
		wallThicknessLabel = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.ResourceText1302());
		wallThicknessInput = AppStartup.Controls.FAddFloatBox(EncodedStringTable.LookupString(-2032614209), 1f, 0.05f, 50f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
		resolutionLabel = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.LocalizedText1892());
		resolutionInput = AppStartup.Controls.FAddComboBox(EncodedStringTable.LookupString(-2032614222), 100, 100, 400, 1, EncodedStringTable.LookupString(-2032502504), false, string.Empty);
		resolutionInput.FSetMaxMin(0);
		cellSizeLabel = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.LocalizedText280());
		afterFinishCheckBox = AppStartup.Controls.FAddCheckBox(EncodedStringTable.LookupString(-2032614271), LocalizedStrings.LocalizedText2983(), false, string.Empty);
		jgs = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.ResourceText1312());
		jgs.SetParent(MessageButtons.Warning);
		hollowGrid.SetValues(new float[2] { 40f, 60f });
		hollowGrid.ApplyValues(new object[1] { descriptionLabel });
		hollowGrid.ApplyValues(new object[2] { wallThicknessLabel, wallThicknessInput });
		hollowGrid.ApplyValues(new object[2] { resolutionLabel, resolutionInput });
		hollowGrid.ApplyValues(new object[1] { cellSizeLabel });
		hollowGrid.ApplyValues(new object[1] { jgs });
		hollowGrid.ApplyValues(new object[1] { afterFinishCheckBox });
		hollowPanel.FAddControl(hollowGrid);
		reducePanel = AppStartup.Controls.FAddDialogPanel(LocalizedStrings.LocalizedText1532(), null);
		reduceGrid = AppStartup.Controls.FAddThinListView(null);
		reduceMeshCheckBox = AppStartup.Controls.FAddCheckBox(EncodedStringTable.LookupString(-2032614168), LocalizedStrings.LocalizedText1522(), true, string.Empty);
		reduceByInput = AppStartup.Controls.FAddComboBox(EncodedStringTable.LookupString(-2032614147), 20, 0, 100, 1, EncodedStringTable.LookupString(-2032502504), false, string.Empty);
		reduceByLabel = AppStartup.Controls.FAddFTListViewWithLabels(LocalizedStrings.LocalizedText1502());
		reduceGrid.SetValues(new float[2] { 40f, 60f });
		reduceGrid.ApplyValues(new object[1] { reduceMeshCheckBox });
		reduceGrid.ApplyValues(new object[1] { reduceByLabel });
		reduceGrid.ApplyValues(new object[1] { reduceByInput });
		reducePanel.FAddControl(reduceGrid);
		// Both panels are handed to the owner together with the base class's tableLayout, in this
		// order.
		Owner.AddItems(new IPersistable[3] { hollowPanel, reducePanel, tableLayout });
	}

	/// <summary>
	/// 控件状态改变事件绑定
	/// </summary>
	protected override void OnInitializeLayout()
	{
		// All four inputs share one handler, so any edit recomputes the cell size and warnings.
		resolutionInput.AddChanged(ColumnValueChange);
		reduceMeshCheckBox.AddCheckedChanged(ColumnValueChange);
		reduceByInput.AddChanged(ColumnValueChange);
		wallThicknessInput.AddChanged(ColumnValueChange);
	}

	protected override void OnSaveRequested(object sender, EventArgs e)
	{
		// While work is running, a save request only refreshes the status and starts nothing new.
		if (!isBusy)
		{
			// Stops if the selection is not confirmed and queued.
			if (!SelectionHelper.ConfirmAndQueueItems(SceneState.GetSelectionForEdit().ToList()))
			{
				return;
			}
			// The settings are filled from the current control values, together with a fresh copy
			// of the selection.
			HollowSettings m = new HollowSettings();
			m.ReduceBy = reduceByInput.GetWidth();
			m.ReduceMesh = reduceMeshCheckBox.GetWidth();
			m.WallThickness = wallThicknessInput.GetWidth();
			m.Resolution = resolutionInput.GetWidth();
			m.selectedParts = SceneState.GetSelectionForEdit().ToList();
			BeginProcessing();
			// ReportProgress receives log output and OnWorkCompleted receives the result; any
			// result other than BackgroundWorkStarted clears the status at once.
			if (((HollowOperation)AppHost.FindCommand(nameof(HollowOperation))).ExecuteAsync(new LogCallback(ReportProgress), new MessageCallback(OnWorkCompleted), m) != CommandResult.BackgroundWorkStarted)
			{
				SetStatus(null);
			}
		}
		else
		{
			RefreshStatus();
		}
	}

	private void OnWorkCompleted(bool isSilent, object payload, string message)
	{
		// All work runs on the UI thread. The message is always logged. A non-silent run with an
		// empty message counts as success: its payload is cast to CompositeGroup and added to undo
		// history, and TransparentMode may then be clicked. EndWork runs in every case.
		SelectionHelper.InvokeOnUiThread(delegate
		{
			SceneState.GetActiveWorkspace().WriteLog(message);
			if (!isSilent && string.IsNullOrEmpty(message))
			{
				CompositeGroup item = (CompositeGroup)payload;
				SceneState.undoHistory.AddToHistory(item, false);
				if (this.afterFinishCheckBox.GetWidth())
				{
					CommandRegistry.TransparentMode.PerformClick();
				}
			}
			base.EndWork(null);
		});
	}

	private void ColumnValueChange(object sender, EventArgs e)
	{
		// isCollapsed is true while RefreshView runs, so change events raised by its own control
		// updates do not start a nested refresh.
		if (!this.isCollapsed)
		{
			this.RefreshView();
		}
	}

	/// <summary>
	/// 加载参数
	/// </summary>
	protected override void RefreshView()
	{
		if (SceneState.GetActiveWorkspace() != null)
		{
			return;
		}
		// Raised here and lowered at the end of the method, so ColumnValueChange ignores events
		// fired in between.
		isCollapsed = true;
		SetControlsEnabled(SceneState.CountSelectionSize() > 0);
		// The reduce-by combo is active only while the reduce-mesh box is checked.
		reduceByInput.SetActive(reduceMeshCheckBox.GetWidth());
		jgs.SetVisible(false);
		if (SceneState.CountSelectionSize() > 0)
		{
			// Holds the largest cell size over all selected models; a starting value of
			// float.MinValue lets the first model always replace it.
			float num = float.MinValue;
			foreach (ObjectGroup model in SceneState.GetSelectionForEdit())
			{
				float num2 = MarchingCubesMesher.ComputeCellSize(model.GetPrimaryBounds().GetSize(), resolutionInput.GetWidth() / 3 - 33);
				Vector33 dimension = model.GetPrimaryBounds().GetSize();
				float num3 = Math.Min(dimension.Z, Math.Min(dimension.X, dimension.Y));
				num = Math.Max(num2, num);
				// A smallest side under four cells triggers the first warning; e.g. a smallest
				// side of 2 with cell size 0.6 gives 3.3. Once shown, the label stays visible for
				// the rest of the loop, and a later model can replace its text.
				if (num3 / num2 < 4f)
				{
					jgs.SetVisible(true);
					jgs.SetTitle(LocalizedStrings.LocalizedText0103());
				}
				else if (wallThicknessInput.GetWidth() > num3 / 3f)
				{
					// Reached only when the cell check passes: a wall thickness above a third of
					// the smallest side, e.g. 2.5 against a side of 6 (limit 2), shows this
					// warning.
					jgs.SetTitle(LocalizedStrings.ResourceText111());
					jgs.SetVisible(true);
				}
			}
			// Shows the maximum cell size, formatted with string-table text.
			cellSizeLabel.SetTitle(LocalizedStrings.LocalizedText280() + EncodedStringTable.LookupString(-2032513257) + num.ToString(EncodedStringTable.LookupString(-2032455047)) + EncodedStringTable.LookupString(-2032614195));
		}
		else
		{
			cellSizeLabel.SetTitle(string.Empty);
		}
		isCollapsed = false;
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	/// <summary>
	/// 设置控件启用状态
	/// </summary>
	protected override void SetControlsEnabled(bool enabled)
	{
		base.SetControlsEnabled(enabled);
		// Extends the base behaviour by also enabling or disabling both settings panels.
		hollowPanel.SetActive(enabled);
		reducePanel.SetActive(enabled);
	}
}
