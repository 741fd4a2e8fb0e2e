/*
 * Fetches the list of published versions, optionally filters it to stable ones, and shows the
 * release notes of the selected version. The user can then download its installer to a chosen file
 * and run it, or open the download address outside the program. OnCheckForUpdates starts a
 * ListDownloader whose result goes to OnListLoaded, then ApplyVersions. Changing the selection
 * calls ShowSelectedVersion, and OnUpdate starts a FileDownloader whose bytes
 * OnInstallerDownloaded writes to pFileSave before RunInstaller. Both completion handlers run on
 * the UI thread, restore the idle layout through SetIdle(true) and clear their downloader field.
 */
using FCore.fcode.versioncheck;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class UpdateForm : PanelBase
{
    private int pState;
    /// <summary>
    /// Set only while a list download is running; OnListLoaded clears it.
    /// </summary>
    private ListDownloader cListDownloader;
    /// <summary>
    /// Set only while an installer download is running; OnInstallerDownloaded clears it.
    /// </summary>
    private FileDownloader cInstallerDownloader;
    /// <summary>
    /// Last loaded list, kept so toggling the stable filter can re-filter without downloading
    /// again.
    /// </summary>
    private List<PublishesDto> lAllVersions;
    /// <summary>
    /// What the selector shows; when it is empty, OnUpdate does nothing and ShowSelectedVersion
    /// disables the update button.
    /// </summary>
    private List<PublishesDto> lFilteredVersions;
    /// <summary>
    /// Path picked in the save dialog, read later when the asynchronous download finishes and again
    /// when the installer is launched.
    /// </summary>
    private string pFileSave;
    private ColorBrush pBrush;
    private LabelControl lbTitle;
    private MachineSelectorBase<PublishesDto> cdbVersions;
    private Button2 cbCheck;
    private CheckBoxInput chkStable;
    private IOptionItem tbOut;
    private ProgressBar pProgressBar;
    private INamedColorItem lbProgressText;
    private Button2 cbCancel;
    private Button2 cbUpdate;
    private IFrameSettings pFrameSettings;
    private IFrameSettings pFrameSettings2;

    protected override void OnLoad(object s, EventArgs e)
    {
    }

    protected override void OnShown(object s, EventArgs e)
    {
    }

    /// <summary>
    /// Each selection change rebuilds the notes text and the update button title.
    /// </summary>
    private void OnVersionSelected(object s, EventArgs e)
    {
        ShowSelectedVersion();
    }

    private void OnStableChanged(object s, EventArgs e)
    {
        // Re-filters the full stored list, so unchecking the box brings back the non-stable
        // versions.
        ApplyVersions(lAllVersions);
    }

    private void OnCancel(object s, EventArgs e)
    {
        // Both downloader fields are cleared by their completion handlers, so only downloads still
        // in progress are cancelled.
        if (cListDownloader != null)
            cListDownloader.Cancel();

        if (cInstallerDownloader != null)
            cInstallerDownloader.Cancel();
    }

    /// <summary>
    /// Shown when no version passes the filter; the message includes the installed version from
    /// SceneState.
    /// </summary>
    private void ShowNoVersionsInfo()
    {
        var message = EncodedStringTable.LookupString(-2032621667) + Environment.NewLine + Environment.NewLine;

        message += EncodedStringTable.LookupString(-2032621622) + Environment.NewLine;
        message += LocalizedStrings.ResourceText1062() + EncodedStringTable.LookupString(-2032513939) +
                   SceneState.installedVersion.ToString() + Environment.NewLine + Environment.NewLine;

        message += EncodedStringTable.LookupString(-2032621667);

        tbOut.SetTitle(message);
    }

    private void OnUpdate(object s, EventArgs e)
    {
        if (lFilteredVersions.Count == 0) return;
        var pubsDto = cdbVersions.FSelectedObject;

        if (string.IsNullOrEmpty(pubsDto.InSoftwareDownloadUrl))
        {
            AppStartup.GetErrorLogger().ShowError(EncodedStringTable.LookupString(-2032622043));
            return;
        }

        // Addresses with this prefix are downloaded inside the program to a file; any other
        // address is handed to MessageService.OpenUrl.
        if (pubsDto.InSoftwareDownloadUrl.StartsWith(EncodedStringTable.LookupString(-2032513481)))
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The suggested name joins the text of GetDownloadFolder with the version and fixed
            // pieces, and is placed under the desktop path.
            var newFilename = ColorPalette.GetDownloadFolder().ToString() + EncodedStringTable.LookupString(-2032505036) +
                              pubsDto.Version.ToString() + EncodedStringTable.LookupString(-2032622071);

            using var sfd = AppStartup.dialogFactory.CreateSaveDialog();
            sfd.SetName(path + FileSystemHelper.GetSeparator() + newFilename);
            sfd.Append(EncodedStringTable.LookupString(-2032622052), EncodedStringTable.LookupString(-2032622058));

            // If the dialog does not report open, nothing starts and pFileSave keeps its earlier
            // value.
            if (!sfd.IsOpen()) return;

            pFileSave = sfd.GetName();

            // The update button stays disabled until OnInstallerDownloaded re-enables it, so a
            // second download cannot start meanwhile.
            SetIdle(false);
            cbUpdate.SetActive(false);

            cInstallerDownloader = new FileDownloader(new MessageCallback(OnInstallerDownloaded),
                new LogCallback(OnProgress),
                pubsDto.InSoftwareDownloadUrl);

            cInstallerDownloader.Start2(true);
        }
        else
        {
            MessageService.OpenUrl(pubsDto.InSoftwareDownloadUrl, null);
        }
    }

    private void OnCheckForUpdates(object s, EventArgs e)
    {
        SetIdle(false);
        cbUpdate.SetActive(false);

        // A downloader is created only when none is stored; OnListLoaded clears the field, so each
        // finished check leads to a fresh one.
        if (cListDownloader == null)
            cListDownloader = new ListDownloader(new MessageCallback(OnListLoaded), new LogCallback(OnProgress),
                ColorPalette.GetDownloadFolder());

        cListDownloader.Start2(true);
    }

    private void ApplyVersions(List<PublishesDto> liveVersions)
    {
        // A null result becomes an empty list, so the Count checks elsewhere do not throw.
        if (liveVersions == null) liveVersions = new List<PublishesDto>();

        lAllVersions = liveVersions;
        // Without the stable filter, both fields refer to the same list instance.
        lFilteredVersions = liveVersions;

        // For example, three versions with one marked Stable leave a single entry in the selector.
        if (chkStable.IsChecked())
            lFilteredVersions = lAllVersions.Where(m => m.Stable).ToList();

        cdbVersions.FObjects = lFilteredVersions;
    }

    private void ShowSelectedVersion()
    {
        if (lFilteredVersions.Count > 0)
        {
            cbUpdate.SetActive(true);
            var liveDetailsDto = cdbVersions.FSelectedObject;
            string tbCorpus = string.Concat(EncodedStringTable.LookupString(-2032621981), LocalizedStrings.LocalizedText1592(),
                EncodedStringTable.LookupString(-2032513257), liveDetailsDto.Version.ToString(),
                EncodedStringTable.LookupString(-2032621981), Environment.NewLine, Environment.NewLine);

            var liveDetails1 = liveDetailsDto.ReleaseNotesDetails;

            // Notes are grouped by Type and the groups sorted by key; each group adds a heading
            // and then one line per note.
            var orderedTypes = liveDetails1.GroupBy(m => m.Type).OrderBy(m => m.Key);

            foreach (var t in orderedTypes)
            {
                var type = t.Key;
                // One type key is swapped for another before it is passed to Localizer.
                if (t.Key.Equals(EncodedStringTable.LookupString(-2032469308)))
                    type = EncodedStringTable.LookupString(-2032450592);
                tbCorpus += EncodedStringTable.LookupString(-2032621981) + Localizer.Localize(type) +
                            EncodedStringTable.LookupString(-2032621981) + Environment.NewLine + Environment.NewLine;

                foreach (var d in t)
                {
                    tbCorpus += EncodedStringTable.LookupString(-2032504616) + d.Text;
                    tbCorpus += Environment.NewLine;
                }

                tbCorpus += Environment.NewLine;
            }

            tbOut.SetTitle(tbCorpus);

            cbUpdate.SetTitle(LocalizedStrings.LocalizedText2032497484() + EncodedStringTable.LookupString(-2032513257) +
                              liveDetailsDto.Version.ToString());

            // For addresses that OnUpdate opens externally, the button shows the address itself
            // instead of the label and version.
            if (!string.IsNullOrEmpty(liveDetailsDto.InSoftwareDownloadUrl) &&
                !liveDetailsDto.InSoftwareDownloadUrl.StartsWith(EncodedStringTable.LookupString(-2032513481)))
                cbUpdate.SetTitle(liveDetailsDto.InSoftwareDownloadUrl);

            return;
        }

        // Reached only when the filtered list is empty.
        cbUpdate.SetActive(false);
        cbUpdate.SetTitle(LocalizedStrings.LocalizedText2032497484());
    }

    private void OnOutputClicked(object s, EventArgs e)
    {

    }

    /// <summary>
    /// Downloader callbacks can arrive off the UI thread, so controls are updated through
    /// InvokeOnUiThread; total and info are not used.
    /// </summary>
    private void OnProgress(string status, int progress, int total, string info)
    {
        SelectionHelper.InvokeOnUiThread(ApplyStatus);

        void ApplyStatus()
        {
            lbProgressText.SetTitle(status);
            pProgressBar.SetValue(progress);
        }
    }

    /// <summary>
    /// When w is set, e is shown in a message box unless it equals the cancellation text; otherwise
    /// r is cast to the version list.
    /// </summary>
    private void OnListLoaded(bool w, object r, string e)
    {
        SelectionHelper.InvokeOnUiThread(fStateAfter);

        void fStateAfter()
        {
            SetIdle(true);
            // Clearing the field makes the next check build a new downloader and stops OnCancel
            // from reaching this finished one.
            cListDownloader = null;
            if (w)
            {
                if (e != LocalizedStrings.CancelledMessage())
                    AppStartup.GetErrorLogger()
                        .ShowMessage(e, LocalizedStrings.LocalizedText2032498936(), MessageButtons.Ok);
            }
            else
            {
                ApplyVersions((List<PublishesDto>)r);
                if (lFilteredVersions.Count == 0)
                    ShowNoVersionsInfo();
            }
        }
    }

    private void OnInstallerDownloaded(bool w, object r, string e)
    {
        SelectionHelper.InvokeOnUiThread(fStateAfter);

        void fStateAfter()
        {
            SetIdle(true);
            // The update button is re-enabled after both success and failure, undoing the lock set
            // in OnUpdate.
            cbUpdate.SetActive(true);
            cInstallerDownloader = null;
            if (w)
            {
                if (e != LocalizedStrings.CancelledMessage())
                    AppStartup.GetErrorLogger()
                        .ShowMessage(e, LocalizedStrings.LocalizedText2032498936(), MessageButtons.Ok);
            }
            else
            {
                try
                {
                    // A cast or write failure is reported and returns before RunInstaller, so no
                    // installer is launched.
                    var bytes = (byte[])r;
                    File.WriteAllBytes(pFileSave, bytes);
                }
                catch (Exception ex)
                {
                    AppStartup.GetErrorLogger().ShowError(
                        LocalizedStrings.LocalizedText2032499183() + Environment.NewLine + ex.Message);
                    return;
                }

                RunInstaller();
            }
        }
    }

    private void RunInstaller()
    {
        // Declining leaves the downloaded file in place without running it.
        if (!AppStartup.GetErrorLogger().Confirm(LocalizedStrings.ResourceText1502(), LocalizedStrings.ResourceText209()))
            return;

        try
        {
            var a = pFileSave;
            string b = null;
            var c = true;
            // Launches the saved file and then ends this process with exit code 0; if RunFile
            // throws, Exit is not reached and the error is shown.
            MessageService.RunFile(a, b, c);
            int d = 0;
            Environment.Exit(d);
        }
        catch (Exception x)
        {
            AppStartup.GetErrorLogger()
                .ShowError(LocalizedStrings.LocalizedText2032499183() + Environment.NewLine + x.Message);
        }
    }

    /// <summary>
    /// SetIdle(true) enables the check button, disables cancel and hides the progress controls;
    /// SetIdle(false) does the reverse, and both reset the progress text and value to zero.
    /// </summary>
    private void SetIdle(bool v)
    {
        cbCheck.SetActive(v);
        cbCancel.SetActive(!v);
        pProgressBar.SetVisible(!v);
        lbProgressText.SetVisible(!v);
        lbProgressText.SetTitle(string.Empty);
        pProgressBar.SetValue(0);
    }
}
