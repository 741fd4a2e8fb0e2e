/*
 * Side panel for automatic support generation: it builds grouped inputs bound to a support
 * profile, keeps the derived spacing and density inputs in step, and runs or cancels an
 * AutoSupportJob on the target models. Control flows from button clicks and event-bus messages
 * into RefreshState, which rebuilds button labels and enabled states unless a job is active.
 * Generating either starts at once, or a selection or refresh tool is installed first and the
 * models captured in pendingModels are consumed when that tool finishes through ShowSupportDialog.
 * Job progress and completion callbacks are marshalled through Profiler.Invoke, and completion
 * clears the active view before refreshing. Overlay editing turns locked overlay elements into new
 * lines and pushes them as one undo batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.pelleria;
using FCore.objects;

internal sealed class SupportSettingsPanel : SettingsPanelBase
{
    private IDisplaySettings densityGroup;
    private INamedItem profileHeader;
    private IDisplaySettings placementGroup;
    private IIntSettings progressBar;
    private IColorItem statusLabel;
    private IDocumentNode rootNode;
    private IImageItem generateButton;
    private IImageItem selectObjectsButton;
    private IImageItem extractButton;
    private IImageItem createProfileButton;
    private IImageItem profileSelectButton;
    private IImageItem resetButton;
    private IPropertyBag2 densityInput;
    private IFloatItem tipDiameterInput;
    private IFloatItem spacingInput;
    private IFloatItem diameterInput;
    private IFloatItem footHeightInput;
    private IPropertyBag2 criticalAngleInput;
    private IImageToggle footBaseplateToggle;
    private IDisplaySettings footGroup;
    private IEnumOption<PointPlacement> pointPlacementOption;
    private IEnumOption<PointSampling> pointSamplingOption;
    private IEnumOption<SupportStructureType> structureTypeOption;
    private IFloatItem diameterWideningInput;
    private IImageToggle placeAboveBaseToggle;
    private IFloatItem placeAboveBaseAmountInput;
    private IImageToggle internalSupportsToggle;
    private IScalableItem internalFeetCountInput;
    private IImageToggle lowerBorderPropsToggle;
    private IFloatItem lowerBorderInput;
    private IDisplaySettings internalGroup;
    private IImageToggle absoluteFootSizesToggle;
    private IFloatItem footDiameterTopInput;
    private IFloatItem footDiameterBottomInput;
    private IDisplaySettings tipGroup;
    private IFloatItem tipBeamDiameterInput;
    private IFloatItem tipContactDepthInput;
    private IImageToggle creaseOffsetToggle;
    private IFloatItem creaseOffsetAmountInput;
    private IFloatItem topBeamJointInput;
    private IFloatItem topBeamLengthInput;
    private IDisplaySettings structureGroup;
    private IImageToggle structureSegmentsToggle;
    private IFloatItem segmentsXInput;
    private IFloatItem segmentsYInput;
    private IImageToggle ignoreSmallCreasesToggle;
    private IImageToggle ignoreSmallSurfacesToggle;
    private IFloatItem ignoreSmallCreasesInput;
    private IFloatItem ignoreSmallSurfacesInput;
    private IDisplaySettings overlayGroup;
    private IFloatItem overlaySpacingInput;
    private IImageItem refreshSupportsButton;
    private IImageItem confirmButton;
    private IImageItem applyOverlaysButton;
    /// <summary>
    /// Snapshot of the target models taken when the selection or refresh tool starts;
    /// StartGeneration swaps it in for the current targets and clears it, so the job runs on the
    /// models chosen when the tool began.
    /// </summary>
    private List<RenderContext> pendingModels = new List<RenderContext>();
    /// <summary>
    /// Static, so the flag is shared by every panel instance; it is raised only while
    /// OnSettingsUpdated runs so that OnProfileLoaded does not reload the controls from a profile
    /// that is still being created.
    /// </summary>
    private static bool isCreatingProfile;

    /// <summary>The side panel of the automatic-support command (SupportCommand2).</summary>
    public SupportSettingsPanel(ISceneNode node) : base(node, CommandRegistry.SupportCommand2)
    {
        // Settings are loaded before the subscriptions, and each subscription is keyed by this
        // instance's id.
        LoadSettings();
        EventBus.Instance().Subscribe<SelectionArgs>(OnSelectionChanged, GetInstanceId());
        EventBus.Instance().Subscribe<ModelChangedArgs>(OnModelChanged, GetInstanceId());
        EventBus.Instance().Subscribe<RefreshEvent>(OnRefresh, GetInstanceId());
        EventBus.Instance().Subscribe<ChangedEventArgs>(OnChanged, GetInstanceId());
        EventBus.Instance().Subscribe<ProfileLoadedEvent>(OnProfileLoaded, GetInstanceId());
        EventBus.Instance().Subscribe<ResetArgs>(OnReset, GetInstanceId());
        // Sets the initial button labels and enabled states; it does nothing if a job is already
        // the active view.
        RefreshState();
    }

    /// <summary>
    /// Profile row, the run row (generate, select, extract, progress, status), then one page per
    /// settings group (density and placement, tips, structure, foot, internal, locked overlays),
    /// above the panel's main row.
    /// </summary>
    protected override void BuildControls()
    {
        // The base layout is built first, before the profile header and group tables are created
        // and attached.
        BuildFullLayout();
        ToolkitFactory f = AppHost.ControlToolkit;
        profileHeader = f.CreateContainer(LocalizedStrings.LocalizedText2213(), null);
        // Writes the current inputs straight into the shared support profile and then persists the
        // application settings, unlike a run, which may work on a copy.
        createProfileButton = f.CreateImageButton((s, e) => { SaveControlsToProfile(AppSettings.GetSupportProfile()); ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty); }, LocalizedStrings.LocalizedText284(), null);
        // Opens profile creation through the static OnSettingsUpdated, which guards the reload in
        // OnProfileLoaded.
        profileSelectButton = f.CreateImageButton(OnSettingsUpdated, "+", null);
        // No handler is given here; OnLoaded attaches OnResetClicked.
        resetButton = f.CreateImageButton(null, LocalizedStrings.ButtonResetText(), null);
        IDisplaySettings profileRow = f.CreateSelectableItem(null);
        profileRow.SetPalette(new float[] { 34, 33, 33 });
        profileRow.SetOptions(new object[] { createProfileButton, profileSelectButton, resetButton });
        profileHeader.AddChild(profileRow);

        generateButton = f.CreateImageButton(null, LocalizedStrings.TextGenerate(), TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
        selectObjectsButton = f.CreateImageButton(null, string.Empty, null);
        extractButton = f.CreateImageButton(null, string.Empty, null);
        progressBar = f.CreateProgressIndicator();
        statusLabel = f.CreateThemedLabel(string.Empty);
        IDisplaySettings runRow = f.CreateSelectableItem(null);
        runRow.SetPalette(new float[] { 34, 33, 33 });
        runRow.SetOptions(new object[] { generateButton, selectObjectsButton, extractButton });
        // The progress bar and status label are passed in separate SetOptions calls from the three
        // run buttons.
        runRow.SetOptions(new object[] { progressBar });
        runRow.SetOptions(new object[] { statusLabel });
        profileHeader.AddChild(runRow);

        densityGroup = Table(f);
        // Density is a whole-number percent from 1 to 100 with default 50; it is the divisor basis
        // of the spacing formula in UpdateTipSizeValues.
        densityInput = f.CreatePercentRange(nameof(SupportProfile.Density), 50, 1, 100, 1, "%", false);
        criticalAngleInput = f.CreatePercentRange(nameof(SupportProfile.CriticalAngle), 45, 0, 90, 1, "°", false);
        // Spacing has a caption rather than a profile property name because it is not stored in
        // the profile; it is derived from tip diameter and density.
        spacingInput = f.CreateUnitInput(LocalizedStrings.SpacingLabelText(), 1f, 0.1f, 20f, 0.1f, "mm");
        pointPlacementOption = f.CreateEnumComboBox<PointPlacement>(nameof(SupportProfile.PointPlacement));
        pointSamplingOption = f.CreateEnumComboBox<PointSampling>(nameof(SupportProfile.PointSampling));
        Rows(densityGroup, densityInput, criticalAngleInput, spacingInput, pointPlacementOption, pointSamplingOption);
        placementGroup = Table(f);
        placeAboveBaseToggle = f.CreateTextItem(nameof(SupportProfile.PlaceAboveBase), string.Empty);
        placeAboveBaseAmountInput = f.CreateUnitInput(nameof(SupportProfile.PlaceAboveBaseAmount), 5f, 0f, 50f, 0.5f, "mm");
        ignoreSmallCreasesToggle = f.CreateTextItem(nameof(SupportProfile.IgnoreSmallCreases), string.Empty);
        ignoreSmallCreasesInput = f.CreateUnitInput(nameof(SupportProfile.IgnoreSmallCreasesAmount), 1f, 0f, 50f, 0.1f, "mm");
        ignoreSmallSurfacesToggle = f.CreateTextItem(nameof(SupportProfile.IgnoreSmallSurfaces), string.Empty);
        ignoreSmallSurfacesInput = f.CreateUnitInput(nameof(SupportProfile.IgnoreSmallSurfacesAmount), 1f, 0f, 50f, 0.1f, "mm²");
        creaseOffsetToggle = f.CreateTextItem(nameof(SupportProfile.CreaseOffset), string.Empty);
        creaseOffsetAmountInput = f.CreateUnitInput(nameof(SupportProfile.CreaseOffsetAmount), 0.5f, 0f, 10f, 0.1f, "mm");
        Rows(placementGroup, placeAboveBaseToggle, placeAboveBaseAmountInput, ignoreSmallCreasesToggle, ignoreSmallCreasesInput, ignoreSmallSurfacesToggle, ignoreSmallSurfacesInput, creaseOffsetToggle, creaseOffsetAmountInput);

        tipGroup = Table(f);
        tipDiameterInput = f.CreateUnitInput(nameof(SupportProfile.TipDiameter), 0.4f, 0.05f, 5f, 0.05f, "mm");
        tipBeamDiameterInput = f.CreateUnitInput(nameof(SupportProfile.TipBeamDiameter), 0.8f, 0.05f, 5f, 0.05f, "mm");
        tipContactDepthInput = f.CreateUnitInput(nameof(SupportProfile.TipContactDepth), 0.2f, 0f, 5f, 0.05f, "mm");
        topBeamLengthInput = f.CreateUnitInput(nameof(SupportProfile.TopBeamLength), 2f, 0f, 20f, 0.1f, "mm");
        topBeamJointInput = f.CreateUnitInput(nameof(SupportProfile.TopBeamJointMultiplier), 1.5f, 1f, 5f, 0.1f, "x");
        Rows(tipGroup, tipDiameterInput, tipBeamDiameterInput, tipContactDepthInput, topBeamLengthInput, topBeamJointInput);

        structureGroup = Table(f);
        structureTypeOption = f.CreateEnumComboBox<SupportStructureType>(nameof(SupportProfile.SupportStructureType));
        diameterInput = f.CreateUnitInput(nameof(SupportProfile.Diameter), 1f, 0.1f, 10f, 0.1f, "mm");
        diameterWideningInput = f.CreateUnitInput(nameof(SupportProfile.DiameterWideningFactor), 1f, 0f, 5f, 0.1f, "x");
        structureSegmentsToggle = f.CreateTextItem(nameof(SupportProfile.StructureSegments), string.Empty);
        segmentsXInput = f.CreateUnitInput(nameof(SupportProfile.StructureSegmentsX), 1f, 1f, 20f, 1f, "-");
        segmentsYInput = f.CreateUnitInput(nameof(SupportProfile.StructureSegmentsY), 1f, 1f, 20f, 1f, "-");
        Rows(structureGroup, structureTypeOption, diameterInput, diameterWideningInput, structureSegmentsToggle, segmentsXInput, segmentsYInput);

        footGroup = Table(f);
        footHeightInput = f.CreateUnitInput(nameof(SupportProfile.FootHeight), 1f, 0f, 10f, 0.1f, "mm");
        footBaseplateToggle = f.CreateTextItem(nameof(SupportProfile.FootAddBaseplate), string.Empty);
        absoluteFootSizesToggle = f.CreateTextItem(nameof(SupportProfile.FootAbsoluteFootSizes), string.Empty);
        footDiameterTopInput = f.CreateUnitInput(nameof(SupportProfile.FootDiameterTop), 1f, 0.1f, 20f, 0.1f, "mm");
        footDiameterBottomInput = f.CreateUnitInput(nameof(SupportProfile.FootDiameterBottom), 2f, 0.1f, 20f, 0.1f, "mm");
        Rows(footGroup, footHeightInput, footBaseplateToggle, absoluteFootSizesToggle, footDiameterTopInput, footDiameterBottomInput);

        internalGroup = Table(f);
        internalSupportsToggle = f.CreateTextItem(nameof(SupportProfile.InternalSupports), string.Empty);
        internalFeetCountInput = f.CreateNumericUpDown(nameof(SupportProfile.InternalSupportFeetCount), 3, 1, 20, 1, "-");
        lowerBorderPropsToggle = f.CreateTextItem(nameof(SupportProfile.InternalSupportsLowerBorderProps), string.Empty);
        lowerBorderInput = f.CreateUnitInput(nameof(SupportProfile.InternalSupportsLowerBorder), 1f, 0f, 50f, 0.1f, "mm");
        Rows(internalGroup, internalSupportsToggle, internalFeetCountInput, lowerBorderPropsToggle, lowerBorderInput);

        overlayGroup = Table(f);
        // Mirrors spacingInput: UpdateTipSizeValues and the spacing handler write the same value
        // here, and OnApplyOverlaysClicked reads it.
        overlaySpacingInput = f.CreateUnitInput(LocalizedStrings.SpacingLabelText(), 1f, 0.1f, 20f, 0.1f, "mm");
        refreshSupportsButton = f.CreateImageButton(null, string.Empty, null);
        confirmButton = f.CreateImageButton(null, LocalizedStrings.TextDone(), null);
        applyOverlaysButton = f.CreateImageButton(null, LocalizedStrings.ApplyText(), null);
        Rows(overlayGroup, overlaySpacingInput);
        // The refresh and confirm buttons, then apply with an empty second cell, follow the
        // spacing row in the overlay table.
        overlayGroup.SetOptions(new object[] { refreshSupportsButton, confirmButton });
        overlayGroup.SetOptions(new object[] { applyOverlaysButton, string.Empty });

        rootNode = f.CreateDefaultStyle();
        // Each group is linked into the root node under its field name with a profile property as
        // caption; only the density group is passed true.
        rootNode.AddLink(nameof(densityGroup), nameof(SupportProfile.Density), densityGroup, true);
        rootNode.AddLink(nameof(placementGroup), nameof(SupportProfile.PointPlacement), placementGroup, false);
        rootNode.AddLink(nameof(tipGroup), nameof(SupportProfile.TipDiameter), tipGroup, false);
        rootNode.AddLink(nameof(structureGroup), nameof(SupportProfile.SupportStructureType), structureGroup, false);
        rootNode.AddLink(nameof(footGroup), nameof(SupportProfile.FootHeight), footGroup, false);
        rootNode.AddLink(nameof(internalGroup), nameof(SupportProfile.InternalSupports), internalGroup, false);
        // The overlay group is captioned with the localized Done text instead of a profile
        // property name.
        rootNode.AddLink(nameof(overlayGroup), LocalizedStrings.TextDone(), overlayGroup, false);
        // Header, grouped settings and the base content bag are attached in this order.
        BindingManager.AddChildren(new IPropertyBag[] { profileHeader, rootNode, ContentBag });
    }

    /// <summary>A two-column (caption, input) table.</summary>
    private static IDisplaySettings Table(ToolkitFactory f)
    {
        IDisplaySettings table = f.CreateSelectableItem(null);
        table.SetPalette(new float[] { 60, 40 });
        return table;
    }

    /// <summary>One row per input, its caption (tag) beside it.</summary>
    private static void Rows(IDisplaySettings table, params IPropertyBag[] inputs)
    {
        foreach (IPropertyBag input in inputs)
        {
            // The input's tag serves as its caption, so each input needs its tag set by the
            // factory call that created it.
            table.SetOptions(new object[] { input.Tag(), input });
        }
    }

    /// <summary>
    /// Click and change handlers are attached here, after the controls exist.
    /// </summary>
    protected override void OnLoaded()
    {
        extractButton.AddClickedHandler(new EventHandler(OnExtractClicked));
        generateButton.AddClickedHandler(new EventHandler(OnGenerateClicked));
        // Opens the object selection tool instead of generating at once; the tool's start action
        // is ShowSupportDialog, so finishing the selection starts a structure-only run on the
        // captured models.
        selectObjectsButton.AddClickedHandler(new EventHandler((object sender, EventArgs e) =>
        {
            List<RenderContext> models = GetTargetModels();
            // Without target models there is nothing to edit, and pendingModels keeps its previous
            // content.
            if (models.Count == 0)
            {
                return;
            }
            pendingModels.Clear();
            pendingModels.AddRange(models);
            // When some regular models exist, every active model outside that set is unhighlighted
            // and added to SelectedModels.
            if (AppSettings.CountRegularModels() > 0)
            {
                foreach (RenderContext model in AppSettings.GetActiveModels())
                {
                    if (AppSettings.GetRegularModels().Contains(model))
                    {
                        continue;
                    }
                    model.IsHighlighted = false;
                    AppSettings.SelectedModels.Add(model);
                }
            }
            ObjectSelectionTask task = new ObjectSelectionTask(ResourceStrings2.SelectionToolTitle(), null, true);
            task.SetVisible(false);
            task.SetLocked(true);
            task.SetStartAction(new Action(ShowSupportDialog));
            AppSettings.SetTool(task, false);
            // With the tool installed, UpdateButtons switches to its selection-mode layout and
            // relabels generate as Finish.
            RefreshState();
        }));
        refreshSupportsButton.AddClickedHandler(new EventHandler(OnRefreshClicked));
        confirmButton.AddClickedHandler(new EventHandler(OnConfirmClicked));
        applyOverlaysButton.AddClickedHandler(new EventHandler(OnApplyOverlaysClicked));
        resetButton.AddClickedHandler(new EventHandler(OnResetClicked));
        densityInput.AddChangedHandler(new EventHandler(OnDensityChanged));
        criticalAngleInput.AddChangedHandler(new EventHandler(OnCriticalAngleChanged));
        tipDiameterInput.AddScaleChangedHandler(new EventHandler(OnTipDiameterChanged));
        spacingInput.AddScaleChangedHandler(new EventHandler((object sender, EventArgs e) =>
        {
            // The guard stops a loop: setting density here can fire OnDensityChanged, which would
            // otherwise recompute spacing from the new density.
            if (isUpdating)
            {
                return;
            }
            isUpdating = true;
            // Example: tip 0.4 mm and spacing 3.2 mm give density 100 × (4 × 0.4 / 3.2) = 50.
            UpdateDensityFromTip();
            overlaySpacingInput.Ratio(spacingInput.Ratio());
            isUpdating = false;
        }));
    }

    private void OnResetClicked(object sender, EventArgs e)
    {
        // Reset discards unsaved edits by reloading every input from the current support profile.
        LoadControlsFromProfile(AppSettings.GetSupportProfile());
    }

    protected override void OnControlsCreated()
    {
        // Inputs are first filled once the controls exist, so they start from the stored profile
        // rather than the factory defaults.
        LoadControlsFromProfile(AppSettings.GetSupportProfile());
    }

    /// <summary>
    /// Counts locked overlay elements across all target models and labels the apply button with
    /// that count; with none, the button is disabled and shows the plain text.
    /// </summary>
    private void OnSelectionChanged(SelectionArgs args)
    {
        int count = 0;
        foreach (RenderContext model in GetTargetModels())
        {
            if (model.overlay == null)
            {
                continue;
            }
            // ToList takes a copy of the element sequence before iterating over it.
            foreach (DrawableElement element in model.overlay.GetElements().ToList())
            {
                if (element.GetIsLocked())
                {
                    count++;
                }
            }
        }
        if (count > 0)
        {
            applyOverlaysButton.SetEnabled(true);
            // The count is placed between two resource strings after the apply text.
            applyOverlaysButton.SetText(ResourceStrings2.ApplyOverlaysText() + ResourceStrings.GetString(1582503029) + count.ToString() + ResourceStrings.GetString(1582499342));
            return;
        }
        applyOverlaysButton.SetEnabled(false);
        applyOverlaysButton.SetText(ResourceStrings2.ApplyOverlaysText());
    }

    private void OnTipDiameterChanged(object sender, EventArgs e)
    {
        UpdateTipSizeValues();
    }

    private void OnModelChanged(ModelChangedArgs args)
    {
        RefreshState();
    }

    private void OnRefresh(RefreshEvent args)
    {
        RefreshState();
    }

    private void OnChanged(ChangedEventArgs args)
    {
        RefreshState();
    }

    private void OnCriticalAngleChanged(object sender, EventArgs e)
    {
        // Skipped while RefreshState or another guarded update runs, so only user edits trigger
        // the cache and change message.
        if (isUpdating)
        {
            return;
        }
        ScaleCache.CacheScale();
        // Registering a ChangedMessage lets other listeners react to the new angle.
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
    }

    public float ComputeCriticalAngle()
    {
        // The result is carried out of the invoked action through this captured local, which
        // starts at 0.
        float criticalAngle = 0f;
        Profiler.Invoke(new Action(() =>
        {
            criticalAngle = criticalAngleInput.GetFirstIndex();
        }));
        return criticalAngle;
    }

    /// <summary>
    /// Enables profile buttons first, then, unless a profile is being created, reloads all inputs
    /// from the newly loaded profile.
    /// </summary>
    private void OnProfileLoaded(ProfileLoadedEvent args)
    {
        createProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
        profileSelectButton.SetEnabled(true);
        if (isCreatingProfile)
        {
            return;
        }
        LoadControlsFromProfile(AppSettings.GetSupportProfile());
        createProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
    }

    public static void OnSettingsUpdated(object sender, EventArgs e)
    {
        isCreatingProfile = true;
        // Any ProfileLoadedEvent raised inside this call sees the flag set and leaves the controls
        // unchanged; the flag is cleared afterwards.
        AppSettings.OnCreateSupportProfile(sender, e);
        isCreatingProfile = false;
    }

    private void OnReset(ResetArgs args)
    {
        // A reset aborts a running job and disables the run buttons.
        StopGeneration();
    }

    private void OnDensityChanged(object sender, EventArgs e)
    {
        if (isUpdating)
        {
            return;
        }
        // The guard keeps the spacing writes in UpdateTipSizeValues from triggering the spacing
        // handler, which would convert spacing back into a truncated density.
        isUpdating = true;
        UpdateTipSizeValues();
        isUpdating = false;
    }

    private void OnGenerateClicked(object sender, EventArgs e)
    {
        ShowSupportDialog();
    }

    /// <summary>
    /// Acts as a start or cancel toggle: without an active job it starts one, and with one it stops
    /// it.
    /// </summary>
    public void ShowSupportDialog()
    {
        if (AppSettings.GetActiveView() == null)
        {
            // Called as the tool's start action: when the selection or refresh tool finishes, only
            // the last pass runs, on the models captured in pendingModels.
            if (AppSettings.IsToolOfType(typeof(ObjectSelectionTask)) || AppSettings.IsToolOfType(typeof(SupportRefreshTool)))
            {
                AppSettings.SetIsLoading(true);
                StartGeneration(false, false, true);
                return;
            }
            // A plain generate runs all three passes.
            StartGeneration(true, true, true);
            return;
        }
        StopGeneration();
    }

    /// <summary>
    /// Asks for confirmation, then extracts the children of every target model into one batch so
    /// the whole extraction is a single undo step.
    /// </summary>
    private void OnExtractClicked(object sender, EventArgs e)
    {
        List<RenderContext> models = GetTargetModels();
        if (models.Count == 0)
        {
            return;
        }
        if (AppHost.Instance().Confirm(ResourceStrings2.ExtractTitle(), ResourceStrings2.ExtractQuestion()))
        {
            SupportBatch batch = new SupportBatch();
            foreach (RenderContext model in models)
            {
                SupportBatch extracted = model.ExtractChildren(true, true);
                if (extracted.HasItems())
                {
                    batch.AddRange(extracted.Items);
                }
            }
            // Nothing is pushed when no model yielded items, so an empty extraction leaves the
            // undo stack unchanged.
            if (batch.HasItems())
            {
                AppSettings.UndoStack.Push(batch, false);
            }
        }
    }

    /// <summary>
    /// For each locked overlay element, binds the items it owns and draws new lines from it onto
    /// the model's first mesh, collecting everything into one undo batch.
    /// </summary>
    private void OnApplyOverlaysClicked(object sender, EventArgs e)
    {
        // The overlay spacing is read once, before the loop, and applied to every element.
        float spacing = overlaySpacingInput.Ratio();
        SupportBatch batch = new SupportBatch();
        foreach (RenderContext model in GetTargetModels())
        {
            if (model.overlay == null)
            {
                continue;
            }
            foreach (DrawableElement element in model.overlay.GetElements().ToList())
            {
                if (!element.GetIsLocked())
                {
                    continue;
                }
                List<IIdentifiedItem> items = model.overlay.GetItems();
                // Existing overlay items whose OwnerId matches the element's item id are bound to
                // the model first.
                foreach (IIdentifiedItem item in items.Where(i => i.OwnerId == element.GetItemId()))
                {
                    batch.Add(new ItemBinding(model, item));
                }
                List<IIdentifiedItem> lines = new List<IIdentifiedItem>();
                float tipDiameter = tipDiameterInput.Ratio();
                bool creaseOffset = creaseOffsetToggle.IsChecked();
                float creaseOffsetAmount = creaseOffsetAmountInput.Ratio();
                // An element may be a crease line or a surface sampler; each takes the spacing and
                // crease offset settings before drawing into lines.
                if ((object)element is CreaseLine creaseLine)
                {
                    creaseLine.SetTolerance(spacing);
                    creaseLine.DrawOverlay(model.GetMeshes().First(), lines, creaseOffset, creaseOffsetAmount, tipDiameter, null);
                }
                if ((object)element is SurfaceSampler sampler)
                {
                    sampler.SetSampleSpacing(spacing);
                    // Surface samplers also take the sampling mode from the density group's combo
                    // box.
                    sampler.SetSampling(pointSamplingOption.GetValue());
                    sampler.DrawOverlay(model.GetMeshes().First(), lines, creaseOffset, creaseOffsetAmount, tipDiameter, null);
                }
                foreach (IIdentifiedItem line in lines)
                {
                    batch.Add(new PartListSync(model, line));
                }
            }
        }
        if (batch.HasItems())
        {
            AppSettings.UndoStack.Push(batch, false);
        }
        // The change message is sent even when the batch was empty and nothing was pushed.
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
    }

    private void OnConfirmClicked(object sender, EventArgs e)
    {
        // Confirms the active mode; UpdateButtons enables this button only while the refresh tool
        // is active.
        AppSettings.ActiveMode.Confirm();
    }

    private void OnRefreshClicked(object sender, EventArgs e)
    {
        ShowSupportEditor();
    }

    /// <summary>
    /// Same flow as the select-objects handler, but installs the refresh tool, whose layout also
    /// enables the confirm button.
    /// </summary>
    public void ShowSupportEditor()
    {
        List<RenderContext> models = GetTargetModels();
        if (models.Count == 0)
        {
            return;
        }
        pendingModels.Clear();
        pendingModels.AddRange(models);
        if (AppSettings.CountRegularModels() > 0)
        {
            foreach (RenderContext model in AppSettings.GetActiveModels())
            {
                if (AppSettings.GetRegularModels().Contains(model))
                {
                    continue;
                }
                model.IsHighlighted = false;
                AppSettings.SelectedModels.Add(model);
            }
        }
        SupportRefreshTool tool = new SupportRefreshTool(ResourceStrings2.RefreshToolTitle(), null, true);
        tool.SetVisible(false);
        tool.SetLocked(true);
        tool.SetStartAction(new Action(ShowSupportDialog));
        AppSettings.SetTool(tool, false);
        RefreshState();
    }

    /// <summary>
    /// Aborts a running job, then resets the generate label and disables the three run buttons; it
    /// does not clear the active view itself.
    /// </summary>
    private void StopGeneration()
    {
        // GetActiveView may be null when no job is active.
        if (AppSettings.GetActiveView()?.IsRunning() == true)
        {
            AppSettings.GetActiveView().Abort();
        }
        generateButton.SetText(ResourceStrings2.GenerateText());
        generateButton.SetEnabled(false);
        selectObjectsButton.SetEnabled(false);
        extractButton.SetEnabled(false);
    }

    private void StartGeneration(bool pointsPass, bool tipsPass, bool structurePass)
    {
        // With no active models there is nothing to support, and no job or tool change happens.
        if (AppSettings.CountActiveModels() == 0)
        {
            return;
        }
        List<RenderContext> models = GetTargetModels();
        // When a tool is active, the captured pendingModels replace the computed targets, and the
        // tool is reset before the job starts.
        if (AppSettings.IsToolOfType(typeof(ObjectSelectionTask)) || AppSettings.IsToolOfType(typeof(SupportRefreshTool)))
        {
            models.Clear();
            models.AddRange(pendingModels);
            pendingModels.Clear();
            AppSettings.ResetTool();
        }
        // By default the job works on a copy of the profile made for the selected machine, so the
        // stored profile is not changed by the run.
        SupportProfile profile = AppSettings.GetSupportProfile().Duplicate(AppSettings.GetSelectedMachine().Id, false, string.Empty);
        // Only when saving on run is enabled and the profile may be edited are the inputs written
        // into the live profile and the settings saved.
        if (AppSettings.GetSettings().SupportingSaveSettingsOnRun && AppSettings.CanEditSupportProfile())
        {
            profile = AppSettings.GetSupportProfile();
            SaveControlsToProfile(profile);
            ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
        }
        else
        {
            SaveControlsToProfile(profile);
        }
        AutoSupportJob job = new AutoSupportJob(new LogCallback(OnJobProgress), new NotifyHandler(OnJobFinished), models, profile, false);
        // The job becomes the active view before it starts, so RefreshState returns early and
        // ShowSupportDialog treats the next click as a cancel.
        AppSettings.SetActiveView(job);
        job.Start(pointsPass, tipsPass, structurePass);
        AppSettings.RefreshSceneViews(false);
        // The generate button becomes a cancel button until OnJobFinished calls SetIdle(true).
        generateButton.SetText(ResourceStrings2.CancelText());
        SetIdle(false);
        statusLabel.SetText(string.Empty);
        progressBar.Spacing(0);
    }

    /// <summary>
    /// Runs its cleanup through Profiler.Invoke, since it is called back by the job.
    /// </summary>
    private void OnJobFinished(bool success, string profileName)
    {
        Profiler.Invoke(new Action(() =>
        {
            AppSettings.GetActiveView()?.PublishCommands(profileName);
            AppSettings.GetActiveView()?.Dispose();
            // The active view is cleared before RefreshState, which returns early while any view
            // is set.
            AppSettings.SetActiveView(null);
            AppSettings.ResetTool();
            RefreshState();
            EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
            SetIdle(true);
        }));
    }

    /// <summary>
    /// Switches the panel between running and idle: the progress bar and status label follow the
    /// running state, the action buttons follow idle, and the profile button also needs edit
    /// permission.
    /// </summary>
    private void SetIdle(bool idle)
    {
        progressBar.IsLocked(!idle);
        statusLabel.SetVisible(!idle);
        selectObjectsButton.SetEnabled(idle);
        extractButton.SetEnabled(idle);
        confirmButton.SetEnabled(idle);
        createProfileButton.SetEnabled(idle && AppSettings.CanEditSupportProfile());
        applyOverlaysButton.SetEnabled(idle);
        refreshSupportsButton.SetEnabled(idle);
        primaryButton.SetEnabled(idle);
        extractButton.SetEnabled(idle);
        resetButton.SetEnabled(idle);
        profileSelectButton.SetEnabled(idle);
        if (idle)
        {
            generateButton.SetImage(TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            return;
        }
        // While running, the generate button shows a different icon from the idle one.
        generateButton.SetImage(TypeHelper.GetIcon(typeof(ToggleSwitch), null));
    }

    /// <summary>
    /// Only the profile header and the foot, internal, tip and structure groups are switched; the
    /// density, placement and overlay groups are left as they are.
    /// </summary>
    private void SetGroupsEnabled(bool enabled)
    {
        profileHeader.SetEnabled(enabled);
        footGroup.SetEnabled(enabled);
        internalGroup.SetEnabled(enabled);
        tipGroup.SetEnabled(enabled);
        structureGroup.SetEnabled(enabled);
    }

    private void OnJobProgress(string status, int progress, int total, string detail)
    {
        Profiler.Invoke(new Action(() =>
        {
            // The status is padded to 100 characters.
            statusLabel.SetText(status.PadRight(100));
            // Progress is clamped to 0–100 before it is shown, so out-of-range values display as
            // empty or full.
            progressBar.Spacing(MathUtil.Clamp(progress, 0, 100));
        }));
    }

    /// <summary>
    /// Copies every stored profile value into its input, then recomputes both spacing fields from
    /// the loaded tip diameter and density.
    /// </summary>
    private void LoadControlsFromProfile(SupportProfile profile)
    {
        // Density and critical angle are cast to int, so a stored fractional value is truncated,
        // for example 50.7 becomes 50.
        densityInput.SetFirstIndex((int)profile.Density);
        tipDiameterInput.Ratio(profile.TipDiameter);
        diameterInput.Ratio(profile.Diameter);
        footHeightInput.Ratio(profile.FootHeight);
        footBaseplateToggle.IsChecked(profile.FootAddBaseplate);
        internalSupportsToggle.IsChecked(profile.InternalSupports);
        tipBeamDiameterInput.Ratio(profile.TipBeamDiameter);
        tipContactDepthInput.Ratio(profile.TipContactDepth);
        criticalAngleInput.SetFirstIndex((int)profile.CriticalAngle);
        pointPlacementOption.SetValue(profile.PointPlacement);
        pointSamplingOption.SetValue(profile.PointSampling);
        structureTypeOption.SetValue(profile.SupportStructureType);
        diameterWideningInput.Ratio(profile.DiameterWideningFactor);
        placeAboveBaseToggle.IsChecked(profile.PlaceAboveBase);
        placeAboveBaseAmountInput.Ratio(profile.PlaceAboveBaseAmount);
        lowerBorderInput.Ratio(profile.InternalSupportsLowerBorder);
        lowerBorderPropsToggle.IsChecked(profile.InternalSupportsLowerBorderProps);
        internalFeetCountInput.Level(profile.InternalSupportFeetCount);
        absoluteFootSizesToggle.IsChecked(profile.FootAbsoluteFootSizes);
        footDiameterTopInput.Ratio(profile.FootDiameterTop);
        footDiameterBottomInput.Ratio(profile.FootDiameterBottom);
        ignoreSmallCreasesToggle.IsChecked(profile.IgnoreSmallCreases);
        ignoreSmallCreasesInput.Ratio(profile.IgnoreSmallCreasesAmount);
        ignoreSmallSurfacesToggle.IsChecked(profile.IgnoreSmallSurfaces);
        ignoreSmallSurfacesInput.Ratio(profile.IgnoreSmallSurfacesAmount);
        creaseOffsetToggle.IsChecked(profile.CreaseOffset);
        creaseOffsetAmountInput.Ratio(profile.CreaseOffsetAmount);
        topBeamLengthInput.Ratio(profile.TopBeamLength);
        topBeamJointInput.Ratio(profile.TopBeamJointMultiplier);
        structureSegmentsToggle.IsChecked(profile.StructureSegments);
        segmentsXInput.Ratio(profile.StructureSegmentsX);
        segmentsYInput.Ratio(profile.StructureSegmentsY);
        UpdateTipSizeValues();
    }

    /// <summary>
    /// Spacing is four tip diameters divided by density as a fraction: tip 0.4 mm at density 50
    /// gives 4 × 0.4 / 0.5 = 3.2 mm, and the same value goes to the overlay spacing.
    /// </summary>
    public void UpdateTipSizeValues()
    {
        spacingInput.Ratio(4f * tipDiameterInput.Ratio() / (densityInput.GetFirstIndex() / 100f));
        overlaySpacingInput.Ratio(4f * tipDiameterInput.Ratio() / (densityInput.GetFirstIndex() / 100f));
    }

    /// <summary>
    /// Inverse of UpdateTipSizeValues; the product is cast to int, so 49.9 becomes 49.
    /// </summary>
    public void UpdateDensityFromTip()
    {
        densityInput.SetFirstIndex((int)(100f * (4f * tipDiameterInput.Ratio() / spacingInput.Ratio())));
    }

    /// <summary>
    /// Writes every input back into the given profile; spacing is not stored because it is
    /// recomputed from tip diameter and density.
    /// </summary>
    public void SaveControlsToProfile(SupportProfile profile)
    {
        profile.Density = densityInput.GetFirstIndex();
        profile.TipDiameter = tipDiameterInput.Ratio();
        profile.Diameter = diameterInput.Ratio();
        profile.FootHeight = footHeightInput.Ratio();
        profile.FootAddBaseplate = footBaseplateToggle.IsChecked();
        profile.InternalSupports = internalSupportsToggle.IsChecked();
        profile.TipBeamDiameter = tipBeamDiameterInput.Ratio();
        profile.TipContactDepth = tipContactDepthInput.Ratio();
        profile.CriticalAngle = criticalAngleInput.GetFirstIndex();
        profile.PointPlacement = pointPlacementOption.GetValue();
        profile.PointSampling = pointSamplingOption.GetValue();
        profile.SupportStructureType = structureTypeOption.GetValue();
        profile.DiameterWideningFactor = diameterWideningInput.Ratio();
        profile.PlaceAboveBase = placeAboveBaseToggle.IsChecked();
        profile.PlaceAboveBaseAmount = placeAboveBaseAmountInput.Ratio();
        profile.InternalSupportsLowerBorder = lowerBorderInput.Ratio();
        profile.InternalSupportsLowerBorderProps = lowerBorderPropsToggle.IsChecked();
        profile.InternalSupportFeetCount = internalFeetCountInput.Level();
        profile.FootAbsoluteFootSizes = absoluteFootSizesToggle.IsChecked();
        profile.FootDiameterTop = footDiameterTopInput.Ratio();
        profile.FootDiameterBottom = footDiameterBottomInput.Ratio();
        profile.IgnoreSmallCreases = ignoreSmallCreasesToggle.IsChecked();
        profile.IgnoreSmallCreasesAmount = ignoreSmallCreasesInput.Ratio();
        profile.IgnoreSmallSurfaces = ignoreSmallSurfacesToggle.IsChecked();
        profile.IgnoreSmallSurfacesAmount = ignoreSmallSurfacesInput.Ratio();
        profile.CreaseOffset = creaseOffsetToggle.IsChecked();
        profile.CreaseOffsetAmount = creaseOffsetAmountInput.Ratio();
        profile.TopBeamLength = topBeamLengthInput.Ratio();
        profile.TopBeamJointMultiplier = topBeamJointInput.Ratio();
        profile.StructureSegments = structureSegmentsToggle.IsChecked();
        // The segment counts are read as floats and truncated to int.
        profile.StructureSegmentsX = (int)segmentsXInput.Ratio();
        profile.StructureSegmentsY = (int)segmentsYInput.Ratio();
    }

    /// <summary>
    /// Target models: none when no models are active, the regular models if any exist, otherwise
    /// all active models if select-all-by-default is on, and otherwise none.
    /// </summary>
    private List<RenderContext> GetTargetModels()
    {
        if (AppSettings.CountActiveModels() == 0)
        {
            return new List<RenderContext>();
        }
        if (AppSettings.CountRegularModels() > 0)
        {
            // This is the list returned by AppSettings.GetRegularModels.
            return AppSettings.GetRegularModels();
        }
        if (AppSettings.GetSettings().SupportingSelectAllByDefault)
        {
            return AppSettings.GetActiveModels();
        }
        return new List<RenderContext>();
    }

    /// <summary>
    /// Skipped while a job is the active view, so the running layout set by SetIdle is not
    /// overwritten.
    /// </summary>
    protected override void RefreshState()
    {
        if (AppSettings.GetActiveView() != null)
        {
            return;
        }
        // The flag is raised around the update so that guarded change handlers return early if
        // they fire while it runs.
        isUpdating = true;
        Profiler.Invoke(new Action(UpdateButtons));
        isUpdating = false;
    }

    public override void Dispose()
    {
        // The captured models are cleared before base disposal.
        pendingModels.Clear();
        base.Dispose();
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
        // The panel's secondary action behaves exactly like the generate button.
        OnGenerateClicked(sender, e);
    }

    private void UpdateButtons()
    {
        List<RenderContext> models = GetTargetModels();
        // Labels say selected when regular models exist or select-all-by-default is off, and all
        // otherwise.
        if (AppSettings.CountRegularModels() > 0 || !AppSettings.GetSettings().SupportingSelectAllByDefault)
        {
            generateButton.SetText(ResourceStrings2.GenerateSelectedText());
            selectObjectsButton.SetText(ResourceStrings2.EditSelectedText());
            extractButton.SetText(ResourceStrings2.ExtractSelectedText());
        }
        else
        {
            generateButton.SetText(ResourceStrings2.GenerateAllText());
            selectObjectsButton.SetText(ResourceStrings2.EditAllText());
            extractButton.SetText(ResourceStrings2.ExtractAllText());
        }
        refreshSupportsButton.SetText(ResourceStrings2.RefreshSupportsText());

        // While the selection tool runs, generate becomes Finish and nearly everything else is
        // disabled; primary becomes a cancel, and the return skips the normal-state code.
        if (AppSettings.IsToolOfType(typeof(ObjectSelectionTask)))
        {
            extractButton.SetEnabled(false);
            generateButton.SetEnabled(true);
            generateButton.SetText(ResourceStrings2.FinishText());
            confirmButton.SetEnabled(false);
            applyOverlaysButton.SetEnabled(false);
            selectObjectsButton.SetEnabled(false);
            refreshSupportsButton.SetEnabled(false);
            createProfileButton.SetEnabled(false);
            profileSelectButton.SetEnabled(false);
            resetButton.SetEnabled(false);
            primaryButton.SetText(ResourceStrings2.CancelText());
            primaryButton.Tag(ResourceStrings2.CancelTooltip());
            SetGroupsEnabled(false);
            return;
        }
        // The refresh tool layout matches the selection layout except that confirm stays enabled.
        if (AppSettings.IsToolOfType(typeof(SupportRefreshTool)))
        {
            extractButton.SetEnabled(false);
            generateButton.SetEnabled(true);
            generateButton.SetText(ResourceStrings2.FinishText());
            confirmButton.SetEnabled(true);
            applyOverlaysButton.SetEnabled(false);
            selectObjectsButton.SetEnabled(false);
            refreshSupportsButton.SetEnabled(false);
            createProfileButton.SetEnabled(false);
            profileSelectButton.SetEnabled(false);
            resetButton.SetEnabled(false);
            primaryButton.SetText(ResourceStrings2.CancelText());
            primaryButton.Tag(ResourceStrings2.CancelTooltip());
            SetGroupsEnabled(false);
            return;
        }

        SetGroupsEnabled(true);
        primaryButton.SetText(ResourceStrings2.ApplyText());
        primaryButton.Tag(ResourceStrings2.ApplyTooltip());
        createProfileButton.SetEnabled(AppSettings.CanEditSupportProfile());
        profileSelectButton.SetEnabled(true);
        resetButton.SetEnabled(true);

        // With no target models, every run and overlay action is disabled but the profile buttons
        // stay usable.
        if (models.Count == 0)
        {
            extractButton.SetEnabled(false);
            selectObjectsButton.SetEnabled(false);
            generateButton.SetEnabled(false);
            refreshSupportsButton.SetEnabled(false);
            confirmButton.SetEnabled(false);
            applyOverlaysButton.SetEnabled(false);
            return;
        }

        extractButton.SetEnabled(true);
        generateButton.SetEnabled(true);
        // Editing and refreshing supports require at least one target model with an overlay.
        selectObjectsButton.SetEnabled(models.Count(m => m.overlay != null) > 0);
        refreshSupportsButton.SetEnabled(models.Count(m => m.overlay != null) > 0);
        // Confirm and apply start disabled here; the refresh tool layout enables confirm, and
        // OnSelectionChanged enables apply when locked elements exist.
        confirmButton.SetEnabled(false);
        applyOverlaysButton.SetEnabled(false);
    }
}
