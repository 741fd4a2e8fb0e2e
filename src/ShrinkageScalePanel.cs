/*
 * Settings panel that rescales the displayed models in four ways: a uniform factor, a target size
 * per axis, per-axis shrinkage factors applied on demand, and a fit action. The constructor loads
 * settings, subscribes to model-change events and fills the fields; BuildControls lays out the
 * sections and OnLoaded attaches the handlers. Edits go through ApplyScale, which scales each
 * model about its box center and shifts it so its bottom stays at the same height. It then updates
 * the workflow, refills the panel and broadcasts a change. IsFillingControls is the shared guard
 * that keeps refills from being read back as edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ShrinkageScalePanel : SettingsPanelBase
{
    private INamedItem scaleSection;
    private INamedItem sizeSection;
    private INamedItem shrinkageSection;
    private INamedItem modelSection;
    private IDisplaySettings scaleSettings;
    private IDisplaySettings sizeSettings;
    private IDisplaySettings shrinkageSettings;
    private IDisplaySettings fitSettings;
    private IFloatItem uniformScaleItem;
    private IColorItem scaleFactorLabel;
    private IFloatItem shrinkageXItem;
    private IFloatItem shrinkageYItem;
    private IFloatItem shrinkageZItem;
    private IImageItem loadProfileShrinkageButton;
    private IImageItem applyShrinkageButton;
    private IColorItem shrinkageXLabel;
    private IColorItem shrinkageYLabel;
    private IColorItem shrinkageZLabel;
    private IFloatItem sizeXItem;
    private IFloatItem sizeYItem;
    private IFloatItem sizeZItem;
    private IImageToggle proportionalToggle;
    private IFloatItem fitSizeItem;
    private IFloatItem fitCountItem;
    private IImageItem fitButton;
    private IImageItem resetButton;
    public ShrinkageScalePanel(ISceneNode node)
        : base(node, CommandRegistry.Scaling)
    {
        node.SetVisible(true);
        LoadSettings();
        ChecksStatusBinder.SetEnabled(false);
        // Any ChangedEventArgs refills the panel; the subscription is keyed by this panel's
        // instance id.
        EventBus.Instance().Subscribe<ChangedEventArgs>(OnModelsChanged, GetInstanceId());
        RefreshPanel();
        // RefreshPanel never writes the shrinkage fields or labels, so these labels are set here
        // once.
        UpdateShrinkageLabels();
    }

    protected override void BuildControls()
    {
        BuildFullLayout();
        sizeSection = AppHost.ControlToolkit.CreateContainer("Size", null);
        sizeSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        sizeXItem = AppHost.ControlToolkit.CreateUnitInput("ScaleSizeX", 1f, 0.01f, 10000f, 0.1f, "mm");
        sizeYItem = AppHost.ControlToolkit.CreateUnitInput("ScaleSizeY", 1f, 0.01f, 10000f, 0.1f, "mm");
        sizeZItem = AppHost.ControlToolkit.CreateUnitInput("ScaleSizeZ", 1f, 0.01f, 10000f, 0.1f, "mm");
        proportionalToggle = AppHost.ControlToolkit.CreateTextItem("ScaleLinkAxes", "XYZ", true);
        // Each palette has as many entries as the items passed in each SetOptions call: one for
        // the size rows, three for scale and fit, two for the shrinkage rows. Keep them in step
        // when adding controls.
        sizeSettings.SetPalette(new float[] { 100f });
        sizeSettings.SetOptions(new object[] { sizeXItem });
        sizeSettings.SetOptions(new object[] { sizeYItem });
        sizeSettings.SetOptions(new object[] { sizeZItem });
        sizeSettings.SetOptions(new object[] { proportionalToggle });
        sizeSection.AddChild(sizeSettings);
        scaleSection = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.GetScaleCaption(), null);
        scaleSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        uniformScaleItem = AppHost.ControlToolkit.CreateUnitInput("ScaleFactor", 1f, 0.001f, 1000f, 0.1f);
        scaleFactorLabel = AppHost.ControlToolkit.CreateThemedLabel();
        resetButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ResetValuesText());
        scaleSettings.SetPalette(new float[] { 40f, 30f, 30f });
        scaleSettings.SetOptions(new object[] { uniformScaleItem, scaleFactorLabel, resetButton });
        scaleSection.AddChild(scaleSettings);
        shrinkageSection = AppHost.ControlToolkit.CreateContainer("Shrinkage", null);
        shrinkageSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        shrinkageXItem = AppHost.ControlToolkit.CreateUnitInput("ShrinkageX", 1f, 0.5f, 2f, 0.0001f, string.Empty);
        shrinkageYItem = AppHost.ControlToolkit.CreateUnitInput("ShrinkageY", 1f, 0.5f, 2f, 0.0001f, string.Empty);
        shrinkageZItem = AppHost.ControlToolkit.CreateUnitInput("ShrinkageZ", 1f, 0.5f, 2f, 0.0001f, string.Empty);
        shrinkageXLabel = AppHost.ControlToolkit.CreateThemedLabel();
        shrinkageYLabel = AppHost.ControlToolkit.CreateThemedLabel();
        shrinkageZLabel = AppHost.ControlToolkit.CreateThemedLabel();
        loadProfileShrinkageButton = AppHost.ControlToolkit.CreateImageButton(null, "Load");
        applyShrinkageButton = AppHost.ControlToolkit.CreateImageButton(null, ResourceStrings2.ApplyText());
        shrinkageSettings.SetPalette(new float[] { 60f, 40f });
        shrinkageSettings.SetOptions(new object[] { shrinkageXItem, shrinkageXLabel });
        shrinkageSettings.SetOptions(new object[] { shrinkageYItem, shrinkageYLabel });
        shrinkageSettings.SetOptions(new object[] { shrinkageZItem, shrinkageZLabel });
        shrinkageSettings.SetOptions(new object[] { loadProfileShrinkageButton, applyShrinkageButton });
        shrinkageSection.AddChild(shrinkageSettings);
        modelSection = AppHost.ControlToolkit.CreateContainer("Fit", null);
        fitSettings = AppHost.ControlToolkit.CreateSelectableItem(null);
        fitSizeItem = AppHost.ControlToolkit.CreateUnitInput("FitMargin", 1f, 0f, 1000f, 0.1f, "mm");
        fitCountItem = AppHost.ControlToolkit.CreateUnitInput("FitCopies", 1f, 1f, 100f, 1f);
        fitButton = AppHost.ControlToolkit.CreateImageButton(null, "Fit");
        fitSettings.SetPalette(new float[] { 40f, 30f, 30f });
        fitSettings.SetOptions(new object[] { fitSizeItem, fitCountItem, fitButton });
        modelSection.AddChild(fitSettings);
        // Sections appear in this order, with the base ControlRow last.
        RootNode.AddChildren(new IPropertyBag[] { sizeSection, scaleSection, shrinkageSection, modelSection, ControlRow });
    }

    /// <summary>
    /// All handlers are attached here. The three shrinkage inputs share one handler that only
    /// redraws labels and never scales.
    /// </summary>
    protected override void OnLoaded()
    {
        resetButton.AddClickedHandler(OnResetClicked);
        applyShrinkageButton.AddClickedHandler(OnApplyShrinkage);
        uniformScaleItem.AddScaleChangedHandler(OnUniformScaleChanged);
        loadProfileShrinkageButton.AddClickedHandler(OnLoadProfileShrinkage);
        sizeXItem.AddScaleChangedHandler(OnSizeXChanged);
        sizeYItem.AddScaleChangedHandler(OnSizeYChanged);
        sizeZItem.AddScaleChangedHandler(OnSizeZChanged);
        fitButton.AddClickedHandler(OnFitClicked);
        shrinkageXItem.AddScaleChangedHandler(OnShrinkageChanged);
        shrinkageYItem.AddScaleChangedHandler(OnShrinkageChanged);
        shrinkageZItem.AddScaleChangedHandler(OnShrinkageChanged);
    }

    /// <summary>
    /// Copies the print profile's per-axis shrinkage into the inputs without scaling anything;
    /// Apply must still be pressed. When the profile's ShrinkageScaleCorrection is set, a message
    /// is also sent to the error logger.
    /// </summary>
    private void OnLoadProfileShrinkage(object sender, EventArgs e)
    {
        shrinkageXItem.Ratio(AppSettings.GetPrintProfile().ShrinkageScaleX);
        shrinkageYItem.Ratio(AppSettings.GetPrintProfile().ShrinkageScaleY);
        shrinkageZItem.Ratio(AppSettings.GetPrintProfile().ShrinkageScaleZ);
        if (AppSettings.GetPrintProfile().ShrinkageScaleCorrection)
        {
            AppHost.GetErrorLogger().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.mtt());
        }
    }

    /// <summary>
    /// Skipped during refills; otherwise only the labels follow the new values.
    /// </summary>
    private void OnShrinkageChanged(object sender, EventArgs e)
    {
        if (!IsFillingControls)
        {
            UpdateShrinkageLabels();
        }
    }

    /// <summary>
    /// Each label shows its own input's factor, using the same prefix, number format and suffix
    /// strings as the scale factor label.
    /// </summary>
    private void UpdateShrinkageLabels()
    {
        float num = shrinkageXItem.Ratio();
        shrinkageXLabel.SetDisplayedText(ResourceStrings.GetString(1582502364) + num.ToString(ResourceStrings.GetString(1582507410)) + ResourceStrings.GetString(1582503700));
        num = shrinkageYItem.Ratio();
        shrinkageYLabel.SetDisplayedText(ResourceStrings.GetString(1582502364) + num.ToString(ResourceStrings.GetString(1582507410)) + ResourceStrings.GetString(1582503700));
        num = shrinkageZItem.Ratio();
        shrinkageZLabel.SetDisplayedText(ResourceStrings.GetString(1582502364) + num.ToString(ResourceStrings.GetString(1582507410)) + ResourceStrings.GetString(1582503700));
    }

    /// <summary>
    /// The values go to ApplyScale non-relative, as plain factors. For example, 1.02, 1, 0.98
    /// scales X up and Z down while Y stays. If all three are 1, no scaling runs.
    /// </summary>
    private void OnApplyShrinkage(object sender, EventArgs e)
    {
        float num = shrinkageXItem.Ratio();
        float num2 = shrinkageYItem.Ratio();
        float num3 = shrinkageZItem.Ratio();
        if (num != 1f || num2 != 1f || num3 != 1f)
        {
            ApplyScale(num, num2, num3);
        }
        // Resetting to 1 after applying means a second Apply with no new edits does nothing,
        // instead of applying the same shrinkage again.
        shrinkageXItem.Ratio(1f);
        shrinkageYItem.Ratio(1f);
        shrinkageZItem.Ratio(1f);
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Refills every field from the scene. The IsFillingControls flag is held true throughout so that setting
    /// values does not fire the change handlers, which would rescale the models. It must end false,
    /// or every edit is ignored.
    /// </summary>
    protected override void RefreshPanel()
    {
        IsFillingControls = true;
        // Within a refill, Fit is enabled only when exactly one model is shown.
        modelSection.SetSectionEnabled(false);
        switch (AppSettings.CountDisplayModels())
        {
            // With no models, the scale and size sections are disabled and their inputs show the
            // neutral value 1.
            case 0:
                scaleSection.SetSectionEnabled(false);
                sizeSection.SetSectionEnabled(false);
                uniformScaleItem.Ratio(1f);
                sizeXItem.Ratio(1f);
                sizeYItem.Ratio(1f);
                sizeZItem.Ratio(1f);
                break;
            case 1:
                {
                    scaleSection.SetSectionEnabled(true);
                    sizeSection.SetSectionEnabled(true);
                    modelSection.SetSectionEnabled(true);
                    RenderContext model = AppSettings.GetDisplayModels().First();
                    // The scale shown is the X scale of the first mesh's active transform. Sizes
                    // come from the model's primary box, with Height used as the Z extent.
                    Vector3 origin = model.GetMeshes().First().GetActiveTransform(false).ExtractScale();
                    uniformScaleItem.Ratio(origin.X);
                    sizeXItem.Ratio(model.GetPrimaryBox().Size().X);
                    sizeYItem.Ratio(model.GetPrimaryBox().Size().Y);
                    sizeZItem.Ratio(model.GetPrimaryBox().Size().Height);
                    break;
                }
            default:
                {
                    List<RenderContext> models = AppSettings.GetDisplayModels();
                    List<float> xScales = new List<float>();
                    List<float> yScales = new List<float>();
                    List<float> zScales = new List<float>();
                    foreach (RenderContext item in models)
                    {
                        Vector3 itemOrigin = item.GetMeshes().First().GetActiveTransform(false).ExtractScale();
                        // Rounding to four decimals makes near-equal scales such as 1.99999 and
                        // 2.00001 both read as 2.
                        float num = (float)Math.Round(itemOrigin.X, 4);
                        float num2 = (float)Math.Round(itemOrigin.Y, 4);
                        float num3 = (float)Math.Round(itemOrigin.Height, 4);
                        GeometryExtensions.AddIfAbsent(xScales, num);
                        GeometryExtensions.AddIfAbsent(yScales, num2);
                        GeometryExtensions.AddIfAbsent(zScales, num3);
                    }
                    // The first X value is shown only when the three lists hold three entries in
                    // total; any other total shows 1.
                    if (xScales.Count + yScales.Count + zScales.Count == 3)
                    {
                        uniformScaleItem.Ratio(xScales[0]);
                    }
                    else
                    {
                        uniformScaleItem.Ratio(1f);
                    }
                    // The size fields show the combined box of all models but stay disabled,
                    // because the size handlers measure only the first model.
                    BoundingBox bounds = new BoundingBox(models, false);
                    sizeXItem.Ratio(bounds.Size().X);
                    sizeYItem.Ratio(bounds.Size().Y);
                    sizeZItem.Ratio(bounds.Size().Height);
                    scaleSection.SetSectionEnabled(true);
                    sizeSection.SetSectionEnabled(false);
                    break;
                }
        }
        // Written after the switch so it reflects whichever factor the branch set.
        scaleFactorLabel.SetDisplayedText(ResourceStrings.GetString(1582502364) + uniformScaleItem.Ratio().ToString(ResourceStrings.GetString(1582507410)) + ResourceStrings.GetString(1582503700));
        IsFillingControls = false;
    }

    private void OnFitClicked(object sender, EventArgs e)
    {
        // Fit acts only on the first displayed model and does nothing when no model is shown.
        RenderContext model = AppSettings.GetDisplayModels().FirstOrDefault();
        if (model == null)
        {
            return;
        }
        AppSettings.IsSliceEnabled = true;
        // The copy count is truncated and held at no less than 1: 2.7 gives 2, and 0.4 gives 1.
        model.FitToView(fitSizeItem.Ratio(), true, Math.Max(1, (int)fitCountItem.Ratio()), true);
        // Same closing sequence as ApplyScale: the slice flag is cleared, then the workflow
        // update, refill and totals run, followed by a change broadcast.
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
        RefreshPanel();
        AppSettings.ComputeModelTotals();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
    }

    private void OnModelsChanged(ChangedEventArgs args)
    {
        RefreshPanel();
    }

    /// <summary>
    /// Scales by the target height over the first model's current box height: a model 20 mm tall
    /// with 30 entered gives 1.5. With the axis link checked, all three axes use 1.5; otherwise X
    /// and Y get 1.
    /// </summary>
    private void OnSizeZChanged(object sender, EventArgs e)
    {
        if (IsFillingControls)
        {
            return;
        }
        RenderContext model = AppSettings.GetDisplayModels().First();
        float num = sizeZItem.Ratio() / model.GetPrimaryBox().Size().Height;
        float num2 = ((!proportionalToggle.IsChecked()) ? 1f : num);
        float num3 = ((!proportionalToggle.IsChecked()) ? 1f : num);
        ApplyScale(num2, num3, num);
    }

    /// <summary>
    /// Same as the Z handler but measured on the Y extent, with the factor placed in the Y slot.
    /// </summary>
    private void OnSizeYChanged(object sender, EventArgs e)
    {
        if (!IsFillingControls)
        {
            RenderContext model = AppSettings.GetDisplayModels().First();
            float num = sizeYItem.Ratio() / model.GetPrimaryBox().Size().Y;
            float num2 = ((!proportionalToggle.IsChecked()) ? 1f : num);
            float num3 = ((!proportionalToggle.IsChecked()) ? 1f : num);
            ApplyScale(num2, num, num3);
        }
    }

    /// <summary>
    /// Same pattern on the X extent, with the factor placed in the X slot.
    /// </summary>
    private void OnSizeXChanged(object sender, EventArgs e)
    {
        if (!IsFillingControls)
        {
            RenderContext model = AppSettings.GetDisplayModels().First();
            float num = sizeXItem.Ratio() / model.GetPrimaryBox().Size().X;
            float num2 = ((!proportionalToggle.IsChecked()) ? 1f : num);
            float num3 = ((!proportionalToggle.IsChecked()) ? 1f : num);
            ApplyScale(num, num2, num3);
        }
    }

    /// <summary>
    /// Relative call: the input is a target scale, which ApplyScale divides by each model's current
    /// X scale. For example, a current scale of 0.5 and an input of 1 give a factor of 2 on all
    /// axes.
    /// </summary>
    private void OnUniformScaleChanged(object sender, EventArgs e)
    {
        if (!IsFillingControls)
        {
            float num = uniformScaleItem.Ratio();
            ApplyScale(num, num, num, relative: true);
        }
    }

    /// <summary>
    /// Relative and per-axis with targets of 1, so each axis is divided by its own current scale: a
    /// current scale of (2, 1, 4) gives factors (0.5, 1, 0.25).
    /// </summary>
    private void OnResetClicked(object sender, EventArgs e)
    {
        ApplyScale(1f, 1f, 1f, relative: true, perAxis: true);
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// The shrinkage section is not toggled here, only the scale, size and fit sections.
    /// </summary>
    protected override void SetSecondaryControlEnabled(bool enabled)
    {
        base.SetSecondaryControlEnabled(enabled);
        scaleSection.SetSectionEnabled(enabled);
        sizeSection.SetSectionEnabled(enabled);
        modelSection.SetSectionEnabled(enabled);
    }

    /// <summary>
    /// Runs no scaling while IsFillingControls is set, so a refill can never move models. A non-relative call
    /// applies the factors as given.
    /// </summary>
    private void ApplyScale(float scaleX, float scaleY, float scaleZ, bool relative = false, bool perAxis = false)
    {
        if (IsFillingControls)
        {
            return;
        }
        // Held true for the whole scaling loop and cleared before the workflow update runs.
        AppSettings.IsSliceEnabled = true;
        foreach (RenderContext model in AppSettings.GetDisplayModels())
        {
            float x = scaleX;
            float y = scaleY;
            float z = scaleZ;
            // The first mesh's transform scale is read as the current scale. Target 3 over
            // current 2 gives 1.5. Without perAxis, the X factor is used on all three axes.
            if (relative)
            {
                Vector3 origin = model.GetMeshes().First().GetActiveTransform(false).ExtractScale();
                x = scaleX / origin.X;
                y = x;
                z = y;
                if (perAxis)
                {
                    y = scaleY / origin.Y;
                    z = scaleZ / origin.Height;
                }
            }
            // Read before scaling: the bottom of the secondary box is the height the model is kept
            // at.
            float minZ = model.GetSecondaryBox().GetMin().Height;
            Vector3 center = model.GetPrimaryBox().Center();
            Matrix4 matrix = MatrixFactory.CenterTransform(x, y, z, center);
            // The old bottom point is sent through the same centered transform to find where it
            // lands. Each mesh is then shifted by minZ minus that height; for example, a landing
            // height of -10 with minZ 0 gives a shift of +10.
            Vector3 rotated = Vector3.Rotate(new Vector3(0f, 0f, minZ), matrix);
            model.ScaleAroundPoint(x, y, z, center);
            foreach (Mesh item in model.GetMeshList())
            {
                item.Translate(new Vector3(0f, 0f, minZ - rotated.Height));
            }
            // Meshes under each child item get the same shift, so groups move together with the
            // model.
            foreach (ChildItem item2 in model.GetChildren())
            {
                foreach (Mesh item3 in item2.GetChildren())
                {
                    item3.Translate(new Vector3(0f, 0f, minZ - rotated.Height));
                }
            }
        }
        AppSettings.IsSliceEnabled = false;
        AppSettings.RunWorkflowUpdate(false);
        // Runs after all models are scaled and clears IsFillingControls, reloading the fields from
        // the new transforms.
        RefreshPanel();
        AppSettings.ComputeModelTotals();
        EventBus.Instance().Register(new ChangedMessage(true, false, false, true, false, true));
    }
}
