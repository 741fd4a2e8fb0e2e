/*
 * Toolbar command that checks the current machine for a device connector section, creates a
 * connector of the configured type and opens a printer panel with it. OnChanged passes the pane's
 * pending file to SendToDevice. There, a directory path is replaced by a command string that the
 * connector builds from it. Any other path, including null, reaches the panel unchanged.
 */
using System;

[ToolbarHint(CommandCategory.Slice, "" +
                             "\r\nWith this generic device connector command you can send print jobs to your printer after slicing. It is setup the configuration of the printer", 0)]
internal sealed class DeviceConnectorCommand : ElementBase2
{
    public DeviceConnectorCommand() 
        : base(EncodedStringTable.LookupString(-2032634507))
    {
        SetCategory(EncodedStringTable.LookupString(-2032467298));
        SetDescription(EncodedStringTable.LookupString(-2032467228));
        SetElementType(typeof(IconOutlinePainter));
        SetHelpText(LocalizedStrings.ResourceText0692());
        
        Priority = 1224;
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText0762();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText0772();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        
        // The file a slice handed to the pane (DeviceConnectorPaneState), or null, which skips the
        // directory-based command building in SendToDevice.
        SendToDevice(DeviceConnectorPaneState.PendingFile);
    }

    public void SendToDevice(string path)
    {
        // Machines without a device connector section get a message, and no connector is created.
        if (!SceneState.GetMachine().SectionDeviceConnector)
        {
            AppStartup.GetErrorLogger().ShowMessage(LocalizedStrings.ResourceText027());
            return;
        }

        var connector = DeviceConnector.Create(SceneState.GetMachine().DeviceConnectorType);
        // A null connector means Create could not make one for the configured type, so the error
        // text ends with that type value.
        if (connector == null)
        {
            AppStartup.GetErrorLogger().ShowError(LocalizedStrings.LocalizedText243() + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText068() +
                                 EncodedStringTable.LookupString(-2032513939) + SceneState.GetMachine().DeviceConnectorType);
            return;
        }

        // Only a non-empty directory path goes to BuildCommand. If BuildCommand returns null or
        // empty, the original path is kept, so the panel gets either the built command or the
        // untouched path.
        if (!string.IsNullOrEmpty(path) && FileSystemHelper.IsDirectoryPath(path))
        {
            var command = connector.BuildCommand(path);
            if (!string.IsNullOrEmpty(command))
            {
                path = command;
            }
        }

        // The panel is given the main panel, a tool item found by key, the connector and the
        // resolved path, and is opened straight away.
        new PrinterPanel(AppStartup.dialogFactory.GetMainPanel(),
            AppStartup.dialogFactory.FindToolItem(EncodedStringTable.LookupString(-2032634534), true), connector, path).Open();
    }
}
