/*
 * Drives an update window: a background version check fills a list of published versions, which
 * can be narrowed to stable ones. Picking a version shows its release notes grouped by type, and
 * the download button then either opens the link externally or downloads the installer to a path
 * chosen in a save dialog. A finished download is written to disk, the user is asked to confirm,
 * and the installer is started before the process exits. Worker callbacks reach the controls only
 * through Profiler.RunOnUiThread. MessageService maps each ItemKind to a message box icon for
 * logging and prompts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel;

internal sealed partial class UpdateForm : ChartViewBase
{
    private int startupOption;
    /// <summary>
    /// Non-null only while a check is running or waiting; OnCheckCompleted clears it, so each
    /// finished check leads to a new worker on the next click.
    /// </summary>
    private VersionCheckWorker versionCheck;
    private DownloadWorker download;
    /// <summary>
    /// SetPublishes assigns this and shownPublishes together; shownPublishes is either the same
    /// list or a stable-only copy of it, and is what publishList shows.
    /// </summary>
    private List<FCore.fcode.versioncheck.PublishesDto> allPublishes;
    private List<FCore.fcode.versioncheck.PublishesDto> shownPublishes;
    /// <summary>
    /// Chosen in the save dialog before a download starts, then used by OnDownloadCompleted to
    /// write the file and by RunInstaller to launch it.
    /// </summary>
    private string installerPath;
    private IImageStyle style;
    private INamedItem header;
    private ISelectionList<FCore.fcode.versioncheck.PublishesDto> publishList;
    private IImageItem checkButton;
    private IImageToggle stableOnlyToggle;
    private IToggleItem notesBox;
    private IIntSettings progressBar;
    private IColorItem statusLabel;
    private IImageItem cancelButton;
    private IImageItem downloadButton;
    private IDisplaySettings leftPanel;
    private IDisplaySettings rightPanel;

    private void OnPublishSelected(object sender, EventArgs e)
    {
        ShowSelectedPublish();
    }

    private void OnStableOnlyChanged(object sender, EventArgs e)
    {
        // Rebuilds from the full list, so clearing the toggle brings back the entries the stable
        // filter had removed.
        SetPublishes(allPublishes);
    }

    private void OnClosed(object sender, EventArgs e)
    {
        // Both fields are null when idle because the completion callbacks clear them, so each must
        // be checked before cancelling.
        if (versionCheck != null)
        {
            versionCheck.Cancel();
        }

        if (download != null)
        {
            download.Cancel();
        }
    }

    private void ShowUpToDate()
    {
        // Builds the notes text from resource strings plus the running version. OnCheckCompleted
        // shows it when a check leaves no versions in the list.
        string text = ResourceStrings.GetString(1582412780) + Environment.NewLine + Environment.NewLine;
        text = text + ResourceStrings.GetString(1582412731) + Environment.NewLine;
        text = text + ResourceStrings2.CurrentVersionLabel() + ResourceStrings.GetString(1582503739) + AppSettings.CurrentVersion.ToString() + Environment.NewLine + Environment.NewLine;
        text += ResourceStrings.GetString(1582412780);
        notesBox.Caption(text);
    }

    private void OnDownloadClick(object sender, EventArgs e)
    {
        if (shownPublishes.Count == 0)
        {
            return;
        }

        FCore.fcode.versioncheck.PublishesDto selected = publishList.FSelectedObject;
        if (string.IsNullOrEmpty(selected.InSoftwareDownloadUrl))
        {
            AppHost.GetLogger().Notify(ResourceStrings.GetString(1582414932));
            return;
        }

        // URLs with this resource prefix are downloaded inside the app; any other URL goes to
        // FileLauncher.OpenUrl in the else branch.
        if (selected.InSoftwareDownloadUrl.StartsWith(ResourceStrings.GetString(1582503244)))
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Default name is the white-label value, a separator string, the selected version and
            // a suffix, placed on the desktop.
            string fileName = ThemeConfig.GetWhiteLabel().ToString() + ResourceStrings.GetString(1582508459) + selected.Version.ToString() + ResourceStrings.GetString(1582414968);
            IDocumentSession saveDialog = AppHost.DialogFactory.CreateSaveFileDialog();

            try
            {
                saveDialog.Path(desktop + FileUtils.DirectorySeparator() + fileName);
                saveDialog.Rename(ResourceStrings.GetString(1582414957), ResourceStrings.GetString(1582414951));
                // The download starts only when IsOpen returns true; otherwise nothing changes and
                // the dialog is just disposed.
                if (saveDialog.IsOpen())
                {
                    installerPath = saveDialog.Path();
                    SetIdle(false);
                    // Stays disabled until OnDownloadCompleted turns it back on, whatever the
                    // download's outcome.
                    downloadButton.IsActive(false);
                    download = new DownloadWorker(new CommandCallback(OnDownloadCompleted), new LogCallback(OnProgress), selected.InSoftwareDownloadUrl);
                    download.Start(true);
                }
            }
            finally
            {
                // Runs whether or not a download was started, so the dialog never outlives this
                // handler.
                if (saveDialog != null)
                {
                    saveDialog.Dispose();
                }
            }
        }
        else
        {
            FileLauncher.OpenUrl(selected.InSoftwareDownloadUrl, null);
        }
    }

    private void OnCheckClick(object sender, EventArgs e)
    {
        SetIdle(false);
        downloadButton.IsActive(false);
        // A leftover worker is reused; after completion the field is null and a fresh worker is
        // built with the current white label.
        if (versionCheck == null)
        {
            versionCheck = new VersionCheckWorker(new CommandCallback(OnCheckCompleted), new LogCallback(OnProgress), ThemeConfig.GetWhiteLabel());
        }
        versionCheck.Start(true);
    }

    private void SetPublishes(List<FCore.fcode.versioncheck.PublishesDto> publishes)
    {
        // A null result becomes an empty list, so the Count checks in the other handlers still
        // work.
        if (publishes == null)
        {
            publishes = new List<FCore.fcode.versioncheck.PublishesDto>();
        }
        allPublishes = publishes;
        shownPublishes = publishes;
        if (stableOnlyToggle.IsChecked())
        {
            // The filtered list is a new copy; when the toggle is off, shownPublishes and
            // allPublishes are the same instance.
            shownPublishes = allPublishes.Where(publish => publish.Stable).ToList();
        }

        publishList.FObjects = shownPublishes;
    }

    private void ShowSelectedPublish()
    {
        if (shownPublishes.Count > 0)
        {
            downloadButton.IsActive(true);
            string text = string.Empty;
            FCore.fcode.versioncheck.PublishesDto selected = publishList.FSelectedObject;
            // Header: a wrapper string, the version label, a separator, the version, the same
            // wrapper again, then a blank line.
            string[] array = new string[7];
            array[0] = ResourceStrings.GetString(1582414866);
            array[1] = ResourceStrings2.VersionLabel();
            array[2] = ResourceStrings.GetString(1582503020);
            array[3] = selected.Version.ToString();
            array[4] = ResourceStrings.GetString(1582414866);
            array[5] = Environment.NewLine;
            array[6] = Environment.NewLine;
            text = string.Concat(array);
            List<FCore.fcode.versioncheck.PublishDetailDto> releaseNotesDetails = selected.ReleaseNotesDetails;
            Func<FCore.fcode.versioncheck.PublishDetailDto, string> key = detail => detail.Type;
            // Details are grouped by Type and groups are ordered by that key with the default
            // string ordering, so types "b" and "a" appear as "a" then "b".
            foreach (IGrouping<string, FCore.fcode.versioncheck.PublishDetailDto> publishDetailDtos in from grouping in releaseNotesDetails.GroupBy(key)
                                                                                                       orderby grouping.Key
                                                                                                       select grouping)
            {
                string arg = publishDetailDtos.Key;
                // One type key is swapped for another resource key before it is localized.
                // Ordering has already used the original key, so the group keeps its original
                // position.
                if (publishDetailDtos.Key.Equals(ResourceStrings.GetString(1582536706)))
                {
                    arg = ResourceStrings.GetString(1582434910);
                }

                text = text + ResourceStrings.GetString(1582414866) + LocalizedText.Localize(arg) + ResourceStrings.GetString(1582414866) + Environment.NewLine + Environment.NewLine;
                foreach (FCore.fcode.versioncheck.PublishDetailDto publishDetailDto in publishDetailDtos)
                {
                    // Each detail becomes one prefixed line, and every group ends with an extra
                    // blank line.
                    text = text + ResourceStrings.GetString(1582508283) + publishDetailDto.Text;
                    text += Environment.NewLine;
                }
                text += Environment.NewLine;
            }
            notesBox.Caption(text);
            downloadButton.Caption(ResourceStrings2.DownloadLabel() + ResourceStrings.GetString(1582503020) + selected.Version.ToString());
            // For external links the caption shows the URL itself, matching the branch
            // OnDownloadClick takes for the same URL.
            if (!string.IsNullOrEmpty(selected.InSoftwareDownloadUrl) && !selected.InSoftwareDownloadUrl.StartsWith(ResourceStrings.GetString(1582503244)))
            {
                downloadButton.Caption(selected.InSoftwareDownloadUrl);
            }
        }
        else
        {
            // With nothing listed, the button is disabled and its caption drops the version part.
            downloadButton.IsActive(false);
            downloadButton.Caption(ResourceStrings2.DownloadLabel());
        }
    }

    private void OnInstallClick(object sender, EventArgs e)
    {
    }

    private void OnProgress(string text, int percent, int step, string detail)
    {
        // Only the text and percent are shown; step and detail are ignored. Percent is passed to
        // the progress bar through Spacing.
        Profiler.RunOnUiThread(delegate ()
        {
            statusLabel.Caption(text);
            progressBar.Spacing(percent);
        });
    }

    private void OnCheckCompleted(bool failed, object data, string message)
    {
        Profiler.RunOnUiThread(delegate ()
        {
            SetIdle(true);
            // Clearing the worker lets OnCheckClick build a new one next time.
            versionCheck = null;
            if (failed)
            {
                // A failure whose message equals the cancelled text stays silent; any other
                // failure is shown as an error box.
                if (message != ResourceStrings2.Cancelled())
                {
                    AppHost.GetLogger().Log(message, ResourceStrings2.ErrorTitle(), ItemKind.Error);
                }
            }
            else
            {
                SetPublishes((List<FCore.fcode.versioncheck.PublishesDto>)data);
                // Tests the filtered list, so when stable-only filtering removes every entry, the
                // up-to-date text appears even though unstable versions exist.
                if (shownPublishes.Count == 0)
                {
                    ShowUpToDate();
                }
            }
        });
    }

    private void OnDownloadCompleted(bool failed, object data, string message)
    {
        Profiler.RunOnUiThread(delegate ()
        {
            SetIdle(true);
            downloadButton.IsActive(true);
            download = null;
            if (failed)
            {
                if (message != ResourceStrings2.Cancelled())
                {
                    AppHost.GetLogger().Log(message, ResourceStrings2.ErrorTitle(), ItemKind.Error);
                }
            }
            else
            {
                try
                {
                    // The payload is cast to a byte array and written to installerPath. A failed
                    // cast or write is reported, and the installer is not run.
                    byte[] array = (byte[])data;
                    File.WriteAllBytes(installerPath, array);
                }
                catch (Exception ex)
                {
                    AppHost.GetLogger().Notify(ResourceStrings2.InstallError() + Environment.NewLine + ex.Message);
                    return;
                }
                RunInstaller();
            }
        });
    }

    private void RunInstaller()
    {
        // OK/Cancel question box from MessageService.TryLog; Cancel keeps the written file and
        // leaves the app running.
        if (!AppHost.GetLogger().TryLog(ResourceStrings2.InstallPrompt(), ResourceStrings2.InstallTitle()))
        {
            return;
        }

        try
        {
            string install = installerPath;
            string args = null;
            bool arg = true;
            FileLauncher.Run(install, args, arg);

            // Ends the process right away; it is reached only when FileLauncher.Run did not throw.
            System.Environment.Exit(0);
        }
        catch (Exception ex)
        {
            AppHost.GetLogger().Notify(ResourceStrings2.InstallError() + Environment.NewLine + ex.Message);
        }
    }

    private void SetIdle(bool idle)
    {
        // The check and cancel buttons always take opposite states. Both directions reset the
        // status text and the progress value to zero.
        checkButton.IsActive(idle);
        cancelButton.IsActive(!idle);
        progressBar.IsLocked(!idle);
        statusLabel.IsLocked(!idle);
        statusLabel.Caption(string.Empty);
        progressBar.Spacing(0);
    }

    protected override void OnPrimaryChanged(object sender, EventArgs e)
    {
    }

    protected override void OnSecondaryChanged(object sender, EventArgs e)
    {
    }
}

internal sealed partial class MessageService : ILogger
{
    public bool TryLog(string text, string caption, ItemKind kind)
    {
        // Asterisk is the default icon; Error maps to Hand, Question to Question and Warning to
        // Warning. The return value is true only for OK.
        MessageBoxIcon icon = MessageBoxIcon.Asterisk;
        if (kind == ItemKind.Error)
        {
            icon = MessageBoxIcon.Hand;
        }

        if (kind == ItemKind.Question)
        {
            icon = MessageBoxIcon.Question;
        }

        if (kind == ItemKind.Warning)
        {
            icon = MessageBoxIcon.Warning;
        }

        return MessageBox.Show(text, caption, MessageBoxButtons.OKCancel, icon) == DialogResult.OK;
    }
    public bool TryLog(string text, string caption)
    {
        return TryLog(text, caption, ItemKind.Question);
    }
    public bool? Confirm(string text, string caption)
    {
        // Yes gives true and No gives false; Cancel, or closing the box, gives null.
        DialogResult dialogResult = MessageBox.Show(text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        bool? result;
        if (dialogResult == DialogResult.No)
        {
            result = new bool?(false);
        }
        else if (dialogResult == DialogResult.Yes)
        {
            result = new bool?(true);
        }
        else
        {
            result = null;
        }
        return result;
    }
    public void Log(string text)
    {
        Log(text, string.Empty, ItemKind.Information);
    }
    public void Log(string caption, string text)
    {
        // Takes caption first and text second, then swaps them for the three-argument Log.
        Log(text, caption, ItemKind.Information);
    }
    public void Log(string text, string caption, ItemKind kind)
    {
        MessageBoxIcon icon = MessageBoxIcon.Asterisk;
        if (kind == ItemKind.Error)
        {
            icon = MessageBoxIcon.Hand;
        }

        if (kind == ItemKind.Question)
        {
            icon = MessageBoxIcon.Question;
        }

        if (kind == ItemKind.Warning)
        {
            icon = MessageBoxIcon.Warning;
        }

        MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
    }
    public void Log(string text, bool isError)
    {
        // Null or empty text is ignored. Errors go to Notify with the error title; anything else
        // goes to Warn.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        if (isError)
        {
            Notify(text);
            return;
        }

        Warn(text);
    }
    public void Notify(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        Log(text, ResourceStrings2.ErrorTitle(), ItemKind.Error);
    }
    public void Warn(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        // Uses the warning title but the Information kind, so the icon is Asterisk.
        Log(text, ResourceStrings2.WarningTitle(), ItemKind.Information);
    }
    public void Warn(string text, string caption)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }

        Log(text, caption, ItemKind.Information);
    }
    public void Trace(string text)
    {
        // Unlike Notify and Warn, empty text is not filtered out here; it uses the trace title
        // with a Warning icon.
        Log(text, ResourceStrings2.TraceTitle(), ItemKind.Warning);
    }
    public void LogException(Exception exception, string title, string details)
    {
        // Message layout: title, details, a blank line, the error title with a separator, then the
        // exception message, all shown through Notify.
        string text = title + Environment.NewLine;
        text = text + details + Environment.NewLine + Environment.NewLine;
        text = text + ResourceStrings2.ErrorTitle() + ResourceStrings.GetString(1582503739) + Environment.NewLine;
        text += exception.Message;
        Notify(text);
    }
    public void LogWithFlag(string text, bool showMessage)
    {
        // Text is always copied; WinForms Clipboard.SetText rejects null or empty text with an
        // exception. The message is shown only when showMessage is set, captioned with the
        // copied-to-clipboard string.
        System.Windows.Forms.Clipboard.SetText(text);
        if (showMessage)
        {
            Warn(text, ResourceStrings2.CopiedToClipboard());
        }
    }
}
