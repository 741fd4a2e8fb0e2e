/*
 * Provides the slice command and the work that follows a slice. StartSlicing either takes a
 * PathSetting2 directly or builds one from console arguments. It makes a SliceJob2 the active
 * view, runs it and returns at once, while the job reports back through OnSliceFinished.
 * QueuePostSliceActions captures the output folder and a skip flag in a PostSliceActions object
 * and queues it on Profiler. When that object runs, it clears the active view set by StartSlicing,
 * refreshes the UI and starts at most one follow-up chosen from the selected machine's settings.
 */
using System;

[ImageAttribute(SettingsPage.Slice, "\r\nSlicing is started by pressing the green button in the toolbar. You are first asked to select a folder to place the slicing folder. To make sure you are slicing to the desired machine format you will receive a pop-up to double check these settings. Additionally an overview is given of all models/volumes in the building area. At the bottom you can set your slice folder name and optionally zip it when done. Further slice settings are discussed under the machine section. When all settings are as desired you can press the start button.\r\n\r\nThe slice progress is displayed in the popup dialog. Please try not to edit and/or modify the slice folder during slicing. Placing them in a dropbox/googledrive/onedrive as this might result in unexpected errors as these programs try to sync files to the cloud during slicing.\r\n", 0)]
internal sealed class SliceCommand : CommandBase
{
    #region Properties

    /// <inheritdoc />
    public override string Code => ResourceStrings2.GetSliceCode();

    /// <inheritdoc />
    public override string ConsoleName => ResourceStrings2.GetSliceCode();

    #endregion


    #region Constructor / Destructor

    /// <inheritdoc />
    public SliceCommand() : base(ResourceStrings.GetString(1582520728))
    {
        // Label and tooltip are both set from the same resource string.
        SetLabel(ResourceStrings.GetString(1582448229));
        SetTooltip(ResourceStrings.GetString(1582448229));
        SetItemType(typeof(ArrowGlyph));
        IsDirty(true);
        SetIsLoaded(true);
        SetIndex(1);
        SetCategory(ResourceStrings2.GetJobsCategory());
    }

    #endregion


    #region Methods

    /// <inheritdoc />
    protected override void OnChanged(EventArgs args)
    {
        base.OnChanged(args);
        // Each change builds a new settings panel with a translated title and refreshes it.
        new SliceSettingsPanel2(AppHost.Translations.GetText(ResourceStrings.GetString(1582375930), true)).Refresh();
    }

    /// <summary>
    /// Starts slicing with the given settings.
    /// </summary>
    /// <param name="settings">The slice settings.</param>
    public CommandResult StartSlicing(PathSetting2 settings)
    {
        // The job is stored as the active view before it runs, so it can be reached there until
        // RunPostSliceActions clears it; OnSliceFinished is passed as the completion callback.
        AppSettings.SetActiveView(new SliceJob2(settings.Path, null, new CommandCallback(OnSliceFinished), AppSettings.GetSelectedMachine(), AppSettings.GetPrintProfile()));
        AppSettings.GetActiveView().Run(false);

        // The result only means the job was started; the outcome arrives later through
        // OnSliceFinished.
        return CommandResult.BackgroundWorkStarted;
    }

    /// <inheritdoc />
    public override CommandResult StartSlicing(params string[] arguments)
    {
        var settings = new PathSetting2();
        // Invalid arguments return InvalidArguments before any job is created.
        if (settings.ValidateAttributes(arguments) == false)
        {
            return CommandResult.InvalidArguments;
        }

        return StartSlicing(settings);
    }

    /// <inheritdoc />
    public override void Commit()
    {
        var settings = new PathSetting2();
        // Prints the help text with one resource substring removed, then a separator and the
        // attributes PathSetting2 accepts.
        AppHost.WriteLine(GetHelpText().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + settings.DescribeAttributes());
    }

