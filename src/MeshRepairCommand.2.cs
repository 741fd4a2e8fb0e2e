/*
 * Runs, for one white label only, an export through FileWorkflow.RunExport with a pair of cached
 * callbacks, unless the active view is running. The constructor takes its label and tooltip from
 * the same resource string that Code returns, and ties the command to ProfileShape items.
 */
using System;

internal sealed class MeshRepairCommand : CommandBase
{
    public MeshRepairCommand() : base(ResourceStrings.GetString(1582374926))
    {
        SetLabel(ResourceStrings.GetString(1582374966));
        SetTooltip(ResourceStrings.GetString(1582374966));
        SetItemType(typeof(ProfileShape));
    }

    public override string Code()
    {
        return ResourceStrings.GetString(1582374966);
    }

    public override string __n2f613f4dfeabb1b45565e8fc()
    {
        return ResourceStrings.GetString(1582374966);
    }

    protected override void OnChanged(EventArgs e)
    {
        // The command does nothing unless the white label is DordaNor. In that case base.OnChanged
        // is not called either.
        if (ThemeConfig.GetWhiteLabel() != FCore.WhiteLabel.DordaNor)
        {
            return;
        }

        base.OnChanged(e);

        if (AppSettings.GetActiveView() != null)
        {
            if (AppSettings.GetActiveView().IsRunning())
            {
                // A running view blocks the command: a message is shown and nothing else happens,
                // so no export starts.
                AppHost.ajqe().__nb5fc47af6a99f9a83b0de95c(ResourceStrings2.niy());
                return;
            }
        }

        if (ActiveWork.GetIsInitialized())
        {
            CommandRegistry.adox.__n8eedb0eec2ff9e9ac325f17d(EventArgs.Empty);
        }

        // Both delegates are built on first use and kept in SharedCache, so every later run passes
        // the same two instances to RunExport.
        NotifyHandler resultHandler = SharedCache.Primary;
        if (resultHandler == null)
        {
            resultHandler = new NotifyHandler(FileWorkflow.PostExportResult);
            SharedCache.Primary = resultHandler;
        }

        LogCallback statusHandler = SharedCache.Secondary;
        if (statusHandler == null)
        {
            statusHandler = new LogCallback(FileWorkflow.PostExportStatus);
            SharedCache.Secondary = statusHandler;
        }

        FileWorkflow.RunExport(new CommandArgs(resultHandler, statusHandler));
    }

    /// <summary>
    /// Static lazy storage for the callback delegates; both fields start null and are filled by
    /// OnChanged.
    /// </summary>
    private static class SharedCache
    {
        public static NotifyHandler Primary;
        public static LogCallback Secondary;
    }
}
