/*
 * Settings panel with an axis value, a scale value and a toggle. On the secondary action it
 * applies one AxisMeasurement per selected model in a single batch. Control state follows the
 * model: the constructor loads settings, subscribes to bus change events under the instance id,
 * and runs UpdateState. Toggle changes and bus events rerun it. UpdateState enables controls only
 * when models exist and no job is active.
 */
using System;
using System.Collections.Generic;

internal sealed class MeasurementPanel : SettingsPanelBase
{
	private INamedItem container;

	private IDisplaySettings settings;

	private IColorItem primaryColor;

	private IColorItem secondaryColor;

	private IFloatItem axisInput;

	private IImageToggle ignoreZeroToggle;

	private IFloatItem scaleInput;

	public MeasurementPanel(ISceneNode node)
		: base(node, CommandRegistry.MeasureAxes)
	{
		LoadSettings();
		EventBus.GetDefault().Subscribe<ChangedEventArgs>(new Action<ChangedEventArgs>(OnModelChanged), GetInstanceId());
		UpdateState();
	}

	protected override void BuildControls()
	{
		BuildFullLayout();
		container = AppHost.Factory.CreateNamedItem(ResourceStrings2.GetPanelTitle(), null);
		settings = AppHost.Factory.CreateDisplaySettings(null);
		primaryColor = AppHost.Factory.CreateColorItem(ResourceStrings2.GetAxisLabel());
		secondaryColor = AppHost.Factory.CreateColorItem(ResourceStrings2.GetPanelTitle());
		axisInput = AppHost.Factory.CreateFloatItem(ResourceStrings.GetString(1582394876), 0.01f, 0f, 5f, 0.1f, ResourceStrings.GetString(1582504287));
		scaleInput = AppHost.Factory.CreateFloatItem(ResourceStrings.GetString(1582394867), 0.001f, -5f, 100f, 0.1f, ResourceStrings.GetString(1582504287));
		ignoreZeroToggle = AppHost.Factory.CreateImageToggle(ResourceStrings.GetString(1582394759), ResourceStrings2.GetToggleIcon(), true);
		// Two palette values summing to 100, matching the row below that holds the secondary color
		// and the axis input.
		settings.SetPalette(new float[2] { 70f, 30f });
		settings.SetOptions(new object[] { primaryColor });
		settings.SetOptions(new object[] { secondaryColor, axisInput });
		settings.SetOptions(new object[] { ignoreZeroToggle });
		axisInput.Tag(ResourceStrings2.GetAxisLabel());
		ignoreZeroToggle.Tag(ResourceStrings2.GetToggleLabel());
		// The scale row pairs a plain caption string with its input control in one option row.
		settings.SetOptions(new object[] { ResourceStrings2.GetScaleCaption(), scaleInput });
		scaleInput.Tag(ResourceStrings2.GetScaleLabel());
		container.AddChild(settings);
		BindingManager.AddChildren(new IPropertyBag[] { container, headerItem });
	}

	protected override void OnLoaded()
	{
		// Toggle changes rerun UpdateState, which switches the scale input on or off.
		ignoreZeroToggle.AddLoadedHandler(new EventHandler(OnToggleChanged));
	}

	private void OnToggleChanged(object sender, EventArgs e)
	{
		UpdateState();
	}

	protected override void OnSecondaryChanged(object sender, EventArgs e)
	{
		// Returns without work when the profiler cannot start or the selection fails validation.
		// Begin is reached only after both checks pass.
		if (!Profiler.CanStart(true))
		{
			return;
		}
		List<RenderContext> list = AppSettings.GetSelectedModels();
		if (!Profiler.ValidateSelection(list))
		{
			return;
		}
		Profiler.Begin();
		SupportBatch batch = new SupportBatch();
		foreach (RenderContext item in list)
		{
			// Control values are read at click time, so with three selected models the batch holds
			// three measurements sharing the same axis ratio, toggle state and scale ratio.
			batch.Add(new AxisMeasurement(item, axisInput.Ratio(), ignoreZeroToggle.IsChecked(), scaleInput.Ratio()));
		}
		AppSettings.Processor.Apply(batch, false);
		Profiler.End();
	}

	private void OnModelChanged(ChangedEventArgs e)
	{
		UpdateState();
	}

	protected override void UpdateState()
	{
		// While a job is active, the controls keep whatever state they already have.
		if (AppSettings.GetActiveJob() != null)
		{
			return;
		}
		// isUpdating is true only while this method is changing control states.
		isUpdating = true;
		bool flag = AppSettings.GetModelCount() > 0;
		SetSecondaryControlEnabled(flag);
		// With no models both are off. With models, the scale input follows the toggle: a count of
		// 2 with the toggle unchecked leaves the container active but the scale input inactive.
		scaleInput.IsActive(flag && ignoreZeroToggle.IsChecked());
		isUpdating = false;
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	protected override void SetSecondaryControlEnabled(bool enabled)
	{
		base.SetSecondaryControlEnabled(enabled);
		// Also switches the container holding every settings row, so its rows share the same
		// enabled state.
		container.IsActive(enabled);
	}
}
