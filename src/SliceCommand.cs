/*
 * Toolbar command that starts slicing and handles what follows. The constructor registers its
 * category, description, drawing type, sort order and help text; changing the element opens the
 * print setup panel. Run parses arguments into SliceOptions and hands them to StartSlicing, which
 * installs a new SliceSession as the active workspace and starts it, returning before the work
 * ends. ScheduleSliceCompletion runs on the UI thread: it clears the busy state and workspace,
 * refreshes, publishes option flags, and then, unless told to skip, runs the first enabled
 * post-slice action in a fixed order.
 */
using System;

/// <summary>
/// Start slicing command
/// </summary>
[ToolbarHint(CommandCategory.Slice, "\r\nSlicing is started by pressing the green button in the toolbar. You are first asked to select a folder to place the slicing folder. To make sure you are slicing to the desired machine format you will receive a pop-up to double check these settings. Additionally an overview is given of all models/volumes in the building area. At the bottom you can set your slice folder name and optionally zip it when done. Further slice settings are discussed under the machine section. When all settings are as desired you can press the start button.\r\n\r\nThe slice progress is displayed in the popup dialog. Please try not to edit and/or modify the slice folder during slicing. Placing them in a dropbox/googledrive/onedrive as this might result in unexpected errors as these programs try to sync files to the cloud during slicing.\r\n", 0)]
internal sealed class SliceCommand : ElementBase2
{
    //=========================================================================
    public SliceCommand() : base(EncodedStringTable.LookupString(-2032517489))
    {
        SetCategory(EncodedStringTable.LookupString(-2032462742));
        // Category and description come from the same lookup.
        SetDescription(EncodedStringTable.LookupString(-2032462742));
        SetElementType(typeof(FanLinesDrawing));
        SetCompressed(true);
        SetPreview(true);
        SetSortOrder(1);
        SetHelpText(LocalizedStrings.LocalizedText0933());
    }

    //=========================================================================        
    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetTag() => LocalizedStrings.LocalizedText1853();

    //=========================================================================
    [global::System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription() => LocalizedStrings.LocalizedText1853();

    /// <summary>
    /// Processes the specified event
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        // The panel wraps a dialog fetched by a looked-up key and is shown right away.
        new PrintSetupPanel(AppStartup.dialogFactory.GetDialog(EncodedStringTable.LookupString(-2032650134), true)).ShowPanel();
    }

    public CommandResult StartSlicing(SliceOptions options)
    {
        // The done and state arguments of the callback are ignored; a non-empty message is logged,
        // otherwise a refresh is requested, and the Success text is logged in both cases.
        SceneState.SetActiveWorkspace(new SliceSession(options.Folder, null, new MessageCallback((done, state, message) =>
        {
            if (!string.IsNullOrEmpty(message))
            {
                AppStartup.LogConsole(message);
            }
            else
            {
                ColorPalette.RefreshRequested?.Invoke();
            }
            AppStartup.LogConsole(CommandResult.Success.ToString());

        }), SceneState.GetMachine(), SceneState.GetPrintProfile()));

        SceneState.GetActiveWorkspace().Start2(false);

        // Slicing continues in the background after this returns.
        return CommandResult.BackgroundWorkStarted;
    }

    public override CommandResult Run(params string[] cv)
    {
        SliceOptions options = new SliceOptions();

        // Arguments that fail to parse stop the command before any session is created.
        if (!options.TryParse(cv))
        {
            return CommandResult.InvalidArguments;
        }

        return StartSlicing(options);
    }

    public override void Save()
    {
        SliceOptions options = new SliceOptions();

        // The options are freshly constructed, so what gets logged is their default format, after
        // the command name with a looked-up fragment removed.
        AppStartup.LogConsole(this.GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + options.Format());
    }

    public void ScheduleSliceCompletion(string outputPath, bool skipPostActions)
    {
        bool verify = skipPostActions;
        string filename = outputPath;

        // All completion work is marshalled to the UI thread, so callers on a worker thread need
        // no extra sync.
        SelectionHelper.InvokeOnUiThread(new Action(() =>
        {
            SceneState.SetBusy(false);

            SceneState.SetActiveWorkspace(null);
            ColorPalette.RefreshRequested?.Invoke();

            MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, true, true, true, true));

            // When skipPostActions is true only the state reset above happens.
            if (!verify)
            {
                // NDLP nanoDLP cases
                var useCase = SceneState.GetMachine();

                // Checked in a fixed order, NanoDlp, device connector, HTTP upload, UDP upload,
                // external program; the first flag that is set wins and the rest are skipped.
                if (useCase.NanoDLP)
                {
                    ((NanoDlpCommand)AppHost.FindCommand(nameof(NanoDlpCommand))).OpenNanoDlp(filename);

                    return;
                }
                else if (useCase.DeviceConnectorStartAfterSlicing)
                {
                    // With the tool pane shown, the file is only queued as the pane's pending file
                    // and the pane refreshed; otherwise it is sent at once.
                    if (useCase.DeviceConnectorShowInToolPane)
                    {
                        DeviceConnectorPaneState.PendingFile = filename;

                        AppHost.DeviceConnectorPane.Refresh();
                    }
                    else
                    {
                        ((DeviceConnectorCommand)AppHost.FindCommand(nameof(DeviceConnectorCommand))).SendToDevice(filename);
                    }

                    return;
                }
                else if (useCase.HttpUploadStartAfterSlicing)
                {
                    ((HttpUploadCommand)AppHost.FindCommand(nameof(HttpUploadCommand))).UploadSlice(filename);

                    return;
                }
                else if (useCase.UdpUploadStartAfterSlicing)
                {
                    ((UdpUploadTask)AppHost.FindCommand(nameof(UdpUploadTask))).UploadSlice(filename);

                    return;
                }
                else if (useCase.ExternalProgram)
                {
                    string progfile = useCase.ExternalProgramName;
                    // The fallback name only fills the confirmation text; RunProgram gets just the
                    // sliced file.
                    if (string.IsNullOrEmpty(progfile))
                    {
                        progfile = LocalizedStrings.LocalizedText2032478530();
                    }

                    // The || short-circuits, so no confirmation is asked when the question is
                    // suppressed.
                    if (useCase.ExternalProgramSurpressQuestionToOpen ||
                        AppStartup.GetErrorLogger().Confirm(
                            LocalizedStrings.ResourceText1522() + EncodedStringTable.LookupString(-2032513257) + progfile +
                            EncodedStringTable.LookupString(-2032650223),
                            LocalizedStrings.LocalizedText2032478530()))
                    {
                        // An empty output path skips the external program even after confirmation.
                        if (!string.IsNullOrEmpty(filename))
                        {
                            ((ExternalProgramCommand)AppHost.FindCommand(nameof(ExternalProgramCommand))).RunProgram(filename);
                        }
                    }
                }
            }
        }));
    }
    //=========================================================================
}
