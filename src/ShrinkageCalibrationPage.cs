/*
 * Drives a panel that rescales the selected object groups in four ways. Typed sizes are turned
 * into factors, a uniform scale factor is set, per-axis shrinkage factors are copied from the
 * print profile and applied, and a fit action calls ScaleToFit. Every path except fit goes through
 * ApplyScale, which changes the scene and then calls RefreshView to reload all inputs from the
 * selection. RefreshView sets isCollapsed while it writes the inputs, and every Changed handler
 * returns early while it is set, so those writes don't scale the objects again. A ChangedMessage2
 * on the message bus also triggers RefreshView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

internal sealed class ShrinkageCalibrationPage : PersistentControl
{
    private LabelControl sizeSectionLabel;
    private LabelControl scaleSectionLabel;
    private LabelControl shrinkageSectionLabel;
    private LabelControl operationSectionLabel;
    private IFrameSettings sizeFrame;
    private IFrameSettings scaleFrame;
    private IFrameSettings shrinkageFrame;
    private IFrameSettings operationFrame;
    private IFloatSettings scaleFactorInput;
    private INamedColorItem scaleInfoLabel;
    private IFloatSettings shrinkageXInput;
    private IFloatSettings shrinkageYInput;
    private IFloatSettings shrinkageZInput;
    private Button2 loadShrinkageButton;
    private Button2 applyShrinkageButton;
    private INamedColorItem shrinkageXLabel;
    private INamedColorItem shrinkageYLabel;
    private INamedColorItem shrinkageZLabel;
    private IFloatSettings sizeXInput;
    private IFloatSettings sizeYInput;
    private IFloatSettings sizeZInput;
    private CheckBoxInput linkScaleBox;
    private IFloatSettings operationValueInput;
    private IFloatSettings operationCountInput;
    private Button2 operationButton;
    private Button2 resetScaleButton;

    public ShrinkageCalibrationPage(IToolItem toolItem) : base(toolItem, AppHost.lqm)
    {
        toolItem.SetChecked(true);
        InitializeUI();
        secondaryAction.SetVisible(false);
        // The subscription is keyed by this instance's id, so scene changes made elsewhere refresh
        // the inputs.
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(message => RefreshView(), GetInstanceId());
        RefreshView();
        // This runs after RefreshView so the shrinkage labels show the sliders' starting values.
        UpdateShrinkageLabels();
    }

    protected override void BuildLayout()
    {
        BuildFullLayout();
        sizeSectionLabel = AppStartup.Controls.CreateGroup("Size", null);
        sizeFrame = AppStartup.Controls.CreateRuleSet(null);
        sizeXInput = AppStartup.Controls.CreateSlider("ScaleSizeX", 1f, 0.01f, 10000f, 0.1f, "mm");
        sizeYInput = AppStartup.Controls.CreateSlider("ScaleSizeY", 1f, 0.01f, 10000f, 0.1f, "mm");
        sizeZInput = AppStartup.Controls.CreateSlider("ScaleSizeZ", 1f, 0.01f, 10000f, 0.1f, "mm");
        linkScaleBox = AppStartup.Controls.CreateCheckBox("ScaleLinkAxes", "XYZ", true);
        // Each ApplyValues array holds as many controls as SetValues has entries: one here, and
        // three or two in the frames below.
        sizeFrame.SetValues(new float[] { 100f });
        sizeFrame.ApplyValues(new object[] { sizeXInput });
        sizeFrame.ApplyValues(new object[] { sizeYInput });
        sizeFrame.ApplyValues(new object[] { sizeZInput });
        sizeFrame.ApplyValues(new object[] { linkScaleBox });
        sizeSectionLabel.SetContent(sizeFrame);
        scaleSectionLabel = AppStartup.Controls.CreateGroup(LocalizedStrings.LocalizedText2422(), null);
        scaleFrame = AppStartup.Controls.CreateRuleSet(null);
        scaleFactorInput = AppStartup.Controls.CreateSlider("ScaleFactor", 1f, 0.001f, 1000f, 0.1f);
        scaleInfoLabel = AppStartup.Controls.CreateLabel();
        resetScaleButton = AppStartup.Controls.CreateButton(null, LocalizedStrings.ButtonResetText());
        scaleFrame.SetValues(new float[] { 40f, 30f, 30f });
        scaleFrame.ApplyValues(new object[] { scaleFactorInput, scaleInfoLabel, resetScaleButton });
        scaleSectionLabel.SetContent(scaleFrame);
        shrinkageSectionLabel = AppStartup.Controls.CreateGroup("Shrinkage", null);
        shrinkageFrame = AppStartup.Controls.CreateRuleSet(null);
        shrinkageXInput = AppStartup.Controls.CreateSlider("ShrinkageX", 1f, 0.5f, 2f, 0.0001f, string.Empty);
        shrinkageYInput = AppStartup.Controls.CreateSlider("ShrinkageY", 1f, 0.5f, 2f, 0.0001f, string.Empty);
        shrinkageZInput = AppStartup.Controls.CreateSlider("ShrinkageZ", 1f, 0.5f, 2f, 0.0001f, string.Empty);
        shrinkageXLabel = AppStartup.Controls.CreateLabel();
        shrinkageYLabel = AppStartup.Controls.CreateLabel();
        shrinkageZLabel = AppStartup.Controls.CreateLabel();
        loadShrinkageButton = AppStartup.Controls.CreateButton(null, "Load");
        applyShrinkageButton = AppStartup.Controls.CreateButton(null, LocalizedStrings.ApplyText());
        shrinkageFrame.SetValues(new float[] { 60f, 40f });
        shrinkageFrame.ApplyValues(new object[] { shrinkageXInput, shrinkageXLabel });
        shrinkageFrame.ApplyValues(new object[] { shrinkageYInput, shrinkageYLabel });
        shrinkageFrame.ApplyValues(new object[] { shrinkageZInput, shrinkageZLabel });
        shrinkageFrame.ApplyValues(new object[] { loadShrinkageButton, applyShrinkageButton });
        shrinkageSectionLabel.SetContent(shrinkageFrame);
        operationSectionLabel = AppStartup.Controls.CreateGroup("Fit", null);
        operationFrame = AppStartup.Controls.CreateRuleSet(null);
        operationValueInput = AppStartup.Controls.CreateSlider("FitMargin", 1f, 0f, 1000f, 0.1f, "mm");
        operationCountInput = AppStartup.Controls.CreateSlider("FitCopies", 1f, 1f, 100f, 1f);
        operationButton = AppStartup.Controls.CreateButton(null, "Fit");
        operationFrame.SetValues(new float[] { 40f, 30f, 30f });
        operationFrame.ApplyValues(new object[] { operationValueInput, operationCountInput, operationButton });
        operationSectionLabel.SetContent(operationFrame);
        // The sections appear in this order, with tableLayout added last.
        Owner.AddItems(new IPersistable[] { sizeSectionLabel, scaleSectionLabel, shrinkageSectionLabel, operationSectionLabel, tableLayout });
    }

    protected override void OnInitializeLayout()
    {
        resetScaleButton.AddActivatedHandler(new EventHandler(ResetScale_Click));
        applyShrinkageButton.AddActivatedHandler(new EventHandler(ApplyShrinkage_Click));
        scaleFactorInput.AddChanged(new EventHandler(ScaleFactor_Changed));
        loadShrinkageButton.AddActivatedHandler(new EventHandler(LoadShrinkage_Click));
        sizeXInput.AddChanged(new EventHandler(SizeX_Changed));
        sizeYInput.AddChanged(new EventHandler(SizeY_Changed));
        sizeZInput.AddChanged(new EventHandler(SizeZ_Changed));
        operationButton.AddActivatedHandler(new EventHandler(Operation_Click));
        // All three shrinkage sliders share one handler because it rewrites all three labels.
        shrinkageXInput.AddChanged(new EventHandler(Shrinkage_Changed));
        shrinkageYInput.AddChanged(new EventHandler(Shrinkage_Changed));
        shrinkageZInput.AddChanged(new EventHandler(Shrinkage_Changed));
    }

    private void LoadShrinkage_Click(object sender, EventArgs e)
    {
        // The profile's shrinkage scales are only copied into the sliders; nothing is scaled until
        // Apply is clicked.
        shrinkageXInput.SetWidth(SceneState.GetPrintProfile().ShrinkageScaleX);
        shrinkageYInput.SetWidth(SceneState.GetPrintProfile().ShrinkageScaleY);
        shrinkageZInput.SetWidth(SceneState.GetPrintProfile().ShrinkageScaleZ);
        // When ShrinkageScaleCorrection is set on the profile, a warning is shown, but the values
        // stay loaded.
        if (SceneState.GetPrintProfile().ShrinkageScaleCorrection)
        {
            AppStartup.GetErrorLogger().ShowWarning(LocalizedStrings.LocalizedText0443());
        }
    }

    private void Shrinkage_Changed(object sender, EventArgs e)
    {
        // This skips label updates while RefreshView is writing values.
        if (isCollapsed)
        {
            return;
        }
        UpdateShrinkageLabels();
    }

    private void UpdateShrinkageLabels()
    {
        // Each label wraps the slider value, formatted with a table-supplied format string, in the
        // same two table strings used by scaleInfoLabel.
        shrinkageXLabel.SetTitle(EncodedStringTable.LookupString(-2032514448) + shrinkageXInput.GetWidth().ToString(EncodedStringTable.LookupString(-2032502192)) + EncodedStringTable.LookupString(-2032504274));
        shrinkageYLabel.SetTitle(EncodedStringTable.LookupString(-2032514448) + shrinkageYInput.GetWidth().ToString(EncodedStringTable.LookupString(-2032502192)) + EncodedStringTable.LookupString(-2032504274));
        shrinkageZLabel.SetTitle(EncodedStringTable.LookupString(-2032514448) + shrinkageZInput.GetWidth().ToString(EncodedStringTable.LookupString(-2032502192)) + EncodedStringTable.LookupString(-2032504274));
    }

    private void ApplyShrinkage_Click(object sender, EventArgs e)
    {
        float shrinkageX = shrinkageXInput.GetWidth();
        float shrinkageY = shrinkageYInput.GetWidth();
        float shrinkageZ = shrinkageZInput.GetWidth();
        // At 1 on every axis nothing changes, so the scene update is skipped.
        if (shrinkageX != 1f || shrinkageY != 1f || shrinkageZ != 1f)
        {
            // Since relative is false, these factors multiply the current size. For example, X
            // 1.02 makes each group 2% wider.
            ApplyScale(shrinkageX, shrinkageY, shrinkageZ, false, false);
        }
        // The sliders go back to 1 after applying, so a second click does not apply the same
        // shrinkage again.
        shrinkageXInput.SetWidth(1f);
        shrinkageYInput.SetWidth(1f);
        shrinkageZInput.SetWidth(1f);
    }

    /// <summary>
    /// Saving has nothing to store on this page.
    /// </summary>
    protected override void OnSaveRequested(object sender, EventArgs e)
    {
    }

    protected override void RefreshView()
    {
        // This stays set until the end of the method so that the SetWidth calls below don't reach
        // ApplyScale.
        isCollapsed = true;
        // The fit section is turned on again only in the single-selection branch.
        operationSectionLabel.SetActive(false);
        int selection = SceneState.CountSelectionSize();
        if (selection == 0)
        {
            sizeSectionLabel.SetActive(false);
            scaleSectionLabel.SetActive(false);
            // With nothing selected, every input returns to 1 and the size and scale sections are
            // disabled.
            scaleFactorInput.SetWidth(1f);
            sizeXInput.SetWidth(1f);
            sizeYInput.SetWidth(1f);
            sizeZInput.SetWidth(1f);
        }
        else if (selection == 1)
        {
            sizeSectionLabel.SetActive(true);
            scaleSectionLabel.SetActive(true);
            operationSectionLabel.SetActive(true);
            ObjectGroup obj = SceneState.GetSelectionForEdit().First();
            // The scale shown is the X of GetTranslation on the group's first mesh.
            Vector33 scale = obj.GetAllMeshes().First().GetTranslation();
            scaleFactorInput.SetWidth(scale.X);
            sizeXInput.SetWidth(obj.GetPrimaryBounds().GetSize().X);
            sizeYInput.SetWidth(obj.GetPrimaryBounds().GetSize().Y);
            sizeZInput.SetWidth(obj.GetPrimaryBounds().GetSize().Z);
        }
        else
        {
            List<ObjectGroup> lels = SceneState.GetSelectionForEdit();
            List<float> xxs = new List<float>();
            List<float> yys = new List<float>();
            List<float> zzs = new List<float>();

            foreach (ObjectGroup obj in lels)
            {
                Vector33 scale = obj.GetAllMeshes().First().GetTranslation();
                // Values are rounded to 4 decimals before collecting, so tiny float differences
                // count as the same scale.
                float scaleFactorX = (float)Math.Round(scale.X, 4);
                float scaleFactorY = (float)Math.Round(scale.Y, 4);
                float scaleFactorZ = (float)Math.Round(scale.Z, 4);
                ListUtil.AddOnce(xxs, scaleFactorX);
                ListUtil.AddOnce(yys, scaleFactorY);
                ListUtil.AddOnce(zzs, scaleFactorZ);
            }
            // A combined count of 3 is taken to mean every group shares one value per axis, and X
            // is then shown. For example, two groups at 1.5 show 1.5, while 1.5 and 2 show 1.
            if (xxs.Count + yys.Count + zzs.Count == 3)
            {
                scaleFactorInput.SetWidth(xxs[0]);
            }
            else
            {
                scaleFactorInput.SetWidth(1f);
            }

            // Several groups are sized by their combined bounds, and the scale section is disabled
            // because no single factor fits them all.
            BoundingBox2 bounds = new BoundingBox2(lels, false);
            sizeXInput.SetWidth(bounds.GetSize().X);
            sizeYInput.SetWidth(bounds.GetSize().Y);
            sizeZInput.SetWidth(bounds.GetSize().Z);
            sizeSectionLabel.SetActive(true);
            scaleSectionLabel.SetActive(false);
        }
        // This runs last, so the info label matches whatever value the branches above left in the
        // input.
        scaleInfoLabel.SetTitle(EncodedStringTable.LookupString(-2032514448) + scaleFactorInput.GetWidth().ToString(EncodedStringTable.LookupString(-2032502192)) + EncodedStringTable.LookupString(-2032504274));
        isCollapsed = false;
    }

    private void Operation_Click(object sender, EventArgs e)
    {
        // Fit acts on the first selected group only; with an empty selection it does nothing.
        ObjectGroup target = SceneState.GetSelectionForEdit().FirstOrDefault();
        if (target == null)
        {
            return;
        }
        SceneState.BatchUpdateActive = true;
        // The copy count is truncated and held at 1 or more, so 0.6 becomes 0 and then 1.
        target.ScaleToFit(operationValueInput.GetWidth(), true, Math.Max(1, (int)operationCountInput.GetWidth()), true);
        SceneState.BatchUpdateActive = false;
        // The follow-up steps match the end of ApplyScale: finish the batch, move the group,
        // reload the inputs, redraw and publish.
        SceneState.ApplyMoveGroup(false);
        RefreshView();
        SceneState.RefreshPreview();
        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));
    }

    /// <summary>
    /// The size the inputs show: the selected group's bounds, or the combined bounds of several.
    /// </summary>
    private static Vector33 ShownSize()
    {
        List<ObjectGroup> lels = SceneState.GetSelectionForEdit();
        // This mirrors RefreshView's choice of bounds, so dividing a typed size by it gives the
        // factor. It needs at least one selected group.
        return (SceneState.CountSelectionSize() > 1 ? new BoundingBox2(lels, false) : lels.First().GetPrimaryBounds()).GetSize();
    }

    private void SizeZ_Changed(object sender, EventArgs e)
    {
        if (isCollapsed)
        {
            return;
        }
        // A Z size of 20 changed to 30 gives 1.5. With the axes linked, X and Y take 1.5 too;
        // otherwise they get 1 and keep their size.
        float scaleFactorZ = sizeZInput.GetWidth() / ShownSize().Z;
        float scaleFactorX = linkScaleBox.IsBoxChecked() ? scaleFactorZ : 1f;
        float scaleFactorY = linkScaleBox.IsBoxChecked() ? scaleFactorZ : 1f;
        ApplyScale(scaleFactorX, scaleFactorY, scaleFactorZ, false, false);
    }

    private void SizeY_Changed(object sender, EventArgs e)
    {
        if (isCollapsed)
        {
            return;
        }
        float scaleFactorY = sizeYInput.GetWidth() / ShownSize().Y;
        float scaleFactorX = linkScaleBox.IsBoxChecked() ? scaleFactorY : 1f;
        float scaleFactorZ = linkScaleBox.IsBoxChecked() ? scaleFactorY : 1f;
        ApplyScale(scaleFactorX, scaleFactorY, scaleFactorZ, false, false);
    }

    private void SizeX_Changed(object sender, EventArgs e)
    {
        if (isCollapsed)
        {
            return;
        }
        float scaleFactorX = sizeXInput.GetWidth() / ShownSize().X;
        float scaleFactorY = linkScaleBox.IsBoxChecked() ? scaleFactorX : 1f;
        float scaleFactorZ = linkScaleBox.IsBoxChecked() ? scaleFactorX : 1f;
        ApplyScale(scaleFactorX, scaleFactorY, scaleFactorZ, false, false);
    }

    private void ScaleFactor_Changed(object sender, EventArgs e)
    {
        if (isCollapsed)
        {
            return;
        }
        float scaleFactor = scaleFactorInput.GetWidth();
        // Relative mode makes the typed value the absolute scale: at current scale 2, typing 3
        // applies 1.5.
        ApplyScale(scaleFactor, scaleFactor, scaleFactor, true, false);
    }

    private void ResetScale_Click(object sender, EventArgs e)
    {
        // Relative per-axis mode divides each axis by its own scale, so (2, 1.5, 1) gets deltas
        // (0.5, 0.667, 1) and ends at 1.
        ApplyScale(1f, 1f, 1f, true, true);
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void SetSecondaryEnabled(bool enabled)
    {
        // The three sections follow the secondary state along with the base control.
        base.SetSecondaryEnabled(enabled);
        sizeSectionLabel.SetActive(enabled);
        scaleSectionLabel.SetActive(enabled);
        operationSectionLabel.SetActive(enabled);
    }

    private void ApplyScale(float scaleX, float scaleY, float scaleZ, bool relative, bool perAxis)
    {
        // This guards calls that come from the buttons as well, which do not check isCollapsed
        // themselves.
        if (isCollapsed)
        {
            return;
        }
        // BatchUpdateActive stays set while every group is scaled and is cleared before the scene
        // is updated once.
        SceneState.BatchUpdateActive = true;
        foreach (ObjectGroup activeObject in SceneState.GetSelectionForEdit())
        {
            float scaleDeltaX = scaleX;
            float scaleDeltaY = scaleY;
            float scaleDeltaZ = scaleZ;
            if (relative)
            {
                Vector33 currentScale = activeObject.GetAllMeshes().FirstOrDefault().GetTranslation();
                // Without perAxis, the X ratio is used for all three axes, keeping the scale
                // uniform.
                scaleDeltaX = scaleX / currentScale.X;
                scaleDeltaY = scaleDeltaX;
                scaleDeltaZ = scaleDeltaY;
                if (perAxis)
                {
                    scaleDeltaY = scaleY / currentScale.Y;
                    scaleDeltaZ = scaleZ / currentScale.Z;
                }
            }
            activeObject.GetSecondaryBounds().GetMin();
            Vector33 pivot = activeObject.GetPrimaryBounds().GetCenter();
            // The pivot takes its X and Y from the primary bounds center, and its Z from
            // GetAngle().
            pivot.Z = activeObject.GetAngle();
            Matrix42.CreateScale(scaleDeltaX, scaleDeltaY, scaleDeltaZ, pivot);
            activeObject.ScaleAbout(scaleDeltaX, scaleDeltaY, scaleDeltaZ, pivot);
        }
        SceneState.BatchUpdateActive = false;
        SceneState.ApplyMoveGroup(false);
        // RefreshView reloads the inputs from the new sizes; its guard stops this from starting
        // another scale.
        RefreshView();
        SceneState.RefreshPreview();
        // The same OptionFlags message is published after a fit, so listeners react the same way
        // to both.
        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, true, false, true));
    }
}
