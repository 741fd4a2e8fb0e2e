/*
 * Defines two console commands whose texts all come from ResourceStrings by numeric id.
 * HelpCommand's Execute records the selected machine and print profile as last used in the
 * application settings, saves those settings and prints the saved path. It maps missing settings
 * to InvalidArguments and any exception to Error. VersionCommand only sets its label, tooltip,
 * icon type and category, and opens an InfoScreen whenever it is changed.
 */
#pragma warning disable
using System;
using System.Collections.Generic;

internal sealed class HelpCommand : CommandBase {
    public HelpCommand()
        : base(ResourceStrings.GetString(1582376832)) {
        SetLabel(ResourceStrings.GetString(1582376865));
        SetTooltip(ResourceStrings.GetString(1582376865));
        IsLocked(false);
        SetIsLoaded(true);
        SetIndex(0);
    }

    public override string Code() {
        return ResourceStrings.GetString(1582376865);
    }

    public override string GetDescriptionText() {
        return ResourceStrings.GetString(1582376865);
    }
    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
    }
    public override CommandResult Execute(params string[] parameters) {
        try {
            // Checked first because every later step reads or writes this settings object.
            if (AppSettings.GetSettings() == null) {
                AppHost.WriteCommandOutput(ResourceStrings.GetString(1582374985));
                return CommandResult.InvalidArguments;
            }
            // The last-used ids are updated only when a machine and a print profile are both
            // selected; otherwise the settings are saved unchanged.
            if (AppSettings.GetSelectedMachine() != null && AppSettings.GetSettings() != null && AppSettings.GetPrintProfile() != null) {
                AppSettings.GetSettings().LastUsedMachine = AppSettings.GetSelectedMachine().Id;
                AppSettings.GetSettings().LastUsedMachinePrintProfile = AppSettings.GetPrintProfile().PId;
            }
            // SaveSettings is given an empty string as its second argument and returns the path
            // that is then printed after a resource message.
            string savedPath = ProjectActions.SaveSettings(AppSettings.GetSettings(), string.Empty);
            AppHost.WriteCommandOutput(ResourceStrings.GetString(1582375016) + savedPath);
        }
        catch (Exception e) {
            // Any failure, including one raised while saving, is reported with the exception
            // message on a new line and ends the command as Error.
            AppHost.WriteCommandOutput(ResourceStrings2.ldn() + ResourceStrings.GetString(1582503739) + ResourceStrings2.ljx() + Environment.NewLine + e.Message);
            return CommandResult.Error;
        }
        return CommandResult.Success;
    }
    public override void Commit() {
        // Prints the command identifier with every occurrence of one resource string removed from
        // it.
        AppHost.WriteCommandOutput(GetCommandIdentifier().Replace(ResourceStrings.GetString(1582527902), string.Empty));
    }
}

internal sealed class VersionCommand : CommandBase {
    public VersionCommand()
        : base(ResourceStrings.GetString(1582520680)) {
        SetLabel(ResourceStrings.GetString(1582528776));
        SetTooltip(ResourceStrings.GetString(1582528776));
        SetItemType(typeof(ImageIcon));
        SetCategory(ResourceStrings2.kkm());
    }

    public override string Code() {
        return ResourceStrings2.kkm();
    }

    public override string GetDescriptionText() {
        return ResourceStrings2.kkm();
    }
    protected override void OnChanged(EventArgs e) {
        base.OnChanged(e);
        // Each change opens an InfoScreen built from the value that the locator returns for a
        // resource string.
        new InfoScreen(AppHost.Locator.__n457240f10ed0bc2d6b24bf02(ResourceStrings.GetString(1582505306), true)).__na237b08343d77cf55d1a1ba0();
    }
}

