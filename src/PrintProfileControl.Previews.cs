/*
 * Redraws every settings preview and updates which dependent controls are active or locked, all in
 * one pass over the current control values. The order is: layer preview, layer-mode header locks,
 * clamping of the lift strokes and the two lift diagrams, rest, exposure channels, layer count,
 * filter, anti-aliasing, blur, subdivision, and finally the fan diagram. The second partial part
 * handles primary changes: it passes printProfile and the model to
 * ChoiceItemFactory.CopyPropertiesTo and then writes the custom values back into the profile.
 */
using System;

using FCore.pelleria;
using SkiaSharp;

internal sealed partial class PrintProfileControl : ChartViewBase {
	/// <summary>
	/// Returns immediately when isUpdating is set. Otherwise it reads the controls and writes
	/// images, locks and some slider values.
	/// </summary>
	void UpdatePreviews() {
		if (isUpdating)
		{
			return;
		}

		// The layer preview is square, layerPreviewSize pixels (100) on each side, and the resin
		// color is passed as a hex string.
		layerPreview.Image(printProfile.RenderLayerPreview(layerPreviewSize, BitmapHelpers.ToHexString(resinColor.GetColor()), exposureSlider.Ratio(), layerModeChoice.SelectedValue(), previewSlider1.Ratio(), previewSlider2.Ratio()));

		// The header locks are changed only when RightsLayerThickness is 1 or 2; any other value
		// keeps the previous locks. The selected mode locks its matching header, and a mode other
		// than these four leaves all four unlocked.
		if (printProfile.RightsLayerThickness == 1 || printProfile.RightsLayerThickness == 2)
		{
			adaptiveHeader.IsLocked(layerModeChoice.SelectedValue() == FCore.pelleria.FLayerMode.AdaptiveOnSurfaceAngle);
			formulaHeader.IsLocked(layerModeChoice.SelectedValue() == FCore.pelleria.FLayerMode.Formula);
			singleLayerHeader.IsLocked(layerModeChoice.SelectedValue() == FCore.pelleria.FLayerMode.SingleLayerThickness);
			dataTableHeader.IsLocked(layerModeChoice.SelectedValue() == FCore.pelleria.FLayerMode.DataTable);
		}

		// This one toggle sets the locks for both the before-lift and the after-lift groups.
		bool OnLayerLifterEnabled = layerLiftingToggle.IsChecked();

		beforeLiftRemain.IsActive(false); // Hide Layers before LayerLifting
		beforeLiftUp.IsLocked(OnLayerLifterEnabled);
		beforeLiftDown.IsLocked(OnLayerLifterEnabled);
		beforeLiftSpeed2.IsLocked(OnLayerLifterEnabled);
		beforeLiftSpeed4.IsLocked(OnLayerLifterEnabled);
		beforeLiftRemain.IsLocked(OnLayerLifterEnabled);

		afterLiftRemain.IsActive(false); // Hide Layers after LayerLifting
		afterLiftUp.IsLocked(OnLayerLifterEnabled);
		afterLiftDown.IsLocked(OnLayerLifterEnabled);
		afterLiftSpeed2.IsLocked(OnLayerLifterEnabled);
		afterLiftSpeed4.IsLocked(OnLayerLifterEnabled);
		afterLiftRemain.IsLocked(OnLayerLifterEnabled);

		// The top of the stroke is base plus up, and the remainder is top minus down. With base 5,
		// up 3 and down 6, the remainder is 2. With down 10 the difference is -2, so the remainder
		// is set to 0 and down is clamped to 8.
		float DoUpStrokeHeight = beforeLiftBase.Ratio() + beforeLiftUp.Ratio();
		float DownUpStrokeHeight = DoUpStrokeHeight - beforeLiftDown.Ratio();
		if (DownUpStrokeHeight < 0)
		{
			beforeLiftRemain.Ratio(0);
			beforeLiftDown.Ratio(DoUpStrokeHeight);
		}
		else {
			beforeLiftRemain.Ratio(DownUpStrokeHeight);
		}

		// The same clamping is applied to the after-lift group.
		DoUpStrokeHeight = afterLiftBase.Ratio() + afterLiftUp.Ratio();
		DownUpStrokeHeight = DoUpStrokeHeight - afterLiftDown.Ratio();
		if (DownUpStrokeHeight < 0)
		{
			afterLiftRemain.Ratio(0);
			afterLiftDown.Ratio(DoUpStrokeHeight);
		}
		else {
			afterLiftRemain.Ratio(DownUpStrokeHeight);
		}

		// Both diagrams are 330×120 and use the same color and toggle. They differ only in their
		// group's values and the final flag, false here and true below. They read remain and down
		// after the clamping above.
		beforeLiftDiagram.Image(
				FCore.pelleria.PrintProfile.RenderLiftDiagram(
						330, 120,
						SKColors.DarkSlateGray,

						resinColor.GetColor(), layerLiftingToggle.IsChecked(),

						beforeLiftBase.Ratio(), beforeLiftUp.Ratio(), beforeLiftRemain.Ratio(), beforeLiftDown.Ratio(), beforeLiftSpeed1.Ratio(), beforeLiftSpeed2.Ratio(), beforeLiftSpeed3.Ratio(), beforeLiftSpeed4.Ratio(),
						false
				)
		);
		afterLiftDiagram.Image(
				FCore.pelleria.PrintProfile.RenderLiftDiagram(
						330, 120,
						SKColors.DarkSlateGray,

						resinColor.GetColor(), layerLiftingToggle.IsChecked(),

						afterLiftBase.Ratio(), afterLiftUp.Ratio(), afterLiftRemain.Ratio(), afterLiftDown.Ratio(), afterLiftSpeed1.Ratio(), afterLiftSpeed2.Ratio(), afterLiftSpeed3.Ratio(), afterLiftSpeed4.Ratio(),
						true
				)
		);

		// The delay slider is active only while the rest toggle is checked.
		restPreview.Image(FCore.pelleria.PrintProfile.RenderRestPreview(restSlider.Ratio(), previewWidth, previewHeight));
		restDelaySlider.IsActive(restToggle.IsChecked());

		channelPreview.Image(FCore.pelleria.PrintProfile.RenderChannelPreview(previewWidth, previewHeight,

				channel1Slider.Ratio(), channel2Slider.Ratio(), channel3Slider.Ratio()));
		// Each channel label shows its slider value, formatted with the same resource format
		// string.
		channel1Label.SetHeading(channel1Slider.Ratio().ToString(ResourceStrings.GetString(1582507410)));
		channel2Label.SetHeading(channel2Slider.Ratio().ToString(ResourceStrings.GetString(1582507410)));
		channel3Label.SetHeading(channel3Slider.Ratio().ToString(ResourceStrings.GetString(1582507410)));
		channel1Slider.IsActive(channelToggle.IsChecked());
		channel2Slider.IsActive(channelToggle.IsChecked());
		channel3Slider.IsActive(channelToggle.IsChecked());

		// The layer count is height divided by the pixel pitch X, rounded by Math.Round, which
		// rounds a midpoint to even. For example, height 10 with pitch 0.05 gives 200. SLA
		// machines get an empty label.
		Vector2 layerRange = machine.GetPixelPitch();
		int LayerNumber = (int)Math.Round(heightSlider.Ratio() / layerRange.X);
		if (machine.Type != FCore.pelleria.MachineType.SLA) {
			layerCountLabel.SetHeading(ResourceStrings.GetString(1582382833) + LayerNumber.ToString() + ResourceStrings.GetString(1582382820));
		}
		else {
			layerCountLabel.SetHeading(string.Empty);
		}

		FilteredProcessor SpeedAndIntensity = new FilteredProcessor((double)heightSlider.Ratio());
		filterPreview.Image(SpeedAndIntensity.Render(previewWidth, previewHeight, machine.GetPixelPitch().X));

		imageSlider1.IsActive(imageToggle.IsChecked());
		imageSlider2.IsActive(imageToggle.IsChecked());

		antiAliasingPreview.Image(FCore.pelleria.PrintProfile.RenderAntiAliasingPreview(antiAliasingChoice.SelectedValue(), previewWidth, previewHeight));

		blurPreview.Image(FCore.pelleria.PrintProfile.RenderBlurPreview(previewWidth, previewHeight));

		// Previews are normally 100×30, but this bitmap uses previewWidth for both sides. The
		// pitch is scaled by 100, so 0.05 becomes 5. The level and spacing controls are active
		// only when the subdivision slider is above 0.
		LayerCalculator SupportSubDivisionMode = new LayerCalculator(previewWidth, previewWidth, machine.GetPixelPitch().X * 100f, subdivisionSlider.Ratio(), subdivisionSpacing.Ratio(), 0, subdivisionToggle.IsChecked());
		subdivisionPreview.Image(SupportSubDivisionMode.CreateDotBitmap());
		subdivisionLevel.IsActive(subdivisionSlider.Ratio() > 0);
		subdivisionSpacing.IsActive(subdivisionSlider.Ratio() > 0);

		int LayerFan = FCore.pelleria.PrintProfile.CountFanLayers(fanSlider1.Ratio(), fanSlider2.Ratio(), fanSlider3.Ratio());
		fanLayersLabel.SetHeading(ResourceStrings.GetString(1582382746) + LayerFan.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.LayersSuffix());
		// Each label shows its slider value times 60; for example, 2.5 appears as 150.
		speedLabel1.SetHeading((speedSlider1.Ratio() * 60).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582382735));
		speedLabel2.SetHeading((speedSlider2.Ratio() * 60).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582382735));
		speedLabel3.SetHeading((speedSlider3.Ratio() * 60).ToString(ResourceStrings.GetString(1582506547)) + ResourceStrings.GetString(1582382735));

		// The manual fan controls are locked while the auto toggle is unchecked, whereas
		// fanAutoSection is locked while it is checked, the opposite condition.
		fanLabel1.IsLocked(fanAutoToggle.IsChecked() == false);
		fanSlider1.IsLocked(fanAutoToggle.IsChecked() == false);
		fanLabel2.IsLocked(fanAutoToggle.IsChecked() == false);
		fanSlider2.IsLocked(fanAutoToggle.IsChecked() == false);
		fanLabel4.IsLocked(fanAutoToggle.IsChecked() == false);
		fanSlider3.IsLocked(fanAutoToggle.IsChecked() == false);
		fanLabel3.IsLocked(fanAutoToggle.IsChecked() == false);
		fanLayersLabel.IsLocked(fanAutoToggle.IsChecked() == false);
		fanAutoSection.IsLocked(fanAutoToggle.IsChecked());
		SKBitmap bitmap = FCore.pelleria.PrintProfile.RenderFanDiagram(fanDiagram.Order(), fanDiagram.Priority(), fanSlider2.Ratio(), fanSlider1.Ratio(), fanSlider3.Ratio(), fanDiagramToggle.IsChecked(), fanAutoToggle.IsChecked(), fanText.Heading());
		fanDiagram.Image(bitmap);
	}
}

internal sealed partial class PrintProfileControl : ChartViewBase {
	protected override void OnSecondaryChanged(object sender, System.EventArgs e) {
		/* Nothing */
	}

	/// <summary>
	/// The profile's properties are copied before StoreCustomValues runs, and StoreCustomValues
	/// updates or adds entries in printProfile.customvalues.
	/// </summary>
	protected override void OnPrimaryChanged(object sender, System.EventArgs e) {
		ChoiceItemFactory.CopyPropertiesTo(printProfile, (ISceneNode)Model);
		StoreCustomValues();
	}
}
