/*
 * Keeps the most recent unhandled exception and shows it in a report panel from which the user can
 * save or upload it. OnUnhandledException and OnThreadException store the exception in the static
 * lastException and marshal showing the panel to the UI thread. Save and Send both call
 * BuildReport, which flattens the exception chain, and WriteReportArchive, which zips it as XML;
 * Save writes the zip to a file, while Send encrypts it and uploads it with WebClient. Upload
 * callbacks are marshaled back to the UI thread, and the save, dismiss and upload-result paths end
 * in ClearAndClose, which drops the stored exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using System.Xml.Serialization;
using FCore.fui.OtherDialogs.ErrorReport;

internal sealed partial class CrashReporter : PanelBase
{
    public ChartSeries ReportSettings = AppStartup.notifier.CreateSeparatorItem();

    /// <summary>
    /// Shared by every instance and both static handlers: the last handler to run overwrites it,
    /// Save and Send act only while it is non-null, and ClearAndClose resets it to null.
    /// </summary>
    private static Exception lastException;

    private CultureInfo culture;

    public IFrameSettings ContentFrame = AppStartup.notifier.CreateRuleSet(null);

    public INamedColorItem TitleLabel = AppStartup.notifier.CreateLabel(EncodedStringTable.LookupString(-2032513267));

    public INamedColorItem BodyLabel = AppStartup.notifier.CreateLabel(EncodedStringTable.LookupString(-2032513267));

    public INamedColorItem StatusLabel = AppStartup.notifier.CreateLabel(EncodedStringTable.LookupString(-2032513267));

    public LabelControl UploadRequest = AppStartup.notifier.CreateGroup(LocalizedStrings.LocalizedText1762(), null);

    public IFrameSettings SaveCommand = AppStartup.notifier.CreateRuleSet(null);

    public IOptionItem UserRemarks = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032609462), string.Empty);

    public IOptionItem UserEmail = AppStartup.notifier.CreateNamedItem(EncodedStringTable.LookupString(-2032609444), string.Empty);

    private bool state;

    public IFrameSettings CancelCommand = AppStartup.notifier.CreateRuleSet(null);

    public ProgressBar ProgressBar = AppStartup.notifier.CreateProgressSpacer();

    public INamedColorItem ProgressLabel = AppStartup.notifier.CreateLabel(EncodedStringTable.LookupString(-2032513257));

    public Button2 SaveButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2332(), null);

    public Button2 SendButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText3132(), null);

    public Button2 DismissButton = AppStartup.notifier.CreateButton(null, LocalizedStrings.LocalizedText2032497549(), null);

    // The vendor's web service: a set address (VendorWebService.BaseUrl, from RESINPREP_WEB_URL) takes the place of the built-in one, as in SceneState.BuildDownloadUrl.
    private string reportUploadUrl = VendorWebService.Address();

    [Serializable]
    private sealed class ExceptionHandlerHolder
    {
        public static readonly CrashReporter.ExceptionHandlerHolder Instance = new CrashReporter.ExceptionHandlerHolder();

        /// <summary>
        /// Built on the first unhandled exception and reused afterwards; it reads lastException
        /// when it runs, not when it is created, so a reused delegate still shows the newest
        /// exception.
        /// </summary>
        public static Action PendingHandler;
    }

    private sealed class ThreadExceptionRelay
    {
        /// <summary>
        /// Carries the event args into the callback so they can be read when it runs on the UI
        /// thread.
        /// </summary>
        public ThreadExceptionEventArgs EventArgs;

        internal void Handle()
        {
            // Does the same as the non-console branch of OnUnhandledException; there is no
            // console-mode check here.
            CrashReporter.lastException = this.EventArgs.Exception;
            AppStartup.GetProfileStore().StatusLabel.SetTitle(CrashReporter.lastException.Message);
            AppStartup.GetProfileStore().SaveButton.SetButtonVisible(AppStartup.isStarted);
            AppStartup.GetProfileStore().ShowWindow();
        }
    }

    private sealed class UploadProgressNotifier
    {
        public CrashReporter Owner;

        public string ProgressText;

        public UploadProgressChangedEventArgs ProgressArgs;

        /// <summary>
        /// The text and args are captured before marshaling, so the label and bar are only touched
        /// on the UI thread.
        /// </summary>
        internal void UpdateProgress()
        {
            this.Owner.ProgressLabel.SetTitle(this.ProgressText);
            this.Owner.ProgressBar.SetPercent(this.ProgressArgs.ProgressPercentage);
        }
    }

    private sealed class UploadFailureNotifier
    {
        public CrashReporter Owner;

        public string ErrorMessage;

        /// <summary>
        /// Re-enabling the buttons also hides the progress bar and label; closing then drops the
        /// stored exception, so a failed upload cannot be retried from this panel.
        /// </summary>
        internal void ShowFailure()
        {
            AppStartup.GetErrorLogger().ShowError(string.Concat(this.ErrorMessage, EncodedStringTable.LookupString(-2032609417)));
            this.Owner.SetButtonsEnabled(true);
            this.Owner.ClearAndClose();
        }
    }

    public CrashReporter(IPrintMachine machine) : base(machine, LocalizedStrings.rdg(), false, false, false)
    {
        this.InitializeLayout();
        this.SaveButton.AddActivatedHandler(delegate (object sender, EventArgs e)
        {
            // With no stored exception, a Save click only closes the panel.
            if (CrashReporter.lastException != null)
            {
                try
                {
                    IReportWriter writer = AppStartup.dialogFactory.CreateSession();
                    try
                    {
                        writer.WriteEntries(AppStartup.GetServiceLinks(), false);
                        Exceptions exceptions = this.BuildReport();
                        Guid uniqueId = exceptions.UniqueId;
                        // The file name joins a fixed prefix, the UTC time from
                        // FileSystemHelper.FormatTimestamp, a separator, the report's UniqueId and
                        // a fixed suffix.
                        writer.SetName(EncodedStringTable.LookupString(-2032609397) + FileSystemHelper.FormatTimestamp(DateTime.UtcNow) + EncodedStringTable.LookupString(-2032505036) + uniqueId.ToString() + EncodedStringTable.LookupString(-2032609384));
                        // The zip is written only when IsOpen reports true; FileMode.Create
                        // replaces any existing file with that name.
                        if (writer.IsOpen())
                        {
                            using (FileStream fileStream = new FileStream(writer.GetName(), FileMode.Create))
                            {
                                this.WriteReportArchive(fileStream, exceptions);
                            }
                            AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.LocalizedText2322() + EncodedStringTable.LookupString(-2032513939) + Environment.NewLine + writer.GetName());
                        }
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            writer.Dispose();
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while naming, building or writing the report gives this one
                    // generic message, and the panel still closes below.
                    AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499183());
                }
            }
            // Runs on every path, so the exception is dropped even when saving failed or was
            // skipped.
            this.ClearAndClose();
        });
        this.DismissButton.AddActivatedHandler(new EventHandler(this.OnDismissClick));
        this.SendButton.AddActivatedHandler(new EventHandler(this.OnSendClick));
        // The panel starts with all three buttons on and the progress bar and label hidden.
        this.SetButtonsEnabled(true);
    }

    public static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        CrashReporter.lastException = (Exception)e.ExceptionObject;
        Action action = CrashReporter.ExceptionHandlerHolder.PendingHandler;
        if (action == null)
        {
            action = delegate ()
            {
                // In console mode the exception goes to the console log as a header line and its
                // message, and no window is shown.
                if (AppStartup.consoleMode)
                {
                    AppStartup.LogConsole(EncodedStringTable.LookupString(-2032609435));
                    AppStartup.LogConsole(CrashReporter.lastException.Message);
                    return;
                }
                AppStartup.GetProfileStore().StatusLabel.SetTitle(CrashReporter.lastException.Message);
                AppStartup.GetProfileStore().SaveButton.SetButtonVisible(AppStartup.isStarted);
                AppStartup.GetProfileStore().ShowWindow();
            };
            CrashReporter.ExceptionHandlerHolder.PendingHandler = action;
        }
        // The unhandled-exception event can be raised on any thread, so the panel is shown through
        // the UI thread.
        SelectionHelper.InvokeOnUiThread(action);
    }

    public static void OnThreadException(object sender, ThreadExceptionEventArgs e)
    {
        // A new relay per event keeps each event's args bound to its own callback.
        CrashReporter.ThreadExceptionRelay relay = new CrashReporter.ThreadExceptionRelay();
        relay.EventArgs = e;
        SelectionHelper.InvokeOnUiThread(new Action(relay.Handle));
    }

    public void RequestClose()
    {
        this.ShowWindow();
    }

    public override void ShowWindow()
    {
        base.ShowWindow();
    }

    /// <summary>
    /// Builds the zip in memory. The bytes uploaded are the output of Cipher.Encrypt over the archive,
    /// not the raw archive.
    /// </summary>
    private void OnSendClick(object sender, EventArgs e)
    {
        if (CrashReporter.lastException != null)
        {
            try
            {
                // The report is built at click time, so it picks up whatever email and remarks the
                // user has typed by then.
                Exceptions exceptions = this.BuildReport();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    this.WriteReportArchive(memoryStream, exceptions);
                    memoryStream.Position = 0L;
                    // The same GetDownloadFolder value is passed to Cipher.Encrypt and also placed
                    // in the upload address below.
                    byte[] data = Cipher.Encrypt(memoryStream.ToArray(), ColorPalette.GetDownloadFolder());
                    using (WebClient webClient = new WebClient())
                    {
                        // The address is reportUploadUrl followed by three fixed segments that
                        // carry the report's UniqueId, the GetDownloadFolder value and the
                        // installed version, in that order.
                        Uri address = new Uri(string.Concat(new string[]
                        {
                            this.reportUploadUrl,
                            EncodedStringTable.LookupString(-2032609456),
                            exceptions.UniqueId.ToString(),
                            EncodedStringTable.LookupString(-2032513930),
                            ColorPalette.GetDownloadFolder().ToString(),
                            EncodedStringTable.LookupString(-2032513983),
                            SceneState.installedVersion.ToString()
                        }));
                        // Both handlers are attached before the upload starts, so no progress or
                        // completion event is missed.
                        webClient.UploadProgressChanged += new UploadProgressChangedEventHandler(this.OnUploadProgressChanged);
                        webClient.UploadDataCompleted += new UploadDataCompletedEventHandler(this.OnUploadCompleted);
                        // Buttons are disabled before the upload starts, so Save, Send and Dismiss
                        // cannot run while bytes are in flight. They are re-enabled in
                        // OnUploadSucceeded, and in ShowFailure before a failed upload closes the panel.
                        this.SetButtonsEnabled(false);
                        webClient.UploadDataAsync(address, EncodedStringTable.LookupString(-2032501825), data);
                    }
                }
            }
            catch (Exception)
            {
                // Failures while building, zipping, encrypting or starting the upload land here;
                // errors from the running asynchronous upload arrive in OnUploadCompleted instead.
                if (AppStartup.GetErrorLogger() != null)
                {
                    AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText2032499196());
                }
            }
        }
    }

    public void SetButtonsEnabled(bool enabled)
    {
        // The progress widgets are shown exactly when the three buttons are disabled, so one call
        // switches the panel between idle and uploading.
        this.DismissButton.SetButtonEnabled(enabled);
        this.SaveButton.SetButtonEnabled(enabled);
        this.SendButton.SetButtonEnabled(enabled);
        this.ProgressBar.SetBarVisible(!enabled);
        this.ProgressLabel.SetVisibility(!enabled);
    }

    private void OnDismissClick(object sender, EventArgs e)
    {
        this.ClearAndClose();
    }

    private void ClearAndClose()
    {
        // Clearing first means Save and Send do nothing if the panel is shown again before another
        // exception is stored.
        CrashReporter.lastException = null;
        LanguageControl.CloseWindow();
    }

    private void WriteReportArchive(Stream stream, Exceptions report)
    {
        // leaveOpen is true, so disposing the archive finishes the zip but leaves the caller's
        // stream open; OnSendClick still reads its MemoryStream afterwards.
        using (ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            // The archive holds a single entry containing the XML-serialized report.
            using (Stream entryStream = zipArchive.CreateEntry(EncodedStringTable.LookupString(-2032609389)).Open())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Exceptions));
                xmlSerializer.Serialize(entryStream, report);
            }
        }
    }

    private Exceptions BuildReport()
    {
        // The three text fields start empty so the loop below can append to them.
        Exceptions exceptions = new Exceptions();
        exceptions.ExceptionType = string.Empty;
        exceptions.ExceptionStackTrace = string.Empty;
        exceptions.ExceptionMessage = string.Empty;
        Exception ex = CrashReporter.lastException;
        // Walks the InnerException chain for at most 20 exceptions, and each one after the first
        // is preceded by a marker with its depth. For an exception with one inner exception,
        // ExceptionType is the outer type name and a newline, then the marker with 1, then the
        // inner type name and a newline.
        for (int num = 0; ex != null && num < 20; num++)
        {
            if (num > 0)
            {
                exceptions.ExceptionType = exceptions.ExceptionType + EncodedStringTable.LookupString(-2032609284) + num.ToString() + EncodedStringTable.LookupString(-2032651134);
            }
            exceptions.ExceptionType = exceptions.ExceptionType + ex.GetType().Name + Environment.NewLine;
            if (num > 0)
            {
                exceptions.ExceptionMessage = exceptions.ExceptionMessage + EncodedStringTable.LookupString(-2032609284) + num.ToString() + EncodedStringTable.LookupString(-2032651134);
            }
            exceptions.ExceptionMessage = exceptions.ExceptionMessage + ex.Message + Environment.NewLine;
            // An exception that was never thrown has a null StackTrace; it still adds its type and
            // message but no trace.
            if (ex.StackTrace != null)
            {
                if (num > 0)
                {
                    // Each trace after the first is set apart by line breaks around its depth
                    // number and a fixed label.
                    exceptions.ExceptionStackTrace += Environment.NewLine + Environment.NewLine + num.ToString() + EncodedStringTable.LookupString(-2032609295) + Environment.NewLine + Environment.NewLine;
                }
                exceptions.ExceptionStackTrace = exceptions.ExceptionStackTrace + ListUtil.TextOf(ex.StackTrace);
            }
            if (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            else
            {
                ex = null;
            }
        }
        // Whitelabel stores the GetDownloadFolder value as an int, the same value that keys the
        // upload encryption.
        exceptions.Whitelabel = (int)ColorPalette.GetDownloadFolder();
        exceptions.GpuVendor = TextConstants.PrimaryText;
        exceptions.GpuOpenGLVersion = TextConstants.SecondaryText;
        exceptions.GpuShadingVersion = TextConstants.QuaternaryText;
        exceptions.GpuOpenGLRenderder = TextConstants.TertiaryText;
        exceptions.SoftwareVersion = SceneState.installedVersion;
        exceptions.Os = AppStartup.currentPlatform.ToString();
        // Email and remarks are set only when they hold non-whitespace text; otherwise they keep
        // whatever a new Exceptions object starts with.
        if (!string.IsNullOrWhiteSpace(this.UserEmail.GetTitle()))
        {
            exceptions.UserEmail = this.UserEmail.GetTitle();
        }
        if (!string.IsNullOrWhiteSpace(this.UserRemarks.GetTitle()))
        {
            exceptions.UserRemarks = this.UserRemarks.GetTitle();
        }
        return exceptions;
    }

    /// <summary>
    /// Both overrides are empty, so these two events do nothing in this panel.
    /// </summary>
    protected override void __n4a7158a84dd17306dea31ecc(object sender, EventArgs e)
    {
    }

    protected override void __n1e7fd2a0602baa6dc410be1c(object sender, EventArgs e)
    {
    }

    private void OnUploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
    {
        CrashReporter.UploadProgressNotifier progressNotifier = new CrashReporter.UploadProgressNotifier();
        progressNotifier.Owner = this;
        progressNotifier.ProgressArgs = e;
        // UserState is the upload's user token cast to string; OnSendClick starts the upload
        // without a token, so it is null here.
        progressNotifier.ProgressText = string.Format(EncodedStringTable.LookupString(-2032502753), (string)progressNotifier.ProgressArgs.UserState, progressNotifier.ProgressArgs.BytesSent, progressNotifier.ProgressArgs.TotalBytesToSend);
        SelectionHelper.InvokeOnUiThread(new Action(progressNotifier.UpdateProgress));
    }

    private void OnUploadCompleted(object sender, UploadDataCompletedEventArgs e)
    {
        // Errors from the asynchronous upload arrive in e.Error, and both outcomes are handed to
        // the UI thread.
        if (e.Error != null)
        {
            CrashReporter.UploadFailureNotifier failureNotifier = new CrashReporter.UploadFailureNotifier();
            failureNotifier.Owner = this;
            failureNotifier.ErrorMessage = LocalizedStrings.LocalizedText2032499196();
            SelectionHelper.InvokeOnUiThread(new Action(failureNotifier.ShowFailure));
        }
        else
        {
            SelectionHelper.InvokeOnUiThread(new Action(this.OnUploadSucceeded));
        }
    }

    private void OnUploadSucceeded()
    {
        // Re-enables the buttons before closing, as the failure path does.
        this.SetButtonsEnabled(true);
        AppStartup.GetErrorLogger().ShowInfo(LocalizedStrings.ResourceText0702());
        this.ClearAndClose();
    }
}
