/*
 * Provides the minimum-sizes check page, which has two inputs for the island and cup minimum sizes
 * and a five-row summary of what a support check found on the selected objects. BuildLayout
 * creates the controls. On save, OnSaveRequested copies the inputs into the shared scene settings
 * and starts a SupportCheckJob as the active workspace. OnCheckFinished, called back when the job
 * ends, analyses each selected object and fills in the summary counts and status icons on the UI
 * thread. While a job is the active workspace, RefreshView and the change-message handler do
 * nothing, so the controls keep their state during a run.
 */
using System;

using FCore.objects;

internal sealed class MinimumSizesPage : ProgressPageBase
{
    /// <summary>
    /// Group boxes: the first holds the size inputs under the minimum-sizes header, and the second
    /// holds the summary table with an empty title.
    /// </summary>
    LabelControl sizesGroup;
    LabelControl summaryGroup;

    /// <summary>
    /// sizesTable holds caption and input rows, and summaryTable holds icon, caption, count and
    /// status rows.
    /// </summary>
    IFrameSettings sizesTable;
    IFrameSettings summaryTable;

    /// <summary>
    /// The values of the two minimums: OnBeforeSerialize loads them from the scene settings and
    /// OnSaveRequested writes them back.
    /// </summary>
    IFloatSettings islandSizeInput;
    IFloatSettings cupSizeInput;

    /// <summary>
    /// The leading icon of each summary row, one per category.
    /// </summary>
    ColorBrush errorIcon;
    ColorBrush secondaryIcon;
    ColorBrush invalidIcon;
    ColorBrush primaryIcon;
    ColorBrush tertiaryIcon;

    /// <summary>
    /// Option items whose titles show the counts after a check; they start checked and with empty
    /// titles.
    /// </summary>
    IOptionItem errorLabel;
    IOptionItem secondaryLabel;

    IOptionItem invalidLabel;
    IOptionItem primaryLabel;
    IOptionItem tertiaryLabel;

    /// <summary>
    /// The trailing status badge of each row. All five start with the same icon, and
    /// OnCheckFinished replaces each one depending on whether any object fell into that row's
    /// category.
    /// </summary>
    ColorBrush errorStatus;
    ColorBrush secondaryStatus;
    ColorBrush invalidStatus;
    ColorBrush primaryStatus;
    ColorBrush tertiaryStatus;

