/// <summary>
/// Panel that collects wall thickness, grid spacing and two options, then runs an
/// InfillSupportGenerator over the current display models. The action button toggles the panel: it
/// starts a generator when idle and cancels when busy. When the generator finishes,
/// OnGeneratorFinished publishes its message and, on silent success, pushes the result to the undo
/// stack and may show a tip. A change event subscription re-evaluates enablement, which is skipped
/// while a generator is the active view.
/// </summary>
internal sealed class FinishInfillPage : IPresenter {
    private INamedItem _group;
    private IDisplaySettings _table;
    private IColorItem _hintLabel;
    private IColorItem _thicknessLabel;
    private IFloatItem _thicknessInput;
    private IColorItem _spacingLabel;
    private IFloatItem _spacingInput;
    private IImageToggle _primaryToggle;
    private IImageToggle _followUpToggle;
    public FinishInfillPage(ISceneNode parent) : base(parent, ResourceStrings2.FinishInfill(), typeof(CircleArcDrawing)) {
        InitializePage();
        // Subscribed before the first UpdateState, so model changes re-run the same enablement
        // check.
        EventBus.Instance().Subscribe<ChangedEventArgs>(new System.Action<ChangedEventArgs>(OnModelsChanged), GetSubscriptionId());
        UpdateState();
    }
    protected override void BuildLayout() {
        EnableActionButton(true);
        _group = AppHost.UiFactory.CreateGroup(ResourceStrings2.FinishInfill(), null);
        _table = AppHost.UiFactory.CreateTable(null);
        _hintLabel = AppHost.UiFactory.CreateLabel(ResourceStrings2.FinishInfillHint());
        _thicknessLabel = AppHost.UiFactory.CreateLabel(ResourceStrings2.WallThickness());
        _thicknessInput = AppHost.UiFactory.CreateNumberInput(ResourceStrings.GetString(1582382759), 1f, 0.1f, 30f, 0.1f, ResourceStrings.GetString(1582504287));
        _spacingLabel = AppHost.UiFactory.CreateLabel(ResourceStrings2.GridSpacing());
        _spacingInput = AppHost.UiFactory.CreateNumberInput(ResourceStrings.GetString(1582389709), 8f, 2f, 100f, 0.1f, ResourceStrings.GetString(1582504287));
        _primaryToggle = AppHost.UiFactory.CreateCheckBox(ResourceStrings.GetString(1582389698), ResourceStrings2.PrimaryOption(), true);
        _followUpToggle = AppHost.UiFactory.CreateCheckBox(ResourceStrings.GetString(1582389741), ResourceStrings2.FollowUpOption(), false);
        _table.SetPalette(new float[]{70f, 30f});
        _table.SetOptions(new object[]{_hintLabel});
        _table.SetOptions(new object[]{_thicknessLabel, _thicknessInput});
        _table.SetOptions(new object[]{_spacingLabel, _spacingInput});
        _table.SetOptions(new object[]{_primaryToggle});
        _table.SetOptions(new object[]{_followUpToggle});
        _group.AddChild(_table);
        ParentNode.AddChildren(new IPropertyBag[]{_group, ButtonBar});
    }
    protected override void HandleAction(object sender, System.EventArgs e) {
        if (!IsBusy) {
            // ToList copies the display models into a new list, so the generator works on the set
            // present at click time. The view is registered before Run, because Run is called
            // through GetActiveView.
            AppSettings.SetActiveView(new InfillSupportGenerator(new LogCallback(ReportProgress), new CommandCallback(OnGeneratorFinished), System.Linq.Enumerable.ToList<RenderContext>((System.Collections.Generic.IEnumerable<RenderContext>)AppSettings.GetDisplayModels()), _spacingInput.Ratio(), _thicknessInput.Ratio(), _primaryToggle.IsChecked()));
            BeginOperation();
            AppSettings.GetActiveView().Run(false);
            return;
        }
        // A click while busy cancels the running operation instead of starting another.
        CancelOperation();
    }
    private void OnGeneratorFinished(bool quiet, object target, string message) {
        Profiler.Run(() => {
            // Returns early if the active view has already been cleared.
            if (AppSettings.GetActiveView() == null) {
                return;
            }
            AppSettings.GetActiveView().PublishCommands(message);
            // A non-empty message or quiet mode skips the undo push, follow-up action and tip.
            // EndOperation still runs below.
            if (!quiet && string.IsNullOrEmpty(message)) {
                SupportBatch batch = (SupportBatch)target;
                AppSettings.UndoStack.Push(batch, false);
                if (_followUpToggle.IsChecked()) {
                    CommandRegistry.TransparentMode.PerformClick();
                }
                if (AppSettings.GetSettings().FinishInfillShowTip) {
                    InfoDialog dialog = new InfoDialog(AppHost.Images.GetImage(ResourceStrings.GetString(1582382765), true), string.Concat(ResourceStrings2.TipText(), ResourceStrings.GetString(1582503739), ResourceStrings2.TipTextDetail()), ResourceStrings2.TipTitle(), TypeHelper.GetIcon(typeof(DialGraphicDrawing), default(System.Nullable<int>)));
                    dialog.ShowModal();
                    // Ticking the dialog toggle turns the tip off for good and saves the settings
                    // at once.
                    if (dialog.IsToggleEnabled()) {
                        AppSettings.GetSettings().FinishInfillShowTip = false;
                        ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
                    }
                }
            }
            base.EndOperation(null);
        });
    }
    private void OnModelsChanged(ChangedEventArgs e) {
        UpdateState();
    }
    protected override void UpdateState() {
        // Leaves controls unchanged while a generator is active, so it cannot re-enable them
        // mid-run. Otherwise they are enabled only when at least one display model exists.
        if (AppSettings.GetActiveView() != null) {
            return;
        }
        IsUpdating = true;
        ApplyEnabledState((AppSettings.CountDisplayModels() > 0));
        IsUpdating = false;
    }
    public override void Dispose() {
        base.Dispose();
    }
    protected override void ApplyEnabledState(bool enabled) {
        base.ApplyEnabledState(enabled);
        _group.IsActive(enabled);
    }
}
