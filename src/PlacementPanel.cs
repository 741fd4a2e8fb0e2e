using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// Panel listing objects to copy. The per-row lists are indexed in parallel with objects and must
/// be at least as long.
/// </summary>
internal sealed class PlacementPanel:PanelBase {
	private List<ObjectInspector> objects;

	private SKBitmap defaultImage;

	private SKBitmap placedImage;

	private SKBitmap autoImage;

	private IFrameSettings frameSettings;

	private ToolbarService toolbar;

	private IFrameSettings rowSettings;

	private List<CheckBoxInput> enabledChecks;

	private List<DecimalBox> copyBoxes;

	private List<IOptionItem> nameItems;

	private List<INamedColorItem> rowLabels;

	private List<INamedColorItem> columnLabels;

	private List<ColorBrush> placementBrushes;

	private List<IFloatSettings> opacitySettings;

	private LabelControl infoLabel;

	private LabelControl hintLabel;

	private IFrameSettings gapSettings;

	private EnumSelector<FCore.code.ImportPartPlacement> placementSelector;

	private CheckBoxInput autoArrangeCheck;

	private CheckBoxInput keepSupportsCheck;

	private ProgressBar progressBar;

	private void SubscribeCheckBoxes() {
		foreach (CheckBoxInput check in enabledChecks) {
			check.AddValueChangedHandler(new EventHandler(OnEnabledChanged));
		}
	}

	private void OnEnabledChanged(object src, EventArgs e) {
		if (src == null) {
			return;
		}
		// Maps the sender back to its row. A sender not found in enabledChecks is ignored.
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
		int num = 0;
		foreach (ObjectInspector item in objects) {
			// Excluded objects still advance num so that it keeps matching the row index.
			if (item.Source.IsExcluded()) {
				num++;
				continue;
			}
			// Only objects whose single modifier is a Mesh get their placement icon refreshed.
			if (item.Source.GetModifiers().Count == 1) {
				Mesh mesh = item.Source.GetModifiers()[0] as Mesh;
				if (mesh != null) {
					if (mesh.HasPlacement()) {
						item.SetIsLocked(false);
						placementBrushes[num].SetImage(placedImage);
						placementBrushes[num].SetTooltip(mesh.GetPlacementText(true));
					} else {
						item.SetIsLocked(true);
						placementBrushes[num].SetImage(autoImage);
						placementBrushes[num].SetTooltip(string.Empty);
					}
					item.IsEnabled = false;
					host.Refresh(placementBrushes[num]);
				}
			}
			num++;
		}
		// Start is re-enabled only when no object is enabled. This is also true when objects is
		// empty.
		if (objects.Count(oo => !oo.IsEnabled) == objects.Count) {
			startButton.SetActive(true);
			startButton.SetTitle(LocalizedStrings.LocalizedText284());
		}
	}

	/// <summary>
	/// Closing and leaving both drop every subscription of this owner.
	/// </summary>
	protected override void OnClose(object src, EventArgs e) {
		MessageHub hub = MessageBus.GetInstance();
		hub.UnsubscribeOwner(GetOwnerId());
	}

	protected override void Leave(object a, EventArgs e) {
		MessageHub hub = MessageBus.GetInstance();
		hub.UnsubscribeOwner(GetOwnerId());
	}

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
		// With nothing enabled, a message is shown and the scene is left untouched.
		if (list.Count == 0) {
			AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.LocalizedText2902(), LocalizedStrings.LocalizedText2902());
			return false;
		}
		SceneState.SetActiveWorkspace(new ImportBatchTask(list, new ExportContext2(OnPlacementFinished), new LogCallback(ReportProgress), autoArrangeCheck.GetValue(), placementSelector.GetSelectedValue(), keepSupportsCheck.GetValue()));
		SceneState.GetActiveWorkspace().Start2(false);
		// Start stays off and the host non-interactive until OnPlacementFinished restores them.
		startButton.SetActive(false);
		host.SetInteractive(false);
		return false;
	}

	public bool CanStartPlacement() {
		// While a task runs, this offers cancelling instead and returns false whether or not the
		// user confirms.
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
		// Controls are updated through InvokeOnUiThread because the callback may be raised from
		// the running task.
		SelectionHelper.InvokeOnUiThread(() => {
			progressBar.SetValue(MathUtil.Percent(current, total));
			// Current and total share one number format and are joined to the stage by looked-up
			// separators.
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
			// Writes the message before the workspace is cleared. The ?. operator skips it when no
			// workspace is active.
			SceneState.GetActiveWorkspace()?.WriteLog(message);
			SceneState.SetActiveWorkspace(null);
			closeButton.SetActive(true);
			startButton.SetActive(true);
			host.SetInteractive(true);
			// Subscribers are notified after the controls are restored and before any close.
			MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, true, true, true, true, true));
			// When keepOpen is false, the host closes once the controls are restored.
			if (!keepOpen) {
				host.Close();
			}
		});
	}

	public override void Dispose() {
		base.Dispose();
	}
}
