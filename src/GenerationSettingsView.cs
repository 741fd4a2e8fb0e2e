/*
 * Builds a panel with a two-row minimum-sizes table and a five-row checks table, starts a
 * SupportGenerator2 job from it and shows that job's per-part results. The constructor loads
 * settings, subscribes to ChangedEventArgs and sets visibility, and BuildControls creates the
 * controls whose fields the later methods fill. OnApply writes the two size inputs back to
 * AppSettings, registers the generator as the active view and runs it. OnGenerationFinished reads
 * that same active view back, rebuilds each part's analysis overlay and writes counts and status
 * icons into the checks rows. While an active view is registered, settings-change events and
 * RefreshPanel leave the panel unchanged.
 */
using System;
using FCore.objects;

internal sealed class GenerationSettingsView : IPresenter
{
    /// <summary>
    /// sizesGroup holds sizesTable and checksGroup holds checksTable, and SetVisibleState switches
    /// both groups together.
    /// </summary>
    private INamedItem sizesGroup;
    /// <summary>
    /// Each of the five checks rows (supports, islands, parts, cups, cross sections) owns one Icon,
    /// one Label and one Status field, and a finished run writes the count text into the Label and
    /// a result icon into the Status.
    /// </summary>
    private INamedItem checksGroup; private IDisplaySettings sizesTable; private IDisplaySettings checksTable; private IFloatItem islandMinimumSize; private IFloatItem cupMinimumSize; private IImageStyle supportsIcon; private IImageStyle islandsIcon; private IImageStyle partsIcon; private IImageStyle cupsIcon; private IImageStyle crossSectionsIcon; private IToggleItem supportsLabel; private IToggleItem islandsLabel; private IToggleItem partsLabel; private IToggleItem cupsLabel; private IToggleItem crossSectionsLabel; private IImageStyle supportsStatus; private IImageStyle islandsStatus; private IImageStyle partsStatus; private IImageStyle cupsStatus; private IImageStyle crossSectionsStatus;
    public GenerationSettingsView(ISceneNode node) : base(node, ResourceStrings2.mjv(), typeof(PrintChecksType))
    {
        LoadSettings();
        // The subscription is keyed by GetSubscriberId(), and the handler ignores events while a
        // generator is registered as the active view.
        EventBus.Instance().AddSubscription<ChangedEventArgs>(new Action<ChangedEventArgs>(OnSettingsChanged), GetSubscriberId());
        RefreshPanel();
        return;
    }
    protected override void BuildControls()
    {
        LayOutControlRow(true);
        sizesGroup = AppHost.ControlToolkit.CreateContainer(ResourceStrings2.kuk(), null);
        checksGroup = AppHost.ControlToolkit.CreateContainer(string.Empty, null);
        sizesTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        checksTable = AppHost.ControlToolkit.CreateSelectableItem(null);
        // Each sizes row added below has two cells, a caption and a unit input, matching the two
        // values passed here.
        sizesTable.SetPalette([70, 30]);
        // Both unit inputs get identical numeric arguments and the same unit string, so they
        // differ only in their label text.
        islandMinimumSize = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582388844), 1, 0F, 100000F, 10F, ResourceStrings.GetString(1582380666));
        cupMinimumSize = AppHost.ControlToolkit.CreateUnitInput(ResourceStrings.GetString(1582393270), 1, 0F, 100000F, 10F, ResourceStrings.GetString(1582380666));
        sizesTable.SetOptions(new object[] { ResourceStrings2.lqu(), islandMinimumSize });
        sizesTable.SetOptions(new object[] { ResourceStrings2.kwy(), cupMinimumSize });
        // There is one ConfigureLight call per cell of a checks row (icon, caption, count label,
        // status icon), and the values 24, 70, 30 and 24 follow that cell order.
        checksTable.ConfigureLight(4, true, 24);
        checksTable.ConfigureLight(4, false, 70);
        checksTable.ConfigureLight(4, false, 30);
        checksTable.ConfigureLight(4, true, 24);

        supportsIcon = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(MarkerPainter), null), null, null);
        islandsIcon = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(IslandsIcon), null), null, null);
        partsIcon = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(SketchLayer), null), null, null);
        cupsIcon = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(SamplePreviewPainter), null), null, null);
        crossSectionsIcon = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(CurveShape), null), null, null);

        // Each label gets a fresh Guid as its key, so the five keys never collide, and it starts
        // with empty text until a run finishes.
        supportsLabel = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
        islandsLabel = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
        partsLabel = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
        cupsLabel = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
        crossSectionsLabel = AppHost.ControlToolkit.CreateKeyValue(Guid.NewGuid().ToString(), string.Empty);
        supportsLabel.IsEnabled(true);
        islandsLabel.IsEnabled(true);
        partsLabel.IsEnabled(true);
        cupsLabel.IsEnabled(true);
        crossSectionsLabel.IsEnabled(true);

        // All five status icons start with the same EditorTool icon, and OnGenerationFinished
        // replaces each one with a result icon.
        supportsStatus = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(EditorTool), null), null, null);
        islandsStatus = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(EditorTool), null), null, null);
        partsStatus = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(EditorTool), null), null, null);
        cupsStatus = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(EditorTool), null), null, null);
        crossSectionsStatus = AppHost.ControlToolkit.CreatePictureBox(16, 16, TypeHelper.GetIcon(typeof(EditorTool), null), null, null);

        // The order of these SetOptions calls fixes the row order on screen: supports, islands,
        // parts, cups, cross sections.
        checksTable.SetOptions(new object[] { supportsIcon, ResourceStrings2.lqg(), supportsLabel, supportsStatus });

        checksTable.SetOptions(new object[] { islandsIcon, ResourceStrings2.lqw(), islandsLabel, islandsStatus });
        checksTable.SetOptions(new object[] { partsIcon, ResourceStrings2.lid(), partsLabel, partsStatus });
        checksTable.SetOptions(new object[] { cupsIcon, ResourceStrings2.kxa(), cupsLabel, cupsStatus });
        checksTable.SetOptions(new object[] { crossSectionsIcon, ResourceStrings2.lsh(), crossSectionsLabel, crossSectionsStatus });
        // The tables are attached to their groups before the groups go to BindingManager, so each
        // group is bound with its table already inside.
        sizesGroup.AddChild(sizesTable); checksGroup.AddChild(checksTable); BindingManager.AddChildren(new IPropertyBag[] { sizesGroup, checksGroup, ControlRow });
        return;
    }
    protected override void LoadMinimumSizes()
    {
        // The stored values are pushed into the inputs through Ratio(value), and OnApply reads
        // them back with Ratio().
        cupMinimumSize.Ratio(AppSettings.GetAppSettings().CupMinimumSize);
        islandMinimumSize.Ratio(AppSettings.GetAppSettings().IslandMinimumSize);
        return;
    }
    protected override void OnApply(object sender, EventArgs e)
    {
        // When ggg is set, the same handler cancels the running job instead of starting another
        // one.
        if (!ggg)
        {
            // The cup size is truncated to int on the way back, so 12.7 in the input is stored as
            // 12, while the island size is stored without a cast.
            AppSettings.GetAppSettings().CupMinimumSize = ((int)cupMinimumSize.Ratio());
            AppSettings.GetAppSettings().IslandMinimumSize = islandMinimumSize.Ratio();
            // The generator receives ReportJobProgress for progress and OnGenerationFinished for
            // completion, and works on the current display models.
            AppSettings.SetActiveView(new SupportGenerator2(new LogCallback(ReportJobProgress), new NotifyHandler(OnGenerationFinished), AppSettings.GetDisplayModels(), true, true, true, true, true, true, true));
            BeginJob();
            // The generator is registered before Run so the completion callback can read it back
            // through GetActiveView().
            AppSettings.GetActiveView().Run(false);
        }
        else
        {
            CancelJob();
        }
        return;
    }
    void OnGenerationFinished(bool success, string message)
    {
        // The whole update runs inside Profiler.RunOnUiThread, so the counts and labels are refreshed in one
        // pass.
        Profiler.RunOnUiThread(() =>
        {
            // The cast relies on the active view still being the SupportGenerator2 registered in
            // OnApply.
            SupportGenerator2 generator = (SupportGenerator2)AppSettings.GetActiveView();
            AppSettings.GetActiveView().PublishCommands(message);
            AppHost.ajqg().__n8128e213fd971d60dca9029d(ValidationResult.Ready);
            // Each Parts counter records how many parts had at least one hit, and each Total sums
            // the hits; for example, parts with 2, 0 and 3 cups give cupParts 2 and cupTotal 5.
            int supportedParts = 0; int islandParts = 0; int islandTotal = 0; int cupParts = 0; int cupTotal = 0; int includedParts = 0; int crossSectionParts = 0; int crossSectionTotal = 0;
            foreach (RenderContext part in AppSettings.GetDisplayModels())
            {
                // The previous overlay is disposed before it is replaced, so each part keeps only
                // the overlay built from this run.
                if (part.AnalysisOverlay != null) { part.AnalysisOverlay.Dispose(); }
                part.AnalysisOverlay = new SliceAnalysisOverlay(part);
                part.AnalysisOverlay.ForceDisplay = true;
                part.AnalysisOverlay.ApplySliceResult(generator);
                if (part.AnalysisOverlay.GetCupCount() > 0) { cupParts++; cupTotal += part.AnalysisOverlay.GetCupCount(); }
                if (part.AnalysisOverlay.GetIslandCount() > 0) { islandParts++; islandTotal += part.AnalysisOverlay.GetIslandCount(); }
                if (part.AnalysisOverlay.GetLargeCrossSectionCount() > 0) { crossSectionParts++; crossSectionTotal += part.AnalysisOverlay.GetLargeCrossSectionCount(); }
                if (!part.AnalysisOverlay.IsExcluded) { includedParts++; }
                // A part counts as supported only if the generator holds a non-empty support list
                // under its Id, and a missing key counts as unsupported.
                if (generator.SupportPartsByPart.ContainsKey(part.Id) && generator.SupportPartsByPart[part.Id].Count > 0) { supportedParts++; }
                // Parts missing from HasBridgeByPart are left untouched; true schedules an update,
                // and false clears the intersection colors of every Bendable child.
                if (generator.HasBridgeByPart.ContainsKey(part.Id))
                {
                    if (generator.HasBridgeByPart[part.Id]) { part.ScheduleUpdate(); }
                    else
                    {
                        foreach (ChildItem child in part.GetChildren())
                        {
                            if ((object)child is Bendable bendable) { bendable.ClearIntersectionColors(); }
                        }
                    }
                }
            }
            // Each status shows the ToggleSwitch icon when at least one part has that result, and
            // the PreviewPolylinePainter icon otherwise.
            cupsStatus.Image(cupParts > 0 ? TypeHelper.GetIcon(typeof(ToggleSwitch), null) : TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            islandsStatus.Image(islandParts > 0 ? TypeHelper.GetIcon(typeof(ToggleSwitch), null) : TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            supportsStatus.Image(supportedParts > 0 ? TypeHelper.GetIcon(typeof(ToggleSwitch), null) : TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            partsStatus.Image(includedParts > 0 ? TypeHelper.GetIcon(typeof(ToggleSwitch), null) : TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            crossSectionsStatus.Image(crossSectionParts > 0 ? TypeHelper.GetIcon(typeof(ToggleSwitch), null) : TypeHelper.GetIcon(typeof(PreviewPolylinePainter), null));
            // The parts and supports labels show a part count followed by a suffix from
            // StringUtils.SelectSuffix, while the other three show a total, a separator string and
            // the row's own caption text.
            partsLabel.SetDisplayedText(includedParts.ToString() + StringUtils.SelectSuffix(includedParts));
            cupsLabel.SetDisplayedText(cupTotal.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.kxa());
            islandsLabel.SetDisplayedText(islandTotal.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.lqw());
            supportsLabel.SetDisplayedText(supportedParts.ToString() + StringUtils.SelectSuffix(supportedParts));
            crossSectionsLabel.SetDisplayedText(crossSectionTotal.ToString() + ResourceStrings.GetString(1582503020) + ResourceStrings2.lsh());
            // FinishJob and the ChangedMessage come after every label is set, so receivers of the
            // message see the updated panel.
            base.FinishJob(null);
            EventBus.Instance().Send<ChangedMessage>(new ChangedMessage());
        });
        return;
    }
    private void OnSettingsChanged(ChangedEventArgs e)
    {
        // Both this handler and RefreshPanel return early while GetActiveView() is non-null, so
        // visibility is not changed while a generator is registered.
        if (AppSettings.GetActiveView() != null) { return; }
        RefreshPanel();
    }
    protected override void RefreshPanel()
    {
        if (AppSettings.GetActiveView() != null) { return; }
        // IsFillingControls stays set only while the visibility is being changed and is cleared right after.
        IsFillingControls = true;
        // The panel is shown only when CountDisplayModels() is above zero.
        SetVisibleState(AppSettings.CountDisplayModels() > 0);
        IsFillingControls = false;
        return;
    }
    protected override void SetVisibleState(bool visible)
    {
        // The base call runs first, and then both groups follow the same visible flag.
        base.SetVisibleState(visible);
        sizesGroup.IsActive(visible);
        checksGroup.IsActive(visible);
        return;
    }
    public override void Dispose()
    {
        base.Dispose();
        return;
    }
}
