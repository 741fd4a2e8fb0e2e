/*
 * Runs a printer-connection panel. It shows or hides controls according to the capabilities the
 * connector's host reports, wires control events and connector callbacks to handlers, and runs
 * each device operation as an awaited connector call. Most click handlers follow one pattern: lock
 * the panel with SetControlsEnabled(false), await the connector, unlock with
 * SetControlsEnabled(true), then call Report on the OperationResult. Unlocking runs
 * UpdateControls, which sets what is active from the connector's connected, ready, busy and
 * stopping states. The operationRunning and isLocked fields are shared across handlers, and
 * AttachEvents needs connector to be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fprinterconnect;
using SkiaSharp;

internal sealed partial class PrinterPanel : PanelBase
{
	/// <summary>
	/// Source of every device operation, capability query and state check; only ApplyCapabilities
	/// and the verbose-log handler test it for null, and the other members dereference it directly.
	/// </summary>
	private DeviceConnector connector;

	private readonly DialogBase fileDialog;

	/// <summary>
	/// Set around the calls in PauseClicked and StartClicked; while true, RefreshState skips
	/// UpdateControls so a state event cannot reactivate buttons during the call.
	/// </summary>
	private bool operationRunning;

	/// <summary>
	/// True from SetControlsEnabled(false) until SetControlsEnabled(true) finishes; CanLeave
	/// refuses while it is set.
	/// </summary>
	private bool isLocked;

	private IDocumentStore documentStore;

	private IFrameSettings connectionFrame;

	private IFrameSettings deviceFrame;

	private IFrameSettings profileFrame;

	private IFrameSettings jobFrame;

	private IFrameSettings controlFrame;

	private CheckBoxInput showLogCheckBox;

	private CheckBoxInput verboseLogCheckBox;

	private IOptionItem logText;

	private Button2 clearLogButton;

	private LabelControl logLabel;

	private IFrameSettings logFrame;

	private MachineSelectorBase<FDevice> deviceSelector;

	private Button2 refreshDevicesButton;

	private IOptionItem addressText;

	private Button2 connectButton;

	private CheckBoxInput rememberAddressCheckBox;

	private INamedColorItem profileTitle;

	private MachineSelectorBase<FDevicePrintProfile> profileSelector;

	private Button2 calibrateButton;

	private LabelControl deviceLabel;

	private IFrameSettings fileFrame;

	private IOptionItem filePathText;

	private IOptionItem jobNameText;

	private INamedColorItem jobNameTitle;

	private Button2 browseButton;

	private Button2 sendButton;

	private ProgressBar progressBar;

	private INamedColorItem progressText;

	private IFrameSettings progressFrame;

	private LabelControl statusTitle;

	private IFrameSettings statusFrame;

	private LabelControl infoLabel;

	private IFrameSettings infoFrame;

	private IOptionItem statusText;

	private Button2 fetchStatusButton;

	private LabelControl statusLabel;

	private IFrameSettings actionFrame;

	private Button2 layerTestButton;

	private Button2 layerButton;

	private Button2 finishButton;

	private IFrameSettings commandFrame;

	private IFrameSettings listFrame;

	private LabelControl itemLabel;

	private IFrameSettings buttonFrame;

	/// <summary>
	/// Filled from the connector's warnings by OnWarningsChanged; the temperature, speed and start
	/// handlers read GetList() and use an entry only when it holds exactly one.
	/// </summary>
	private IListHolder<string> itemList;

	private Button2 syncClockButton;

	private Button2 speedButton;

	private Button2 temperatureButton;

	private Button2 resetButton;

	private Button2 startButton;

	private Button2 pauseButton;

	private IFrameSettings previewFrame;

	private Button2 streamButton;

	/// <summary>
	/// Receives frames through ShowPreview, and its width and height size the video request in
	/// StreamButtonClicked.
	/// </summary>
	private ColorBrush previewImage;

	/// <summary>
	/// Shows each optional control only when the host's matching Supports query is true, and starts
	/// with the progress text shown and the bar hidden until a send begins. Without a connector it
	/// only logs and leaves visibility unchanged.
	/// </summary>
	private void ApplyCapabilities()
	{
		if (connector == null)
		{
			AppendLog(EncodedStringTable.LookupString(-2032614778));
			return;
		}
		progressText.SetVisible(true);
		progressBar.SetVisible(false);
		PrinterHandle host = connector.GetHost();
		deviceSelector.SetVisible(host.SupportsDiscovery());
		refreshDevicesButton.SetVisible(host.SupportsDiscovery());
		connectButton.SetVisible(host.SupportsConnection());
		profileTitle.SetVisible(host.SupportsProfiles());
		profileSelector.SetVisible(host.SupportsProfiles());
		calibrateButton.SetVisible(host.SupportsProfiles());
		sendButton.SetVisible(host.SupportsUpload());
		temperatureButton.SetVisible(host.SupportsTemperature());
		jobNameTitle.SetVisible(host.SupportsJobName());
		jobNameText.SetVisible(host.SupportsJobName());
		statusTitle.SetVisible(host.SupportsStatusText());
		startButton.SetVisible(host.SupportsStart());
		pauseButton.SetVisible(host.SupportsPause());
		statusLabel.SetVisible(host.SupportsStatusLabel());
		layerTestButton.SetVisible(host.SupportsLayerTest());
		layerButton.SetVisible(host.SupportsLayer());
		finishButton.SetVisible(host.SupportsFinish());
		itemLabel.SetVisible(host.SupportsItemLabel());
		itemList.SetVisible(host.SupportsItemList());
		syncClockButton.SetVisible(host.SupportsClockSync());
		temperatureButton.SetVisible(host.SupportsTemperature());
		speedButton.SetVisible(host.SupportsSpeed());
		resetButton.SetVisible(host.SupportsReset());
		infoLabel.SetVisible(host.SupportsInfo());
		fetchStatusButton.SetVisible(host.SupportsStatusFetch());
	}

	/// <summary>
	/// Collects the visible command buttons in a fixed order (clock sync, temperature, speed,
	/// reset), giving an empty list when none are visible.
	/// </summary>
	private List<Button2> GetVisibleCommandButtons()
	{
		List<Button2> list = new List<Button2>();
		if (syncClockButton.IsVisible())
		{
			list.Add(syncClockButton);
		}
		if (temperatureButton.IsVisible())
		{
			list.Add(temperatureButton);
		}
		if (speedButton.IsVisible())
		{
			list.Add(speedButton);
		}
		if (resetButton.IsVisible())
		{
			list.Add(resetButton);
		}
		return list;
	}

	/// <summary>
	/// Handlers are combined with +, which appends to any delegates already present, so calling
	/// this twice would register each connector handler twice.
	/// </summary>
	private void AttachEvents()
	{
		deviceSelector.AddStarted(DeviceSelected);
		refreshDevicesButton.AddClick(RefreshDevicesClicked);
		connectButton.AddClick(ConnectClicked);
		calibrateButton.AddClick(CalibrateClicked);
		connector.SetPrintFinishedHandler(connector.GetPrintFinishedHandler() + new EventHandler(OnProfilesChanged));
		connector.SetConnectedHandler(connector.GetConnectedHandler() + new EventHandler(OnDevicesChanged));
		browseButton.AddClick(BrowseClicked);
		// The log box, clear button and verbose box follow the show-log box; AppendLog also
		// discards messages while it is unchecked.
		showLogCheckBox.AddCheckedChanged(delegate
		{
			logText.SetVisible(showLogCheckBox.IsChecked());
			clearLogButton.SetVisible(showLogCheckBox.IsChecked());
			verboseLogCheckBox.SetVisible(showLogCheckBox.IsChecked());
		});
		verboseLogCheckBox.AddCheckedChanged(delegate
		{
			if (connector != null)
			{
				connector.SetLoggingEnabled(verboseLogCheckBox.IsChecked());
			}
		});
		startButton.AddClick(StartClicked);
		pauseButton.AddClick(PauseClicked);
		sendButton.AddClick(SendClicked);
		layerTestButton.AddClick(LayerTestClicked);
		layerButton.AddClick(LayerClicked);
		finishButton.AddClick(FinishClicked);
		temperatureButton.AddClick(TemperatureClicked);
		syncClockButton.AddClick(SyncClockClicked);
		speedButton.AddClick(SpeedClicked);
		resetButton.AddClick(ResetClicked);
		fetchStatusButton.AddClick(FetchStatusClicked);
		streamButton.AddClick(StreamButtonClicked);
		connector.SetErrorHandler(connector.GetErrorHandler() + new EventHandler(OnStateChanged));
		connector.SetProgressHandler(connector.GetProgressHandler() + new EventHandler(OnWarningsChanged));
		connector.SetResultHandler(connector.GetResultHandler() + new EventHandler(OnResultReceived));
		connector.MessageLogged = connector.MessageLogged + new Action<string>(AppendLog);
		connector.PreviewReceived = connector.PreviewReceived + new Action<SKBitmap>(ShowPreview);
		clearLogButton.AddClick(ClearLogClicked);
	}

	/// <summary>
	/// Replaces the selector's items with a copy of the connector's devices and preselects the
	/// first; with no devices, the selection is not changed.
	/// </summary>
	private void OnDevicesChanged(object sender, EventArgs e)
	{
		deviceSelector.FObjects = connector.GetDevices().ToList();
		if (connector.GetDevices().Count > 0)
		{
			deviceSelector.FSelectedObject = connector.GetDevices()[0];
		}
	}

	/// <summary>
	/// Runs RefreshState through InvokeOnUiThread so the control updates happen on the UI thread.
	/// </summary>
	private void OnStateChanged(object sender, EventArgs e)
	{
		SelectionHelper.InvokeOnUiThread(RefreshState);
	}

	/// <summary>
	/// Marshals to the UI thread before showing the info message built from a localized text and a
	/// table string.
	/// </summary>
	private void OnResultReceived(object sender, EventArgs e)
	{
		SelectionHelper.InvokeOnUiThread(delegate
		{
			AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText2032498936() + EncodedStringTable.LookupString(-2032614641));
		});
	}

	/// <summary>
	/// Clears the list and adds one row per warning, using the warning text as both key and label
	/// with the same icon.
	/// </summary>
	private void OnWarningsChanged(object sender, EventArgs e)
	{
		itemList.Reset();
		foreach (string item in connector.GetWarnings())
		{
			itemList.Apply(item, IconCache.GetIcon(typeof(PolygonIcon), 20), item, Array.Empty<string>());
		}
	}

	/// <summary>
	/// Replaces the profile list with a copy of the connector's profiles; the selection is not
	/// touched here.
	/// </summary>
	private void OnProfilesChanged(object sender, EventArgs e)
	{
		profileSelector.FObjects = connector.GetPrintProfiles().ToList();
	}

	/// <summary>
	/// Prefills the address box from the machine's stored address, which ToggleConnection writes; a
	/// null or empty value leaves the box as it is.
	/// </summary>
	private void LoadSavedAddress()
	{
		if (!string.IsNullOrEmpty(SceneState.GetMachine().DeviceConnectorMachineAddress))
		{
			addressText.SetTitle(SceneState.GetMachine().DeviceConnectorMachineAddress);
		}
		StatusHint.SetTitle(string.Empty);
	}

	/// <summary>
	/// Passed to SendFileAsync as the progress callback; it updates the controls on the UI thread,
	/// with the name on the first line and current and total on the second, and sets the bar from
	/// MathUtil.Percent(current, total).
	/// </summary>
	private void ReportProgress(string name, int current, int total, string detail)
	{
		SelectionHelper.InvokeOnUiThread(delegate
		{
			progressText.SetTitle(name + Environment.NewLine + current + EncodedStringTable.LookupString(-2032513870) + total + EncodedStringTable.LookupString(-2032484227));
			progressBar.SetValue(MathUtil.Percent(current, total));
		});
	}

	/// <summary>
	/// Messages that arrive while the log is hidden are dropped rather than kept for later.
	/// </summary>
	private void AppendLog(string message)
	{
		if (showLogCheckBox.IsChecked())
		{
			logText.SetTitle(logText.GetTitle() + message + Environment.NewLine);
		}
	}

	private void ShowPreview(SKBitmap bitmap)
	{
		SelectionHelper.InvokeOnUiThread(delegate
		{
			previewImage.SetImage(bitmap);
		});
	}

	/// <summary>
	/// When IsStopping is true, the click homes the device and clears the preview only if Report
	/// returns false. Otherwise it requests video at the preview's size; the temporary connecting
	/// title lasts until SetControlsEnabled(true) runs UpdateControls, which rewrites it.
	/// </summary>
	private async void StreamButtonClicked(object sender, EventArgs e)
	{
		if (connector.IsStopping())
		{
			SetControlsEnabled(false);
			OperationResult<bool> homeResult = await connector.HomeAsync();
			SetControlsEnabled(true);
			if (!homeResult.Report())
			{
				previewImage.SetImage(null);
			}
			return;
		}
		streamButton.SetTitle(LocalizedStrings.ConnectingText());
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.StartVideoAsync(previewImage.GetWidth(), previewImage.GetHeight());
		SetControlsEnabled(true);
		result.Report();
	}

	/// <summary>
	/// Copies the selected device's formatted IP into the address box, where ConnectAsync later
	/// reads it.
	/// </summary>
	private void DeviceSelected(object sender, EventArgs e)
	{
		if (deviceSelector.FSelectedObject != null)
		{
			addressText.SetTitle(ListUtil.FormatAddress(deviceSelector.FSelectedObject.IpAddress));
		}
	}

	private async void CalibrateClicked(object sender, EventArgs e)
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.CalibrateAsync();
		SetControlsEnabled(true);
		result.Report();
	}

	/// <summary>
	/// RefreshDevices is async void, so this returns before discovery ends; the lock and unlock
	/// happen inside it.
	/// </summary>
	private async void RefreshDevicesClicked(object sender, EventArgs e)
	{
		RefreshDevices();
	}

	/// <summary>
	/// Only the result is reported here; the device list itself is filled by OnDevicesChanged when
	/// the connector raises its connected handler.
	/// </summary>
	private async void RefreshDevices()
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.DiscoverDevicesAsync();
		SetControlsEnabled(true);
		result.Report();
	}

	private void ClearLogClicked(object sender, EventArgs e)
	{
		logText.SetTitle(string.Empty);
	}

	private async void FetchStatusClicked(object sender, EventArgs e)
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.FetchStatusAsync();
		SetControlsEnabled(true);
		result.Report();
	}

	private async void SyncClockClicked(object sender, EventArgs e)
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.SyncClockAsync();
		SetControlsEnabled(true);
		result.Report();
	}

	/// <summary>
	/// With zero or several entries the click does nothing and shows no message; otherwise the
	/// single entry is the argument.
	/// </summary>
	private async void TemperatureClicked(object sender, EventArgs e)
	{
		if (itemList.GetList().Count != 1)
		{
			return;
		}
		string selected = itemList.GetList()[0];
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.SetTemperatureAsync(selected);
		SetControlsEnabled(true);
		result.Report();
	}

	/// <summary>
	/// Uses the same single-entry rule, then asks for confirmation showing the entry; declining
	/// returns before the panel is locked.
	/// </summary>
	private async void SpeedClicked(object sender, EventArgs e)
	{
		if (itemList.GetList().Count != 1)
		{
			return;
		}
		string selected = itemList.GetList()[0];
		if (!AppStartup.GetErrorLogger().Confirm(LocalizedStrings.ConfirmSpeedText() + Environment.NewLine + selected, LocalizedStrings.ConfirmCaption()))
		{
			return;
		}
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.SetSpeedAsync(selected);
		SetControlsEnabled(true);
		result.Report();
	}

	/// <summary>
	/// The confirmation comes before the lock, so cancelling leaves every control as it was.
	/// </summary>
	private async void ResetClicked(object sender, EventArgs e)
	{
		if (!AppStartup.GetErrorLogger().Confirm(LocalizedStrings.ConfirmResetText(), LocalizedStrings.ConfirmCaption()))
		{
			return;
		}
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.ResetAsync();
		SetControlsEnabled(true);
		result.Report();
	}

	private async void ConnectClicked(object sender, EventArgs e)
	{
		ToggleConnection();
	}

	/// <summary>
	/// Disconnects when connected, otherwise connects to the address box text. The address is
	/// stored only when remember is checked and the connect succeeded, so a failed attempt never
	/// overwrites the saved one.
	/// </summary>
	private async void ToggleConnection()
	{
		if (connector.IsConnected())
		{
			SetControlsEnabled(false);
			OperationResult<bool> disconnectResult = await connector.DisconnectAsync();
			SetControlsEnabled(true);
			disconnectResult.Report();
			return;
		}
		SetControlsEnabled(false);
		connectButton.SetTitle(LocalizedStrings.ConnectingText() + EncodedStringTable.LookupString(-2032505681));
		OperationResult<bool> result = await connector.ConnectAsync(addressText.GetTitle());
		SetControlsEnabled(true);
		if (rememberAddressCheckBox.IsChecked() && result.IsSuccess())
		{
			SceneState.GetMachine().DeviceConnectorMachineAddress = addressText.GetTitle();
		}
		result.Report();
	}

	/// <summary>
	/// Picks the call from IsBusyState: busy calls StartPrintAsync, otherwise ResumeAsync. The
	/// panel is unlocked before operationRunning is cleared.
	/// </summary>
	private async void PauseClicked(object sender, EventArgs e)
	{
		OperationResult<bool> result;
		if (connector.IsBusyState())
		{
			operationRunning = true;
			SetControlsEnabled(false);
			result = await connector.StartPrintAsync();
		}
		else
		{
			operationRunning = true;
			SetControlsEnabled(false);
			result = await connector.ResumeAsync();
		}
		SetControlsEnabled(true);
		operationRunning = false;
		result.Report();
	}

	/// <summary>
	/// An item is passed only when the host supports item selection and exactly one entry exists;
	/// otherwise UploadAsync gets null. Ready state confirms then calls PauseAsync, and any other
	/// state confirms then uploads. Declining either confirmation returns before any state changes.
	/// </summary>
	private async void StartClicked(object sender, EventArgs e)
	{
		string selected = null;
		if (connector.GetHost().SupportsItemSelection() && itemList.GetList().Count == 1)
		{
			selected = itemList.GetList()[0];
		}
		OperationResult<bool> result;
		if (connector.IsReadyState())
		{
			if (!AppStartup.GetErrorLogger().Confirm(EncodedStringTable.LookupString(-2032614532), LocalizedStrings.ConfirmCaption()))
			{
				return;
			}
			operationRunning = true;
			SetControlsEnabled(false);
			result = await connector.PauseAsync();
		}
		else
		{
			if (!AppStartup.GetErrorLogger().Confirm(EncodedStringTable.LookupString(-2032614483), EncodedStringTable.LookupString(-2032614433)))
			{
				return;
			}
			operationRunning = true;
			SetControlsEnabled(false);
			result = await connector.UploadAsync(selected);
		}
		SetControlsEnabled(true);
		operationRunning = false;
		if (!result.Report())
		{
			SetControlsEnabled(true);
		}
	}

	/// <summary>
	/// The send button doubles as cancel, and its title is the switch. SetControlsEnabled does not
	/// deactivate it, so a second click during a send finds the cancel title and, after
	/// confirmation, calls CancelAsync. The first call is still awaiting SendFileAsync and restores
	/// the title when that returns.
	/// </summary>
	private async void SendClicked(object sender, EventArgs e)
	{
		if (sendButton.GetTitle() == LocalizedStrings.CancelText())
		{
			if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.ConfirmCaption(), LocalizedStrings.CancelText()))
			{
				await connector.CancelAsync();
			}
			return;
		}
		progressBar.SetVisible(true);
		sendButton.SetTitle(LocalizedStrings.CancelText());
		SetControlsEnabled(false);
		// Job name and profile id stay null unless the host supports them and a value exists, so
		// an empty name box is never sent as a name.
		string jobName = null;
		if (connector.GetHost().SupportsJobName() && !string.IsNullOrEmpty(jobNameText.GetTitle()))
		{
			jobName = jobNameText.GetTitle();
		}
		string profileId = null;
		if (connector.GetHost().SupportsProfileSelection() && profileSelector.FSelectedObject != null)
		{
			profileId = profileSelector.FSelectedObject.Id;
		}
		OperationResult<bool> result = await connector.SendFileAsync(new LogCallback(ReportProgress), filePathText.GetTitle(), jobName, profileId);
		SetControlsEnabled(true);
		sendButton.SetTitle(LocalizedStrings.ResourceText0692());
		progressText.SetTitle(EncodedStringTable.LookupString(-2032513257));
		progressBar.SetVisible(false);
		// When Report returns false, a further error message is shown after it.
		if (!result.Report())
		{
			AppStartup.GetErrorLogger().ShowError(LocalizedStrings.ResourceText0702());
		}
	}

	private async void FinishClicked(object sender, EventArgs e)
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.FinishAsync();
		SetControlsEnabled(true);
		result.Report();
	}

	private async void LayerClicked(object sender, EventArgs e)
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.PrintLayerAsync(LightMode.Full, false, 0f);
		SetControlsEnabled(true);
		result.Report();
	}

	private async void LayerTestClicked(object sender, EventArgs e)
	{
		SetControlsEnabled(false);
		OperationResult<bool> result = await connector.PrintLayerAsync(LightMode.Full, true, 0f);
		SetControlsEnabled(true);
		result.Report();
	}

	/// <summary>
	/// Always allows the panel to close.
	/// </summary>
	private bool CanClose()
	{
		return true;
	}

	/// <summary>
	/// Refuses to leave while a locked operation is in progress and tells the user why.
	/// </summary>
	private bool CanLeave()
	{
		if (isLocked)
		{
			AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText0712());
			return false;
		}
		return true;
	}

	/// <summary>
	/// An empty job list becomes null before the dialog opens; the path box changes only when the
	/// dialog returns true.
	/// </summary>
	private void BrowseClicked(object sender, EventArgs e)
	{
		List<TemplateEntry> jobs = connector.GetDeviceJobs();
		if (jobs.Count == 0)
		{
			jobs = null;
		}
		if (fileDialog.ShowDialog2(jobs, true, false, LocalizedStrings.LocalizedText2842(), -1))
		{
			filePathText.SetTitle(fileDialog.GetSelectedFile());
		}
	}

	protected override void OnShown(object sender, EventArgs e)
	{
	}

	protected override void OnHidden(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Disabling deactivates each listed input and sets isLocked. Enabling does not mirror that
	/// list; it calls UpdateControls, so what comes back depends on connector state. When
	/// disconnected, for example, start and finish stay inactive. isLocked is cleared only after
	/// UpdateControls has run.
	/// </summary>
	private void SetControlsEnabled(bool enabled)
	{
		if (enabled)
		{
			LanguageControl.SetEnabled(true);
			UpdateControls();
			isLocked = false;
			return;
		}
		isLocked = true;
		LanguageControl.SetEnabled(enabled);
		InstallControl.SetActive(enabled);
		connectButton.SetActive(enabled);
		refreshDevicesButton.SetActive(enabled);
		calibrateButton.SetActive(enabled);
		filePathText.SetActive(enabled);
		addressText.SetActive(enabled);
		jobNameText.SetActive(enabled);
		startButton.SetActive(enabled);
		pauseButton.SetActive(enabled);
		layerTestButton.SetActive(enabled);
		layerButton.SetActive(enabled);
		finishButton.SetActive(enabled);
		syncClockButton.SetActive(enabled);
		temperatureButton.SetActive(enabled);
		speedButton.SetActive(enabled);
		resetButton.SetActive(enabled);
		fetchStatusButton.SetActive(enabled);
		streamButton.SetActive(enabled);
	}

	/// <summary>
	/// Derives activity, titles and icons from the connector. Connected and not ready: start, layer
	/// test, layer, finish, clock, temperature, speed and reset are active and pause is not.
	/// Connected and ready: start and pause are active and the other seven are not. Disconnected:
	/// all of these are inactive.
	/// </summary>
	private void UpdateControls()
	{
		InstallControl.SetActive(true);
		connectButton.SetActive(true);
		connectButton.SetImage(connector.IsConnected() ? IconCache.GetIcon(typeof(SampleShapeLayer), null) : IconCache.GetIcon(typeof(LineGaugeRenderer), null));
		connectButton.SetTitle(connector.IsConnected() ? LocalizedStrings.LocalizedText2032497348() : LocalizedStrings.ConnectText());
		refreshDevicesButton.SetActive(true);
		calibrateButton.SetActive(connector.IsConnected());
		temperatureButton.SetActive(true);
		// Hosts that allow upload while printing enable send whenever connected; others also
		// require the connector not to be in the ready state.
		if (connector.GetHost().SupportsUploadWhilePrinting())
		{
			sendButton.SetActive(connector.IsConnected());
		}
		else
		{
			sendButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		}
		filePathText.SetActive(true);
		addressText.SetActive(true);
		jobNameText.SetActive(true);
		startButton.SetActive(connector.IsConnected());
		pauseButton.SetActive(connector.IsConnected() && connector.IsReadyState());
		layerTestButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		layerButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		finishButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		startButton.SetImage(connector.IsReadyState() ? IconCache.GetIcon(typeof(RectangleSketch), null) : IconCache.GetIcon(typeof(TriangleDemoPage), null));
		pauseButton.SetImage(connector.IsBusyState() ? IconCache.GetIcon(typeof(TriangleDemoPage), null) : IconCache.GetIcon(typeof(PauseBarsIcon), null));
		syncClockButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		temperatureButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		speedButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		resetButton.SetActive(connector.IsConnected() && !connector.IsReadyState());
		startButton.SetTitle(connector.IsReadyState() ? LocalizedStrings.LocalizedText1983() : LocalizedStrings.LocalizedText1723());
		pauseButton.SetTitle(connector.IsBusyState() ? LocalizedStrings.LocalizedText1992() : LocalizedStrings.LocalizedText0282());
		fetchStatusButton.SetActive(connector.IsConnected());
		streamButton.SetActive(connector.IsConnected());
		// The stream button's title and icon follow IsStopping, matching the two branches in
		// StreamButtonClicked.
		streamButton.SetTitle(connector.IsStopping() ? LocalizedStrings.StopText() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText275() : LocalizedStrings.StopText());
		streamButton.SetImage(connector.IsStopping() ? IconCache.GetIcon(typeof(TriangleSampleDrawing), null) : IconCache.GetIcon(typeof(TrianglePreview), null));
	}

	/// <summary>
	/// The status text is refreshed on every call, even while an operation blocks the control
	/// update.
	/// </summary>
	private void RefreshState()
	{
		if (!operationRunning)
		{
			UpdateControls();
		}
		statusText.SetTitle(connector.GetStatus().ToString());
	}
}