    public MinimumSizesPage(IToolItem owner) : base(owner, LocalizedStrings.LocalizedText1062(), typeof(TickMarkPainter))
    {
        InitializeUI();
        // Re-evaluates enablement on every ChangedMessage2 but skips it while a job occupies the
        // active workspace; the subscription is registered under this page's instance id.
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(message =>
        {
            if (SceneState.GetActiveWorkspace() != null)
            {
                return;
            }

            RefreshView();
        }, GetInstanceId());

        // Sets the initial enabled state from the current selection.
        RefreshView();
    }
    protected override void BuildLayout()
    {
        InitializeControls(true);

        sizesGroup = AppStartup.Controls.CreateGroup(LocalizedStrings.MinimumSizesHeader(), null);
        summaryGroup = AppStartup.Controls.CreateGroup("", null);

        sizesTable = AppStartup.Controls.CreateTable(null);
        summaryTable = AppStartup.Controls.CreateTable(null);

        // Column widths of the sizes table: 70 for the caption and 30 for the input.
        sizesTable.SetValues(new float[] {70, 30 });

        // Both inputs start at 1, accept 0 to 100000 in steps of 10, and share the same second
        // lookup string.
        islandSizeInput = AppStartup.Controls.CreateFloatInput(EncodedStringTable.LookupString(-2032611534), 1, 0, 100000, 10, EncodedStringTable.LookupString(-2032653073), "");
        cupSizeInput = AppStartup.Controls.CreateFloatInput(EncodedStringTable.LookupString(-2032599066), 1, 0, 100000, 10, EncodedStringTable.LookupString(-2032653073), "");

        sizesTable.ApplyValues(new object[] { LocalizedStrings.ResourceText235(), islandSizeInput });
        sizesTable.ApplyValues(new object[] { LocalizedStrings.LocalizedText2032494902(), cupSizeInput });

        // Configures four summary columns; the third arguments 24, 70, 30 and 24 line up with the
        // icon, caption, count and status cells of each row added below.
        summaryTable.ConfigureFloat(4, true, 24);
        summaryTable.ConfigureFloat(4, false, 70);
        summaryTable.ConfigureFloat(4, false, 30);
        summaryTable.ConfigureFloat(4, true, 24);

        errorIcon = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(DrawingDemo), null), null, null);
        secondaryIcon = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(CurveSamplePainter), null), null, null);
        invalidIcon = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(QuadPlateShape), null), null, null);
        primaryIcon = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(ZigzagIcon), null), null, null);
        tertiaryIcon = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(DiamondIcon), null), null, null);

        // Each option gets a fresh GUID as its key, so no two share one; their titles stay empty
        // until a check finishes.
        errorLabel = AppStartup.Controls.CreateOption(Guid.NewGuid().ToString(), string.Empty);
        secondaryLabel = AppStartup.Controls.CreateOption(Guid.NewGuid().ToString(), string.Empty);
        invalidLabel = AppStartup.Controls.CreateOption(Guid.NewGuid().ToString(), string.Empty);
        primaryLabel = AppStartup.Controls.CreateOption(Guid.NewGuid().ToString(), string.Empty);
        tertiaryLabel = AppStartup.Controls.CreateOption(Guid.NewGuid().ToString(), string.Empty);
        errorLabel.SetChecked(true);
        secondaryLabel.SetChecked(true);
        invalidLabel.SetChecked(true);
        primaryLabel.SetChecked(true);
        tertiaryLabel.SetChecked(true);

        errorStatus = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(BadgeIcon2), null), null, null);
        secondaryStatus = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(BadgeIcon2), null), null, null);
        invalidStatus = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(BadgeIcon2), null), null, null);
        primaryStatus = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(BadgeIcon2), null), null, null);
        tertiaryStatus = AppStartup.Controls.CreateIcon(16, 16, IconCache.GetIcon(typeof(BadgeIcon2), null), null, null);

        // Each row holds the category icon, caption, count option and status badge, and
        // OnCheckFinished later updates the option and badge of the same row.
        summaryTable.ApplyValues(new object[] { errorIcon, LocalizedStrings.ResourceText221(), errorLabel, errorStatus });
        summaryTable.ApplyValues(new object[] { secondaryIcon, LocalizedStrings.ResourceText237(), secondaryLabel, secondaryStatus });
        summaryTable.ApplyValues(new object[] { invalidIcon, LocalizedStrings.ResourceText005(), invalidLabel, invalidStatus });
        summaryTable.ApplyValues(new object[] { primaryIcon, LocalizedStrings.LocalizedText2032495304(), primaryLabel, primaryStatus });
        summaryTable.ApplyValues(new object[] { tertiaryIcon, LocalizedStrings.ResourceText274(), tertiaryLabel, tertiaryStatus });

        sizesGroup.SetContent(sizesTable);
        summaryGroup.SetContent(summaryTable);

        // tableLayout comes from the base class and is added after the two groups.
        Owner.AddItems(new IPersistable[] { sizesGroup, summaryGroup, tableLayout });
    }

    protected override void OnBeforeSerialize()
    {
        // Copies the two stored minimums from the scene settings into the inputs.
        cupSizeInput.SetWidth(SceneState.GetSettings().CupMinimumSize);
        islandSizeInput.SetWidth(SceneState.GetSettings().IslandMinimumSize);
    }

    protected override void OnSaveRequested(object a, EventArgs d)
    {
        // When no job is busy, saving starts a new check; while one is busy, it only refreshes the
        // status.
        if (isBusy == false)
        {
            // The cup minimum is cast to int, which truncates, so an input of 12.7 is stored as
            // 12, while the island minimum keeps its fraction.
            SceneState.GetSettings().CupMinimumSize = (int) cupSizeInput.GetWidth();
            SceneState.GetSettings().IslandMinimumSize = islandSizeInput.GetWidth();
            // The job checks the edit selection with all eight flags set, reports through
            // ReportProgress and calls OnCheckFinished when done. Making it the active workspace
            // is what keeps RefreshView and the change handler idle until it ends.
            SceneState.SetActiveWorkspace(new SupportCheckJob(new LogCallback(ReportProgress), new ExportContext2(OnCheckFinished), SceneState.GetSelectionForEdit(), true, true, true, true, true, true, true, true));

            BeginProgress();
            // Start2(false) runs the job taken back from the active workspace, which is the one
            // set just above.
            SceneState.GetActiveWorkspace().Start2(false);

            return;
        }

        RefreshStatus();
    }

    void OnCheckFinished(bool success, string message)
    {
        // Every control update is wrapped in this delegate and posted to the UI thread through
        // InvokeOnUiThread at the end.
        Action update = () =>
        {
            // Casts the active workspace back to the job set in OnSaveRequested, because each
            // overlay analyses against it and its error table is read below.
            SupportCheckJob job = (SupportCheckJob)SceneState.GetActiveWorkspace();
            SceneState.GetActiveWorkspace().WriteLog(message);
            AppStartup.GetApplicationTimer().SetMode(PointerMode.Point);

            // The "Objects" counters count objects that have at least one issue of a kind, and the
            // "Total" counters sum the issues themselves.
            int secondaryObjects = 0, secondaryTotal = 0, errorObjects = 0, primaryObjects = 0, primaryTotal = 0, invalidObjects = 0, tertiaryObjects = 0, tertiaryTotal = 0;

            foreach (ObjectGroup item in SceneState.GetSelectionForEdit())
            {
                // Disposes the previous analysis before replacing it, so each check starts from a
                // fresh overlay.
                if (item.overlay != null)
                {
                    item.overlay.Dispose();
                }

                item.overlay = new OverlayAnalysis(item);
                item.overlay.CalcSupp = true;
                item.overlay.Analyze(job);

                // For example, three objects with 2, 0 and 5 primary issues give primaryObjects 2
                // and primaryTotal 7.
                if (item.overlay.CountPrimaryIssues() > 0)
                {
                    primaryObjects++;

                    primaryTotal += item.overlay.CountPrimaryIssues();
                }

                if (item.overlay.CountSecondaryIssues() > 0)
                {
                    secondaryObjects++;
                    secondaryTotal += item.overlay.CountSecondaryIssues();
                }

                if (item.overlay.CountTertiaryIssues() > 0)
                {
                    tertiaryObjects++;

                    tertiaryTotal += item.overlay.CountTertiaryIssues();
                }

                if (!item.overlay.IsValid)
                {
                    invalidObjects++;
                }

                // An object counts as erroneous only when the job holds an error list for its id
                // with at least one entry.
                if (job.Errors.ContainsKey(item.Id) && job.Errors[item.Id].Count > 0)
                {
                    errorObjects++;
                }
            }

            // The cross icon appears when at least one object is affected, and the other icon
            // appears when none is.
            primaryStatus.SetIcon(primaryObjects > 0 ? IconCache.GetIcon(typeof(CrossMarker), null) : IconCache.GetIcon(typeof(ShapeSketchPage), null));
            secondaryStatus.SetIcon(secondaryObjects > 0 ? IconCache.GetIcon(typeof(CrossMarker), null) : IconCache.GetIcon(typeof(ShapeSketchPage), null));
            errorStatus.SetIcon(errorObjects > 0 ? IconCache.GetIcon(typeof(CrossMarker), null) : IconCache.GetIcon(typeof(ShapeSketchPage), null));
            invalidStatus.SetIcon(invalidObjects > 0 ? IconCache.GetIcon(typeof(CrossMarker), null) : IconCache.GetIcon(typeof(ShapeSketchPage), null));
            tertiaryStatus.SetIcon(tertiaryObjects > 0 ? IconCache.GetIcon(typeof(CrossMarker), null) : IconCache.GetIcon(typeof(ShapeSketchPage), null));

            // The invalid and error rows show object counts with a count suffix, while the three
            // issue rows show total issues followed by their category caption.
            invalidLabel.SetTitle(invalidObjects.ToString() + StringUtil.GetCountSuffix(invalidObjects));
            primaryLabel.SetTitle(primaryTotal.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.LocalizedText2032495304());
            secondaryLabel.SetTitle(secondaryTotal.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText237());
            errorLabel.SetTitle(errorObjects.ToString() + StringUtil.GetCountSuffix(errorObjects));
            tertiaryLabel.SetTitle(tertiaryTotal.ToString() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText274());

            // EndProgress and the OptionFlags broadcast come last, after every count and icon has
            // been updated.
            base.EndProgress(null);

            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags());
        };

        SelectionHelper.InvokeOnUiThread(update);
    }

    protected override void RefreshView()
    {
        // Does nothing while a job is the active workspace.
        if (SceneState.GetActiveWorkspace() != null)
        {
            return;
        }

        // isCollapsed is true only for the duration of the SetControlsEnabled call, which enables
        // the controls when at least one object is selected.
        this.isCollapsed = true;
        SetControlsEnabled(SceneState.CountSelectionSize() > 0);
        this.isCollapsed = false;
    }

    protected override void SetControlsEnabled(bool a)
    {
        // Extends the base enablement to the two group boxes.
        base.SetControlsEnabled(a);

        sizesGroup.SetActive(a);
        summaryGroup.SetActive(a);
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
