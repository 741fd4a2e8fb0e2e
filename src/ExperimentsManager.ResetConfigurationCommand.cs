using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

[ImageAttribute("Reset Configuration", SettingsPage.File, "Resets the configuration file to the default configuration", 0)]
internal sealed class ResetConfigurationCommand : CommandBase
{
    public ResetConfigurationCommand()
        : base(
            ResourceStrings.GetString(1582518849)
        )
    {
        SetIcon(
            ResourceStrings.GetString(1582534022)
        );
        SetSmallIcon(
            ResourceStrings.GetString(1582534022)
        );
        SetDialogType(
            typeof(ConfirmDialog)
        );
        SetConfirm(
            true
        );
        SetDescription(
            ResourceStrings2.ResetConfigurationDescription()
        );
    }

    public override string GetTitle()
    {
        return ResourceStrings2.ResetConfigurationTitle();
    }

    public override string GetToolTip()
    {
        return ResourceStrings2.ResetConfigurationTitle();
    }

    protected override void OnExecute(
        EventArgs e
    )
    {
        if (!AppHost.GetLogger().TryLog(ResourceStrings2.ResetConfigurationQuestion(), ResourceStrings2.ConfirmCaption()))
        {
            return;
        }

        // The answer to the second question is passed straight through as the reset flag.
        ProjectActions.ResetConfiguration(AppHost.GetLogger().TryLog(ResourceStrings2.ResetKeepQuestion(), ResourceStrings2.ResetKeepCaption()));
        // If no machines remain after the reset, the setup view opens before the refresh and
        // reload.
        if (AppSettings.Current().Machines2.Count == 0)
        {
            MachineSetupView setupView = new MachineSetupView(AppHost.MainWindow.GetControlHandle(ResourceStrings.GetString(1582376858), addIcons: true));
            setupView.Refresh();
        }

        RefreshRequest request = new RefreshRequest();
        EventBus.Instance().Publish<RefreshRequest>(request);
        AppHost.GetWorkspace().Reload();
    }
}
