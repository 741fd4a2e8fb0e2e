/*
 * A dialog panel that lists objects as rows of controls, lets the user choose which ones to place
 * and with what name, copy count and scale, and then runs the placement as an ImportBatchTask.
 * Each row's controls sit in parallel lists indexed like objects, and OnEnabledChanged, UpdateRows
 * and StartPlacement all rely on that. Progress and completion come back through callbacks that
 * are run on the UI thread. The SelectionChanged subscription, keyed by ownerId, is removed again
 * in OnClose and Leave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed class PlacementPanel:PanelBase {
	private List<ObjectInspector> objects;

	private SKBitmap defaultImage;

	private SKBitmap placedImage;

	private SKBitmap autoImage;

	private IFrameSettings frameSettings;

	private ToolbarService toolbar;

	private IFrameSettings rowSettings;

	/// <summary>
	/// enabledChecks and the six lists after it get one entry per object, in the order of objects,
	/// so index i in every list belongs to objects[i].
	/// </summary>
	private List<CheckBoxInput> enabledChecks;

	private List<DecimalBox> copyBoxes;

	private List<IOptionItem> nameItems;

	private List<INamedColorItem> rowLabels;

	private List<INamedColorItem> columnLabels;

	private List<ColorBrush> placementBrushes;

	/// <summary>
	/// Holds each row's scale slider, and StartPlacement passes its GetWidth value to SetOpacity.
	/// </summary>
	private List<IFloatSettings> opacitySettings;

	private LabelControl infoLabel;

	private LabelControl hintLabel;

	private IFrameSettings gapSettings;

	private EnumSelector<FCore.code.ImportPartPlacement> placementSelector;

	private CheckBoxInput autoArrangeCheck;

	private CheckBoxInput keepSupportsCheck;

	private ProgressBar progressBar;

	/// <summary>The window the panel is shown in.</summary>
	private IPrintMachine host => dialogWindow;

	/// <summary>The Cancel (close) button of the button row.</summary>
	private Button2 closeButton => dialogCancelButton;

	/// <summary>Owner id of this panel's message subscriptions.</summary>
	private readonly Guid ownerId = Guid.NewGuid();

	private Guid GetOwnerId() => ownerId;

	/// <summary>
	/// One row per object: a check (place it or not), its mesh status, name, number of copies,
	/// scale, size and triangle count; then the placement options, the progress bar and the
	/// button row. The window's save step runs StartPlacement and its close check
	/// CanStartPlacement.
	/// </summary>
	public PlacementPanel(IPrintMachine window, List<ObjectInspector> objects)
		: base(window, "Placement", true, true, false) {
		this.objects = objects;
		defaultImage = IconCache.GetIcon(typeof(StatusIcon), 16);
		placedImage = IconCache.GetIcon(typeof(AlertIcon), 16);
		autoImage = IconCache.GetIcon(typeof(TickMarkPainter), 16);
		ControlFactory f = AppStartup.Controls;
		BuildButtons(true);
		enabledChecks = new List<CheckBoxInput>();
		copyBoxes = new List<DecimalBox>();
		nameItems = new List<IOptionItem>();
		rowLabels = new List<INamedColorItem>();
		columnLabels = new List<INamedColorItem>();
		placementBrushes = new List<ColorBrush>();
		opacitySettings = new List<IFloatSettings>();

		rowSettings = f.CreateFrame(null);
		// There are seven column widths that add up to 100 (6+6+26+12+14+18+18). The header and
		// every object row must supply seven cells in this order.
		rowSettings.SetValues(new float[] { 6f, 6f, 26f, 12f, 14f, 18f, 18f });
		rowSettings.ApplyValues(new object[] { string.Empty, string.Empty, "Name", "Count", "Scale", "Size", "Triangles" });
		foreach (ObjectInspector item in objects) {
			CheckBoxInput check = f.CreateCheckBox(Guid.NewGuid().ToString(), string.Empty, true);
			ColorBrush brush = f.CreateImageBox(16, 16, defaultImage);
			IOptionItem name = f.CreateNamedItem(Guid.NewGuid().ToString(), item.GetName());
			name.SetTitle(item.GetName());
			// Copies start at 1 within 1..1000 in steps of 1. Scale starts at 1x within 0.01..100
			// in steps of 0.01.
			DecimalBox copies = f.CreateIntSlider(Guid.NewGuid().ToString(), 1, 1, 1000, 1, string.Empty);
			IFloatSettings scale = f.CreateSlider(Guid.NewGuid().ToString(), 1f, 0.01f, 100f, 0.01f, "x");
			BoundingBox2 bounds = item.GetBounds();
			// Without bounds the size is zero and shows as 0.0 x 0.0 x 0.0 mm. Otherwise each
			// extent is max minus min at one decimal, so 12.34 shows as 12.3.
			Vector33 size = bounds != null ? bounds.GetMax() - bounds.GetMin() : Vector33.Zero;
			INamedColorItem sizeLabel = f.CreateLabel(size.X.ToString("0.0") + " x " + size.Y.ToString("0.0") + " x " + size.Z.ToString("0.0") + " mm");
			INamedColorItem countLabel = f.CreateLabel(item.GetLayer().ToString());
			enabledChecks.Add(check);
			placementBrushes.Add(brush);
			nameItems.Add(name);
			copyBoxes.Add(copies);
			opacitySettings.Add(scale);
			rowLabels.Add(sizeLabel);
			columnLabels.Add(countLabel);
			rowSettings.ApplyValues(new object[] { check, brush, name, copies, scale, sizeLabel, countLabel });
		}
		infoLabel = f.CreateGroup(objects.Count.ToString() + " objects");
		infoLabel.SetContent(rowSettings);
		toolbar = f.CreateScrollPanel(300);
		toolbar.AddItem(infoLabel);

		placementSelector = f.CreateEnumSelector<FCore.code.ImportPartPlacement>("Placement", string.Empty);
		autoArrangeCheck = f.CreateCheckBox("LinkedCopies", "Linked copies");
		keepSupportsCheck = f.CreateCheckBox("RepairMeshes", "Repair meshes with errors", true);
		progressBar = f.CreateProgressBar();
		gapSettings = f.CreateFrame(null);
		gapSettings.SetValues(new float[] { 100f });
		gapSettings.ApplyValues(new object[] { placementSelector });
		gapSettings.ApplyValues(new object[] { autoArrangeCheck });
		gapSettings.ApplyValues(new object[] { keepSupportsCheck });
		gapSettings.ApplyValues(new object[] { progressBar });
		hintLabel = f.CreateGroup("Options");
		hintLabel.SetContent(gapSettings);
		// The outer frame stacks the scrolling object list, the options group and the button row,
		// and it is the one item added to the host.
		frameSettings = f.CreateFrame(null);
		frameSettings.SetValues(new float[] { 100f });
		frameSettings.ApplyValues(new object[] { toolbar });
		frameSettings.ApplyValues(new object[] { hintLabel });
		frameSettings.ApplyValues(new object[] { buttonRow });
		((IToolItem)host).AddItems(new IPersistable[] { frameSettings });

		// Handlers are attached only after all rows exist. UpdateRows runs last so the status
		// icons match the meshes as soon as the panel opens.
		SubscribeCheckBoxes();
		host.SetCanSave(new Func<bool>(StartPlacement));
		host.SetCanClose(new Func<bool>(CanStartPlacement));
		MessageBus.GetInstance().Subscribe<SelectionChanged>(new Action<SelectionChanged>(OnSelectionChanged), GetOwnerId());
		UpdateRows();
	}

	private void SubscribeCheckBoxes() {
		foreach (CheckBoxInput check in enabledChecks) {
			check.AddValueChangedHandler(new EventHandler(OnEnabledChanged));
		}
	}

	/// <summary>
	/// Maps the sender back to its row and switches that row's other six controls on or off with
	/// the check. The check itself stays active so the row can be re-enabled, and senders not in
	/// enabledChecks are ignored.
	/// </summary>
	private void OnEnabledChanged(object src, EventArgs e) {
		if (src == null) {
			return;
		}
		int num = enabledChecks.IndexOf((CheckBoxInput)src);
		if (num == -1) {
			return;
		}
		bool flag = enabledChecks[num].GetValue();
		copyBoxes[num].SetActive(flag);
		nameItems[num].SetActive(flag);
		opacitySettings[num].SetActive(flag);
		columnLabels[num].SetActive(flag);
		rowLabels[num].SetActive(flag);
		placementBrushes[num].SetActive(flag);
	}

	private void OnSelectionChanged(SelectionChanged message) {
		UpdateRows();
	}

	private void UpdateRows() {
		// num also advances for excluded objects, which keeps it aligned with the per-row lists.
		int num = 0;
		foreach (ObjectInspector item in objects) {
			if (item.Source.IsExcluded()) {
				num++;
				continue;
			}
			// Only objects with exactly one mesh get a status update. A marked mesh shows the
			// alert image with its summary as tooltip and stays unlocked; any other mesh shows the
			// tick image and is locked. Either way the object is marked not enabled.
			if (item.Source.GetMeshes().Count == 1) {
				MeshModel mesh = item.Source.GetMeshes()[0];
				if (mesh != null) {
					if (mesh.HasMarks()) {
						item.SetIsLocked(false);
						placementBrushes[num].SetImage(placedImage);
						placementBrushes[num].SetTooltip(mesh.BuildSummary(true));
					} else {
						item.SetIsLocked(true);
						placementBrushes[num].SetImage(autoImage);
						placementBrushes[num].SetTooltip(string.Empty);
					}
					item.IsEnabled = false;
					host.Refresh();
				}
			}
			num++;
		}
		// If no object is still enabled, the start button is activated and retitled. This also
		// holds for an empty objects list, since 0 equals 0.
		if (objects.Count(oo => !oo.IsEnabled) == objects.Count) {
			startButton.SetActive(true);
			startButton.SetTitle(LocalizedStrings.LocalizedText284());
		}
	}

	/// <summary>
	/// OnClose and Leave both drop every subscription made under ownerId, so UpdateRows stops
	/// running on selection changes.
	/// </summary>
	protected override void OnClose(object src, EventArgs e) {
		MessageHub hub = MessageBus.GetInstance();
		hub.UnsubscribeOwner(GetOwnerId());
	}

	protected override void Leave(object a, EventArgs e) {
		MessageHub hub = MessageBus.GetInstance();
		hub.UnsubscribeOwner(GetOwnerId());
	}

	/// <summary>
	/// Copies the name, scale and copy count into each checked object, then starts one
	/// ImportBatchTask over them with the linked-copies, placement and repair options. Both paths
	/// return false.
	/// </summary>
	public bool StartPlacement() {
		List<ObjectInspector> list = new List<ObjectInspector>();
		for (int i = 0; i < objects.Count; i++) {
			if (enabledChecks[i].GetValue()) {
				objects[i].SetName(nameItems[i].GetTitle());
				objects[i].SetOpacity(opacitySettings[i].GetWidth());
				objects[i].SetCopies(copyBoxes[i].GetValue());
				list.Add(objects[i]);
			}
		}
		if (list.Count == 0) {
			AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText2902(), LocalizedStrings.LocalizedText2902());
			return false;
		}
		SceneState.SetActiveWorkspace(new ImportBatchTask(list, new ExportContext2(OnPlacementFinished), new LogCallback(ReportProgress), autoArrangeCheck.GetValue(), placementSelector.GetSelectedValue(), keepSupportsCheck.GetValue()));
		SceneState.GetActiveWorkspace().Start2(false);
		startButton.SetActive(false);
		host.SetInteractive(false);
		return false;
	}

	/// <summary>
	/// While a task is running this returns false, so the window stays open. If the user confirms,
	/// both buttons are disabled, the host is made interactive and the task is cancelled. With no
	/// running task it returns true.
	/// </summary>
	public bool CanStartPlacement() {
		if (SceneState.GetActiveWorkspace() != null && SceneState.GetActiveWorkspace().IsRunning()) {
			if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.ConfirmCancelText(), LocalizedStrings.ConfirmCancelText())) {
				closeButton.SetActive(false);
				startButton.SetActive(false);
				host.SetInteractive(true);
				SceneState.GetActiveWorkspace().Cancel();
			}
			return false;
		}
		return true;
	}

	private void ReportProgress(string stage, int current, int total, string detail) {
		// Control updates go through InvokeOnUiThread, and detail is appended only when it is
		// non-empty.
		SelectionHelper.InvokeOnUiThread(() => {
			progressBar.SetValue(MathUtil.Percent(current, total));
			statusLabel.SetTitle(current.ToString(EncodedStringTable.LookupString(-2032468332)) + EncodedStringTable.LookupString(-2032513870) + total.ToString(EncodedStringTable.LookupString(-2032468332)) + EncodedStringTable.LookupString(-2032651420) + stage);
			if (!string.IsNullOrEmpty(detail)) {
				statusLabel.SetTitle(statusLabel.GetTitle() + EncodedStringTable.LookupString(-2032651420) + detail);
			}
		});
	}

	private void OnPlacementFinished(bool keepOpen, string message) {
		SelectionHelper.InvokeOnUiThread(() => {
			progressBar.SetValue(0);
			statusLabel.SetTitle(string.Empty);
			// The message must be logged before the active workspace is cleared, because
			// afterwards GetActiveWorkspace no longer returns this task.
			SceneState.GetActiveWorkspace()?.WriteLog(message);
			SceneState.SetActiveWorkspace(null);
			closeButton.SetActive(true);
			startButton.SetActive(true);
			host.SetInteractive(true);
			// Once the buttons and host are re-enabled, an OptionFlags message with all six flags
			// true is published, and the panel closes unless keepOpen is set.
			MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, true, true, true, true));
			if (!keepOpen) {
				Close();
			}
		});
	}

	public override void Dispose() {
		base.Dispose();
	}
}
