/// <summary>
/// Panel that shows a text report built from a template over the active scene parts. The
/// constructor takes the machine's saved template, or a default if that is blank, then rebuilds the
/// report on load and on each ChangedMessage2 or StationRefreshEvent. RefreshView adds every active
/// part to a fresh PreviewBuilder, computes cost and time, and feeds the print profile and the
/// preview into reportBuilder. The Edit button toggles between showing the raw template for editing
/// and saving it back to the machine, then rebuilding.
/// </summary>
internal sealed class PanelRefreshArgs : PersistentControl {
    private string template;
    /// <summary>
    /// True while reportItem shows the raw template text instead of the built report.
    /// </summary>
    private bool isEditing;
    private IFrameSettings frameSettings = AppStartup.Controls.CreateFrame(null);
    private IOptionItem reportItem = AppStartup.Controls.CreateOptionItem(EncodedStringTable.LookupString(-2032599335), string.Empty);
    private Button2 editButton = AppStartup.Controls.CreateButton(null, LocalizedStrings.LocalizedText2032498219(), IconCache.GetIcon(typeof(CurveDemoPage), default(System.Nullable<int>)));
    private Button2 helpButton = AppStartup.Controls.CreateButton(null, LocalizedStrings.LocalizedText3093(), null);
    /// <summary>
    /// Built with the two source types whose instances RefreshView passes to AddSource;
    /// GetVariableHelp reports on them.
    /// </summary>
    private ReportBuilder reportBuilder = new ReportBuilder(new System.Type[]{typeof(PreviewBuilder), typeof(FCore.pelleria.PrintProfile)});
    public PanelRefreshArgs(IToolItem item) : base(item, AppHost.Workspace) {
        InitializeUI();
        // A saved template that is not blank or whitespace wins; otherwise the default is used.
        if (!string.IsNullOrWhiteSpace(SceneState.GetMachine().SelectedPartsTemplate)) {
            SetTemplate(SceneState.GetMachine().SelectedPartsTemplate);
        } else {
            SetTemplate(GetDefaultTemplate());
        }
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(new System.Action<ChangedMessage2>((ChangedMessage2 message) => {
            RefreshView();
        } ), GetInstanceId());
        MessageBus.GetInstance().Subscribe<StationRefreshEvent>(new System.Action<StationRefreshEvent>(OnStationRefresh), GetInstanceId());
        RefreshView();
    }
    private string GetDefaultTemplate() {
        return EncodedStringTable.LookupString(-2032599772);
    }
    private string GetTemplate() {
        return template;
    }
    private void SetTemplate(string value) {
        template = value;
    }
    // The report fills the box; its Edit and Help buttons stand side by side under it.
    protected override void BuildLayout() {
        frameSettings.SetValues(new float[] { 50f, 50f });
        frameSettings.ApplyValues(new object[] { editButton, helpButton });
        Owner.AddItems(new IPersistable[] { reportItem, frameSettings });
    }
    protected override void OnInitializeLayout() {
        editButton.AddClickHandler(new System.EventHandler(OnEditClick));
        helpButton.AddClickHandler(new System.EventHandler(OnHelpClick));
    }
    private void OnHelpClick(object sender, System.EventArgs e) {
        string helpText = reportBuilder.GetVariableHelp();
        new ProgressPanel(800, 600, LocalizedStrings.ResourceText1052(), helpText, null).ShowDialog();
    }
    private void OnEditClick(object sender, System.EventArgs e) {
        // Second click leaves edit mode: the edited text becomes the template and is saved on the
        // machine.
        if (isEditing) {
            isEditing = false;
            // The text must be read from reportItem before RefreshView, which replaces that title
            // with the built report.
            SetTemplate(reportItem.GetTitle());
            SceneState.GetMachine().SelectedPartsTemplate = reportItem.GetTitle();
            reportItem.SetTint(SkiaSharp.SKColors.White);
            RefreshView();
            editButton.SetTitle(LocalizedStrings.LocalizedText2032498219());
            editButton.SetIcon(IconCache.GetIcon(typeof(CurveDemoPage), default(System.Nullable<int>)));
            return;
        }
        // First click enters edit mode: reportItem shows the template and turns light yellow to
        // mark it editable.
        isEditing = true;
        reportItem.SetTitle(GetTemplate());
        reportItem.SetTint(SkiaSharp.SKColors.LightYellow);
        editButton.SetTitle(LocalizedStrings.LocalizedText2212());
        editButton.SetIcon(IconCache.GetIcon(typeof(ProfileSketch), default(System.Nullable<int>)));
    }
    private void OnStationRefresh(StationRefreshEvent e) {
        RefreshView();
    }
    protected override void RefreshView() {
        isCollapsed = true;
        // With no active objects a fixed message replaces the report and reportBuilder is left as
        // it was.
        if (SceneState.CountActiveObjects() == 0) {
            reportItem.SetTitle(LocalizedStrings.LocalizedText236());
        } else {
            PreviewBuilder preview = new PreviewBuilder();
            foreach (FCore.objects.ObjectGroup part in SceneState.GetActiveObjects()) {
                // Every active part is added before cost and time are computed once over all of
                // them.
                preview.AddStlPart(part, 1);
            }
            preview.UpdateCostAndTime();
            // Clearing first drops the previous rebuild's sources so they are not combined with
            // the new ones.
            reportBuilder.Clear();
            reportBuilder.AddSource(SceneState.GetPrintProfile());
            reportBuilder.AddSource(preview);
            reportBuilder.SetTemplate(GetTemplate());
            reportItem.SetTitle(reportBuilder.Build());
        }
        isCollapsed = false;
    }
    public override void Dispose() {
        base.Dispose();
    }
    /// <summary>
    /// Left empty: the template is stored on the machine when editing ends, not here.
    /// </summary>
    protected override void OnSaveRequested(object sender, System.EventArgs e) {
    }
}
