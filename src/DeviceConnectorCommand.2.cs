/*
 * A command that, when triggered, sends output to the selected machine's device connector.
 * RunConnector checks that the connector section is enabled, creates a connector of the configured
 * type and runs a DeviceConnectorJob with a progress display.
 */
using System;

[ImageAttribute(SettingsPage.Slice, "\r\nWith this generic device connector command you can send print jobs to your printer after slicing. It is setup the configuration of the printer", 0)]
internal sealed class DeviceConnectorCommand : CommandBase
{
    public DeviceConnectorCommand()
        : base(ResourceStrings.GetString(1582493547))
    {
        SetLabel(ResourceStrings.GetString(1582452671));
        SetTooltip(ResourceStrings.GetString(1582452645));
        SetItemType(typeof(LineSketchIcon));
        SetCategory(ResourceStrings2.ConnectCategory());
        DefaultSize = 1224;
    }

    public override string Code()
    {
        return ResourceStrings2.DeviceConnectorCode();
    }

    public override string Identifier()
    {
        return ResourceStrings2.DeviceConnectorKey();
    }

    /// <summary>
    /// A trigger passes a null path, so the job gets no file.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        RunConnector(null);
    }

    public void RunConnector(string path)
    {
        // When the selected machine has its connector section turned off, only a trace entry is
        // logged and nothing runs.
        if (!AppSettings.GetSelectedMachine().SectionDeviceConnector)
        {
            AppHost.GetLogger().Trace(ResourceStrings2.DeviceConnectorDisabled());
            return;
        }
        DeviceConnector connector = DeviceConnector.Create(AppSettings.GetSelectedMachine().DeviceConnectorType);
        // An unknown connector type yields a user notice that names the configured type.
        if (connector == null)
        {
            AppHost.GetLogger().Notify("" + ResourceStrings2.ConnectorNotFound() + ResourceStrings.GetString(1582503020) + ResourceStrings2.ConnectorTypeLabel() + ResourceStrings.GetString(1582503739) + AppSettings.GetSelectedMachine().DeviceConnectorType.ToString());
            return;
        }
        // A directory path is handed to the connector to pick a job file inside it; an empty
        // result keeps the directory path.
        if (!string.IsNullOrEmpty(path) && FileUtils.IsDirectoryPath(path))
        {
            string resolved = connector.ResolveJobFile(path);
            if (!string.IsNullOrEmpty(resolved))
            {
                path = resolved;
            }
        }
        new DeviceConnectorJob(AppHost.MainView.GetOwner(), AppHost.MainView.CreateProgress(ResourceStrings.GetString(1582493454), true), connector, path).Run();
    }
}
