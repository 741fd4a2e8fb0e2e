/*
 * Drives an auto-orientation panel. It builds a container holding a radio group, a calculation
 * range, two unit inputs and a reset button, then runs the orientation command over the displayed
 * models, or over the active ones when none are displayed. Starting reads the controls into an
 * AutoOrientateSettings, calls BeginJob and hands progress and completion callbacks to
 * RunOrientation. Changes published on the EventBus and edits to the radio group both re-run
 * RefreshPanel, which sets the panel's enabled state. The reset button clears supports, then
 * returns each displayed model to its reset orientation at height zero.
 */
using System;
using System.Collections.Generic;
using FCore.pelleria;
using FCore.objects;

internal sealed class ReportPanel : IPresenter
{
	private INamedItem autoOrientateItem;
	private IDisplaySettings displaySettings;
	private IChoiceSetting<AutoOrientateOptimization> optimizationSetting;
	private IPropertyBag2 calculationsSetting;
	private IFloatItem heightAbovePlatformSetting;
	private IFloatItem criticalAngleSetting;
	private IImageItem resetOrientationButton;

	public ReportPanel(ISceneNode form)
		: base(form, ResourceStrings2.kpf(), typeof(SamplePreview))
	{
		// Settings are loaded before subscribing, and RefreshPanel runs once so the enabled state
		// is set without waiting for an event.
		LoadSettings();
		EventBus.Instance().AddSubscription<ChangedEventArgs>(OnChanged, GetSubscriberId());
		RefreshPanel();
	}

