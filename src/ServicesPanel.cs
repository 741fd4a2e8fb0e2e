/*
 * Runs a job of the given runner from a dialog panel: it lists the runner's actions, lets the user
 * pick a folder, and starts the runner with the selected action, the folder path and a name. The
 * constructor lays out the controls and loads the list through Initialize. While a job runs,
 * progress and completion arrive through the OnProgress and OnCompleted callbacks, which move
 * their work onto the UI thread. SetBusyState and SetReadyState switch control availability for
 * the idle, running and empty-list cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ServicesPanel : PanelBase
{
    private readonly DialogBase _folderDialog;
    private readonly IJobRunner _jobRunner;
    private List<ConfigLine> _Items;
    private LabelControl _folderLabel;
    private IFrameSettings _folderLink;
    private MachineSelectorBase<ConfigLine> _objectListView;
    private Button2 _previewButton;
    private LabelControl _subfolderLabel;
    private IFrameSettings _subfolderLink;
    private IOptionItem _folderNameLabel;
    private IOptionItem _subfolderNameLabel;
    private Button2 _folderButton;
    private ProgressBar _progressBar;

    /// <summary>
    /// Builds the upload panel in the given window: the job list of the runner, the file to send
    /// (preset to jobFile when one is given) and the name it gets on the printer, a progress bar and
    /// the OK/Cancel row. The job list is loaded at once.
    /// </summary>
    public ServicesPanel(DialogBase folderDialog, IPrintMachine window, IJobRunner jobRunner, string jobFile)
        : base(window, window.GetName(), true, true, false)
    {
        _folderDialog = folderDialog;
        _jobRunner = jobRunner;
        _Items = new List<ConfigLine>();

        _objectListView = AppStartup.notifier.CreateValueItem<ConfigLine>(null, string.Empty);
        _previewButton = AppStartup.notifier.CreateButton(HandleRefresh, string.Empty, null);

        _folderNameLabel = AppStartup.notifier.CreateNamedItem(string.Empty, jobFile ?? string.Empty);
        _folderButton = AppStartup.notifier.CreateButton(ChooseFolder, ResourceStrings2.BrowseText(), null);
        _folderLink = AppStartup.notifier.CreateRuleSet(null);
        // These are two widths for the two items applied next, so the path field and the Browse
        // button share one row.
        _folderLink.SetValues(new float[] { 80f, 20f });
        _folderLink.ApplyValues(new object[] { _folderNameLabel, _folderButton });
        _folderLabel = AppStartup.notifier.CreateGroup(string.Empty, new List<IPersistable> { _folderLink });

        // The name field starts as the file part of jobFile, so a/b/part.job gives part.job, while
        // a null or empty jobFile leaves it empty.
        _subfolderNameLabel = AppStartup.notifier.CreateNamedItem(string.Empty, string.IsNullOrEmpty(jobFile) ? string.Empty : Path.GetFileName(jobFile));
        _subfolderLink = AppStartup.notifier.CreateRuleSet(null);
        _subfolderLink.SetValues(new float[] { 80f, 20f });
        _subfolderLink.ApplyValues(new object[] { _subfolderNameLabel, _previewButton });
        _subfolderLabel = AppStartup.notifier.CreateGroup(string.Empty, new List<IPersistable> { _subfolderLink });

        _progressBar = new ProgressIndicator();
        _progressBar.Visible = true;

        BuildButtons(true);
        IFrameSettings frame = AppStartup.notifier.CreateRuleSet(null);
        frame.SetValues(new float[] { 100f });
        frame.ApplyValues(new object[] { _objectListView });
        frame.ApplyValues(new object[] { _folderLabel });
        frame.ApplyValues(new object[] { _subfolderLabel });
        frame.ApplyValues(new object[] { _progressBar });
        ((IToolItem)dialogWindow).AddItems(new IPersistable[] { frame, buttonRow });
        // Start (OK) uploads in the open window, as the other job panels' save checks do: closing it ends the client.
        window.SetCanSave(() => { ApplySelection(this, EventArgs.Empty); return false; });

        Initialize(null, EventArgs.Empty);
    }

    /// <summary>Shows the panel's window and waits until it is closed.</summary>
    public void __na237b08343d77cf55d1a1ba0() => ShowDialog();

    private void Initialize(object pId, EventArgs pEventArgs)
    {
        try
        {
            // On failure _Items keeps its earlier value, the list view is not filled and the
            // buttons keep their state; only the error is logged.
            var items = _jobRunner.GetActions();
            _Items = items;
        }
        catch (Exception e)
        {
            AppStartup.GetErrorLogger().LogError(LocalizedStrings.LocalizedText2032498936() + Environment.NewLine + e.Message);

            return;
        }

        _objectListView.FObjects = _Items;

        if (_Items.Count == 0)
        {
            AppStartup.GetErrorLogger().LogWarning(LocalizedStrings.LocalizedText243());
        }

        // An empty list disables Start, Cancel, Browse and both text fields, and the warning above
        // is only logged.
        SetReadyState(_Items.Count > 0);
    }

    private void ChooseFolder(object pId, EventArgs pEventArgs)
    {
        // A cancelled folder dialog leaves both fields unchanged.
        if (!_folderDialog.SelectFolder(null, false, false, LocalizedStrings.LocalizedText2842(), -1))
        {
            return;
        }

        _folderNameLabel.SetTitle(_folderDialog.GetSelectedPath());
        // The name field gets the last path segment, so /jobs/box gives box, replacing whatever
        // name was typed or preset.
        _subfolderNameLabel.SetTitle(Path.GetFileName(_folderDialog.GetSelectedPath()));
    }

    protected override void ApplySelection(object pId, EventArgs pEventArgs)
    {
        // A run already in progress is refused with a warning before any selection is read.
        if (_jobRunner.IsRunning())
        {
            AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.ResourceText0712(), LocalizedStrings.LocalizedTextJobRunning(), MessageButtons.Warning);
            return;
        }

        // No matching line gives null, which is passed on to Execute; two lines with the same text
        // make SingleOrDefault throw.
        var selectedLine = _Items.SingleOrDefault(IsSelectedLine);

        var message = _jobRunner.Execute(selectedLine, _folderNameLabel.GetTitle(),
            _subfolderNameLabel.GetTitle(), OnCompleted, OnProgress);

        // A non-empty return means the job did not start, so the message is shown and the controls
        // are left as they were.
        if (!string.IsNullOrEmpty(message))
        {
            AppStartup.GetErrorLogger().ShowMessage(message, LocalizedStrings.LocalizedText2032498936(), MessageButtons.Error);
            return;
        }

        // This is reached only when Execute returned null or empty; SetBusyState(false) disables
        // every control it sets except Cancel, until OnCompleted re-enables them.
        SetBusyState(false);
        _jobRunner.Stop();
    }

    private void OnProgress(string pStatusText, int pCurrent, int pTotal, string pDetails)
    {
        // The runner may report from another thread, so the status text and the bar, set to
        // MathUtil.Percent of current over total, are updated on the UI thread.
        SelectionHelper.InvokeOnUiThread(() =>
        {
            StatusItem.SetTitle(pStatusText);
            _progressBar.SetValue(MathUtil.Percent(pCurrent, pTotal));
        });
    }

    private void OnCompleted(bool pConfirmed, object pSender, string pMessage)
    {
        SelectionHelper.InvokeOnUiThread(() =>
        {
            SetBusyState(true);
            _progressBar.SetValue(0);

            if (pConfirmed)
            {
                // A confirmed run counts as successful only if pMessage equals the localized Done
                // text exactly; any other text is shown as an error.
                if (pMessage != LocalizedStrings.LocalizedTextDone())
                {
                    AppStartup.GetErrorLogger().ShowMessage(pMessage, LocalizedStrings.LocalizedText2032498936(), MessageButtons.Error);
                    StatusItem.SetTitle(LocalizedStrings.LocalizedText2032499196());
                    return;
                }

                StatusItem.SetTitle(LocalizedStrings.LocalizedTextDone());
                return;
            }

            StatusItem.SetTitle(LocalizedStrings.ResourceText0702());

            // An unconfirmed run asks the user first, and only a yes calls Format with the current
            // name field text.
            if (AppStartup.GetErrorLogger().Confirm(LocalizedStrings.LocalizedText2032497452(),
                    string.Concat(LocalizedStrings.LocalizedText1793(), EncodedStringTable.LookupString(-2032513910))))
            {
                _jobRunner.Format(_subfolderNameLabel.GetTitle());
            }
        });
    }

    protected override void HandleRefresh(object pId, EventArgs pEventArgs)
    {
        if (_jobRunner.IsRunning())
        {
            _jobRunner.Start();
        }

        ContentView.Reload();
    }

    public void SetBusyState(bool pEnabled)
    {
        // True means idle, and Cancel is always set opposite to the other controls.
        StartButton.SetActive(pEnabled);
        CancelButton.SetActive(!pEnabled);
        _folderButton.SetActive(pEnabled);
        _folderNameLabel.SetActive(pEnabled);
        _objectListView.SetActive(pEnabled);
        _previewButton.SetActive(pEnabled);
        _subfolderNameLabel.SetActive(pEnabled);
    }

    public void SetReadyState(bool pEnabled)
    {
        // Unlike SetBusyState, this sets Cancel the same as the others and leaves the list view
        // and the refresh button alone.
        StartButton.SetActive(pEnabled);
        CancelButton.SetActive(pEnabled);
        _folderButton.SetActive(pEnabled);
        _subfolderNameLabel.SetActive(pEnabled);
        _folderNameLabel.SetActive(pEnabled);
    }

    /// <summary>
    /// Matches by the line's ToString text against the selected line's text.
    /// </summary>
    private bool IsSelectedLine(ConfigLine pLine)
    {
        // _objectListView.FSelectedObject must be set before ApplySelection runs.
        return pLine.ToString().Equals(_objectListView.FSelectedObject.ToString());
    }
}
