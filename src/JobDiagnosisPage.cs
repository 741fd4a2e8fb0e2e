/*
 * Runs a SelectionJob on the single selected item and shows its outcome. A confirm click either
 * clears the status, images and captions and starts the job, or cancels the job when the button
 * already shows the cancel text. The job reports back through OnStatus, which passes a
 * StatusContext to Profiler.Run so that Report writes the status and finishes the job.
 * RefreshState enables the action only when exactly one item is selected, and does nothing while a
 * job exists.
 */
using System;
using System.Linq;

internal sealed partial class JobDiagnosisPage : IPresenter
{
    private INamedItem selectionGroup = AppHost.Factory.CreateGroup(ResourceStrings2.SelectionTitle(), null);
    private IDisplaySettings selectionTable = AppHost.Factory.CreateTable(null);
    private IToggleItem statusItem = AppHost.Factory.CreateStatus(ResourceStrings.GetString(1582388844), string.Empty);
    private IImageStyle beforeImage = AppHost.Factory.CreateImage(100, 200, null, null, null);
    private IImageStyle afterImage = AppHost.Factory.CreateImage(100, 200, null, null, null);
    private IColorItem beforeCaption = AppHost.Factory.CreateLabel(string.Empty);
    private IColorItem afterCaption = AppHost.Factory.CreateLabel(string.Empty);

    public JobDiagnosisPage(ISceneNode parent)
        : base(parent, ResourceStrings2.SelectionTitle(), typeof(SelectionView))
    {
        LoadSettings();
        EventBus.Get().Subscribe<ChangedEventArgs>(OnChanged, GetInstanceId());
        RefreshState();
    }

    protected override void BuildUi()
    {
        SetCompact(true);
        // The table has two equal columns: a hint row, the status row, before and after headings,
        // the two images, and then their captions.
        selectionTable.SetPalette(new float[] { 50f, 50f });
        selectionTable.SetOptions(new object[] { ResourceStrings2.SelectionHint() });
        statusItem.Reset();
        selectionTable.SetOptions(new object[] { ResourceStrings2.StatusLabel(), statusItem });
        selectionTable.SetOptions(new object[] { ResourceStrings2.BeforeLabel(), ResourceStrings2.AfterLabel() });
        selectionTable.SetOptions(new object[] { beforeImage, afterImage });
        selectionTable.SetOptions(new object[] { beforeCaption, afterCaption });
        // Both images are set pinned and checked before the table is added to the group.
        beforeImage.IsPinned(true);
        afterImage.IsPinned(true);
        beforeImage.IsChecked(true);
        afterImage.IsChecked(true);
        selectionGroup.AddChild(selectionTable);
        ContentRoot.AddChildren(new IPropertyBag[] { selectionGroup, ActionBar });
    }

    protected override void BindEvents()
    {
        base.BindEvents();
    }

    protected override void OnConfirm(object sender, EventArgs e)
    {
        // The heading doubles as state: while it shows the cancel text, a click cancels the job
        // instead of starting another one.
        if (ConfirmButton.Heading() != ResourceStrings2.CancelText())
        {
            afterCaption.SetText(string.Empty);
            beforeCaption.SetText(string.Empty);
            afterImage.Image(null);
            beforeImage.Image(null);
            statusItem.SetText(string.Empty);

            LogCallback log = WriteLog;
            CommandCallback status = OnStatus;
            // FirstOrDefault takes the first selected item; RefreshState keeps the button enabled
            // only when exactly one item is selected.
            AppSettings.StartJob(new SelectionJob(log, status, AppSettings.Items.Where(item => item.IsSelected()).FirstOrDefault()));
            ShowProgress();
            // Progress is shown before Run is called.
            AppSettings.CurrentJob().Run(false);
            return;
        }
        Cancel();
    }

    private void OnStatus(bool success, object payload, string message)
    {
        // The callback's arguments are stored in a context object so that Report can use them
        // later through Profiler.Run.
        StatusContext context = new StatusContext();
        context.Message = message;
        context.Owner = this;
        context.Flag = success;
        context.Payload = payload;
        Profiler.Run(context.Report);
    }

    private void OnChanged(ChangedEventArgs args)
    {
        RefreshState();
    }

    protected override void RefreshState()
    {
        // While a job exists, the enable state is left unchanged, so a selection change cannot
        // re-enable the button mid-run.
        if (AppSettings.CurrentJob() != null)
            return;

        IsUpdating = true;
        base.SetSecondaryControlEnabled(AppSettings.Items.Count(item => item.IsSelected()) == 1);
        IsUpdating = false;
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    private sealed partial class StatusContext
    {
        /// <summary>
        /// Holds one status callback's values; Owner gives Report access to the page's private
        /// statusItem and FinishJob.
        /// </summary>
        public string Message;
        public JobDiagnosisPage Owner;
        public bool Flag;
        public object Payload;

        /// <summary>
        /// Runs on the UI thread when the job reports its end: the message goes to the status line
        /// and the page leaves its running state.
        /// </summary>
        public void Report()
        {
            Owner.statusItem.SetText(Message ?? string.Empty);
            Owner.FinishJob(Payload);
        }
    }
}
