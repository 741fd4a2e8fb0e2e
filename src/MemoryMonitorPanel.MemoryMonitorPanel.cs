using System;
using System.Linq;
using FCore.objects;

internal sealed class MemoryMonitorPanel : ProgressPageBase {

	private LabelControl groupLabel;

	private IFrameSettings layoutTable;

	private INamedColorItem headerLabel;

	private INamedColorItem detailLabel;

	private ComboControl qualityInput;

	private IFloatSettings cellSizeInput;

	private INamedColorItem offsetLabel;

	private IFloatSettings offsetInput;

	private INamedColorItem estimateLabel;

	private INamedColorItem warningLabel;

	private float estimateLimit = 4f;

	public MemoryMonitorPanel(IToolItem owner) : base(owner, LocalizedStrings.LocalizedText0453(), typeof(TriangleIconDrawing))
	{
		InitializeUI();
		// Every ChangedMessage2 refreshes the estimate. The subscription is keyed by this panel's
		// instance id.
		MessageBus.GetInstance().Subscribe<ChangedMessage2>((ChangedMessage2 message) =>
		{
			RefreshView();
		}, GetInstanceId());
		RefreshView();
	}

	protected override void BuildLayout()
	{
		InitializeControls(true);
		groupLabel = AppStartup.notifier.CreateGroupLabel(LocalizedStrings.LocalizedText0453(), null);
		layoutTable = AppStartup.notifier.CreateTable(null);
		headerLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText0463());
		detailLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText1892());
		qualityInput = AppStartup.notifier.CreateIntegerInput(EncodedStringTable.LookupString(-2032599811), 100, 100, 300, 1, EncodedStringTable.LookupString(-2032502504), false, string.Empty);
		cellSizeInput = AppStartup.notifier.CreateFloatInput(EncodedStringTable.LookupString(-2032599824), 0.1f, 0.01f, 5f, 0.01f, EncodedStringTable.LookupString(-2032500861), string.Empty);
		offsetLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText276());
		offsetInput = AppStartup.notifier.CreateFloatInput(EncodedStringTable.LookupString(-2032599168), 0f, -5f, 5f, 0.1f, EncodedStringTable.LookupString(-2032500861), string.Empty);
		estimateLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.LocalizedText0473());
		warningLabel = AppStartup.notifier.CreateLabel(LocalizedStrings.ResourceText1312());
		warningLabel.SetParent(MessageButtons.Info);
		layoutTable.SetValues(new float[] { 60f, 40f });
		layoutTable.ApplyValues(new object[] { headerLabel });
		layoutTable.ApplyValues(new object[] { LocalizedStrings.LocalizedText0473(), cellSizeInput });
		layoutTable.ApplyValues(new object[] { offsetLabel, offsetInput });
		layoutTable.ApplyValues(new object[] { estimateLabel });
		layoutTable.ApplyValues(new object[] { warningLabel });
		groupLabel.SetContent(layoutTable);
		Owner.AddItems(new IPersistable[] { groupLabel, tableLayout });
	}

	protected override void OnInitializeLayout()
	{
		qualityInput.AddChanged(OnQualityChanged);
		cellSizeInput.AddChanged(OnCellSizeChanged);
	}

	protected override void OnSaveRequested(object sender, EventArgs e)
	{
		if (!isBusy)
		{
			// If the selection is not confirmed, nothing is queued and no progress starts.
			if (!SelectionHelper.ConfirmAndQueueItems(SceneState.GetSelectionForEdit().ToList()))
			{
				return;
			}
			// Cell size and offset are passed as float values read now, so later edits to the
			// inputs do not reach a task already created.
			SceneState.SetActiveWorkspace(new ProcessingTask(ReportProgress, OnTaskFinished, SceneState.GetSelectionForEdit().ToList(), cellSizeInput.GetWidth(), offsetInput.GetWidth()));
			BeginProgress();
			SceneState.GetActiveWorkspace().Start2(false);
		}
		else
		{
			RefreshStatus();
		}
	}

	private void OnTaskFinished(bool cancelled, object result, string message)
	{
		// All work here runs on the UI thread. Progress completes whether the task succeeded,
		// failed or was cancelled.
		SelectionHelper.InvokeOnUiThread(delegate
		{
			SceneState.GetActiveWorkspace().WriteLog(message);
			// Only an uncancelled run with an empty message counts as success. Its result must be
			// a CompositeGroup, which goes onto the undo stack.
			if (!cancelled && string.IsNullOrEmpty(message))
			{
				CompositeGroup group = (CompositeGroup)result;
				SceneState.undoHistory.Push(group, false);
			}
			base.CompleteProgress(null);
		});
	}

	private void OnQualityChanged(object sender, EventArgs e)
	{
		// isCollapsed is true while RefreshView runs, so input changes made during a refresh do
		// not start another one.
		if (!isCollapsed)
		{
			RefreshView();
		}
	}

	private void OnCellSizeChanged(object sender, EventArgs e)
	{
		if (!isCollapsed)
		{
			RefreshView();
		}
	}

	protected override void RefreshView()
	{
		// No estimate is shown while a task is active.
		if (SceneState.GetActiveWorkspace() != null)
		{
			return;
		}
		isCollapsed = true;
		SetInteractive(SceneState.CountSelectionSize() > 0);
		warningLabel.SetVisible(false);
		if (SceneState.CountSelectionSize() > 0L)
		{
			Vector33 largest = Vector33.Empty;
			// Picks the selected object with the longest bounding-box diagonal. The Empty test
			// makes the first object win unconditionally.
			foreach (ObjectGroup item in SceneState.GetSelectionForEdit())
			{
				if (item.GetPrimaryBounds().GetSize().GetLength() > largest.GetLength() || largest == Vector33.Empty)
				{
					largest = item.GetPrimaryBounds().GetSize();
				}
			}
			if (largest != Vector33.Empty)
			{
				// The cell size input has a minimum of 0.01, so the divisor is not zero when it
				// comes from that input.
				float cellsX = largest.X / cellSizeInput.GetWidth();
				float cellsY = largest.Y / cellSizeInput.GetWidth();
				float cellsZ = largest.Z / cellSizeInput.GetWidth();
				// Example: a 100 x 100 x 100 box at cell size 0.1 gives 1000 cells per axis and
				// 1e9 cells in all. That is 6 seconds, above the 4-second limit, so it shows as a
				// warning.
				float seconds = 6f * (cellsX * cellsY * cellsZ) / 1E+09f;
				estimateLabel.SetTitle(LocalizedStrings.EstimatedTimeText() + EncodedStringTable.LookupString(-2032513257) + seconds.ToString(EncodedStringTable.LookupString(-2032503455)) + EncodedStringTable.LookupString(-2032599869));
				if (seconds > estimateLimit)
				{
					estimateLabel.SetParent(MessageButtons.Warning);
				}
				else
				{
					estimateLabel.SetParent(MessageButtons.Success);
				}
			}
		}
		else
		{
			estimateLabel.SetTitle(EncodedStringTable.LookupString(-2032513257));
		}
		isCollapsed = false;
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	protected override void SetInteractive(bool enabled)
	{
		base.SetInteractive(enabled);
		groupLabel.SetActive(enabled);
	}
}
