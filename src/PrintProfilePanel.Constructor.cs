using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

/// <summary>
/// Creation and layout of the print profile editor. Value controls are named after the
/// PrintProfile property they edit (EnumHelper.ApplyPropertyValues writes them back by name in
/// OnLoaded), and each control kind matches its property's type: float inputs for float
/// properties, whole-number boxes for int ones, checks for bool, text for string, selectors for
/// enums. Controls that hold no property value get names that match no property.
/// </summary>
internal sealed partial class PrintProfilePanel
{
    public PrintProfilePanel(IPrintMachine window, FCore.pelleria.PrintProfile profile, FCore.pelleria.Machine machine)
        : base(window, profile.PName, true, true, false)
    {
        PrintProfile = profile;
        this.machine = machine;
        suppressUpdates = true;
        BuildButtons(true);
        ControlFactory f = AppStartup.Controls;
        ActionEventHandlers handlers = new ActionEventHandlers();
        handlers.Page = this;
        handlers.Profile = profile;
        ViewEventHandlers formulas = new ViewEventHandlers();
        formulas.Owner = handlers;
        formulas.ViewTypes = new List<Type> { typeof(FCore.pelleria.Machine), typeof(FCore.pelleria.PrintProfile) };
        EventHandler changed = new EventHandler(handlers.OnAnyValueChanged);

        // Name, price and the layer preview.
        generalFrame = f.CreateFrame(null);
        layerPreviewImage = f.CreateImageBox(PreviewSize, PreviewSize);
        nameRow = f.CreateGroup("Name");
        nameFrame = f.CreateFrame(null);
        importPathBox = f.CreateNamedItem("PName", "Name");
        nameFrame.SetValues(new float[] { 100f });
        nameFrame.ApplyValues(new object[] { importPathBox });
        nameRow.SetContent(nameFrame);
        reportRow = f.CreateGroup("Price");
        reportFrame = f.CreateFrame(null);
        reportValueInput = f.CreateSlider("Cost", profile.Cost, 0f, 100000f, 0.01f, profile.CostCurrency ?? string.Empty);
        priceInput = f.CreateSlider("Density", profile.Density, 0f, 100f, 0.01f, "g/ml");
        reportCheck = f.CreateCheckBox("OverridePrice", "Price formula");
        reportPathBox = f.CreateNamedItem("PriceFormula", "Formula");
        reportPathButton = f.CreatePathItem("PriceFormulaEditor", string.Empty);
        previewColorPicker = f.CreateColorItem("PreviewColor", ParseColor(profile.Color));
        priceLabel = f.CreateLabel();
        densityLabel = f.CreateLabel();
        reportFrame.SetValues(new float[] { 70f, 30f });
        reportFrame.ApplyValues(new object[] { reportValueInput, priceLabel });
        reportFrame.ApplyValues(new object[] { priceInput, densityLabel });
        reportFrame.ApplyValues(new object[] { reportCheck, null });
        reportFrame.ApplyValues(new object[] { reportPathBox, reportPathButton });
        reportFrame.ApplyValues(new object[] { previewColorPicker, null });
        reportRow.SetContent(reportFrame);
        generalFrame.SetValues(new float[] { 70f, 30f });
        generalFrame.ApplyValues(new object[] { nameRow, layerPreviewImage });
        generalFrame.ApplyValues(new object[] { reportRow, null });

        // Layer thickness: the mode picks which of the four rows below is shown.
        layerModeRow = f.CreateGroup("Layer thickness");
        layerModeFrame = f.CreateFrame(null);
        layerModeSelector = f.CreateEnumSelector<FCore.pelleria.FLayerMode>("LayerMode", string.Empty);
        singleLayerRow = f.CreateGroup(string.Empty);
        singleLayerFrame = f.CreateFrame(null);
        exposureInput = f.CreateSlider("LayerThickness", profile.LayerThickness, 0.001f, 1f, 0.001f, "mm");
        adaptiveRow = f.CreateGroup(string.Empty);
        adaptiveFrame = f.CreateFrame(null);
        adaptiveCheck = f.CreateCheckBox("AdaptiveLayerThicknessSkipBottomLayers", "Skip bottom layers");
        minThicknessInput = f.CreateSlider("AdaptiveLayerThicknessMin", profile.AdaptiveLayerThicknessMin, 0.001f, 1f, 0.001f, "mm");
        maxThicknessInput = f.CreateSlider("AdaptiveLayerThicknessMax", profile.AdaptiveLayerThicknessMax, 0.001f, 1f, 0.001f, "mm");
        adaptiveMinBox = f.CreateIntSlider("AdaptiveLayerExposureMin", profile.AdaptiveLayerExposureMin, 0, 1000000, 1, "ms");
        adaptiveMaxBox = f.CreateIntSlider("AdaptiveLayerExposureMax", profile.AdaptiveLayerExposureMax, 0, 1000000, 1, "ms");
        adaptiveExposureSelector = f.CreateEnumSelector<FCore.pelleria.AdaptiveLayerExposureType>("AdaptiveLayerExposureType", string.Empty);
        formulaRow = f.CreateGroup(string.Empty);
        formulaFrame = f.CreateFrame(null);
        exportButton = f.CreatePathItem("ExposureTimeFormula", profile.ExposureTimeFormula ?? string.Empty);
        importButton = f.CreatePathItem("LayerThicknessFormula", profile.LayerThicknessFormula ?? string.Empty);
        dataTableRow = f.CreateGroup(string.Empty);
        dataTableFrame = f.CreateFrame(null);
        formulaBox = f.CreateNamedItem("LayerThicknessData", "Layer table");
        formulaBox.SetFlag(true);
        layerModeFrame.SetValues(new float[] { 100f });
        layerModeFrame.ApplyValues(new object[] { layerModeSelector });
        layerModeRow.SetContent(layerModeFrame);
        singleLayerFrame.SetValues(new float[] { 100f });
        singleLayerFrame.ApplyValues(new object[] { exposureInput });
        singleLayerRow.SetContent(singleLayerFrame);
        adaptiveFrame.SetValues(new float[] { 50f, 50f });
        adaptiveFrame.ApplyValues(new object[] { minThicknessInput, maxThicknessInput });
        adaptiveFrame.ApplyValues(new object[] { adaptiveMinBox, adaptiveMaxBox });
        adaptiveFrame.ApplyValues(new object[] { adaptiveExposureSelector, adaptiveCheck });
        adaptiveRow.SetContent(adaptiveFrame);
        formulaFrame.SetValues(new float[] { 50f, 50f });
        formulaFrame.ApplyValues(new object[] { exportButton, importButton });
        formulaRow.SetContent(formulaFrame);
        dataTableFrame.SetValues(new float[] { 100f });
        dataTableFrame.ApplyValues(new object[] { formulaBox });
        dataTableRow.SetContent(dataTableFrame);

        // Exposure and the lift/retract motion (the lower grid for normal layers, the upper for
        // bottom layers).
        bottomRow = f.CreateGroup("Exposure");
        bottomFrame = f.CreateFrame(null);
        energyBox = f.CreateIntSlider("ExposureTime", profile.ExposureTime, 0, 1000000, 1, "ms");
        motionBox1 = f.CreateIntSlider("ExposureTimeBottom", profile.ExposureTimeBottom, 0, 1000000, 1, "ms");
        bottomLayersBox = f.CreateIntSlider("ExposureNrOfBottomLayers", profile.ExposureNrOfBottomLayers, 0, 1000, 1, string.Empty);
        motionBox2 = f.CreateIntSlider("ExposureOffTimeBetweenLayers", profile.ExposureOffTimeBetweenLayers, 0, 1000000, 1, "ms");
        motionBox3 = f.CreateIntSlider("ExposureOffTimeBetweenLayersBottom", profile.ExposureOffTimeBetweenLayersBottom, 0, 1000000, 1, "ms");
        motionBox4 = f.CreateIntSlider("TransitionLayers", profile.TransitionLayers, 0, 1000, 1, string.Empty);
        motionBox5 = f.CreateIntSlider("AverageLayerTime", profile.AverageLayerTime, 0, 1000000, 1, "ms");
        bottomCheck = f.CreateCheckBox("AverageLayerTimeAsOverridePrintTime", "Use average layer time");
        calibrateButton = f.CreateButton(new EventHandler(handlers.OnOpenCalibration), "Calibrate");
        bottomFrame.SetValues(new float[] { 50f, 50f });
        bottomFrame.ApplyValues(new object[] { energyBox, motionBox1 });
        bottomFrame.ApplyValues(new object[] { bottomLayersBox, motionBox4 });
        bottomFrame.ApplyValues(new object[] { motionBox2, motionBox3 });
        bottomFrame.ApplyValues(new object[] { motionBox5, bottomCheck });
        bottomFrame.ApplyValues(new object[] { calibrateButton, null });
        bottomRow.SetContent(bottomFrame);
        motionRow1 = f.CreateGroup("Lift");
        motionRow2 = f.CreateGroup("Lift (bottom layers)");
        motionRow3 = f.CreateGroup("Rest times");
        motionFrame1 = f.CreateFrame(null);
        motionFrame2 = f.CreateFrame(null);
        motionFrame3 = f.CreateFrame(null);
        motionFrame4 = f.CreateFrame(null);
        advancedGridCheck = f.CreateCheckBox("TwoStageLifting", "Two-stage lifting");
        lowerGrid1 = f.CreateSlider("ZLiftDistance", profile.ZLiftDistance, 0f, 100f, 0.1f, "mm");
        lowerGrid2 = f.CreateSlider("ZLiftDistanceFast", profile.ZLiftDistanceFast, 0f, 100f, 0.1f, "mm");
        lowerGrid3 = f.CreateSlider("ZLiftDistanceRetractSlow", profile.ZLiftDistanceRetractSlow, 0f, 100f, 0.1f, "mm");
        lowerGrid4 = f.CreateSlider("ZLiftDistanceRetractFast", profile.ZLiftDistanceRetractFast, 0f, 100f, 0.1f, "mm");
        lowerGrid5 = f.CreateSlider("ZLiftSpeed", profile.ZLiftSpeed, 0f, 10000f, 1f, "mm/min");
        lowerGrid6 = f.CreateSlider("ZLiftSpeedFast", profile.ZLiftSpeedFast, 0f, 10000f, 1f, "mm/min");
        lowerGrid7 = f.CreateSlider("ZLiftSpeedRetract", profile.ZLiftSpeedRetract, 0f, 10000f, 1f, "mm/min");
        lowerGrid8 = f.CreateSlider("ZLiftSpeedRetractFast", profile.ZLiftSpeedRetractFast, 0f, 10000f, 1f, "mm/min");
        lowerGridImage = f.CreateImageBox(330, 120);
        upperGrid1 = f.CreateSlider("ZLiftDistanceBottom", profile.ZLiftDistanceBottom, 0f, 100f, 0.1f, "mm");
        upperGrid2 = f.CreateSlider("ZLiftDistanceFastBottom", profile.ZLiftDistanceFastBottom, 0f, 100f, 0.1f, "mm");
        upperGrid3 = f.CreateSlider("ZLiftDistanceRetractSlowBottom", profile.ZLiftDistanceRetractSlowBottom, 0f, 100f, 0.1f, "mm");
        upperGrid4 = f.CreateSlider("ZLiftDistanceRetractFastBottom", profile.ZLiftDistanceRetractFastBottom, 0f, 100f, 0.1f, "mm");
        upperGrid5 = f.CreateSlider("ZLiftSpeedBottom", profile.ZLiftSpeedBottom, 0f, 10000f, 1f, "mm/min");
        upperGrid6 = f.CreateSlider("ZLiftSpeedFastBottom", profile.ZLiftSpeedFastBottom, 0f, 10000f, 1f, "mm/min");
        upperGrid7 = f.CreateSlider("ZLiftSpeedRetractBottom", profile.ZLiftSpeedRetractBottom, 0f, 10000f, 1f, "mm/min");
        upperGrid8 = f.CreateSlider("ZLiftSpeedRetractFastBottom", profile.ZLiftSpeedRetractFastBottom, 0f, 10000f, 1f, "mm/min");
        upperGridImage = f.CreateImageBox(330, 120);
        gridBox1 = f.CreateIntSlider("RestTimeBeforeLift", profile.RestTimeBeforeLift, 0, 1000000, 1, "ms");
        gridBox2 = f.CreateIntSlider("RestTimeBeforeLiftBottom", profile.RestTimeBeforeLiftBottom, 0, 1000000, 1, "ms");
        gridBox3 = f.CreateIntSlider("RestTimeAfterLift", profile.RestTimeAfterLift, 0, 1000000, 1, "ms");
        gridBox4 = f.CreateIntSlider("RestTimeAfterLiftBottom", profile.RestTimeAfterLiftBottom, 0, 1000000, 1, "ms");
        motionFrame1.SetValues(new float[] { 50f, 50f });
        motionFrame1.ApplyValues(new object[] { advancedGridCheck, null });
        motionFrame1.ApplyValues(new object[] { lowerGrid1, lowerGrid5 });
        motionFrame1.ApplyValues(new object[] { lowerGrid2, lowerGrid6 });
        motionFrame1.ApplyValues(new object[] { lowerGrid3, lowerGrid7 });
        motionFrame1.ApplyValues(new object[] { lowerGrid4, lowerGrid8 });
        motionFrame1.ApplyValues(new object[] { lowerGridImage, null });
        motionRow1.SetContent(motionFrame1);
        motionFrame2.SetValues(new float[] { 50f, 50f });
        motionFrame2.ApplyValues(new object[] { upperGrid1, upperGrid5 });
        motionFrame2.ApplyValues(new object[] { upperGrid2, upperGrid6 });
        motionFrame2.ApplyValues(new object[] { upperGrid3, upperGrid7 });
        motionFrame2.ApplyValues(new object[] { upperGrid4, upperGrid8 });
        motionFrame2.ApplyValues(new object[] { upperGridImage, null });
        motionRow2.SetContent(motionFrame2);
        motionFrame3.SetValues(new float[] { 50f, 50f });
        motionFrame3.ApplyValues(new object[] { gridBox1, gridBox2 });
        motionFrame3.ApplyValues(new object[] { gridBox3, gridBox4 });
        motionFrame4.SetValues(new float[] { 100f });
        motionFrame4.ApplyValues(new object[] { motionFrame3 });
        motionRow3.SetContent(motionFrame4);

        // Z-bleed correction and shrinkage scaling.
        roundRow = f.CreateGroup("Z-bleed correction");
        roundFrame = f.CreateFrame(null);
        roundInput = f.CreateSlider("ZBleedCorrection", profile.ZBleedCorrection, 0f, 5f, 0.01f, "mm");
        roundCheck = f.CreateCheckBox("ZBleedIgnoreBottom", "Keep the bottom");
        roundDepthInput = f.CreateSlider("ZBleedBottomVerticesMargin", profile.ZBleedBottomVerticesMargin, 0f, 100f, 0.01f, "mm");
        roundExtraInput1 = f.CreateSlider("ZBleedMaxZNormal", profile.ZBleedMaxZNormal, -1f, 0f, 0.01f, string.Empty);
        roundExtraInput2 = f.CreateSlider("ZBleedMinSurface", profile.ZBleedMinSurface, 0f, 100000f, 1f, "mm2");
        roundImage = f.CreateImageBox(PreviewWidth, PreviewHeight);
        roundFrame.SetValues(new float[] { 70f, 30f });
        roundFrame.ApplyValues(new object[] { roundInput, roundImage });
        roundFrame.ApplyValues(new object[] { roundCheck, null });
        roundFrame.ApplyValues(new object[] { roundDepthInput, null });
        roundFrame.ApplyValues(new object[] { roundExtraInput1, null });
        roundFrame.ApplyValues(new object[] { roundExtraInput2, null });
        roundRow.SetContent(roundFrame);
        arrowsRow = f.CreateGroup("Shrinkage correction");
        arrowsFrame = f.CreateFrame(null);
        arrowsCheck = f.CreateCheckBox("ShrinkageScaleCorrection", "Scale");
        arrowInput1 = f.CreateSlider("ShrinkageScaleX", profile.ShrinkageScaleX, 0.5f, 2f, 0.0001f, string.Empty);
        arrowInput2 = f.CreateSlider("ShrinkageScaleY", profile.ShrinkageScaleY, 0.5f, 2f, 0.0001f, string.Empty);
        arrowInput3 = f.CreateSlider("ShrinkageScaleZ", profile.ShrinkageScaleZ, 0.5f, 2f, 0.0001f, string.Empty);
        arrowLabel1 = f.CreateLabel();
        arrowLabel2 = f.CreateLabel();
        arrowLabel3 = f.CreateLabel();
        arrowsImage = f.CreateImageBox(PreviewWidth, PreviewHeight);
        arrowsFrame.SetValues(new float[] { 70f, 30f });
        arrowsFrame.ApplyValues(new object[] { arrowsCheck, arrowsImage });
        arrowsFrame.ApplyValues(new object[] { arrowInput1, arrowLabel1 });
        arrowsFrame.ApplyValues(new object[] { arrowInput2, arrowLabel2 });
        arrowsFrame.ApplyValues(new object[] { arrowInput3, arrowLabel3 });
        arrowsRow.SetContent(arrowsFrame);

        // XY compensation, anti-aliasing, curve reduction and pixel dimming, as tabs.
        compensationStore = f.CreateDefaultItem();
        compensationRow = f.CreateGroup(string.Empty);
        compensationFrame = f.CreateFrame(null);
        compensationFrame2 = f.CreateFrame(null);
        xyCompensationInput = f.CreateSlider("XYCompensation", profile.XYCompensation, -5f, 5f, 0.001f, "mm");
        compensationInput2 = f.CreateSlider("XYCompensationBottom", profile.XYCompensationBottom, -5f, 5f, 0.001f, "mm");
        compensationCheck1 = f.CreateCheckBox("XYCompensationTransitionLayers", "Transition layers");
        compensationCheck2 = f.CreateCheckBox("XYCompensationSkipSupports", "Skip supports");
        importPathButton = f.CreatePathItem("XYCompensationFormula", profile.XYCompensationFormula ?? string.Empty);
        frameCountLabel = f.CreateLabel();
        compensationImage = f.CreateImageBox(PreviewWidth, PreviewHeight);
        confirmCheck = f.CreateCheckBox("XYCompensationUseInside", "Separate inside compensation");
        confirmInput1 = f.CreateSlider("XYCompensationInside", profile.XYCompensationInside, -5f, 5f, 0.001f, "mm");
        confirmInput2 = f.CreateSlider("XYCompensationBottomInside", profile.XYCompensationBottomInside, -5f, 5f, 0.001f, "mm");
        compensationFrame.SetValues(new float[] { 70f, 30f });
        compensationFrame.ApplyValues(new object[] { xyCompensationInput, compensationImage });
        compensationFrame.ApplyValues(new object[] { compensationInput2, frameCountLabel });
        compensationFrame.ApplyValues(new object[] { compensationCheck1, compensationCheck2 });
        compensationFrame.ApplyValues(new object[] { importPathButton, null });
        compensationFrame2.SetValues(new float[] { 100f });
        compensationFrame2.ApplyValues(new object[] { confirmCheck });
        compensationFrame2.ApplyValues(new object[] { confirmInput1 });
        compensationFrame2.ApplyValues(new object[] { confirmInput2 });
        compensationFrame.ApplyValues(new object[] { compensationFrame2, null });
        compensationRow.SetContent(compensationFrame);
        antiAliasingRow = f.CreateGroup(string.Empty);
        antiAliasingFrame = f.CreateFrame(null);
        antiAliasingFrame2 = f.CreateFrame(null);
        antiAliasingImage = f.CreateImageBox(PreviewWidth, PreviewHeight);
        antiAliasingSelector = f.CreateEnumSelector<FCore.pelleria.AntiAliasing>("AntiAliasing", string.Empty);
        antiAliasingFrame2.SetValues(new float[] { 100f });
        antiAliasingFrame2.ApplyValues(new object[] { antiAliasingSelector });
        antiAliasingFrame.SetValues(new float[] { 70f, 30f });
        antiAliasingFrame.ApplyValues(new object[] { antiAliasingFrame2, antiAliasingImage });
        antiAliasingRow.SetContent(antiAliasingFrame);
        curveRow = f.CreateGroup(string.Empty);
        curveFrame = f.CreateFrame(null);
        curveCheck = f.CreateCheckBox("AntiAliasing3d", "3D anti-aliasing");
        curveFrame.SetValues(new float[] { 100f });
        curveFrame.ApplyValues(new object[] { curveCheck });
        curveRow.SetContent(curveFrame);
        curveRow2 = f.CreateGroup(string.Empty);
        curveFrame2 = f.CreateFrame(null);
        curveFrame3 = f.CreateFrame(null);
        curveImage = f.CreateImageBox(PreviewWidth, PreviewHeight);
        curveInput = f.CreateSlider("CurveReductionEpsilon", profile.CurveReductionEpsilon, 0f, 1f, 0.001f, "mm");
        curveFrame3.SetValues(new float[] { 100f });
        curveFrame3.ApplyValues(new object[] { curveInput });
        curveFrame2.SetValues(new float[] { 70f, 30f });
        curveFrame2.ApplyValues(new object[] { curveFrame3, curveImage });
        curveRow2.SetContent(curveFrame2);
        fadeRow = f.CreateGroup(string.Empty);
        fadeFrame = f.CreateFrame(null);
        fadeFrame2 = f.CreateFrame(null);
        fadeImage = f.CreateImageBox(PreviewWidth, PreviewWidth);
        fadeWidthInput = f.CreateSlider("PixelDimmingWallThickness", profile.PixelDimmingWallThickness, 0f, 10f, 0.01f, "mm");
        fadeStrengthInput = f.CreateSlider("PixelDimmingPct", profile.PixelDimmingPct, 0f, 100f, 1f, "%");
        fadeBox = f.CreateIntSlider("PixelDimmingSkipBottomLayers", profile.PixelDimmingSkipBottomLayers, 0, 1000, 1, string.Empty);
        fadeCheck = f.CreateCheckBox("PixelDimmingUseGrid", "Grid");
        fadeFrame2.SetValues(new float[] { 100f });
        fadeFrame2.ApplyValues(new object[] { fadeWidthInput });
        fadeFrame2.ApplyValues(new object[] { fadeStrengthInput });
        fadeFrame2.ApplyValues(new object[] { fadeBox });
        fadeFrame2.ApplyValues(new object[] { fadeCheck });
        fadeFrame.SetValues(new float[] { 70f, 30f });
        fadeFrame.ApplyValues(new object[] { fadeFrame2, fadeImage });
        fadeRow.SetContent(fadeFrame);
        compensationStore.SaveNode("XYCompensation", "XY compensation", compensationRow, true, null);
        compensationStore.SaveNode("AntiAliasing", "Anti-aliasing", antiAliasingRow, false, null);
        compensationStore.SaveNode("AntiAliasing3d", "3D anti-aliasing", curveRow, false, null);
        compensationStore.SaveNode("CurveReduction", "Curve reduction", curveRow2, false, null);
        compensationStore.SaveNode("PixelDimming", "Pixel dimming", fadeRow, false, null);

        // Non-linear grayscale filter and the SLA (laser) settings, as tabs.
        grayScaleStore = f.CreateDefaultItem();
        grayScaleRow = f.CreateGroup(string.Empty);
        grayScaleFrame = f.CreateFrame(null);
        grayScaleBox = f.CreateNamedItem("NonLinearGrayScaleFilter", "Filter");
        grayScaleCheck = f.CreateCheckBox("NonLinearGrayScaleFilterActive", "Active");
        grayScaleButton = f.CreateButton(new EventHandler(handlers.OnOpenGrayScale), "Edit");
        grayScaleFrame.SetValues(new float[] { 70f, 30f });
        grayScaleFrame.ApplyValues(new object[] { grayScaleCheck, null });
        grayScaleFrame.ApplyValues(new object[] { grayScaleBox, grayScaleButton });
        grayScaleRow.SetContent(grayScaleFrame);
        rulerRow = f.CreateGroup(string.Empty);
        rulerFrame = f.CreateFrame(null);
        rulerModeCheck = f.CreateCheckBox("SLAUseCustomOffsets", "Custom offsets");
        rulerLabel1 = f.CreateLabel("Spot size");
        rulerInput1 = f.CreateSlider("SLASpotSize", profile.SLASpotSize, 0f, 10f, 0.001f, "mm");
        rulerLabel2 = f.CreateLabel("Inner wall line width");
        rulerInput2 = f.CreateSlider("SLAInnerWallLineWidth", profile.SLAInnerWallLineWidth, 0f, 10f, 0.001f, "mm");
        rulerLabel4 = f.CreateLabel("Wall thickness");
        rulerInput3 = f.CreateSlider("SLAWallThickness", profile.SLAWallThickness, 0f, 10f, 0.001f, "mm");
        rulerLabel3 = f.CreateLabel();
        etaLabel = f.CreateLabel();
        rulerImage = f.CreateImageBox(330, 120);
        rulerLabel5 = f.CreateLabel("Offsets");
        rulerTextBox = f.CreateNamedItem("SLACustomOffsets", "Offsets");
        rulerLabel6 = f.CreateLabel("Offsets (supports)");
        rulerTextBox2 = f.CreateNamedItem("SLACustomOffsetsSupports", "Offsets (supports)");
        rulerFrame2 = f.CreateFrame(null);
        rulerCheck1 = f.CreateCheckBox("SLAOutputOriginalMeshContour", "Original contour");
        rulerCheck2 = f.CreateCheckBox("SLASkipSupports", "Skip supports");
        rulerCheck3 = f.CreateCheckBox("SLACornerSmoothing", "Corner smoothing");
        rulerCheck4 = f.CreateCheckBox("SLAHatchSmoothing", "Hatch smoothing");
        rulerFrame2.SetValues(new float[] { 30f, 70f });
        rulerFrame2.ApplyValues(new object[] { rulerLabel5, rulerTextBox });
        rulerFrame2.ApplyValues(new object[] { rulerLabel6, rulerTextBox2 });
        rulerFrame.SetValues(new float[] { 30f, 70f });
        rulerFrame.ApplyValues(new object[] { rulerModeCheck, null });
        rulerFrame.ApplyValues(new object[] { rulerLabel1, rulerInput1 });
        rulerFrame.ApplyValues(new object[] { rulerLabel2, rulerInput2 });
        rulerFrame.ApplyValues(new object[] { rulerLabel4, rulerInput3 });
        rulerFrame.ApplyValues(new object[] { rulerLabel3, etaLabel });
        rulerFrame.ApplyValues(new object[] { rulerFrame2, null });
        rulerFrame.ApplyValues(new object[] { rulerImage, null });
        rulerFrame.ApplyValues(new object[] { rulerCheck1, rulerCheck2 });
        rulerFrame.ApplyValues(new object[] { rulerCheck3, rulerCheck4 });
        rulerRow.SetContent(rulerFrame);
        extraRow = f.CreateGroup(string.Empty);
        extraFrame = f.CreateFrame(null);
        extraCheck = f.CreateCheckBox("SLAInfill", "Infill");
        extraInput1 = f.CreateSlider("SLAInfillPct", profile.SLAInfillPct, 0f, 100f, 1f, "%");
        extraInput2 = f.CreateSlider("SLAInfillPctTopBottomSkin", profile.SLAInfillPctTopBottomSkin, 0f, 100f, 1f, "%");
        extraInput3 = f.CreateSlider("SLAWallOverlap", profile.SLAWallOverlap, 0f, 10f, 0.001f, "mm");
        extraCheck2 = f.CreateCheckBox("SLARandomNextPoint", "Random start point");
        extraCheck3 = f.CreateCheckBox("SLAWallsStartFromInside", "Walls from inside");
        extraFrame.SetValues(new float[] { 100f });
        extraFrame.ApplyValues(new object[] { extraCheck });
        extraFrame.ApplyValues(new object[] { extraInput1 });
        extraFrame.ApplyValues(new object[] { extraInput2 });
        extraFrame.ApplyValues(new object[] { extraInput3 });
        extraFrame.ApplyValues(new object[] { extraCheck2 });
        extraFrame.ApplyValues(new object[] { extraCheck3 });
        extraRow.SetContent(extraFrame);
        timeRow = f.CreateGroup(string.Empty);
        timeFrame = f.CreateFrame(null);
        timeBox = f.CreateIntSlider("SLANrOfBottomLayers", profile.SLANrOfBottomLayers, 0, 1000, 1, string.Empty);
        timeInput1 = f.CreateSlider("SLASpeedBottom", profile.SLASpeedBottom, 0f, 100000f, 1f, "mm/s");
        timeInput2 = f.CreateSlider("SLASpeedNormal", profile.SLASpeedNormal, 0f, 100000f, 1f, "mm/s");
        timeInput3 = f.CreateSlider("SLASpeedAdaptiveLayersMin", profile.SLASpeedAdaptiveLayersMin, 0f, 100000f, 1f, "mm/s");
        timeInput4 = f.CreateSlider("SLASpeedAdaptiveLayersMax", profile.SLASpeedAdaptiveLayersMax, 0f, 100000f, 1f, "mm/s");
        timeInput5 = f.CreateSlider("SLASpeedTravel", profile.SLASpeedTravel, 0f, 100000f, 1f, "mm/s");
        minutesLabel1 = f.CreateLabel();
        minutesLabel2 = f.CreateLabel();
        minutesLabel3 = f.CreateLabel();
        timeFrame.SetValues(new float[] { 70f, 30f });
        timeFrame.ApplyValues(new object[] { timeBox, null });
        timeFrame.ApplyValues(new object[] { timeInput1, minutesLabel1 });
        timeFrame.ApplyValues(new object[] { timeInput2, minutesLabel2 });
        timeFrame.ApplyValues(new object[] { timeInput3, null });
        timeFrame.ApplyValues(new object[] { timeInput4, null });
        timeFrame.ApplyValues(new object[] { timeInput5, minutesLabel3 });
        timeRow.SetContent(timeFrame);
        grayScaleStore.SaveNode("NonLinearFilter", "Grayscale filter", grayScaleRow, true, null);
        grayScaleStore.SaveNode("SlaLines", "Laser lines", rulerRow, false, null);
        grayScaleStore.SaveNode("SlaInfill", "Laser infill", extraRow, false, null);
        grayScaleStore.SaveNode("SlaSpeeds", "Laser speeds", timeRow, false, null);

        // The five custom settings (their keys as captions) and the machine's custom values.
        summaryRow = f.CreateGroup("Custom settings");
        summaryFrame = f.CreateFrame(null);
        summaryLabel1 = f.CreateLabel(profile.CustomSetting1Key ?? string.Empty);
        summaryLabel2 = f.CreateLabel(profile.CustomSetting2Key ?? string.Empty);
        summaryLabel3 = f.CreateLabel(profile.CustomSetting3Key ?? string.Empty);
        summaryLabel4 = f.CreateLabel(profile.CustomSetting4Key ?? string.Empty);
        summaryLabel5 = f.CreateLabel(profile.CustomSetting5Key ?? string.Empty);
        summaryInput1 = f.CreateSlider("CustomSetting1", profile.CustomSetting1, -1000000f, 1000000f, 0.001f, string.Empty);
        summaryInput2 = f.CreateSlider("CustomSetting2", profile.CustomSetting2, -1000000f, 1000000f, 0.001f, string.Empty);
        summaryInput3 = f.CreateSlider("CustomSetting3", profile.CustomSetting3, -1000000f, 1000000f, 0.001f, string.Empty);
        summaryInput4 = f.CreateSlider("CustomSetting4", profile.CustomSetting4, -1000000f, 1000000f, 0.001f, string.Empty);
        summaryInput5 = f.CreateSlider("CustomSetting5", profile.CustomSetting5, -1000000f, 1000000f, 0.001f, string.Empty);
        summaryFrame.SetValues(new float[] { 40f, 60f });
        summaryFrame.ApplyValues(new object[] { summaryLabel1, summaryInput1 });
        summaryFrame.ApplyValues(new object[] { summaryLabel2, summaryInput2 });
        summaryFrame.ApplyValues(new object[] { summaryLabel3, summaryInput3 });
        summaryFrame.ApplyValues(new object[] { summaryLabel4, summaryInput4 });
        summaryFrame.ApplyValues(new object[] { summaryLabel5, summaryInput5 });
        summaryRow.SetContent(summaryFrame);
        customValueControls = new List<IPersistable>();
        customValueStore = f.CreateDefaultItem();
        IFrameSettings customFrame = f.CreateFrame(null);
        customFrame.SetValues(new float[] { 100f });
        foreach (FCore.pelleria.MachineCustomValues value in machine.customvalues.Where(v => !v.VArchived && !v.VHidden))
        {
            // The control's name is the value's Guid: LoadCustomValues and SaveCustomValues match
            // profile entries by it.
            IPersistable control;
            if (value.VType == (int)FCore.pelleria.CustomValueType.Text)
            {
                control = f.CreateNamedItem(value.Id.ToString(), value.VDescription ?? value.VVariableName);
            }
            else
            {
                float initial = 0f;
                float.TryParse(value.VDefaultValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out initial);
                control = f.CreateSlider(value.Id.ToString(), initial, (float)value.VMin, (float)value.VMax, (float)value.VStepsize, value.VUnit ?? string.Empty, value.VDescription ?? string.Empty);
            }
            customValueControls.Add(control);
            customFrame.ApplyValues(new object[] { control });
        }
        customValueStore.SaveNode("CustomSettings", "Custom settings", summaryRow, true, null);
        customValueStore.SaveNode("MachineValues", "Machine values", customFrame, false, null);

        // Sections in display order inside one scrolling panel, the button row below it.
        sectionFrame1 = f.CreateFrame(null);
        sectionFrame2 = f.CreateFrame(null);
        sectionFrame3 = f.CreateFrame(null);
        sectionFrame4 = f.CreateFrame(null);
        sectionFrame5 = f.CreateFrame(null);
        sectionFrame6 = f.CreateFrame(null);
        sectionFrame1.SetValues(new float[] { 100f });
        sectionFrame1.ApplyValues(new object[] { generalFrame });
        sectionFrame2.SetValues(new float[] { 100f });
        sectionFrame2.ApplyValues(new object[] { layerModeRow });
        sectionFrame2.ApplyValues(new object[] { singleLayerRow });
        sectionFrame2.ApplyValues(new object[] { adaptiveRow });
        sectionFrame2.ApplyValues(new object[] { formulaRow });
        sectionFrame2.ApplyValues(new object[] { dataTableRow });
        sectionFrame3.SetValues(new float[] { 100f });
        sectionFrame3.ApplyValues(new object[] { bottomRow });
        sectionFrame3.ApplyValues(new object[] { motionRow1 });
        sectionFrame3.ApplyValues(new object[] { motionRow2 });
        sectionFrame3.ApplyValues(new object[] { motionRow3 });
        sectionFrame4.SetValues(new float[] { 100f });
        sectionFrame4.ApplyValues(new object[] { roundRow });
        sectionFrame4.ApplyValues(new object[] { arrowsRow });
        sectionFrame4.ApplyValues(new object[] { compensationStore });
        sectionFrame5.SetValues(new float[] { 100f });
        sectionFrame5.ApplyValues(new object[] { grayScaleStore });
        sectionFrame6.SetValues(new float[] { 100f });
        sectionFrame6.ApplyValues(new object[] { customValueStore });
        toolbar = f.CreateScrollPanel(700);
        toolbar.AddItem(sectionFrame1);
        toolbar.AddItem(sectionFrame2);
        toolbar.AddItem(sectionFrame3);
        toolbar.AddItem(sectionFrame4);
        toolbar.AddItem(sectionFrame5);
        toolbar.AddItem(sectionFrame6);
        ((IToolItem)LanguageControl).AddItems(new IPersistable[] { toolbar, PreviewControl });

        // Values come from the profile by control name, then the custom values by Guid.
        EnumHelper.LoadPropertyValues(profile, (IToolItem)LanguageControl);
        LoadCustomValues();

        // Every edit redraws the previews; the formula and calibration buttons open their editors.
        foreach (IFloatSettings input in new[] { reportValueInput, priceInput, exposureInput, minThicknessInput, maxThicknessInput, lowerGrid1, lowerGrid2, lowerGrid4, lowerGrid5, lowerGrid6, lowerGrid7, lowerGrid8, upperGrid1, upperGrid2, upperGrid4, upperGrid5, upperGrid6, upperGrid7, upperGrid8, roundInput, arrowInput1, arrowInput2, arrowInput3, xyCompensationInput, fadeWidthInput, fadeStrengthInput, rulerInput1, rulerInput2, rulerInput3, timeInput1, timeInput2, timeInput5 })
        {
            input.AddChanged(changed);
        }
        foreach (CheckBoxInput check in new[] { reportCheck, advancedGridCheck, roundCheck, arrowsCheck, fadeCheck, rulerModeCheck, rulerCheck2 })
        {
            check.AddCheckedChanged(changed);
        }
        confirmCheck.AddCheckedChanged(new EventHandler(handlers.OnConfirmChanged));
        layerModeSelector.AddSelectionChanged(changed);
        antiAliasingSelector.AddSelectionChanged(changed);
        previewColorPicker.AddColorChanged(new EventHandler((sender, e) =>
        {
            PrintProfile.Color = DrawingHelpers.ToHexString(previewColorPicker.GetColor());
            UpdatePreviews();
        }));
        reportPathButton.AddClickedHandler(new EventHandler(handlers.OnPathClicked));
        exportButton.AddClickedHandler(new EventHandler(formulas.OnExportClicked));
        importButton.AddClickedHandler(new EventHandler(formulas.OnImportClicked));
        importPathButton.AddClickedHandler(new EventHandler(formulas.OnImportPathClicked));

        suppressUpdates = false;
        UpdatePreviews();
    }

    /// <summary>The profile colour (hex text); gray when it is empty or unreadable.</summary>
    private static SKColor ParseColor(string text)
    {
        if (string.IsNullOrEmpty(text))
            return SKColors.Gray;
        try
        {
            return DrawingHelpers.ParseColor(text);
        }
        catch (Exception)
        {
            return SKColors.Gray;
        }
    }
}