	/// <summary>
	/// The controls the panel reads, with AutoOrientateSettings' own ranges and defaults (64
	/// calculations, 5 mm, 30°), in the hollowing panel's layout.
	/// </summary>
	protected override void BuildControls()
	{
		LayOutControlRow(true);
		autoOrientateItem = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.kpf(), null);
		displaySettings = AppHost.ControlToolkit.CreateSelectableItem(null);
		optimizationSetting = AppHost.ControlToolkit.CreateEnumRadioGroup<AutoOrientateOptimization>(nameof(AutoOrientateSettings.OptimizeOrientationFor), OnSettingChanged);
		// Range with default 64 and bounds 16 and 324; its value reaches the settings only after
		// the square root taken in OnStartOrStop.
		calculationsSetting = AppHost.ControlToolkit.CreatePercentRange(nameof(AutoOrientateSettings.AmountOfCalculations), 64, 16, 324, 1, "-", false);
		heightAbovePlatformSetting = AppHost.ControlToolkit.CreateUnitInput(nameof(AutoOrientateSettings.MoveToHeightAbovePlatform), 5f, 0f, 100f, 1f, "mm");
		criticalAngleSetting = AppHost.ControlToolkit.CreateUnitInput(nameof(AutoOrientateSettings.CriticalBuildAngle), 30f, 10f, 90f, 1f, "°");
		resetOrientationButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ResetValuesText());
		displaySettings.SetPalette(new float[] { 100f });
		displaySettings.SetOptions(new object[] { optimizationSetting });
		displaySettings.SetOptions(new object[] { calculationsSetting });
		displaySettings.SetOptions(new object[] { heightAbovePlatformSetting });
		displaySettings.SetOptions(new object[] { criticalAngleSetting });
		displaySettings.SetOptions(new object[] { resetOrientationButton });
		autoOrientateItem.AddChild(displaySettings);
		// Registers both the settings container and the shared control row with BindingManager.
		BindingManager.AddChildren(new IPropertyBag[] { autoOrientateItem, ControlRow });
	}

	protected override void HookEvents()
	{

		IImageItem obj = resetOrientationButton;
		// Only the reset button is hooked here; the radio group was given OnSettingChanged when it
		// was created.
		obj.AddClickedHandler(OnResetClicked);
	}

	protected override void OnStartOrStop(object sender, EventArgs e)
	{
		DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582393292) + ggg);
		// When ggg is true the call cancels the job instead of starting one.
		if (ggg)
		{
			CancelJob();
			return;
		}
		// Uses the list from GetDisplayModels, falling back to GetActiveModels when it is empty; with both empty nothing
		// starts.
		List<RenderContext> list3 = AppSettings.GetDisplayModels();
		if (list3.Count == 0)
		{
			list3 = AppSettings.GetActiveModels();
		}
		if (list3.Count == 0)
		{
			return;
		}
		// Truncated square root: 64 gives 8, 324 gives 18, and 50 gives 7 since its root is about
		// 7.07.
		int num3 = (int)Math.Sqrt(calculationsSetting.GetFirstIndex());
		AutoOrientateSettings settings = new AutoOrientateSettings();
		settings.AmountOfCalculations = num3;
		settings.CriticalBuildAngle = criticalAngleSetting.Ratio();
		settings.MoveToHeightAbovePlatform = heightAbovePlatformSetting.Ratio();
		settings.OptimizeOrientationFor = optimizationSetting.GetValue();
		settings.StlObjects = list3;
		BeginJob();
		// BeginJob comes before RunOrientation so the job is open when callbacks start; if
		// background work did not start, FinishJob(null) closes the job at once.
		if (CommandRegistry.AutoOrientation.RunOrientation(new LogCallback(ReportJobProgress), new NotifyHandler(OnAutoOrientateFinished), settings) != CommandResult.BackgroundWorkStarted)
		{
			FinishJob(null);
		}
	}

	private void OnAutoOrientateFinished(bool success, string message)
	{
		DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582393320) + ggg);
		// The finish callback may arrive off the UI thread, so the message and completion are
		// marshalled through Profiler.RunOnUiThread.
		Profiler.RunOnUiThread(() =>
		{
			AppSettings.GetActiveView().PublishCommands(message);
			base.FinishJob(null);
		});
	}

	/// <summary>
	/// IsFillingControls is set while the panel updates itself, so setting events raised during that update are
	/// ignored.
	/// </summary>
	private void OnSettingChanged(object a, EventArgs d)
	{
		if (IsFillingControls)
		{
			return;
		}
		RefreshPanel();
	}

	private void OnChanged(ChangedEventArgs a)
	{
		// Every ChangedEventArgs on the bus refreshes the panel, with no IsFillingControls check.
		RefreshPanel();
	}

	protected override void RefreshPanel()
	{
		// Returns without any change whenever GetActiveView is non-null, so the enabled state is
		// only recomputed when there is no active view.
		if (AppSettings.GetActiveView() != null)
		{
			return;
		}
		// The flag is raised only around SetPanelEnabled and cleared right after; the panel is
		// enabled when at least one model is displayed.
		IsFillingControls = true;
		SetPanelEnabled(AppSettings.CountDisplayModels() > 0);
		IsFillingControls = false;
	}

	private void OnResetClicked(object c, EventArgs args)
	{
		// Nothing is reset unless ClearSupports on the displayed models returns true.
		if (!Profiler.ClearSupports(AppSettings.GetDisplayModels()))
		{
			return;
		}
		// InTransformBatch is set around each rotation change and cleared before RunWorkflowUpdate, once for ResetOrientation and once
		// for AdjustHeight(0).
		foreach (RenderContext item in AppSettings.GetDisplayModels())
		{
			AppSettings.InTransformBatch = true;
			item.ResetOrientation();
			AppSettings.InTransformBatch = false;
			AppSettings.RunWorkflowUpdate(false);
			AppSettings.InTransformBatch = true;
			item.AdjustHeight(0f);
			AppSettings.InTransformBatch = false;
			AppSettings.RunWorkflowUpdate(false);
		}
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	protected override void SetPanelEnabled(bool trr)
	{
		base.SetPanelEnabled(trr);
		// Enables or disables the settings container along with what the base call handles.
		autoOrientateItem.SetEnabled(trr);
	}
}
