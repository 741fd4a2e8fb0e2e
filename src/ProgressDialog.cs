/*
 * Progress window made of a title label and a progress bar, driven by an IProgressReporter. Attach
 * stores the reporter, makes it the active workspace, starts it and shows the window. The update
 * methods then marshal each change onto the UI thread, and the installed close predicate turns a
 * close request into a cancel while the reporter runs.
 */
#nullable enable
internal sealed class ProgressDialog : PanelBase
{
    private IProgressReporter? reporter;

    public object? Result;

    private IFrameSettings frame = AppStartup.notifier.CreateRuleSet(null);

    private INamedColorItem topicItem = AppStartup.notifier.CreateLabel(string.Empty);

    private ProgressBar progressBar = AppStartup.notifier.CreateSpacer();

    public ProgressDialog(IPrintMachine mainui, string labeltext)
        : base(mainui, labeltext, false, true, false)
    {
        BuildLayout();
        mainui.SetCanClose(() =>
        {
            // Returning false after Cancel keeps the window open, and a later close after the
            // reporter has stopped returns true.
            if (reporter.IsRunning())
            {
                reporter.Cancel();
                return false;
            }

            return true;
        });
    }

    private void BuildLayout()
    {
        BuildButtons(true);
        dialogWindow.SetPriority(400);
        frame.SetValues(new float[1] { 100f });
        frame.ApplyValues(new object[1] { topicItem });
        frame.ApplyValues(new object[1] { progressBar });
        // The cancel button is hidden, so closing the window is the way to cancel.
        dialogCancelButton.SetVisible(false);
        progressBar.SetVisible(true);
        ((IToolItem)dialogWindow).AddItems(new IPersistable[] { frame, buttonRow });
    }

    protected override void OnShown(object sender, System.EventArgs e)
    {
    }

    protected override void OnHidden(object sender, System.EventArgs e)
    {
    }

    public void UpdateStatus(string newTopic, int newLength, int newIndex, string description)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            topicItem.SetTitle(newTopic);
            // newIndex becomes the bar's maximum and newLength its percent value.
            progressBar.SetMaximum(newIndex);
            progressBar.SetPercent(newLength);
        });
    }

    public void ShowResult(bool success, object value, string? message)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            // ShowResult and SetMessage both log the text to the active workspace if there is one,
            // clear the active workspace and reset the bar to 0, but only ShowResult stores a
            // Result.
            SceneState.GetActiveWorkspace()?.WriteLog(message);
            SceneState.SetActiveWorkspace(null);
            progressBar.SetPercent(0);
            Result = value;
            dialogWindow.Redraw();
        });
    }

    public void SetMessage(bool newEnable, string newTopic)
    {
        SelectionHelper.InvokeOnUiThread(delegate
        {
            SceneState.GetActiveWorkspace()?.WriteLog(newTopic);
            SceneState.SetActiveWorkspace(null);
            progressBar.SetPercent(0);
            dialogWindow.Redraw();
        });
    }

    public void Attach(IProgressReporter newReporter)
    {
        reporter = newReporter;
        SceneState.SetActiveWorkspace(newReporter);
        SceneState.GetActiveWorkspace().Start2(false);
        ShowWindow();
    }
}