    /// <summary>
    /// This function is called when the slicing finished.
    /// </summary>
    /// <param name="success">If set to <c>true</c> slicing succeeded.</param>
    /// <param name="state">The object that was send when the callback was created.</param>
    /// <param name="error">The (optional) error that was given by a background thread.</param>
    public void OnSliceFinished(bool success, object state, string error)
    {
        // A non-empty error is printed and the refresh callback is skipped; the success text is
        // written after either branch.
        if (!string.IsNullOrEmpty(error))
        {
            AppHost.WriteLine(error);
        }
        else
        {
            ThemeConfig.RefreshCallback?.Invoke();
        }
        AppHost.WriteLine(CommandResult.Success.ToString());
    }

    /// <summary>
    /// Queues the actions that follow a finished slice.
    /// </summary>
    /// <param name="folder">The folder the slice was written to.</param>
    /// <param name="skipActions">If set to <c>true</c> no follow-up action is started.</param>
    public void QueuePostSliceActions(string folder, bool skipActions)
    {
        // The folder and flag are copied into an object so the queued delegate still has them when
        // it runs later.
        var actions = new PostSliceActions
        {
            skipActions = skipActions,
            outputFolder = folder
        };
        Profiler.Enqueue(new Action(actions.RunPostSliceActions));
    }

    #endregion


    private sealed class PostSliceActions
    {
        public bool skipActions;
        public string outputFolder;

        internal void RunPostSliceActions()
        {
            // These resets and the ChangedMessage happen before any follow-up, and they run even
            // when skipActions is true.
            AppSettings.SetIsRefreshing(false);
            AppSettings.SetActiveView(null);
            ThemeConfig.RefreshCallback?.Invoke();
            EventBus.Instance().Register(new ChangedMessage(true, false, true, true, true, true));

            // The checks form one else-if chain, so only the first enabled option runs, in the
            // order NanoDLP, device connector, HTTP upload, UDP upload, external program; a
            // machine with both HTTP and UDP upload enabled only uploads over HTTP.
            if (skipActions == false)
            {
                if (AppSettings.GetSelectedMachine().NanoDLP == true)
                {
                    CommandRegistry.NanoDlpWriter.Write(outputFolder);
                }
                else if (AppSettings.GetSelectedMachine().DeviceConnectorStartAfterSlicing == true)
                {
                    // With the tool pane option set, the folder goes through ViewState3 before the
                    // command runs; otherwise the legacy connector receives the folder directly.
                    if (AppSettings.GetSelectedMachine().DeviceConnectorShowInToolPane == true)
                    {
                        ViewState3.DeviceConnectorSliceFolder = outputFolder;
                        CommandRegistry.DeviceConnector.Execute();
                    }
                    else
                    {
                        CommandRegistry.DeviceConnectorLegacy.Connect(outputFolder);
                    }
                }
                else if (AppSettings.GetSelectedMachine().HttpUploadStartAfterSlicing == true)
                {
                    CommandRegistry.HttpUpload.Upload(outputFolder);
                }
                else if (AppSettings.GetSelectedMachine().UdpUploadStartAfterSlicing == true)
                {
                    CommandRegistry.UdpUpload.Upload(outputFolder);
                }
                else if (AppSettings.GetSelectedMachine().ExternalProgram == true)
                {
                    var programName = AppSettings.GetSelectedMachine().ExternalProgramName;
                    // An empty program name falls back to the product name, and it is used only in
                    // the confirmation text.
                    if (string.IsNullOrEmpty(programName))
                    {
                        programName = ResourceStrings2.GetProductName();
                    }

                    // The suppress flag skips the question; if the folder is empty, nothing is
                    // launched even after confirmation.
                    if (AppSettings.GetSelectedMachine().ExternalProgramSurpressQuestionToOpen == true ||
                        AppHost.GetDialogs().Confirm(ResourceStrings2.GetLaunchQuestion() + ResourceStrings.GetString(1582503020) + programName + ResourceStrings.GetString(1582375875), ResourceStrings2.GetProductName()))
                    {
                        if (string.IsNullOrEmpty(outputFolder) == false)
                        {
                            CommandRegistry.StartExternalProgram.Launch(outputFolder);
                        }
                    }
                }
            }
        }
    }
}
